/*
 * Implementers may change the passed character name through ref, and they return a bool.
 */
using UnityEngine;

public interface IActionOwner
{
    bool TryRenameCharacterName(ref string characterName);
}

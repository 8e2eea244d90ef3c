/*
 * Declares an empty ScriptableObject subclass with no members, whose instances Unity can keep as
 * assets.
 */
using UnityEngine;

public class IKeyChainPluginPath : ScriptableObject
{
}

/*
 * An empty internal class that holds no state and no behaviour.
 */
using Assets.Scripts.Quests;
using UnityEngine;

internal class QuestsSyetem
{
    
}

/*
 * Identifiers of notification spots; a spawner copies one onto each notification it creates.
 */
using UnityEngine;

public class UINotificationNames : MonoBehaviour
{
    public enum Names
    {
        MainJournal,
        JournalMenu,
        JournalNode,
        BusinessMenu,
        BusinessNode,
        AreasMenu,
        AreasNode,
        PhotosMenu,
        PhotosNode
    }
}

/*
 * An asset listing native-share text (title, subject, body and image path) per sharing type, plus
 * the sharing FUE name. GetItem returns the first entry for a type, or null when there is none.
 */
using System.Collections.Generic;

using UnityEngine;

[ CreateAssetMenu( menuName = "Settings/Sharing/SharingSettings" ) ]
public class SharingSettings : ScriptableObject
{
    #region Public variables

    public string fueName = "sharing_fue";
    public List<SharingItem> items = new List<SharingItem>();

    #endregion

    #region Logic

    public SharingItem GetItem( SharingManager.SharingType type )
    {
        SharingItem item = items.Find( ( SharingItem x ) =>
         {
             return x.type == type;
         } );

        return item;
    }

    #endregion
}

[System.Serializable]
public class SharingItem
{
    public SharingManager.SharingType type;
    public string title;
    public string subject;
    public string body;

    public string imagePath;
}

/*
 * Base for gift views. It holds an icon, a text field and a serialized gift node whose setter
 * subclasses can override.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIBaseGift : MonoBehaviour
{
    public Image icon;
    public TMP_Text text;
    
    [SerializeField] protected Gifts.GiftNode origin;
    public virtual Gifts.GiftNode Origin 
    { 
        get => origin;
        set => origin = value;
    }
}

/*
 * A status view for a shop item. SetStatus shows the view and places a clone of the given icon
 * under position as its last sibling. Disabling the view hides it and destroys that clone.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopStatus : MonoBehaviour
    {
    public Transform position;
    public Shop.Status status;
    public Image back;

    private Transform icon;
    public void SetStatus(Shop.Status status, Transform icon)
        {
        gameObject.SetActive(true);

        this.icon = InstantiateExtension.InstantiateClone(this, icon, position, Sibling.SetAsLastSibling);
        this.status = status;
        }

    void OnDisable()
        {
        gameObject.SetActive(false);
        Destroy(icon.gameObject);
        }
    }

/*
 * Shows the icon for a booster type. Setting BoosterType looks the booster up in the
 * GameController settings and, if it is found, instantiates its prefab under layout at unit scale
 * and zero local position.
 */
using UnityEngine;

public class UIBonusBomb : MonoBehaviour
{
    public Transform layout;
    public Transform icon;
    private BoosterType boosterType;

    public BoosterType BoosterType
    {
        get { return boosterType; }
        set
        {
            boosterType = value;
            OnBoosterTypeSet();
        }
    }

    private void OnBoosterTypeSet()
    {
        var item = GameController.Instance.BoostersSettings.GetBoosterItem(boosterType);
        if (item != null)
        {
            // Each set creates a new instance and replaces the icon reference, while earlier
            // instances stay under layout.
            icon = Instantiate(item.prefab, layout);
            icon.localScale = Vector3.one;
            icon.localPosition = Vector3.zero;
        }
    }
}

/*
 * Business screen built from two pooled lists: the areas and the slots of the selected area.
 * OpenBussiness toggles this object and two groups of objects in opposite directions, then
 * refreshes the areas. Each area's click callback is UpdateUIBusinessSlots, which refills the slot
 * list and sets the localized heading. Pools only grow: CreatPull adds objects up to the needed
 * count, and surplus ones are deactivated rather than destroyed.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBusinessManager : MonoBehaviour
{
    public GameObject areaPrefab;
    public GameObject slotPrefab;
    public Transform areaParent;
    public Transform slotsParent;

    public UIBusinessSettings settings;

    public TextMeshProUGUI buildingName;

    public GameObject[] onBusinessEnableClose;
    public GameObject[] onBusinessEnableOpen;

    private List<GameObject> _areaPull = new List<GameObject>();
    private List<GameObject> _slotsPull = new List<GameObject>();

    public void OpenBussiness( bool enable )
    {
        gameObject.SetActive( enable );

        foreach(GameObject go in onBusinessEnableClose )
        {
            go.SetActive( !enable );
        }

        foreach (GameObject go in onBusinessEnableOpen)
        {
            go.SetActive(enable);
        }

        // The refresh also runs when the screen is being closed (enable false).
        UpdateUIBusiness();
    }

    public UIBusinessSlot GetPullSlot()
    {
        if (_slotsPull.Count > 0)
        {
            // Returns the first pooled slot whether or not it is active, and null before any slot
            // list has been built.
            return _slotsPull[0].GetComponent<UIBusinessSlot>();
        }

        return null;
    }

    private void UpdateUIBusiness()
    {
        UpdateUIBusinessElement(settings.GetAvailableAreas(UpdateUIBusinessSlots), _areaPull, areaPrefab, areaParent);
        if (_areaPull.Count > 0 && _areaPull[0].gameObject.activeInHierarchy)
        {
            // Selects the first area by invoking its click, which reaches UpdateUIBusinessSlots
            // through the listener set in SetModel. The area prefab's root must carry the Button.
            _areaPull[0].GetComponent<Button>().onClick.Invoke();
        }
    }

    public void UpdateUIBusinessSlots(string areaId)
    {
        UpdateUIBusinessElement(settings.GetAvailableSlotDataByAreaId(areaId), _slotsPull, slotPrefab, slotsParent);
        buildingName.text = Language.Get(areaId, "Buildings");
    }

    private void UpdateUIBusinessElement<T>(List<T> uiBusinessElements, List<GameObject> pullList, GameObject prefab, Transform parent) where T : IUIBusinessData
    {
        CreatPull(pullList, prefab, parent, uiBusinessElements.Count);

        for (int i = 0; i < pullList.Count; i++)
        {
            // Example: with a pool of 5 and 3 data items, the first 3 objects are shown and given
            // models and the last 2 are hidden.
            bool activeState = i < uiBusinessElements.Count;
            pullList[i].gameObject.SetActive(activeState);
            
            if (activeState)
            {
                // Each pooled prefab needs a component implementing IUIBussinessElement on its
                // root.
                pullList[i].GetComponent<IUIBussinessElement>().SetModel(uiBusinessElements[i]);
            }
        }
    }

    private void CreatPull(List<GameObject> list, GameObject prefab, Transform parent, int slotsNeed)
    {
        // Example: needing 7 with 5 pooled creates 2 more. Needing 3 gives a negative offset, so
        // nothing is created.
        var offset = slotsNeed - list.Count;

        if (offset > 0)
        {
            for (int i = 0; i < offset; i++)
            {
                GameObject go = Instantiate(prefab, parent, false);
                list.Add(go);
            }
        }
    }
}

/*
 * Shows the stored city name in a label, refreshing on Awake and on every user-input change event,
 * and unsubscribes on destroy only if the game controller still exists.
 */
using UnityEngine;

using DG.Tweening;
using TMPro;
using Shop;

using Assets.Scripts.Analytics;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Core;

public class BuildingCityName : MonoBehaviour
{
    public TMP_Text name;

    void Awake()
    {
        GameController.Instance.OnUserInputChange += UpdateName;
        UpdateName();
    }

    void OnDestroy()
    {
        if (GameController.HasInstance)
            GameController.Instance.OnUserInputChange -= UpdateName;
    }

    public void UpdateName()
    {
        try
        { 
            // Looks for the user input keyed "cityname"; any exception is logged, and the label
            // keeps its previous text.
            UserData.UserInput input = Assets.Scripts.Core.StorageController.Instance.data.userData.userInputs.Find(x => x.key == "cityname");
            if (input.name != null)
            {
                name.text = input.name;
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("TO DO: Fix this exeption: " + ex.StackTrace);
        }
    }
}

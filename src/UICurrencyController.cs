/*
 * Builds the currency display from stored progress. For each stored currency it uses a matching
 * pre-generated item, or for Stars it clones templateItem, and keeps the item under the currency's
 * numeric value; other currencies without a pre-generated item get no item. After generation it
 * listens to GameController.OnCurrencyChanged and writes each new value into the item's text.
 * OnEnable and OnDisable keep that subscription in step with the component's active state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Core;

public class UICurrencyController : MonoBehaviour
{
    /// <summary>
    /// Set once generation has run; after that, both GenerateCurrency overloads return at once.
    /// </summary>
    public bool isGenerated = false;

    public UICurrencyItem templateItem;

    public List<UICurrencyItem> preGeneratedItems = new List<UICurrencyItem>();
    public Dictionary<int, UICurrencyItem> items = new Dictionary<int, UICurrencyItem>();
    public UIGameWindow gameUI;

    public void GenerateCurrency()
    {
        if (isGenerated)
        {
            return;
        }

        var currencies = StorageController.Instance.Progress.Currency;
        foreach (var item in currencies)
        {
            if (preGeneratedItems.Count > 0)
            {
                // A pre-generated item matches when its type value equals the stored key. It is
                // used as is, and the template is not cloned.
                var preGenerated = preGeneratedItems.Find(x => (int) x.type == item.Key);
                if (null != preGenerated)
                {
                    items.Add(item.Key, preGenerated);
                    preGenerated.SetImage(preGenerated.type);
                    continue;
                }
            }

            if (item.Key == (int)SoftCurrencyType.Stars)
            {
                var newItem = this.InstantiateClone(templateItem);
                items.Add(item.Key, newItem);
                newItem.type = (SoftCurrencyType) item.Key;
                newItem.SetImage(item.Key);
            }
        }

        isGenerated = true;
        GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
    }
    
    /// <summary>
    /// Same as the parameterless overload, but each cloned Stars item also gets a button that
    /// forwards its type to the given window. Pre-generated items get no button action here.
    /// </summary>
    public void GenerateCurrency(UIGameWindow gameUI)
    {
        if (isGenerated)
        {
            return;
        }

        var currencies = StorageController.Instance.Progress.Currency;
        foreach (var item in currencies)
        {
            if (preGeneratedItems.Count > 0)
            {
                var preGenerated = preGeneratedItems.Find(x => (int) x.type == item.Key);
                if (null != preGenerated)
                {
                    items.Add(item.Key, preGenerated);
                    preGenerated.SetImage(preGenerated.type);
                    continue;
                }
            }

            if (item.Key == (int)SoftCurrencyType.Stars)
            {
                var newItem = this.InstantiateClone(templateItem);
                items.Add(item.Key, newItem);
                newItem.type = (SoftCurrencyType) item.Key;
                newItem.SetImage(item.Key);
                newItem.SetButtonAction(delegate
                {
                    gameUI.OnCurrencyButtonClick(newItem.type);
                });
            }
        }

        isGenerated = true;
        GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
    }

    private void OnEnable()
    {
        if (isGenerated && GameController.HasInstance)
        {
            // Removing before adding keeps the handler from being attached twice when it was
            // already subscribed.
            GameController.Instance.OnCurrencyChanged -= OnCurrencyChanged;
            GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
        }
    }

    private void OnDisable()
    {
        if (GameController.HasInstance)
        {
            GameController.Instance.OnCurrencyChanged -= OnCurrencyChanged;
        }
    }


    public void OnCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> value)
    {
        var item = GetCurrencyItem(type);
        item.SetText(value.New.ToString());
    }

    /// <summary>
    /// Reads the dictionary directly, so a type without an item throws KeyNotFoundException;
    /// OnCurrencyChanged hits this for such a currency.
    /// </summary>
    public UICurrencyItem GetCurrencyItem(SoftCurrencyType type = SoftCurrencyType.Stars)
    {
        return items[(int) type];
    }
}

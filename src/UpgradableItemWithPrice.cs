/*
 * Serializable pairing of an upgrade with its price list, with no conditions.
 */
using System;
using Assets.Scripts.Cutscene;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class UpgradableItemWithPrice
{
    public UpgradableItem upgrade;
    public List<Price> prices;
}

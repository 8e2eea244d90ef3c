using System;

using UnityEngine;

using ValueTypeExtensions;

[System.Serializable]
public class BuildingActionData
{
    public string Name;
    public string NavigationPointName;
    public int DirectionToLook;
}

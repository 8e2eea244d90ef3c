/*
 * Serializable record of an action name, a navigation point name and a look direction.
 */
using System;

using UnityEngine;


[System.Serializable]
public class BuildingActionData
{
    public string Name;
    public string NavigationPointName;
    public int DirectionToLook;
}

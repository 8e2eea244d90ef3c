/*
 * ScriptableObject holding the layout for one tutorial step on the field: integer grid positions
 * for the allowed, center and near slots, the mask and popup prefabs, two pairs of shown and
 * hidden popup positions, a text key and a collect ID.
 */
using UnityEngine;

public class FUEStepFieldState : ScriptableObject
{
    [System.Serializable]
    public struct Pos
    {
        public int x, y;
    }

    public Pos[] availSlotsPos;
    public Pos centerSlotPos;
    public Pos nearSlotPos;
    public GameObject maskPrefab;
    public GameObject popupPrefab;
    public GameObject[] prefabs;
    public Vector2 popupShownPos;
    public Vector2 popupHidePos;

    public Vector2 popupShownPos2;
    public Vector2 popupHidePos2;

    public GameObject[] popupItems;

    public string popupTextKey;

    
    [Header("Collect panel")]
    public int collectID;
}

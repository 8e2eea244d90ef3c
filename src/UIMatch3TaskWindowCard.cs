/*
 * Holds the level number, task container, check mark and the two panel sprites of a task card; no
 * behavior is defined here.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMatch3TaskWindowCard : MonoBehaviour
{
    public TMP_Text LevelNum;
    public RectTransform LevelTasksContainer;
    public Image Check;
    
    public Sprite DefaultPanel;
    public Sprite ActivePanel;
    public Image Panel;

    
}

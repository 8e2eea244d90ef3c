/*
 * Moves the customization tutorial to its second stage when a skin button is pressed, and passes
 * the chosen index on to the building customization window.
 */
using UnityEngine;

public class UIFUEObjectCustomization : UIFUEObject
{
    public GameObject stage1Elements;
    public GameObject stage2Elements;
    public RectTransform stage1TextPanelPosition;
    public RectTransform stage2TextPanelPosition;

    public void OnCustomizeButtonClick(int index)
    {
        SwitchStage(1);
        UICustomizeBuildingWindow CustomizeBuildingWindow;
        CustomizeBuildingWindow = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
        CustomizeBuildingWindow.SelectBuildingSkin(index);
    }
}

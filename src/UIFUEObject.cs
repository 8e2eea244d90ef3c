/*
 * Runs a staged tutorial overlay. Each stage turns on its group of elements. It then asks the
 * owning window either to show the localized text box at the stage's anchor or to hide the box.
 * OnOpen stores the window and shows stage 0, after which stages advance through SwitchStage.
 */
using UnityEngine;

public class UIFUEObject : MonoBehaviour
{
    [System.Serializable]
    public class FUEObjectStage
    {
        public GameObject stageElements;
        public RectTransform textPanelPosition;
        public string localizationTextKey;

        public void Show(UIFUEObject fueObject)
        {
            stageElements.SetActive(true);
            if (textPanelPosition != null)
            {
                fueObject._fueWindow.ShowTextBox(localizationTextKey, textPanelPosition);
            }
            else
            {
                fueObject._fueWindow.HideTextBox();
            }
        }

        public void Hide()
        {
            stageElements.SetActive(false);
        }
    }

    public FUEObjectStage[] stages;
    protected UIGameFUEWindow _fueWindow;

    public virtual void OnOpen(UIGameFUEWindow fueWindow)
    {
        _fueWindow = fueWindow;
        SwitchStage(0);
    }

    /// <summary>
    /// Only the immediately preceding stage is hidden: moving from 1 to 3 hides stage 2 and leaves
    /// stage 1 visible. The index must be within the stages array.
    /// </summary>
    public void SwitchStage(int stageIndex)
    {
        if (stageIndex > 0)
        {
            stages[stageIndex - 1].Hide();
        }

        stages[stageIndex].Show(this);
    }
}

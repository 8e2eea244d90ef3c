/*
 * Level-limit popup whose message depends on blockType, or on a key passed to the string overload.
 */
using TMPro;
using UnityEngine;

public class UIMaxMatch3LevelPopup : UIPopupWindow
{

    public TMP_Text mainLabel;
    public BlockProgressType blockType;

    public enum BlockProgressType
    {
        Level,
        Quest
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        switch (blockType)
        {
            case BlockProgressType.Level:
                mainLabel.text = Language.Get("MaxMatch3LevelPopup.Text", "Common");
                break;
            case BlockProgressType.Quest:
                mainLabel.text = Language.Get("MaxMatch3QuestPopup.Text", "Common");
                break;
        }
    }

    /// <summary>
    /// Calls base.OpenWindow directly, so the blockType switch is skipped and the text from the
    /// passed key stays.
    /// </summary>
    public void OpenWindow(string text)
    {
        mainLabel.text = Language.Get(text, "Common");
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

}

/*
 * Speech bubble that sets its text and widens itself for long lines.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogueBubble : UIBubble
{
    public TMP_Text dialogueTextElement;

    private LayoutElement layElem;
    
    public override void SetData(string text)
    {
        base.SetData(text);
        if (!layElem)
        {
            layElem = dialogueTextElement.GetComponent<LayoutElement>();
        }
        
        dialogueTextElement.text = text;
        // More than 22 characters fixes the preferred width at 400; otherwise -1 leaves the width
        // to the text's own size.
        if (text.Length > 22)
        {
            layElem.preferredWidth = 400;
        }
        else
        {
            layElem.preferredWidth = -1;
        }
    }
}

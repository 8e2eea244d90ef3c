/*
 * Bubble that reads its text as a list of icon names. Words split on punctuation and spaces fill
 * the icon slots in order, each with the matching sprite from common resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIconsBubble : UIBubble
{
    public Image[] icons;

    public override void SetData(string text)
    {
        var separators = new string[] {",", ".", "!", "?", ";", ":", " "};
        var words = text.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);

        for (var i = 0; i < icons.Length; i++)
        {
            // Each slot is cleared first, so a slot with no word or no sprite found stays hidden.
            // "coin, heart" fills slots 0 and 1, and words beyond the last slot are ignored.
            icons[i].sprite = null;
            icons[i].gameObject.SetActive(false);
            
            if (i < words.Length)
            {

                Sprite sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "UI/BubbleIcons", words[i], "png");
                if (sprite)
                {
                    icons[i].sprite = sprite;
                    icons[i].gameObject.SetActive(true);
                }
            }
        }
    }
}

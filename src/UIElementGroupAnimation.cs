/*
 * Animation group that passes hide and show calls, with the same mode, to each child animation. It
 * counts as playing while any child is playing.
 */
using System.Collections.Generic;
using System.Linq;

public class UIElementGroupAnimation : UIElementBaseAnimation
{
    public List<UIElementBaseAnimation> childs;

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        childs.ForEach(x => x.HideElement(mode));
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        childs.ForEach(x => x.ShowElement(mode));
    }

    public override bool IsAnimationPlaying()
    {
        return childs.Any(x => x.IsAnimationPlaying());
    }
}

/*
 * Displays a gift reward and labels it with its value, as in "x5".
 */
using Gifts;

public class UIAdsRewardGift : UIBaseGift
{
    public override GiftNode Origin
    {
        get { return origin; }
        set
        {
            origin = value;
            text.text = "x" + origin.Value;
        }
    }
}

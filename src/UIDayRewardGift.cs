/*
 * Day reward gift view that writes "x" and the gift value into its text each time Origin is set; a
 * value of 5 shows "x5".
 */
using Gifts;

public class UIDayRewardGift : UIBaseGift
{
    public override GiftNode Origin
    {
        get => origin;
        set
        {
            origin = value;

            text.text = "x" + origin.Value;
        }
    }
}

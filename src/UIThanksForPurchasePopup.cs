/// <summary>
/// Popup with no behaviour of its own beyond UIPopupWindow.
/// </summary>
public class UIThanksForPurchasePopup : UIPopupWindow
{


}

/*
 * Popup with no behaviour beyond UIPopupWindow, since it declares no members.
 */
using UnityEngine;

public class UILivesFullPopup : UIPopupWindow {
		
}

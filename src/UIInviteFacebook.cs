/*
 * Popup window exposing a public Button; its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInviteFacebook : UIPopupWindow {
    public Button Button;
    void Start () {
		
	}
	
	void Update () {
		
	}
}

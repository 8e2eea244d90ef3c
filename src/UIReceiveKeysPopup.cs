public class UIReceiveKeysPopup : UIBaseWindow {

    // <INTERFACE EVENTS>
    public void OnContinueButtonClick() {
        CloseWindow();
    }
    // </INTERFACE EVENTS>
}

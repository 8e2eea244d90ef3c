/*
 * A window type that adds nothing to UIBaseWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWaitBackground : UIBaseWindow
{	
}

/*
 * Fills the base movement flags from the arrow keys and the zoom flags from the sign of the scroll
 * wheel on each physics step.
 */
using UnityEngine;

public class KeyboardInputController : BaseInputController
{
    private void FixedUpdate()
    {
        MovingDown = Input.GetKey(KeyCode.DownArrow);
        MovingUp = Input.GetKey(KeyCode.UpArrow);
        MovingRight = Input.GetKey(KeyCode.RightArrow);
        MovingLeft = Input.GetKey(KeyCode.LeftArrow);
        ZoomIn = Input.GetAxis("Mouse ScrollWheel") > 0f; 
        // With no scroll both zoom flags are false; they are never true together.
        ZoomOut = Input.GetAxis("Mouse ScrollWheel") < 0f; 
    }
}

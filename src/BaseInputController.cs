/*
 * Abstract holder of movement and zoom flags that derived input controllers fill in.
 */
using UnityEngine;

public abstract class BaseInputController : MonoBehaviour
{
    public bool MovingUp;
    public bool MovingDown;
    public bool MovingRight;
    public bool MovingLeft;
    public bool ZoomIn;
    public bool ZoomOut;
}

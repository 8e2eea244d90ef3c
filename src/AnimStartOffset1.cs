/*
 * Start has an empty body, so this component changes nothing when the scene begins.
 */
using UnityEngine;

public class AnimStartOffset1 : MonoBehaviour
{
    private void Start()
    {
    }
}

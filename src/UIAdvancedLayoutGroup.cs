/*
 * Forces a layout rebuild by toggling this object off and on.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIAdvancedLayoutGroup : MonoBehaviour
{
    public void RebuildLayout()
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
}

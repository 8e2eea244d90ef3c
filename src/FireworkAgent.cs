/*
 * Toggles a firework between its tail and head objects: Activate(true) shows the head and hides
 * the tail. Each enable resets it to the tail only, and missing objects are skipped.
 */
using UnityEngine;

public class FireworkAgent : MonoBehaviour
{
    #region Serialziable Fields

    [SerializeField]
    private GameObject head;

    [SerializeField]
    private GameObject tail;


    #endregion

    #region Unity lifecycle

    void OnEnable()
    {
        Activate(false);
    }

    #endregion

    #region Helpers

    public void Activate(bool active)
    {
        if (tail != null)
            tail.SetActive(!active);
        if (head != null)
            head.SetActive(active);
    }

    #endregion
}

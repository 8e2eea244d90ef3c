/*
 * Starts the Animator's FlagsPack state on layer 0 at a random normalized time.
 */
using UnityEngine;

public class AnimStartOffset : MonoBehaviour
{
    private void Start()
    {
        // Needs an Animator on this object; a value of 0.5 starts the clip halfway through.
        gameObject.GetComponent<Animator>().Play("FlagsPack", 0, Random.Range(0f, 1f));
    }
}

/*
 * Lets a UnityEvent play a default UI clip by name through AudioManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AudioPlayHelper : MonoBehaviour
{
    public void PlaySound(string clip)
    {
        AudioManager.Instance.PlayDefaultUISound(clip);
    }
}

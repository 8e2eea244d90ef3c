/*
 * Ties an AudioSource's GameObject to this component's enabled state, activating it only while the
 * stored sound setting is not muted.
 */
using UnityEngine;

public class AudioPlayOnEnable : MonoBehaviour
{

    [SerializeField]
    private AudioSource source;

    void OnEnable()
    {
        source.gameObject.SetActive(PlayerPrefs.GetInt("PlayerPrefs.MuteSound") == 0);
    }

    void OnDisable()
    {
        source.gameObject.SetActive(false);
    }
}

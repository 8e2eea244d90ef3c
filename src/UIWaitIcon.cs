/*
 * Wait spinner. A looping DOTween sequence drains and then refills the image over duratation
 * seconds each. Each half flips the fill direction when it completes, so the arc appears to travel
 * around the ring. The sequence plays on enable, pauses on disable and is killed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIWaitIcon : MonoBehaviour
{
    public Image image;
    public float duratation;
    Sequence sequence;
    
    public void Awake()
    {
        sequence = DOTween.Sequence();
        var tween1 = image.DOFillAmount(0, duratation).OnComplete(
            ()=>{image.fillClockwise = !image.fillClockwise;}
            );
        var tween2 = image.DOFillAmount(1, duratation).OnComplete(
            () => { image.fillClockwise = !image.fillClockwise; }
            );
        sequence.Append(tween1);
        sequence.Append(tween2);
        // A loop count of -1 repeats the sequence indefinitely.
        sequence.SetLoops(-1);
    }    

    void OnEnable()
    {
        sequence.Play();
    }

    void OnDisable()
    {
        // On a playing sequence this pauses it, and Play in OnEnable resumes from the same point.
        sequence.TogglePause();
    }

    void OnDestroy()
    {
        sequence.Kill();
    }
}

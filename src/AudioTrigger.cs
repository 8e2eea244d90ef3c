/*
 * Plays the inherited AudioEmitter UI sound whenever this object receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AudioTrigger : AudioEmitter, IPointerClickHandler
{
    
    public void OnPointerClick(PointerEventData eventData)
    {
        PlayUISound();
    }
}

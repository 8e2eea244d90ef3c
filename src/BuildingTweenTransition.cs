/*
 * Restarts this object's DOTween tweens with id startId, or "start" when it is empty;
 * EnumFlagsAttribute is a data-free marker for fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class EnumFlagsAttribute : PropertyAttribute
{
	public EnumFlagsAttribute() {}
}

public class BuildingTweenTransition : BuildingTransitionAnimation
{
    public string startId;

    public override void PlayAnimation()
    {
        DOTween.Restart(gameObject, string.IsNullOrEmpty(startId) ? "start" : startId);
    }
}

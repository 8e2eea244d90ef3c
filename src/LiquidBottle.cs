/*
 * Models a bottle whose shown fill level moves gradually toward a target rather than jumping to
 * it. A separate reserved amount is tracked by ReserveCapacity, and both values stay clamped to
 * 0..Capacity. FillIn moves the target and starts ProccesRoutine if it is not already running. The
 * routine steps FillingProgress toward the target at ProccesSpeed units per second and raises its
 * start, per-frame and finish events. When it stops, it reports Filled or Emptied.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LiquidBottle : MonoBehaviour,ILiquidBottle
{
	private const string ColorBottleCrashAnimation = "ColorBottleCrash";

    public UnityAction<LiquidBottle> OnFilled;
    public UnityAction<LiquidBottle> OnEmptied;
    public UnityAction<LiquidBottle> OnProccesing;
    public UnityAction<LiquidBottle> OnProccessingStart;
    public UnityAction<LiquidBottle> OnProccessingFinish;

	private float _capacity;
	private bool _processing;

    public float ReservedCapacity {get; private set;}
    public float FillingProgress {get; private set;}
    public float FillingProgressLimit {get; private set;}

    public float Capacity
	{
		get{ return _capacity;}
		set{ _capacity = Mathf.Clamp( value, 0f, float.MaxValue);}
	}

	public bool Filled
	{
		get{ return Capacity <= FillingProgress;}
	}
		
	public bool Emptied
	{
		get{ return FillingProgress <= 0f;}			
	}

	public bool FullReserve
	{
		get{ return Capacity <= ReservedCapacity;}
	}

	public bool EmptyReserve
	{
		get{ return ReservedCapacity <= 0f;}
	}

	public float ProccesSpeed {get; set;}

	public void ReserveCapacity(float amount)
	{
		float newValue = Mathf.Clamp( ReservedCapacity + amount, 0f, Capacity );
		// The value is assigned only when clamping leaves it different. For example, with Capacity
		// 10 and 8 reserved, adding 5 clamps to 10, so the reserve becomes 10. Adding 0, or
		// pushing past a bound already reached, changes nothing.
		if (ReservedCapacity < newValue || newValue < ReservedCapacity)
			ReservedCapacity = newValue;
	}

	public void FillIn(float amount)
	{
		float newValue = Mathf.Clamp( FillingProgressLimit + amount, 0f, Capacity );
		if (FillingProgressLimit < newValue || newValue < FillingProgressLimit)
		{
			FillingProgressLimit = newValue;

			// A running routine re-reads FillingProgressLimit every frame, so a single routine
			// follows any later FillIn calls.
			if (!_processing)
				StartCoroutine( ProccesRoutine() );
		}
	}

    public override string ToString()
    {
        return
            String.Format(
                "{0} Liquid: {1}, FillingProgress: {2}, FillingProgressLimit: {3}, Capacity: {4}, Filled: {5}, Emptied: {6}",
                gameObject.name, ReservedCapacity.ToString(), FillingProgress.ToString(), FillingProgressLimit.ToString(), Capacity.ToString(), Filled.ToString(), Emptied.ToString());
    }

    private IEnumerator ProccesRoutine()
	{
		_processing = true;

        EventHelper.SafeCall(OnProccessingStart,this);

        Animation anim = GetComponent<Animation>();
        // The crash animation plays only if the bottle is already full when processing begins.
        if (Filled && anim != null)
        {
            anim.Play(ColorBottleCrashAnimation);
        }

		while( FillingProgress != FillingProgressLimit)
		{
			// With ProccesSpeed 2 and a 0.5 s frame, progress moves 1 unit toward the limit. The
			// last step lands exactly on the limit, which ends the loop.
			FillingProgress = Mathf.MoveTowards( FillingProgress, FillingProgressLimit, Time.deltaTime * ProccesSpeed );
			
            EventHelper.SafeCall(OnProccesing,this);
			yield return 0;
		}

        _processing = false;
        EventHelper.SafeCall(OnProccessingFinish,this);

        if ( Filled )
            EventHelper.SafeCall(OnFilled,this);
		else if ( Emptied )
            EventHelper.SafeCall(OnEmptied,this);
	}
}

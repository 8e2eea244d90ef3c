/*
 * Animates a bottle's liquid level toward a target amount and reports progress through public
 * delegate fields. AddLiquid raises the target, clamped to MaxLiquid, and starts a fill routine
 * that moves at 25 units per second. ResetBottle sets the target to 0 and drains at 90 units per
 * second. The _filling flag stops AddLiquid from starting a second fill while one is running, and
 * a drain that ends below a raised target starts a fill itself.
 */
using UnityEngine;
using System.Collections;
using Match3Engine;
using UnityEngine.Events;

/// <summary>
/// Бутылка с жидкостью, которая наполняется/пустеет
/// </summary>
public class EnergyBottle : MonoBehaviour
{
    /// <summary>
    /// Событие полного наполнения
    /// </summary>
    public UnityAction<EnergyBottle> OnBottleFill;

    /// <summary>
    /// Событие старта наполнения
    /// </summary>
    public UnityAction<EnergyBottle> OnBottleFillingStart;

    /// <summary>
    /// Событие завершения наполнения
    /// </summary>
    public UnityAction<EnergyBottle> OnBottleFillingFinish;

    /// <summary>
    /// Событие полного опустошения
    /// </summary>
    public UnityAction<EnergyBottle> OnBottleUnfill;

    /// <summary>
    /// Событие изменения кол-ва жидкости
    /// </summary>
    public UnityAction<EnergyBottle> OnBottleLiquidChange;

    /// <summary>
    /// Наполняется?
    /// </summary>
    private bool _filling;

    /// <summary>
    /// Целевой уровень наполнения
    /// </summary>
    private float _liquidFactor;

    /// <summary>
    /// Liquid is the amount shown; the routines move it frame by frame toward _liquidFactor, the
    /// target.
    /// </summary>
    public float Liquid { get; private set; }
    public float MaxLiquid { get; private set; }
    public bool Full
    {
        get
        {
            return MaxLiquid <= Liquid;
        }
    }

    public void ResetBottle()
    {
        _liquidFactor = 0;
        StartCoroutine(UnfilledRoutine());
    }

    public void SetMaxLiquid(float count)
    {
        MaxLiquid = count;
    }

    public void AddLiquid(float count)
    {
        // Ignored once the bottle is Full. Otherwise the target is clamped to 0..MaxLiquid; for
        // example, MaxLiquid 10, target 8 and AddLiquid(5) give a target of 10.
        if (!Full)
        {
            _liquidFactor = Mathf.Clamp(_liquidFactor + count, 0, MaxLiquid);

            if (!_filling)
            {
                StartCoroutine(FilledRoutine());
            }
        }
    }

    /// <summary>
    /// Анимация наполнения
    /// </summary>
    /// <returns>Результат</returns>
    private IEnumerator FilledRoutine()
    {
        _filling = true;
        if (OnBottleFillingStart != null)
        {
            OnBottleFillingStart(this);
        }
        while (Liquid < _liquidFactor)
        {
            Liquid = Mathf.MoveTowards(Liquid, _liquidFactor, Time.deltaTime * 25);

            if (OnBottleLiquidChange != null)
            {
                OnBottleLiquidChange(this);
            }

            yield return 0;
        }
        _filling = false;
        if (OnBottleFillingFinish != null)
        {
            OnBottleFillingFinish(this);
        }
        // OnBottleFill fires only when a fill ends with Liquid at or above MaxLiquid.
        if (Full && OnBottleFill != null)
        {
            OnBottleFill(this);
        }
    }

    /// <summary>
    /// Анимация опустошения
    /// </summary>
    /// <returns>Результат</returns>
    private IEnumerator UnfilledRoutine()
    {
        _filling = true;

        while (_liquidFactor < Liquid)
        {
            Liquid = Mathf.MoveTowards(Liquid, _liquidFactor, Time.deltaTime * 90);

            if (OnBottleLiquidChange != null)
            {
                OnBottleLiquidChange(this);
            }

            yield return 0;
        }

        _filling = false;
        if (Liquid <= 0 && OnBottleUnfill != null)
        {
            OnBottleUnfill(this);
        }
        // Liquid added during a drain raises the target. For example, if Liquid has drained to 2
        // when AddLiquid(5) sets the target to 5, the drain loop stops and a fill starts toward 5.
        if (Liquid < _liquidFactor)
        {
            StartCoroutine(FilledRoutine());
        }
    }
}

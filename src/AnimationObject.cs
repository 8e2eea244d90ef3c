/*
 * Gets the character animator controller, which RequireComponent guarantees, and the optional
 * movement controller from its own GameObject in Awake, then registers with the GameController
 * singleton in Start if one exists.
 */
using UnityEngine;
using System.Collections; using DG.Tweening;
using CharacterSystem;

[RequireComponent(typeof(CharacterAnimatorController))]
public class AnimationObject : MonoBehaviour
{
    public string ObjectName = null;

    public CharacterAnimatorController AnimController = null;
    public MovementController MovementController = null;

    protected virtual void Awake()
    {
        AnimController = GetComponent<CharacterAnimatorController>();
        MovementController = GetComponent<MovementController>();
    }

    void Start()
    {
        if (MonoSingleton<GameController>.Instance != null)
            MonoSingleton<GameController>.Instance.AddAnimationObject(this);
    }
}

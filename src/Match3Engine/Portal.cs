/*
 * Portal pairs an entrance with a Connected exit. An id below zero makes it an entrance, which
 * shows portalUp and runs MainRoutine; an exit shows portalDown and is turned 180 degrees.
 * MainRoutine loops until the object is destroyed. It waits until the session allows gravity, then
 * teleports the chip when the entrance chip is idle, the exit is empty, and both slots are
 * unlocked with gravity on. TeleportChip locks both slots and the chip, plays the hide animation,
 * moves the chip to the exit slot, plays born and idle animations, resets the chip's art and
 * restores its saved flags.
 */
using System.Collections;
using DG.Tweening;
using Match3Engine.Core;
using Match3Engine.Extension;
using Match3Engine.Tools;
using UnityEngine;

namespace Match3Engine
{
    public class Portal : Immovable
    {
        public Slot slot;
        public Sprite[] sprites;
        public bool isInput;
        [SerializeField] GameObject portalUp;
        [SerializeField] GameObject portalDown;

        public Portal Connected;

        bool _workDone;
        const float _defaultTeleportTime = 0.2f;
        /// <summary>
        /// Resumes once SessionAssistant.main.CanIGravity() returns true.
        /// </summary>
        System.Collections.IEnumerator _waitGravity = new WaitWhile(() => !SessionAssistant.main.CanIGravity());
        ChipDef _workChipDef;

        public override void Initialize()
        {
            bool isEntrance = id < 0;

            portalUp.SetActive(isEntrance);
            portalDown.SetActive(!isEntrance);

            if (isEntrance)
            {
                isInput = true;
                _workChipDef = new ChipDef();
                StartCoroutine(MainRoutine());
            }
            else
            {
                transform.Rotate(Vector3.forward * 180);
            }

        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }

        void Awake()
        {
            _workDone = false;
        }

        /// <summary>
        /// Setting _workDone ends MainRoutine's loop at its next check.
        /// </summary>
        void OnDestroy()
        {
            _workDone = true;
            _workChipDef = null;
        }

        IEnumerator MainRoutine()
        {
            while (!_workDone)
            {
                yield return _waitGravity;

                if (GetChip() != null && !GetChip().collapseToPowerup && !GetChip().move && !slot.locked && slot.gravity
                        && Connected.GetChip() == null && !Connected.slot.locked && Connected.slot.gravity)
                {
                    yield return TeleportChip();
                }
            }
        }

        IEnumerator TeleportChip()
        {
            // Both slots stay locked for the whole move and are unlocked only at the end.
            slot.locked = true;
            Connected.slot.locked = true;

            Chip chip = GetChip();
            LockChip(chip);

            // PlayAnimation returns a duration, which is used as the wait before the next step.
            float hideDelay = chip.animController.PlayAnimation("ChipHide", true);
            yield return new WaitForSeconds(hideDelay);

            // The chip's position and slot are switched while it is hidden.
            chip.transform.position = Connected.slot.transform.position;
            Connected.slot.SetChip(chip);

            float showDelay = chip.animController.PlayAnimation("ChipBorn", false);
            yield return new WaitForSeconds(showDelay);

            showDelay = chip.animController.PlayAnimation("BombIdle", true);
            yield return new WaitForSeconds(showDelay);

            // After the animations, the art's scale, position and color are reset, using
            // ArtRootComponent when present and otherwise a child named "Art".
            if (chip != null && chip.transform != null)
            {
                var pivot = chip.ArtRootComponent;

                if (pivot != null)
                {
                    pivot.transform.localScale = Vector3.one;
                    pivot.transform.localPosition = Vector3.zero;

                    var render = pivot.GetComponent<SpriteRenderer>();
                    if (render)
                    {
                        render.color = new Color(1f, 1f, 1f, 1f);
                    }
                }
                else
                {
                    Transform artNode = chip.transform.Find("Art");
                    if (artNode != null)
                    {
                        artNode.localScale = Vector3.one;
                        artNode.localPosition = Vector3.zero;

                        SpriteRenderer render = artNode.GetComponent<SpriteRenderer>();
                        if (render)
                        {
                            render.color = new Color(1f, 1f, 1f, 1f);
                        }
                    }
                }
            }

            UnlockChip(chip);

            Connected.slot.locked = false;
            slot.locked = false;
        }

        void LockChip(Chip chip)
        {
            // The chip's flags are saved into _workChipDef before all five locks are set.
            // UnlockChip restores them from it, so the two calls must be paired for the same chip.
            _workChipDef.Set(chip);
            chip.lockDestroy = true;
            chip.lockGravity = true;
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.lockSwap = true;
        }

        void UnlockChip(Chip chip)
        {
            _workChipDef.Restore(chip);
        }
    }
}

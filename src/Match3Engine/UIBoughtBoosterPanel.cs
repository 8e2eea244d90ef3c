/*
 * Shows one icon per booster bought for the level. Add clones the template into the layout; Remove
 * finds the first icon of a type, drops it from the list and shrinks it before destroying it.
 * IsReady needs a GameController, a selected booster and a nonzero boosterStep in the current
 * level balance.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
    public class UIBoughtBoosterPanel : MonoBehaviour
    {
        [SerializeField] private UIBonusBomb templateBonusBomb;
        [SerializeField] private Transform layout;

        /// <summary>
        /// Icons in the order added; several of one type may exist, and Remove takes the earliest.
        /// </summary>
        private readonly List<UIBonusBomb> boosters = new List<UIBonusBomb>();

        public bool IsReady
        {
            get
            {
                // Without a GameController the panel reports not ready.
                if (!MonoSingleton<GameController>.HasInstance)
                {
                    return false;
                }

                return MonoSingleton<GameController>.Instance.IsAnyBoosterSelected() &&
                       LevelLoadController.currLevelBalance.boosterStep != 0;
            }
        }

        public void Add(BoosterType type)
        {
            var booster = this.InstantiateClone(templateBonusBomb, layout, Sibling.SetAsLastSibling);
            booster.BoosterType = type;
            boosters.Add(booster);
        }

        public void Remove(BoosterType type)
        {
            var booster = boosters.Find(x => x.BoosterType == type);
            if (booster)
            {
                boosters.Remove(booster);
                OnBoosterRemoved(booster);
            }
        }

        private void OnBoosterRemoved(UIBonusBomb booster)
        {
            // The icon leaves the list at once but is destroyed only after the 0.25 s shrink to
            // 0.1 ends.
            booster.transform.DOScale(0.1f, 0.25f).OnComplete(() => { Destroy(booster.gameObject); });
        }
    }
}

/*
 * Tracks a daily badge streak kept in StorageController's Progress data and sends the resulting
 * level through onRefresh. RefreshBadgeSystem compares today, from server time or the local clock,
 * with the stored timestamps. A gap of more than one day resets the counter. A passed day with a
 * purchase or enough completed levels increments it and clears those per-day conditions. The two
 * Try methods refresh, record their condition, then refresh again.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.Events;

namespace BadgeSystem
{
    public class BadgeController : MonoSingleton<BadgeController>
    {
        public UnityIntEvent onRefresh = new UnityIntEvent();
        [SerializeField]
        private bool isLocalSystemActivated;

        private const int MaxBadgeLevel = 25;
        private const int MaxLevelInSession = 5;
        private const int MinBadgeLevel = 0;

        /// <summary>
        /// RefreshProgress clears both of these values.
        /// </summary>
        private bool IsOnOfConditionCompleted
        {
            get
            {
                return StorageController.Instance.Progress.IsUserPayBadge ||
                       StorageController.Instance.Progress.CompleteLevelsBadge > 1;
            }
        }

        #region System

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        #endregion

        public void RefreshBadgeSystem()
        {
            var startDate = DateTimeUtils.UnixTimeToDateTime(StorageController.Instance.Progress.FirstTimeOpenGame);
            const int binDay = 0;
            var daysAgo = (GetNewDate() - startDate.Date).Days;
            // A zero first-open timestamp means no start date yet: both timestamps become today
            // and the counter is left unchanged.
            if (StorageController.Instance.Progress.FirstTimeOpenGame == binDay)
            {
                StorageController.Instance.Progress.FirstTimeOpenGame = DateTimeUtils.DateTimeToUnixTime(GetNewDate());
                StorageController.Instance.Progress.LastTimeUpdatedBadge = DateTimeUtils.DateTimeToUnixTime(GetNewDate());
            }
            else if (daysAgo > 0)
            {
                if (GetDaysAgo() > 1)
                {
                    StorageController.Instance.Progress.BadgeLevelCounter = 0;
                    RefreshProgress(GetNewDate());
                }
                else if (GetDaysAgo() > 0 && IsOnOfConditionCompleted ||
                         StorageController.Instance.Progress.BadgeLevelCounter == 0 && IsOnOfConditionCompleted)
                {
                    StorageController.Instance.Progress.BadgeLevelCounter++;
                    RefreshProgress(GetNewDate());
                }
            }

            StorageController.Instance.SaveAll(false);
            onRefresh.Invoke(GetBadgeLevel());
        }

        /// <summary>
        /// Returns true only when, after the first refresh, the last update is before today; the
        /// second refresh can then count the new flag.
        /// </summary>
        public bool TrySetUserPay()
        {
            RefreshBadgeSystem();
            if (GetDaysAgo() > 0)
            {
                StorageController.Instance.Progress.IsUserPayBadge = true;
                RefreshBadgeSystem();
                return true;
            }
            return false;
        }

        public bool TrySetLevelComplete()
        {
            RefreshBadgeSystem();
            if (GetDaysAgo() > 0)
            {
                StorageController.Instance.Progress.CompleteLevelsBadge++;
                RefreshBadgeSystem();
                return true;
            }
            return false;
        }

        private int GetBadgeLevel()
        {
            var convertedValue = Mathf.Clamp(StorageController.Instance.Progress.BadgeLevelCounter, MinBadgeLevel, MaxBadgeLevel);
            // The clamped counter (0..25) is integer-divided by 5, so 4 → 0, 5 → 1, 12 → 2 and 30
            // → 5.
            var badgeLevel = convertedValue >= 1 ? convertedValue / MaxLevelInSession : convertedValue;
            return badgeLevel;
        }

        private void RefreshProgress(DateTime newDate)
        {
            StorageController.Instance.Progress.LastTimeUpdatedBadge = DateTimeUtils.DateTimeToUnixTime(newDate);
            StorageController.Instance.Progress.IsUserPayBadge = false;
            StorageController.Instance.Progress.CompleteLevelsBadge = 0;
        }

        private int GetDaysAgo()
        {
            var startDate = DateTimeUtils.UnixTimeToDateTime(StorageController.Instance.Progress.LastTimeUpdatedBadge);
            return (GetNewDate() - startDate.Date).Days;
        }

        private DateTime GetNewDate()
        {
            var timeProgress = System.DateTime.Now - System.DateTime.UtcNow;
            var milliSec = !isLocalSystemActivated ? GameServer.Instance.GetServerTime().value : DateTimeUtils.GetCurrentTime();
            // The time is shifted by the local-minus-UTC offset and cut to its date, so day
            // differences compare calendar days.
            var newDate = DateTimeUtils.UnixTimeToDateTime(milliSec).Add(timeProgress).Date;
            return newDate;
        }

        public class UnityIntEvent : UnityEvent<int>
        {
        }
    }
}

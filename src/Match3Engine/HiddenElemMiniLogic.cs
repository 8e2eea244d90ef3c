/*
 * Releases hidden gnomes once no jelly remains over their rectangles, and finishes the level when
 * every gnome has been collected. Initialize records how many gnomes the field cache holds. While
 * the level and session are playing, Update rescans the gnomes whenever the jelly count changes,
 * and it crushes and collects each uncovered gnome. CollectGnome takes a gnome out of the cache
 * and counts it. Once the count reaches the target, FinishRoutine stops play, waits for the cache
 * to empty and asks the level logic to check completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class HiddenElemMiniLogic : LevelMiniLogic
    {
        private int _prevJelliesCount;
        private int _collectedCount;
        private int _needCount;
        protected int _prevMovesCount = -1;

        public override bool IsComplete
        {
            get
            {
                // Complete means the field cache has no gnomes left, because CollectGnome removes
                // each gnome as it is collected.
                return !FieldAssistant.main.HasCachedItems(typeof(Gnome));
            }
        }

        public int CollectedCount
        {
            get { return _collectedCount; }
        }

        public int NeedCollectCount
        {
            get { return _needCount; }
        }

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);

            if (!FieldAssistant.main.HasCachedItems(typeof(Gnome)))
            {
                return;
            }

            _needCount = FieldAssistant.main.GetCachedItems(typeof(Gnome)).Count;
            _collectedCount = 0;
            _prevJelliesCount = 0;
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _prevMovesCount = -1;
            _prevJelliesCount = 0;
            _collectedCount = 0;
            _needCount = 0;
        }

        protected void Update()
        {
            if (IsPlaying && SessionAssistant.IsPlaying)
            {
                _prevMovesCount = SessionAssistant.MovesCount;

                // With a target of zero this passes on the first playing frame, as it does when no
                // gnomes were cached and the counts kept their reset values.
                if (_collectedCount >= _needCount)
                {
                    StartCoroutine(FinishRoutine());
                    return;
                }
            }
            else return;

            var currNumJellies = FieldAssistant.main.GetCachedItemsCount(typeof(Jelly));
            // The previous count starts at zero, so the first scan runs on the first frame the
            // jelly count is nonzero. After that, only a change in the jelly count triggers a
            // rescan.
            if (currNumJellies != _prevJelliesCount)
            {
                _prevJelliesCount = currNumJellies;
                var cachedGnomeList = FieldAssistant.main.GetCachedItems(typeof(Gnome));

                // Iterate over a copy, because CollectGnome removes gnomes from the cached list
                // that this loop reads.
                foreach (MonoBehaviour item in cachedGnomeList.ToArray())
                {
                    var g = (Gnome)item;

                    var jellyhit = false;

                    // A gnome stays hidden while any cell between its start and end corners,
                    // bounds included, still holds jelly; once one is found, the outer check stops
                    // scanning columns.
                    for (var i = g.startX; i <= g.endX; i++)
                    {
                        if (jellyhit) break;

                        for (var j = g.startY; j <= g.endY; j++)
                        {
                            if (FieldAssistant.main.GetJelly(i, j))
                            {
                                jellyhit = true;
                                break;
                            }
                        }
                    }

                    if(!jellyhit)
                    {
                        g.Crush(false);
                        CollectGnome(g);
                    }
                }
            }
        }

        private void CollectGnome(Gnome gnome)
        {
            if (gnome == null) return;

            FieldAssistant.main.RemoveCachedItem(gnome);
            _collectedCount++;

            LevelLogic l = SessionAssistant.logic;
            var item = new CollectItemData();
            item.id = 11;
            item.item = gnome.transform;
            // Scale for the collect effect by gnome size: size 1 gives 0.24, size 2 gives 0.16,
            // size 3 gives 0.13, and any other size gives 0.48.
            item.upScale = gnome.size == 1 ? 0.24f : gnome.size == 2 ? 0.16f : gnome.size == 3 ? 0.13f : 0.48f;

            // When the level logic does not take the item for collecting, the gnome object is
            // destroyed here instead.
            if (!l.Collect(item))
            {
                Destroy(gnome.gameObject);
            }
        }

        private IEnumerator FinishRoutine()
        {
            _playing = false;

            while (!IsComplete)
            {
                yield return 0;
            }

            SessionAssistant.logic.CheckComplete();
        }
    }
}

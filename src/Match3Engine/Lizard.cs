/*
 * Makes a chip behave as a collectible lizard. On wake it tags its Chip as "Lizard", locks
 * replacement and registers with the field cache, and on destroy it unregisters. Its matching flag
 * mirrors into the chip and keeps SessionAssistant's shared matching count balanced.
 * DestroyChipFunction offers the lizard to the session logic as a collected item and removes it on
 * success. Otherwise it logs an error and falls back to DestroyChipNowRoutine, which plays a crush
 * sound before removal.
 */
using System.Collections;
using Match3Engine.Extension;
using UnityEngine;


namespace Match3Engine
{
    public class Lizard : Collectible
    {
        public SpriteRenderer Sr;
        public Sprite[] sprites;

        public Sprite[] frames;

        private const string BalloonRunAnimation = "BalloonRun";
        private const string BalloonInAnimation = "BalloonIn";
        private const string BalloonImpulseAnimation = "BalloonImpulse";
        private const string BalloonUpAnimation = "Lizard_Up";
        private Chip chip;
        private int _frameNum;
        private int _framesCount;
        private float _timeline;
        private bool _animate;
        private bool _matching;

        /// <summary>
        /// Changes the shared counter only on real transitions, so setting true twice and then
        /// false once returns the count to where it started.
        /// </summary>
        public bool matching
        {
            get { return _matching; }
            set
            {
                if (value == _matching) return;

                _matching = value;
                chip.matching = _matching;
                if (_matching)
                    SessionAssistant.main.matching++;
                else
                    SessionAssistant.main.matching--;
            }
        }

        void Awake()
        {
            if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
            // The frame count is read once here, so frames assigned later are not reflected in it.
            _framesCount = frames.Length;
            chip = GetComponent<Chip>();
            chip.chipType = "Lizard";
            chip.lockReplace = true;
            // cId is copied from the chip's id and later forms the collect prefab name, so id 3
            // gives "Lizard3".
            cId = chip.id;
            
            FieldAssistant.main.CacheItem(this);
        }

        void OnEnable()
        {
        }


        void OnDestroy()
        {
            // Clearing matching first returns any count this lizard still holds, for example when
            // it is destroyed during a collect attempt.
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void Update()
        {
        }

        public override Chip GetChip()
        {
            return chip;
        }

        public void PlayAnim()
        {
            _animate = true;
        }

        public void StopAnim()
        {
            _animate = false;
        }

        public void PlayRunAnimation()
        {
            SafePlayAnimation(BalloonRunAnimation, PlayMode.StopAll);
        }

        public void PlayImpulseAnimation()
        {
            SafePlayAnimation(BalloonImpulseAnimation, PlayMode.StopAll);
        }

        public void PlayUpAnimation()
        {
            SafePlayAnimation(BalloonUpAnimation, PlayMode.StopAll);
        }

        /// <summary>
        /// Raises matching for the duration of the collect attempt, and both exit paths lower it
        /// again before the object is destroyed.
        /// </summary>
        IEnumerator DestroyChipFunction()
        {
            matching = true;
            var logic = SessionAssistant.logic;
            {
                var data = new CollectItemData()
                {
                    id = 15,
                    item = transform,
                    bornPos = transform.position,
                    upScale = 1f,
                    prefabName = "Lizard" + cId
                };

                // A true result ends the routine after detaching and destroying the lizard, so the
                // fallback crush sound is not played.
                if (logic.Collect(data))
                {
                    chip.collapseToPowerup = false;
                    matching = false;
                    chip.ParentRemove();
                    Destroy(gameObject);
                    yield break;
                }
            }

            Debug.Log("<color=red>Error - Not Collect Lizard!</color>");
            matching = false;
            // The fallback lowers matching again; the setter ignores the repeat, so the counter is
            // not decremented twice.
            yield return StartCoroutine(DestroyChipNowRoutine());
        }

        IEnumerator DestroyChipNowRoutine()
        {
            matching = false;
            AudioAssistant.Shot("ParachuteCrush");
            chip.ParentRemove();
            Destroy(gameObject);
            yield return null;
        }
    }
}

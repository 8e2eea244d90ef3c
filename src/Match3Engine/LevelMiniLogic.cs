/*
 * Provides the base for per-level side mechanics: four protected flags that subclasses set,
 * exposed through virtual read-only properties. Initialize only marks the logic as playing.
 * ResetAll restores every flag to its default. MainRoutine is an empty coroutine here;
 * LizardMiniLogic overrides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class LevelMiniLogic : MonoBehaviour
    {
        protected bool _complete = false;
        protected bool _failed = false;
        protected bool _finished = false;
        protected bool _playing = true;

        public virtual bool IsPlaying
        {
            get{ return _playing; }
        }

        public virtual bool IsComplete
        {
            get{ return _complete; }
        }

        public virtual bool IsFailed
        {
            get{ return _failed; }
        }

        public virtual bool IsFinished
        {
            get{ return _finished; }
        }

        public virtual void Initialize(Match3Level.FieldData fd)
        {
            _playing = true;
        }

        public virtual void ResetAll()
        {
            _playing = true;
            _complete = false;
            _failed = false;
            _finished = false;
            // This also ends any MainRoutine or other coroutine a subclass started, so nothing
            // keeps running against the reset state.
            StopAllCoroutines();
        }

        protected virtual IEnumerator MainRoutine()
        {
            yield break;
        }
    }	
}

/*
 * Treats a set of sprite renderers as one art root that must share a single sorting layer. Awake
 * checks that the set is non-empty and uniform and throws otherwise. Only after that check passes
 * do GetLayer and SetLayer work; each throws if it did not. SetLayer moves every renderer
 * together, so the set stays uniform.
 */
using System;
using UnityEngine;

namespace Match3Engine.Core
{
    public class ArtRootGroup : ArtRootComponent
    {
        [SerializeField]
        private SpriteRenderer[] renderers;

        private bool _initialized;

        public SpriteRenderer[] Renderers
        {
            get { return renderers; }
        }

        protected virtual void Awake()
        {
            _initialized = false;

            if (GroupInitiazized())
            {
                // Flipping the false set above turns the flag on only after both checks pass.
                if (OnceGroupLayer())              
                    _initialized = !_initialized;
                else
                    throw new Exception(string.Format("{0} ArtRootGroup must have once sortingLayerName!", gameObject.name));
            }
            else
                throw new Exception(string.Format("{0} ArtRootGroup is empty!", gameObject.name));
        }

        protected virtual void OnDestroy()
        {
            if (renderers != null)
            {
                for (int i = 0; i < renderers.Length; i++)
                { 
                    renderers[i] = null;
                }
                renderers = null;
            }
        }

        public override string GetLayer()
        {
            // The first renderer stands for the group, since all share one layer.
            if (_initialized)
                return renderers[0].sortingLayerName;
            else
                throw new Exception(string.Format("{0} Fail! Plese check log exception!", gameObject.name));
        }

        public override void SetLayer(string layer, int? number = null)
        {
            if (_initialized)
                GroupLayerSetter(layer, number);
            else
                throw new Exception(string.Format("{0} Fail! Plese check log exception!", gameObject.name));
        }

        /// <summary>
        /// Compares each renderer's layer with the one before it and stops at the first mismatch.
        /// For layers Chips, Chips, UI it is true at i=1 and false at i=2. Fewer than two renderers
        /// pass at once.
        /// </summary>
        private bool OnceGroupLayer()
        {
            bool flag = true;
            if (renderers.Length < 2)
                return flag;

            for (int i = 1; i < renderers.Length && flag != false; i++)
                flag = renderers[i - 1].sortingLayerName.Equals(renderers[i].sortingLayerName);

            return flag;
        }

        private bool GroupInitiazized()
        { 
            return (renderers != null) && (0 < renderers.Length);
        }

        private void GroupLayerSetter(string layer, int? number = null)
        {
            if (renderers == null)
                return;
            if (renderers.Length == 0)
                return;

            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] == null)
                    continue;

                renderers[i].sortingLayerName = layer;
                // With no number, each renderer keeps its own sorting order.
                if (number.HasValue)
                    renderers[i].sortingOrder = number.Value;
            }
        }
    }
}

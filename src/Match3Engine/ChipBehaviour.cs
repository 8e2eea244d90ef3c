/*
 * Abstract base for chip components, exposing dispatch priority, a stop-dispatch flag and the
 * owning Chip.
 */
using UnityEngine;

namespace Match3Engine {
    public abstract class ChipBehaviour : MonoBehaviour {
        public virtual int Priority { get; protected set; }
        public virtual bool StopDispatch { get; protected set; }

        public abstract Chip GetChip();
    }
}

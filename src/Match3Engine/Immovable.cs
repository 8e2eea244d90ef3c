/*
 * Base for field pieces bound to a cell, with an id and Initialize step.
 */
using Match3Engine.Core;
using UnityEngine;

namespace Match3Engine
{

    public abstract class Immovable : ChipBehaviour
    {
        public int id;

        public abstract void Initialize();
    }
}

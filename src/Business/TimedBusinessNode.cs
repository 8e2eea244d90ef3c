/*
 * Base for timed nodes, adding the time array passed to their items.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Business
{
    public abstract class TimedBusinessNode : BusinessNode
    {
        public int[] time;
    }
}

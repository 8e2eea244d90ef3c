/*
 * Base for daily nodes, adding the maxCount passed to their items.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Business
{
    public abstract class DailyBusinessNode : BusinessNode
    {
        public int maxCount;
    }
}

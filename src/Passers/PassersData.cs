/*
 * Describes one kind of passer as an asset: its zone and character, the conditions that must hold
 * before it is picked, its weight in the database draw, and weighted lists of idle actions and
 * spawn point names.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Passers
{
    [CreateAssetMenu(menuName = "Passers/PasserData")]
    public class PassersData : ScriptableObject, IWeightObject
    {
        [System.Serializable]
        public struct IdleActionData : IWeightObject
        {
            public string name;
            public float weight;

            public float Weight { get { return weight; } }
        }

        [System.Serializable]
        public struct SpawnData : IWeightObject
        {
            public string name;
            public float weight;

            public float Weight { get { return weight; } }
        }

        [System.Serializable]
        public class LogicWeightedCollection : WeightedCollection<IdleActionData> { }

        [System.Serializable]
        public class SpawnWeightedCollection : WeightedCollection<SpawnData> { }

        public PathfinderManager.WaypointsZone zone;

        public string characterName;

        [HideInInspector]
        public List<ConditionNode> condition = new List<ConditionNode>();

        public float weight = 1;

        public LogicWeightedCollection logicCollection = new LogicWeightedCollection();
        public SpawnWeightedCollection spawnCollection = new SpawnWeightedCollection();

        public float Weight { get { return weight; } }

        /// <summary>
        /// Lets callers skip GetRandomAction when no idle actions are set up.
        /// </summary>
        public bool CanGetRandomAction()
        {
            return logicCollection.Collection.Count != 0;
        }

        public IdleActionData GetRandomAction()
        {
            return logicCollection.GetRandomWeightedItem();
        }

        public SpawnData GetRandomSpawnPosition()
        {
            // PassersController resolves the returned name as a named point in zone.
            return spawnCollection.GetRandomWeightedItem();
        }
    }
}

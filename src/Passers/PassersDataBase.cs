/*
 * Holds one scene's passer pool with its headcount and spawn delay ranges, and draws a passer
 * whose conditions all currently hold.
 */
using System;
using UnityEngine;

namespace Passers
{
    [Serializable]
    public struct MinMaxValue
    {
        public float min, max;

        public MinMaxValue(float minValue, float maxValue)
        {
            min = minValue;
            max = maxValue;
        }

        public float GetRandom()
        {
            // The float overload of Random.Range returns a value between min and max, both ends
            // included.
            return UnityEngine.Random.Range(min, max);
        }
    }

    [CreateAssetMenu(menuName = "Passers/PasserDataBase")]
    public class PassersDataBase : ScriptableObject
    {
        [Serializable]
        public class PassersDataWeightedCollection : WeightedCollection<PassersData> { }

        public MinMaxValue countOnScene;
        public MinMaxValue delay;

        public PassersDataWeightedCollection data = new PassersDataWeightedCollection();

        /// <summary>
        /// Makes up to ten weighted draws and returns the first whose every condition evaluates
        /// true after Update. A missing condition counts as false, and an entry with no conditions
        /// always passes. If all ten draws fail, the result is null, which PassersController meets
        /// with a tenfold delay.
        /// </summary>
        public PassersData GetRandomPasserData()
        {
            PassersData pasData = null;
            bool canUse = false;

            for (int i = 0; !canUse && i < 10; i++)
            {
                canUse = true;
                pasData = data.GetRandomWeightedItem();

                for (int j = 0; j < pasData.condition.Count; j++)
                {
                    Assets.Scripts.Cutscene.ActionConditionBase condition = pasData.condition[j].GetCondition();
                    bool currentState = false;

                    if (condition != null)
                    {
                        condition.Update();
                        currentState = condition.GetState();
                    }

                    if (!currentState)
                    {
                        canUse = false;
                        pasData = null;

                        break;
                    }
                }
            }

            return pasData;
        }
    }
}

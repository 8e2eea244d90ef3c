/*
 * Describes buildings settings as serializable data: the asset lists buildings, each building
 * lists its steps in order, and each step holds its name, backoffice id, step type, shop status
 * and a customization price and sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static BuildingSettingsSpace.BuildingData.StepData;

namespace BuildingSettingsSpace
{
    [Serializable]
    public class BuildingData
    {
        [Serializable]
        public class StepData
        {
            [Serializable]
            public class CustomizationData
            {
                public int price;
                public string sprite;
            }

            public enum StepType
            {
                /// <summary>
                /// The @ lets the keyword default serve as a member name; as the first member it is
                /// 0, so a new step starts with this type.
                /// </summary>
                @default,
                progress,
                final
            }
            
            public string name;
            public int backofficeId;
            public StepType stepType;
            public Shop.Status status;
            public CustomizationData customizationData = new CustomizationData();
        }
        
        public string name;
        public List<StepData> steps = new List<StepData>();
    }

    [CreateAssetMenu(fileName = "BuildingsSettings", menuName = "Settings/Buildings Settings")]
    public class BuildingsSettings : ScriptableObject
    {
        public List<BuildingData> building = new List<BuildingData>();
    }
}

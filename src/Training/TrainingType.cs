/*
 * Wraps an animal type for the training tabs. It supplies the type's localized name from the
 * Journal table under the key AnimalArea.<type>.Name, plus a shared name for unavailable types.
 */
using Assets.Scripts.Core;
using UnityEngine;

namespace Training
{
    public class TrainingType
    {
        public AnimalType animalType;

        public string LocalizedAnimalTypeName
        {
            get
            {
                return Language.Get(string.Format("AnimalArea.{0}.Name", animalType),"Journal");
            }
        }
        
        public string UnavailableAnimalTypeName
        {
            get
            {
                return Language.Get("AnimalArea.UnavailableName.Name","Journal");
            }
        }
    }    
}

    /*
     * Asset of sign sprites; RandomSing returns one at an index from 0 to Length-1.
     */
    using UnityEngine;

    [CreateAssetMenu]
    public class SignChipSprites : ScriptableObject
    {
        public Sprite[] SignArray;

        public Sprite RandomSing()
        {
            return SignArray[Random.Range(0, SignArray.Length)];
        }
    }

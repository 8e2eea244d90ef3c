/*
 * The settings asset that lists every gift pack of the game (GiftsConstants names the packs the
 * code asks for).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gifts
{
    [CreateAssetMenu(menuName = "Gifts/All gifts packs")]
    public class AllGiftsPacks : ScriptableObject
    {
        public List<BasePack> packs = new List<BasePack>();

        /// <summary>
        /// The pack of that name, or null when there is none.
        /// </summary>
        public BasePack GetPack(string packName)
        {
            return packs.Find(x => x != null && x.name == packName);
        }
    }
}

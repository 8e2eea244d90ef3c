/*
 * Plain data holders on an empty Goods base class: each subclass only carries public counts or
 * amounts, such as moves, time and booster numbers, and has no behavior of its own.
 */
using UnityEngine;
using Match3Engine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class Goods
    {
        
    }

    public class ExtraMoves : Goods
    {
        public int Count;
    }
    
    public class ExtraTime : Goods
    {
        public int Count;
    }
    
    public class ExtraBundle : Goods
    {
        public int MovesCount;
        public float TimeAdd;
        public int BombsCount;
        public int DynamiteCount;
        public int WarheadsCount;
        public int LightningCount;
        public int HammerCount;
    }
    
    public class ReturnLizards : Goods
    {
        public int Count;
    }
}

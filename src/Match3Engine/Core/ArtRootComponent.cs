/*
 * Abstract contract for reading and setting a named art layer, with an optional number.
 */
using UnityEngine;
namespace Match3Engine.Core
{
    public abstract class ArtRootComponent : MonoBehaviour
    {
        public abstract string GetLayer();
        public abstract void SetLayer(string layer, int? number = null);
    }
}

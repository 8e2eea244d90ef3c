using System;
using UnityEngine;

public interface IUnityPoolable : IPoolable
{
    Action DespawnAction { get; set; }

    /// <summary>
    /// A workaround cause coroutines are not aviable for non-MonoBehaviour classes
    /// </summary>
    GameObject gameObject { get; }
}

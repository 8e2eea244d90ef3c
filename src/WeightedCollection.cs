/*
 * Picks items from a serialized list at random, either by each item's Weight or uniformly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weighted collection
/// </summary>
[Serializable]
public class WeightedCollection<T> where T : IWeightObject
{
    /// <summary>
    /// Built lazily and not serialized, so it is rebuilt after load. Once it is filled it is not
    /// refreshed, so items or weights changed later are not picked up.
    /// </summary>
    [NonSerialized]
    private float[] _weights;

    [SerializeField]
    private List<T> _collection = new List<T>();
    public List<T> Collection { get { return _collection; } protected set { _collection = value; } }

    private void Init()
    {
        _weights = new float[Collection.Count];

        for (int i = 0; i < Collection.Count; i++)
        {
            _weights[i] = Collection[i].Weight;
        }
    }

    /// <summary>
    /// Get weighted random item
    /// </summary>
    public T GetRandomWeightedItem()
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }

        // The weights line up index for index with Collection, so the sampled index selects the
        // item.
        return Collection[RandFuncs.Sample(_weights)];
    }

    /// <summary>
    /// Get random item
    /// </summary>
    public T GetRandomItem()
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }

        return Collection[RandFuncs.RndRange(Collection.Count)];
    }
}

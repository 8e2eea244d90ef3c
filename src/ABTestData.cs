/*
 * Serializable save section that stores an A/B test group identifier.
 */
using System;
using UnityEngine;

[Serializable]
public class ABTestData : BaseData
{
    public string groupId;

    public ABTestData() : base()
    {

    }
}

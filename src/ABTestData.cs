using System;
using OranskoyeSafari;
using UnityEngine;

[Serializable]
public class ABTestData : BaseData
{
    public string groupId;

    public ABTestData() : base()
    {

    }
}

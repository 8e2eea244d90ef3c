using System;
using OranskoyeSafari;
using UnityEngine;

[Serializable]
public class IAPData : BaseData
{
    public IAPHistory IAPHistory;

    public IAPData() : base()
    {

    }
}  

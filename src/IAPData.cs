using System;
using UnityEngine;

[Serializable]
public class IAPData : BaseData
{
    public IAPHistory IAPHistory;

    public IAPData() : base()
    {

    }
}  

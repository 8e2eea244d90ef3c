/*
 * Serializable save section wrapping the purchase history in an IAPHistory object.
 */
using System;
using UnityEngine;

[Serializable]
public class IAPData : BaseData
{
    public IAPHistory IAPHistory = new IAPHistory();

    public IAPData() : base()
    {

    }
}  

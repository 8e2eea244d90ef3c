/*
 * Holds the last WebGL session id and save time. Update does nothing, so no live state is copied
 * in on save.
 */
using Assets.Scripts.Core;
using System;
using UnityEngine;

[Serializable]
public class SessionsData : BaseData
{
    public SessionsData() { }

    public string WebGLLastSessionId { get; set; }
    public int WebGLLastSaveTime { get; set; }

    public override void Update() { }
}

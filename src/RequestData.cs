/*
 * Copies the pending request list between the save and the requests manager. Both directions share
 * the same list object rather than copying it, and both do nothing without a manager. Apply hands
 * the loaded list over, then fills requests once if the manager is not yet filled.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RequestData : BaseData
{
    [System.Serializable]
    public struct SRequest
    {
        public string id;
        public string name;
        public string pictureURL;
        public RequestInfo.RequestType requestType;
        public int index;
        public string pack;
    }

    public List<SRequest> requests = new List<SRequest>();

    public RequestData() { }

    public override void Update()
    {
        if (RequestsManager.HasInstance)
            requests = RequestsManager.Instance.requestsToSave;
    }

    public override void Apply()
    {
        if (!RequestsManager.HasInstance)
            return;

            RequestsManager.Instance.requestsToSave = requests;
        if (!RequestsManager.Instance.isFilled)
            RequestsManager.Instance.FillRequests();
    }
}

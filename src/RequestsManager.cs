/*
 * Keeps pending requests in two parallel lists: serializable records in requestsToSave for saving,
 * and RequestInfo objects in requests for use at runtime. FillRequests rebuilds the runtime
 * entries from the saved ones. AddRequest and RemoveRequest update both lists together, then raise
 * OnAddRequest with the new total, which also counts MessagesManager's incoming requests when
 * Facebook is logged in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RequestsManager : MonoSingleton<RequestsManager>
{

	#region Save
	[HideInInspector]
	public List<RequestData.SRequest> requestsToSave = new List<RequestData.SRequest>();
	#endregion
	/// <summary>
	/// Raised after both additions and removals, carrying the current request count rather than the
	/// change.
	/// </summary>
	public UnityEngine.Events.UnityAction<int> OnAddRequest;
	public List<RequestInfo> requests = new List<RequestInfo>();
	public bool isFilled;


	/// <summary>
	/// Appends to requests without clearing it first, so a second call adds every saved request
	/// again; isFilled only marks that this has run.
	/// </summary>
	public void FillRequests()
	{
		for (int i = 0, iCount = requestsToSave.Count; i < iCount; i++)
		{
			RequestInfo requestInfo;
			FacebookActions.FriendInfo friend = new FacebookActions.FriendInfo();
			friend.Id = requestsToSave[i].id;
			friend.Name = requestsToSave[i].name;
			friend.PictureUrl = requestsToSave[i].pictureURL;
			requestInfo = new RequestInfo(friend, requestsToSave[i].requestType, requestsToSave[i].index,
				requestsToSave[i].pack);
			requests.Add(requestInfo);
		}
		isFilled = true;
	}

	public void AddRequest(RequestInfo requestInfo)
	{
		if (requestInfo != null)
		{
			RequestData.SRequest request = new RequestData.SRequest();
			request.requestType = requestInfo.Type;
			request.index = requestInfo.Index;
			request.pack = requestInfo.Pack;
			// A request with no sender is stored with the placeholder id "0" and in-game gift name
			// and picture values, and the rebuilt RequestInfo carries the same values.
			request.id = requestInfo.Sender != null ? requestInfo.Sender.Id : "0";
			request.name = requestInfo.Sender != null ? requestInfo.Sender.Name : "ingameGift";
			request.pictureURL = requestInfo.Sender != null ? requestInfo.Sender.PictureUrl : "ingameGiftImage";
			requestsToSave.Add(request);
			FacebookActions.FriendInfo friend = new FacebookActions.FriendInfo();
			friend.Id = request.id;
			friend.Name = request.name;
			friend.PictureUrl = request.pictureURL;
			requests.Add(new RequestInfo(friend, request.requestType, request.index, request.pack));
			if (!FacebookActions.IsFacebookLoggedIn())
			{
				EventHelper.SafeCall(OnAddRequest, requests.Count);
			}
			else
			{
				EventHelper.SafeCall(OnAddRequest, requests.Count + SimpleMonoSingleton<MessagesManager>.Instance._allIncomingRequests.Count);
			}
		}
	}

	public void RemoveRequest(RequestInfo requestInfo)
	{
		if (requestInfo != null)
		{
			RequestData.SRequest request = new RequestData.SRequest();
			request.requestType = requestInfo.Type;
			request.index = requestInfo.Index;
			request.pack = requestInfo.Pack;
			request.id = requestInfo.Sender != null ? requestInfo.Sender.Id : "0";
			request.name = requestInfo.Sender != null ? requestInfo.Sender.Name : "ingameGift";
			request.pictureURL = requestInfo.Sender != null ? requestInfo.Sender.PictureUrl : "ingameGiftImage";
			// Rebuilds the saved record from the request's fields, and List.Remove drops the first
			// entry equal to it under SRequest's equality. When no entry is equal, requestsToSave
			// stays unchanged while requests still loses the object.
			requestsToSave.Remove(request);
			requests.Remove(requestInfo);
			if (!FacebookActions.IsFacebookLoggedIn())
			{
				EventHelper.SafeCall(OnAddRequest, requests.Count);
			}
			else
			{
				EventHelper.SafeCall(OnAddRequest, requests.Count + SimpleMonoSingleton<MessagesManager>.Instance._allIncomingRequests.Count);
			}
		}
	}
}

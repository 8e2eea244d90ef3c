/*
 * Exchanges Facebook life requests and gifts with the game server. Asking for or sending lives
 * first issues a Facebook request through FacebookActions, and posts to gifts.send only when that
 * reports success. Receiving runs two gifts.list queries, one for requests and one for gifts. It
 * rebuilds the incoming list from both and raises OnRequestsReady once both replies have arrived.
 * Accepting gifts or closing requests removes them locally, publishes the new count and posts to
 * gifts.accept. Senders that GetUserDataById cannot resolve are acknowledged on the server instead
 * of being listed.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Server;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MessagesManager : SimpleMonoSingleton<MessagesManager>
{
    private const string INCOMING = "gifts.list";
    private const string SEND_GIFT = "gifts.send";
    private const string ACCEPT_GIFT = "gifts.accept";

    private bool _receiverIsStarted;
    private float _receiverTimer;
    private const float RECEIVER_TIMEOUT = 5f;

    /// <summary>
    /// ReceiveMessages replaces this list with a new one. A reference handed out by OnRequestsReady
    /// therefore keeps the old contents after the next receive.
    /// </summary>
    public List<RequestInfo> _allIncomingRequests = new List<RequestInfo>();

    private string _fbToken;
    /// <summary>
    /// Counts the replies to the two list queries; each receive resets it.
    /// </summary>
    private int _responsesCount;

    public UnityAction<bool, List<RequestInfo>> OnRequestsReady;
    public UnityAction<int> UpdateMessagesCount;

    /// <summary>
    /// When already logged in, the token is read now. Otherwise a login handler is attached,
    /// removed first so repeated Init calls leave only one subscription.
    /// </summary>
    public void Init()
    {
        if (FacebookActions.IsFacebookLoggedIn())
        {
            _fbToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        }
        else
        {
            FacebookActions.OnFbLogin -= OnFbLogin;
            FacebookActions.OnFbLogin += OnFbLogin;
        }
    }

    private void OnDestroy()
    {
        FacebookActions.OnFbLogin -= OnFbLogin;
    }

    public void OnFbLogin(bool succes)
    {
        if (succes)
        {
            _fbToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        }
    }

    public void StartMessagesReceiver()
    {
        ReceiveMessages();
    }

    /// <summary>
    /// The body is built now but posted only if the Facebook request succeeds. The caller's
    /// callback gets the Facebook result, not the server's. requests: true is the same flag
    /// ReceiveMessages uses to list Request entries; gifts are sent and listed without it.
    /// </summary>
    public void AskLives(List<string> to, System.Action<bool> callBack = null)
    {
        JSONObject json = new JSONObject();
        JSONObject toArray = new JSONObject(JSONObject.Type.ARRAY);
        to.ForEach(x =>
        {
            toArray.Add(x);
        });
        json.AddField("to",toArray);
        json.AddField("requests",true);
        
        // Assigning replaces any handler left by an earlier AskLives or SendLives call.
        FacebookActions.FbRequestCallBack = (succes) =>
        {
            if (succes)
            {
                Server.Instance.RequestWithAuth(SEND_GIFT,json.ToString(),GameServer.Instance.GetAccount(),true);
            }
            if (callBack != null)
            {
                callBack(succes);
            }
        };
       
        FacebookActions.FacebookAskLives(to);
        
    }
    
    
    public void SendLives(List<string> to, bool byRequest = false, System.Action<bool> callBack = null)
    {
        // With an empty recipient list the method returns without calling callBack.
        if (to.Count == 0)
        {
            return;
        }
        
        JSONObject json = new JSONObject();
            
        JSONObject toArray = new JSONObject(JSONObject.Type.ARRAY);
        to.ForEach(x =>
        {
            toArray.Add(x);
        });
        json.AddField("to",toArray);
      
        
        FacebookActions.FbRequestCallBack = (succes) =>
        {
            if (succes)
            {
                // callBack gets true only when the server reports no error. A failed Facebook
                // request gives false without contacting the server.
                Server.Instance.RequestWithAuth(SEND_GIFT,json.ToString(),GameServer.Instance.GetAccount(),true,(s, e) =>
                {
                    if (callBack != null)
                    {
                        callBack(string.IsNullOrEmpty(e));
                    }
                });
            }
            else
            {
                if (callBack != null)
                {
                    callBack(false);
                }
            }
            
            
        };
       
        FacebookActions.FacebookSendLives(to);
    }

    /// <summary>
    /// For each sender, removes at most the first matching Gift entry, then publishes the new
    /// count. All senders are posted to gifts.accept, including any not in the local list. callBack
    /// receives the server's response and error strings.
    /// </summary>
    public void AcceptGift(List<string> senders, System.Action<string,string> callBack = null)
    {
        foreach (string sender in senders)
        {
            RequestInfo info = _allIncomingRequests.FirstOrDefault(o => o.Type == RequestInfo.RequestType.Gift && o.Sender.Id == sender);
            if (info != null)
            {
                _allIncomingRequests.Remove(info);
            }
        }
        
        if (UpdateMessagesCount != null)
        {
            UpdateMessagesCount(_allIncomingRequests.Count);
        }
        
        JSONObject json = new JSONObject();
            
        JSONObject fromArray = new JSONObject(JSONObject.Type.ARRAY);
        senders.ForEach(x =>
        {
            fromArray.Add(x);
        });
        json.AddField("from",fromArray);
        
        Server.Instance.RequestWithAuth(ACCEPT_GIFT,json.ToString(),GameServer.Instance.GetAccount(),true,callBack);
    }
    
    
    /// <summary>
    /// Single-sender form of the method above, with the same removal, count update and server post.
    /// </summary>
    public void AcceptGift(string sender, System.Action<string,string> callBack = null)
    {
        RequestInfo info = _allIncomingRequests.FirstOrDefault(o => o.Type == RequestInfo.RequestType.Gift && o.Sender.Id == sender);
        if (info != null)
        {
            _allIncomingRequests.Remove(info);
        }
        
        if (UpdateMessagesCount != null)
        {
            UpdateMessagesCount(_allIncomingRequests.Count);
        }
        
        JSONObject json = new JSONObject();
            
        JSONObject fromArray = new JSONObject(JSONObject.Type.ARRAY);
        fromArray.Add(sender);
        
        json.AddField("from",fromArray);
        
        Server.Instance.RequestWithAuth(ACCEPT_GIFT,json.ToString(),GameServer.Instance.GetAccount(),true,callBack);
    }
    
    /// <summary>
    /// Same flow as AcceptGift but for Request entries. The requests flag is added and no callback
    /// is taken.
    /// </summary>
    public void CloseRequest(List<string> askers)
    {
        foreach (string asker in askers)
        {
            RequestInfo info = _allIncomingRequests.FirstOrDefault(o => o.Type == RequestInfo.RequestType.Request && o.Sender.Id == asker);
            if (info != null)
            {
                _allIncomingRequests.Remove(info);
            }
        }
        
        if (UpdateMessagesCount != null)
        {
            UpdateMessagesCount(_allIncomingRequests.Count);
        }
        
        JSONObject json = new JSONObject();
            
        JSONObject fromArray = new JSONObject(JSONObject.Type.ARRAY);
        askers.ForEach(x =>
        {
            fromArray.Add(x);
        });
        json.AddField("from",fromArray);
        json.AddField("requests",true);
        
        Server.Instance.RequestWithAuth(ACCEPT_GIFT,json.ToString(),GameServer.Instance.GetAccount(),true);
        
    }
    

    /// <summary>
    /// Clears the list and reply counter, then issues both queries. When not logged in to Facebook,
    /// neither query runs and OnRequestsReady is never raised.
    /// </summary>
    private void ReceiveMessages()
    {
        _allIncomingRequests = new List<RequestInfo>();
        _responsesCount = 0;
        
        JSONObject jsonRequests = new JSONObject();
        jsonRequests.AddField("requests",true);
        
        if (FacebookActions.IsFacebookLoggedIn())
        {
            Server.Instance.RequestWithAuth(INCOMING, jsonRequests.ToString(), GameServer.Instance.GetAccount(), true, (response,error) =>
            {
                if (string.IsNullOrEmpty(error))
                {
                    JSONNode node = JSON.Parse(response);
                    JSONArray array = node["data"].AsArray;
                    
                    Dictionary<string,int> idx = new Dictionary<string, int>();
                    List<string> unknownUsers = new List<string>();
                    
                    // Tallies entries per user, but only the keys are used below. Several entries
                    // from one user therefore collapse into one RequestInfo; for example, users A,
                    // A, B give two entries.
                    for (int i = 0; i < array.Count; i++)
                    {
                        string user = array[i]["user"];
                        if (idx.ContainsKey(user))
                        {
                            idx[user] += 1;
                        }
                        else
                        {
                            idx.Add(user,1);
                        }
                    }

                    foreach (KeyValuePair<string, int> pair in idx)
                    {
                        // Unknown users are passed to CloseRequest, which closes them on the
                        // server. They were never added locally.
                        FacebookActions.FriendInfo info = FacebookActions.GetUserDataById(pair.Key);
                        if (info == null)
                        {
                            unknownUsers.Add(pair.Key);
                            continue;
                        }
                        RequestInfo reqInfo = new RequestInfo(info,RequestInfo.RequestType.Request, 0, "FacebookGifts");
                        _allIncomingRequests.Add(reqInfo);
                    }
                    
                    if (unknownUsers.Count > 0)
                    {
                        CloseRequest(unknownUsers);
                    }
                }

                // The argument is true when this query returned an error.
                OnReceiveRequstsList(!string.IsNullOrEmpty(error));
            });
        }
        
        
        if (FacebookActions.IsFacebookLoggedIn())
        {
            // No body, so the requests flag is absent and this query lists gifts.
            Server.Instance.RequestWithAuth(INCOMING, string.Empty, GameServer.Instance.GetAccount(), true, (response, error) =>
            {
                if (string.IsNullOrEmpty(error))
                {
                    JSONNode node = JSON.Parse(response);
                    JSONArray array = node["data"].AsArray;
                    
                    Dictionary<string,int> idx = new Dictionary<string, int>();
                    List<string> unknownUsers = new List<string>();
                    
                    for (int i = 0; i < array.Count; i++)
                    {
                        string user = array[i]["user"];
                        if (idx.ContainsKey(user))
                        {
                            idx[user] += 1;
                        }
                        else
                        {
                            idx.Add(user,1);
                        }
                    }

                    foreach (KeyValuePair<string, int> pair in idx)
                    {
                        FacebookActions.FriendInfo info = FacebookActions.GetUserDataById(pair.Key);
                        if (info == null)
                        {
                            unknownUsers.Add(pair.Key);
                            continue;
                        }

                        // Gift entries use Index 0 and pack FacebookGifts, the values the
                        // RequestsManager check below compares.
                        RequestInfo reqInfo = new RequestInfo(info, RequestInfo.RequestType.Gift, 0,"FacebookGifts");
                        
                        if (reqInfo.Sender != null)
                        {
                            _allIncomingRequests.Add(reqInfo);
                        }

                        if (RequestsManager.Instance.requests.Find(x => x.Type == reqInfo.Type && x.Index == reqInfo.Index && x.Pack == reqInfo.Pack) == null && reqInfo.Sender == null)
                        {
                            RequestsManager.Instance.AddRequest(reqInfo);
                        }
                    }

                    if (unknownUsers.Count > 0)
                    {
                        // Unknown gift senders go to AcceptGift, which posts them to gifts.accept.
                        // Nothing is added locally for them.
                        AcceptGift(unknownUsers);
                    }
                }

                OnReceiveRequstsList(!string.IsNullOrEmpty(error));
            });
        }
    }

    /// <summary>
    /// Raises the event only on the second reply, and only if still logged in. The error flag
    /// passed on comes from whichever reply arrived second.
    /// </summary>
    private void OnReceiveRequstsList(bool error)
    {
        _responsesCount++;
        if (FacebookActions.IsFacebookLoggedIn() && _responsesCount == 2)
        {
            if (OnRequestsReady != null)
            {
                OnRequestsReady(error,_allIncomingRequests);
            }

            _receiverTimer = RECEIVER_TIMEOUT;
            _receiverIsStarted = true;
        }
    }
}


/// <summary>
/// One incoming Facebook entry: its sender, its kind, and the Index and Pack values used to spot
/// duplicates in RequestsManager.
/// </summary>
public class RequestInfo
{
    public enum RequestType
    {
        Request,
        Gift
    }
    
    public FacebookActions.FriendInfo Sender;
    public RequestType Type;
    public System.Action<UIRequestItem> OnItemClick;
    public int Index;
    public string Pack;

    public RequestInfo(FacebookActions.FriendInfo sender, RequestType type)
    {
        Sender = sender;
        Type = type;
    }

    public RequestInfo(FacebookActions.FriendInfo sender, RequestType type, int index, string pack)
    {
        Sender = sender;
        Type = type;
        Index = index;
        Pack = pack;
    }
    
    
}

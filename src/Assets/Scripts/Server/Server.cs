/*
 * Sends HTTP requests to the game backend and drives startup and polling from a singleton that
 * survives scene loads. Every URL is the base URL plus "v2/" plus a path. POSTs carry a JSON body
 * and, for authorised calls, an Authorization header; GETs carry neither. EnterGame runs the
 * version check first, then fetches the bundle list (or falls back to the stored one) and finally
 * asks SceneLoader to load the initial bundles. After each state check, Update counts down 20
 * seconds and calls CheckServer again, which reports message counts through UpdateMessangesCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Assets.Scripts.Analytics.Core;
using Assets.Scripts.Core;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Server
{
	public class Server : MonoSingleton<Server>
	{
		public delegate void UpdateServer(JSONArray cls);

		/// <summary>
		/// Raw UTF-8 bytes of the last bundle-list response; it is reset to an empty array before
		/// each download.
		/// </summary>
		private byte[] _bundleList;

		public bool IgnoreServerSave;

		public bool Cheat;

		public bool DontLoadServerSave;

		/// <summary>
		/// Seconds between state checks; CheckServer resets the timer to the same value, 20.
		/// </summary>
		private const int CHECK_UPDATE_TIME = 20;

		private Server.UpdateServer _onCheckServer;

		private bool _receiverIsStarted;

		private float _receiverTimer;

		public UnityAction<int> UpdateMessangesCount;

		protected CheckResponce _checkRespone = new CheckResponce();

		/// <summary>
		/// Reused header dictionary for authorised POSTs; it is cleared before each request is
		/// built.
		/// </summary>
		private Dictionary<string, string> _cashedHeaders = new Dictionary<string, string>();

		public event Server.UpdateServer OnCheckServer
		{
			add
			{
				// Lock-free subscribe: retry the combine until no other thread has replaced the
				// delegate between the read and the CompareExchange.
				Server.UpdateServer updateServer = this._onCheckServer;
				Server.UpdateServer updateServer2;
				do
				{
					updateServer2 = updateServer;
					updateServer = Interlocked.CompareExchange<Server.UpdateServer>(ref this._onCheckServer, (Server.UpdateServer)Delegate.Combine(updateServer2, value), updateServer);
				}
				while (updateServer != updateServer2);
			}
			remove
			{
				Server.UpdateServer updateServer = this._onCheckServer;
				Server.UpdateServer updateServer2;
				do
				{
					updateServer2 = updateServer;
					updateServer = Interlocked.CompareExchange<Server.UpdateServer>(ref this._onCheckServer, (Server.UpdateServer)Delegate.Remove(updateServer2, value), updateServer);
				}
				while (updateServer != updateServer2);
			}
		}

		protected override void Init()
		{
			base.Init();
			UnityEngine.Object.DontDestroyOnLoad(this);
			if (!StorageController.HasInstance)
			{
				// Other code reads StorageController.Instance, so one is created here if none
				// exists yet.
				StorageController.CreateInstance(false);
			}
		}

		public void SheduleFbNotification(string key, int timeInSeconds = 0)
		{
			JSONObject parameters = new JSONObject(JSONObject.Type.OBJECT);
			parameters.AddField("template", key);
			// A timeout is sent only when positive; zero or a negative value leaves the server
			// default.
			if (timeInSeconds > 0)
			{
				parameters.AddField("timeout", timeInSeconds);
			}
			// The debug flag is read once here and captured, so a later change does not affect the
			// pending callback.
			bool writeLogs = ResourceManager.GetGeneralSettings().DebugMode;
			this.RequestWithAuth("notifications.enqueue", parameters, delegate(string resp, string error)
			{
				if (writeLogs)
				{
					UnityEngine.Debug.Log(resp);
				}
			});
		}

		public void PostSave(string body, Action<string, string> callback)
		{
			this.RequestWithAuth("state.save", body, callback);
		}

		/// <summary>
		/// Builds {"action":"payment","data":{productId, localizedPrice, currencyCode, inUsd}} and
		/// posts it to v2/log without auth or a callback, so the response is discarded.
		/// </summary>
		public void SaveMoney(string id, string money, string code, string usd)
		{
			JSONObject payment = new JSONObject();
			payment.AddField("action", "payment");
			JSONObject paymentData = new JSONObject();
			paymentData.AddField("productId", id);
			paymentData.AddField("localizedPrice", money);
			paymentData.AddField("currencyCode", code);
			paymentData.AddField("inUsd", usd);
			payment.AddField("data", paymentData);
			base.StartCoroutine(this.SaveMoneyToServer(payment));
		}

		private IEnumerator SaveMoneyToServer(JSONObject json)
		{
			string url = ConstantsNetwork.GetBaseURL() + "v2/" + "log";
			byte[] body = Encoding.UTF8.GetBytes(json.ToString());
			WWW request = new WWW(url, body);
			yield return request;
			request.Dispose();
			yield break;
		}

		public void DelayedCheckServer(float time)
		{
			base.StartCoroutine(this.DelayedCheck(time));
		}

		private IEnumerator DelayedCheck(float time)
		{
			yield return new WaitForSeconds(time);
			this.CheckServer();
			yield break;
		}

		public void CheckServer()
		{
			// The callback restarts the 20-second countdown before it checks the error, so polling
			// continues after failed checks.
			this.RequestWithAuth("state.check", string.Empty, delegate(string resp, string error)
			{
				this._receiverIsStarted = true;
				this._receiverTimer = 20f;
				if (error == null)
				{
					if (string.IsNullOrEmpty(resp))
					{
						if (this._onCheckServer != null)
						{
							this._onCheckServer(null);
						}
						return;
					}
					// Overwrites the shared response object in place, so any field missing from
					// resp keeps its value from the previous check.
					JsonUtility.FromJsonOverwrite(resp, this._checkRespone);
					if (this._checkRespone.Status != GameServerResponseStatus.Ok)
					{
						if (this._onCheckServer != null)
						{
							this._onCheckServer(null);
						}
						return;
					}
					int requests = this._checkRespone.data.requests;
					int gifts = this._checkRespone.data.gifts;
					// Example: 2 requests and 3 gifts from the server plus 1 local request gives a
					// count of 6; the local list is added only when a listener is set.
					int messagesCount = requests + gifts;
					if (this.UpdateMessangesCount != null)
					{
						messagesCount += MonoSingleton<RequestsManager>.Instance.requests.Count;
						this.UpdateMessangesCount(messagesCount);
					}
				}
				else
				{
					UnityEngine.Debug.Log("check error:" + error);
				}
			});
		}

		public void PostSave(string data)
		{
		}

		public void EnterGame()
		{
			// Bundles are fetched only when CheckVersion invokes its callback, which a hard-update
			// popup prevents.
			this.CheckVersion(delegate
			{
				this.GetBundleList();
				if (AnalyticsController.HasInstance)
				{
					string actualId = GameServer.Instance.GetActualId;
					if (!string.IsNullOrEmpty(actualId))
					{
						AnalyticsController.Instance.SetUserID(actualId);
					}
				}
			});
		}

		public void ForceEnterGame()
		{
			// Skips the version check and the network, and relies on the bundle list stored on the
			// device.
			if (AnalyticsController.HasInstance)
			{
				string actualId = GameServer.Instance.GetActualId;
				if (!string.IsNullOrEmpty(actualId))
				{
					AnalyticsController.Instance.SetUserID(actualId);
				}
			}
			this.ForceBundleList();
		}

		public void CheckVersion(System.Action callback)
		{
			this.Request("versions", delegate(string resp, string error)
			{
				if (error == null)
				{
					try
					{
						JSONNode versions = JSON.Parse(resp);
						// Reads data[platform] as the latest build and data[platform + "Least"] as
						// the minimum allowed build; a missing or non-numeric value throws into
						// the catch below.
						int latestVersion = Convert.ToInt32((string)versions["data"][ConstantsNetwork.GetPlatformType()]);
						int leastVersion = Convert.ToInt32((string)versions["data"][ConstantsNetwork.GetPlatformType() + "Least"]);
						int buildNumber = ResourceManager.GetGeneralSettings().GetBuildNumber();
						UIUpdatePopup window = UIMainController.Instance.GetWindow<UIUpdatePopup>("UpdatePopup");
						// A zero build number or version disables that comparison. Example: build
						// 105, least 100, latest 110 gives a soft update.
						if (buildNumber > 0 && leastVersion > 0 && buildNumber < leastVersion)
						{
							window.updateType = UIUpdatePopup.UpdateType.HardUpdate;
							// The hard-update popup gets an empty callback, so startup stops here.
							window.OpenPopup(delegate(PopupCallbackParameters x)
							{
							});
							return;
						}
						if (buildNumber > 0 && latestVersion > 0 && buildNumber < latestVersion)
						{
							window.updateType = UIUpdatePopup.UpdateType.SoftUpdate;
							window.OpenPopup(delegate(PopupCallbackParameters x)
							{
								callback();
							});
							return;
						}
					}
					catch (Exception exception)
					{
						UnityEngine.Debug.LogError(exception);
					}
				}
				// Reached on a network error, on a parse exception, or when the build is current,
				// so startup continues in each of those cases.
				callback();
			});
		}

		public void GetBundleList()
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("Downloading savefile from server");
			}
			this.DownloadBundleList();
		}

		public void ForceBundleList()
		{
			this.OnDownloadBundleList();
		}

		private void DownloadBundleList()
		{
			this._bundleList = new byte[0];
			int majorBundleVersionInt = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
			string path = string.Format("{0}/{1}/{2}", "bundles/", ConstantsNetwork.GetBundleType(), majorBundleVersionInt);
			// On a failed download, the stored list is used if present; otherwise a
			// lost-connection popup retries the download. On success, a list that fails processing
			// shows an error popup that also retries.
			this.Request(path, delegate(string resp, string error)
			{
				if (!string.IsNullOrEmpty(error))
				{
					UnityEngine.Debug.LogWarning(new Exception("Bundle list download failed " + error));
					bool hasCachedList = StorageController.Instance.ReadBundlesJson();
					if (!hasCachedList)
					{
						this.ShowLostConnectionPopup(delegate
						{
							this.DownloadBundleList();
						});
						return;
					}
				}
				else
				{
					UnityEngine.Debug.LogWarning("Bundle list downloaded!");
					this._bundleList = Encoding.UTF8.GetBytes(resp);
					bool processed = StorageController.Instance.ProcessBundleList(this._bundleList);
					if (!processed)
					{
						UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupSomethingWentWrong(delegate(PopupCallbackParameters x)
						{
							this.DownloadBundleList();
						});
						return;
					}
				}
				// Reached when a fresh list was processed or a stored list was read after a
				// download error.
				MonoSingleton<SceneLoader>.Instance.LoadInitialBundles();
			});
		}

		private void OnDownloadBundleList()
		{
			bool hasCachedList = StorageController.Instance.ReadBundlesJson();
			if (!hasCachedList)
			{
				this.ShowLostConnectionPopup(delegate
				{
					this.DownloadBundleList();
				});
				return;
			}
			MonoSingleton<SceneLoader>.Instance.LoadInitialBundles();
		}

		private void ShowLostConnectionPopup(System.Action onReconnect)
		{
			UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupFirstLoad(delegate(PopupCallbackParameters x)
			{
				onReconnect();
			});
		}

		public void GetSpecialOffers(Action<bool, string> callback)
		{
			JSONObject parameters = new JSONObject();
			parameters.AddField("platform", ConstantsNetwork.GetPlatformType());
			parameters.AddField("gameversion", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
			parameters.AddField("version", MonoSingleton<AssetBundlesLoader>.Instance.GetServerBundleParams("uibundle").version);
			this.Request("offers", parameters, delegate(string resp, string error)
			{
				callback(!string.IsNullOrEmpty(resp), resp);
			});
		}

		public void Request(string path, JSONObject json, Action<string, string> callBack = null)
		{
			// A fresh header dictionary per call lets Post add Content-Type without colliding with
			// another request.
			base.StartCoroutine(this.Post(path, json, new Dictionary<string, string>(), callBack));
		}

		public void Request(string path, Action<string, string> callBack = null)
		{
			base.StartCoroutine(this.Get(path, callBack));
		}

		public void RequestWithAuth(string path, JSONObject json, Action<string, string> callBack = null)
		{
			this.RequestWithAuth(path, json.ToString(), callBack);
		}

		[Obsolete("DONT USE IT, REMOVE THIS IN NEXT UPDATE, USE GAMESERVER")]
		public void RequestWithAuth(string path, string json, GameServerAccount authAccount, bool useFBAuthIsExists, Action<string, string> callBack = null)
		{
			// Cleared first because Post adds Content-Type to this same dictionary, and
			// Dictionary.Add throws on a key already present.
			this._cashedHeaders.Clear();
			if (authAccount != null)
			{
				// With no account, no Authorization header is sent. The auth type is facebook when
				// useFBAuthIsExists is true, otherwise passport.
				this._cashedHeaders.Add("Authorization", authAccount.GetAuthorizationString((!useFBAuthIsExists) ? GameServerAuthType.passport : GameServerAuthType.facebook));
			}
			base.StartCoroutine(this.Post(path, json, this._cashedHeaders, callBack));
		}

		public void RequestWithAuth(string path, string json, Action<string, string> callBack = null)
		{
			string actualUserToken = UserAccountController.Instance.GetActualUserToken();
			string serverAuthType = UserAccountController.Instance.GetServerAuthType();
			this._cashedHeaders.Clear();
			// The header value is the auth type, a space, then the user token.
			this._cashedHeaders.Add("Authorization", serverAuthType + " " + actualUserToken);
			base.StartCoroutine(this.Post(path, json, this._cashedHeaders, callBack));
		}

		private IEnumerator Post(string path, JSONObject json, Dictionary<string, string> headers, Action<string, string> callBack = null)
		{
			// A null JSON object becomes an empty string, which the string overload sends as "{}".
			string data = (json == null) ? string.Empty : json.ToString();
			yield return base.StartCoroutine(this.Post(path, data, headers, callBack));
			yield break;
		}

		private IEnumerator Post(string path, string data, Dictionary<string, string> headers, Action<string, string> callBack = null)
		{
			string url = ConstantsNetwork.GetBaseURL() + "v2/" + path;
			byte[] body;
			if (string.IsNullOrEmpty(data))
			{
				body = Encoding.UTF8.GetBytes("{}");
			}
			else
			{
				body = Encoding.UTF8.GetBytes(data);
			}
			// Adds to the caller's dictionary, so a dictionary that already holds Content-Type
			// makes this throw.
			headers.Add("Content-Type", "application/json");
			WWW request = new WWW(url, body, headers);
			yield return request;
			if (callBack != null)
			{
				// On failure the callback receives an empty response together with the error text;
				// on success the error is null.
				string response = string.Empty;
				if (request.error == null)
				{
					response = Encoding.UTF8.GetString(request.bytes);
				}
				callBack(response, request.error);
			}
			request.Dispose();
			yield break;
		}

		private IEnumerator Get(string path, Action<string, string> callBack = null)
		{
			string url = ConstantsNetwork.GetBaseURL() + "v2/" + path;
			WWW request = new WWW(url);
			yield return request;
			if (callBack != null)
			{
				string response = string.Empty;
				if (request.error == null)
				{
					response = Encoding.UTF8.GetString(request.bytes);
				}
				callBack(response, request.error);
			}
			request.Dispose();
			yield break;
		}

		private void Update()
		{
			if (this._receiverIsStarted)
			{
				this._receiverTimer -= Time.deltaTime;
				if (this._receiverTimer <= 0f)
				{
					// The flag is cleared so that only one check is pending; that check's response
					// restarts the countdown.
					this._receiverIsStarted = false;
					this.CheckServer();
				}
			}
		}
	}
}

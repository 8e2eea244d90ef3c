/*
 * Runs the client side of the game server session as a lazily built singleton that holds the
 * current account, the online flag, the A/B group ids and a server clock. Login posts link.login,
 * and OnFirstLogin either adopts the returned account, relinks the stored one or hands both to the
 * conflict resolver. Save uploads allow one request in flight per account, keep at most one
 * waiting body, and chain it from OnUploadSave. A periodic check is driven by NextCheckTime:
 * GameServerUpdater polls it, CheckServer parks it at Single.MaxValue while a request is out, and
 * OnCheckServer sets the next time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton.
/// </summary>
public class GameServer
{
	private static GameServer _instance = null;

	/// <summary>
	/// UserAccountData snapshot used for the login and link bodies; UpdateAccountData and
	/// UploadSave compare it with a fresh one to detect changed service ids.
	/// </summary>
	private string _gameToken;

	private UserAccountData _accountData;
	private GameServerAccount _currentAccount;
	/// <summary>
	/// Account returned by a login whose token differs from the stored one; it lives only until the
	/// conflict is resolved, the account is changed or a service is linked.
	/// </summary>
	private GameServerAccount _conflictAccount;
	private bool _isOnline = false;
	private List<string> _ABTestGroupIds = new List<string>();

	private GameServerTimer _gsTimer = new GameServerTimer();

	private SavesConflictResolver _conflictResolver = new SavesConflictResolver();
	private SessionTracker _sessionTracker = new SessionTracker();

	private GameServerAPI API { get { return GameServerAPI.Instance; } }

	/// <summary>The actual id</summary>
	public string GetActualId { get { return _currentAccount.Id; } }

	private GameServer ()
	{
		// Null values from storage become empty strings, so an install with no stored token
		// reaches the first-account branch of OnFirstLogin.
		var gameID = GlobalStorageController.Instance.LocalStorage.GetGameId() ?? string.Empty;
		var gameToken = GlobalStorageController.Instance.LocalStorage.GetGameToken() ?? string.Empty;
		_accountData = new UserAccountData();
		_currentAccount = new GameServerAccount(gameID, gameToken, null);
		// Parked at the maximum so the updater does not fire before EnableAutoChecker runs the
		// first check and schedules the next one.
		NextCheckTime = Single.MaxValue;
	}

	public static GameServer Instance
	{
		get
		{
				// On first access the instance is built and then StartUpdater attaches the
				// per-frame updater and starts the check cycle with the default interval.
				if (_instance == null)
					{
						_instance = new GameServer();
						_instance.StartUpdater();
					}
				return _instance;
			}
	}

	public int AutoCheckerInterval { get; private set; }

	public float NextCheckTime { get; private set; }

	public bool IsAutoCheckerEnabled
	{
		// An interval of 0, as set by DisableAutoChecker, stops the periodic reschedule; one-shot
		// checks through DelayedCheck still work.
		get { return AutoCheckerInterval > 0; }
	}

	public List<string> GetABTestGroupIds()
	{
		return _ABTestGroupIds;
	}

	public SessionTracker SessionTracker { get { return _sessionTracker; }}

	public string GetCurrentSessionId() 
	{
		// "UNAUTH" is returned while no session exists, so the session comparison in
		// OnTrackEventOffline fails for packs recorded under a real session.
		return _currentAccount.IsAuthorized(GameServerAuthType.Session) ? _currentAccount.Session : "UNAUTH";
	}		

	public bool IsOnline()
	{
		return _isOnline;
	}

	public void SendLog(string logs)
	{
		var request = new GameServerPostRequest<string, BaseServerResponce>();
		request.path = "log.add";
		request.postData = logs;
		API.Post(request, _currentAccount);		
	}


	public void TryLogin(System.Action callback, System.Action responceCallback)
	{
		Login(callback, responceCallback);
	}

	public void UpdateAccountData()
	{
		// While a login is in flight the snapshot is left alone; Login would return early anyway
		// because the account is not Unlinked.
		if (_currentAccount.LinkingState == AccountLinkingState.Linking) {
			return;
		}
		var newAccountData = new UserAccountData();
		// When any service id differs, the account is unlinked first so that Login, which only
		// runs from Unlinked, sends a fresh link.login with the new ids.
		if (_accountData.IsChanged(newAccountData)) {
			_accountData = newAccountData;
			_currentAccount.Unlink();
			Login(() => {}, null);
		}
	}

	public void LoadSave(GameServerAccount account, Action<SaveResponce> callback)
	{
		var request = new GameServerPostRequest<string, SaveResponce>();
		request.path = "state.load";
		// The wrapper applies server flags and the clock before the caller's callback sees the
		// reply.
		request.callback = (x) => OnLoadSave(x, callback);
		API.Post(request, account);
	}

	public void UploadSave(SaveUserData data)
	{
		UploadSave(_currentAccount, data);
	}

	public void UploadSavePublic(GameServerAccount account, SaveUserData data)
	{
		UploadSave(account, data);
	}

	public void LinkService(GameServerAccount conflictAccount, string reason)
	{
		// Clears any pending account conflict before linking the service on the current account.
		_conflictAccount = null;
		LinkService(reason);
	}

	public void ChangeAccount(GameServerAccount newAccount)
	{
		// The new account's id and token are stored locally so the next start logs in with them.
		_currentAccount = newAccount;
		GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
		GlobalStorageController.Instance.LocalStorage.SaveGameToken(_currentAccount.Token);
		_conflictAccount = null;
	}

	public void CheckServer()
	{
		// Without a session no request is sent; with auto checking on, the next attempt is simply
		// rescheduled one interval later.
		if (!_currentAccount.IsAuthorized(GameServerAuthType.Session)) {
			if (IsAutoCheckerEnabled) {
				NextCheckTime = Time.time + AutoCheckerInterval;
			}
			return;
		}
		var request = new GameServerPostRequest<string, CheckResponce>();
		request.path = "state.check";
		request.callback = OnCheckServer;
		// Parking NextCheckTime here keeps the updater from sending duplicate checks while this
		// one is pending; OnCheckServer sets it again.
		NextCheckTime = Single.MaxValue;
		API.Post(request, _currentAccount);
	}

	public void EnableAutoChecker(int interval = 20)
	{
		// Sets the interval, then checks at once; the response schedules the next check at
		// Time.time plus the interval, e.g. 100 + 20 = 120.
		AutoCheckerInterval = interval;
		CheckServer();
	}

	public void DisableAutoChecker()
	{
		AutoCheckerInterval = 0;
		NextCheckTime = Single.MaxValue;
	}

	public void DelayedCheck(float time = Constants.FACEBOOK_REQUESTS_SHORT_DELAY)
	{
		// One-shot check: it overrides any scheduled time, so it can also bring a check sooner or
		// later than the auto checker would.
		NextCheckTime = Time.time + time;
	}

	[Obsolete("REMOVE IT AT NEXT UPDATE")]
	public GameServerAccount GetAccount()
	{
		return _currentAccount;
	}

	public void SendFBRequest(string path, JSONObject json, GameServerResponseDataType respDataType = GameServerResponseDataType.JSONClass, System.Action<GameServerResponse> callback = null)
	{
		// Session auth is preferred; Facebook auth is the fallback, and with neither the request
		// is dropped without calling the callback.
		var authType = GameServerAuthType.Session;
		if (!_currentAccount.IsAuthorized(GameServerAuthType.Session)) {
			if (_currentAccount.IsAuthorized(GameServerAuthType.Facebook)) {
				authType = GameServerAuthType.Facebook;
			} else {
				return;
			}
		}
		var request = new GameServerPostRequest<string, GameServerResponse>();
		request.path = path;
		request.callback = (x) => OnSendFBRequest(path, x, callback); 
		request.postData = json.ToString();
		API.Post(request, _currentAccount, authType);
	}

	public void ScheduleFBNotification(string key, int timeInSeconds = 0)
	{
		// Notifications go out through the same Session-or-Facebook route, with no callback.
		SendFBRequest("notifications.enqueue", GetFBNotificationPostData(key, timeInSeconds));
	}

	public void ValidatePurchase(DepositDTO depositData, System.Action<ValidationResult, ValidationResponse.ValidationData> onValidateCallback)
	{
		var request = new GameServerPostRequest<string, ValidationResponse>();
		request.path = "track.deposit";
		request.postData = JsonUtility.ToJson(depositData);
		request.callback = (x) => OnValidatePurchase(x, onValidateCallback);
		API.Post(request, _currentAccount);
	}

	public void TrackEvent(JSONObject eventData)
	{
		var request = new GameServerPostRequest<string, BaseServerResponce>();
		request.path = "track";
		request.postData = eventData.ToString();
		API.Post(request, _currentAccount);
	}

	public void TrackOfflineEvent(GameServerOfflineEventsPack ep, System.Action<GameServerResponseStatus> callback)
	{
		// Packs without a session are skipped and their callback is never invoked.
		if (!ep.IsAuthorized(GameServerAuthType.Session)) {
			return;
		}
		var request = new GameServerPostRequest<string, GameServerResponse<TrackOfflineEventResponseDTO>>();
		request.path = "track.offline";
		// The pack's own credentials are passed to Post, so the events are sent under the session
		// they were recorded with, not the current one.
		request.postData = SerializationUtils.SerializeIfNotString<OfflineEventsPackDTO>(new OfflineEventsPackDTO(ep.List));
		request.callback = (x) => OnTrackEventOffline(x, ep.SessionId, callback);
		API.Post(request, ep);
	}

	public GameServerTimerResult GetServerTime()
	{
		return _gsTimer.GetCurrentServerTS();
	}

	public void StartUpdater()
	{
		API.gameObject.GetComponent<GameServerUpdater>().StartUpdater(this);
		EnableAutoChecker();
	}

	/// <summary>
	/// Only an Unlinked account starts a login; in any other state the callback runs at once.
	/// StartLinking marks the account before the post, so repeated calls while it is in flight take
	/// the early return.
	/// </summary>
	void Login(System.Action callback, System.Action responceCallback)
	{
		if (_currentAccount.LinkingState != AccountLinkingState.Unlinked)  {
			callback();
			return;
		}		
		_currentAccount.StartLinking();
		var request = new GameServerPostRequest<string, LoginResponse>();
		request.path = "link.login";
		request.postData = GetLoginPostData(_currentAccount.Token, _accountData);
		request.callback = (x) => {
			if(responceCallback != null)
				responceCallback();
			OnFirstLogin(x, callback);
		};
		// No credentials are passed, so this post carries no Authorization header; the stored game
		// token travels in the body instead.
		API.Post(request);
	}

	void LinkService(string reason)
	{
		var serviceData = GetLinkServicePostData(_accountData, reason);
		// An unknown service name or an empty token gives no body; the account is unlinked and
		// nothing is sent.
		if (serviceData == null) {
			_currentAccount.Unlink();
			return;
		}
		var request = new GameServerPostRequest<string, BaseServerResponce>();
		request.path = "link.service";
		request.postData = serviceData;
		request.callback = (x) => OnLinkService(x, _currentAccount);
		// Uses Bearer authorization; a successful link re-uploads the local saves through
		// OnLinkService.
		API.Post(request, _currentAccount, GameServerAuthType.Bearer);
	}

	void UploadSave(GameServerAccount account, SaveUserData data)
	{
		// The checks run in order: not linked triggers a login, changed service ids trigger a
		// relink, an unsynchronized account or an active resolution goes to the resolver, and only
		// then is the save built and sent.
		if (account.LinkingState != AccountLinkingState.Linked) {
			TryLogin(() => {}, null );
			return;
		}
				
		var accountData = new UserAccountData();

		if (_accountData.IsChanged(accountData)) {
			_accountData = accountData;
			_currentAccount.Unlink();
			TryLogin(() => {}, null );
			return;
		}
		if (!_currentAccount.IsSynchronized()) {
			_conflictResolver.ResolveSaveConflictOnStart(account,(x) => {});
			return;
		}

		if (_conflictResolver.CurrentResolveStatus == ResolveStatus.ResolvingSaves) {
			_conflictResolver.ResolveSaveConflictOnStart(account,(x) => {});
			return;
		}

		if (_conflictResolver.CurrentResolveStatus == ResolveStatus.ResolvingSavesOnMismatch) {
			_conflictResolver.ResolveSaveConflictOnMismatch( account, (x) => {});
			return;
		}
		
		var postData = GetUploadSavePostData(account, data);
		// A null body means another upload is in flight and this save is now the waiting body, so
		// nothing is posted here.
		if (postData != null) {
			UploadSave(account);
		}
	}

	void UploadSave(GameServerAccount account)
	{
		var request = new GameServerPostRequest<SaveRequest, SaveResponce>();
		request.path = "state.save";
		// The typed request object is posted, and its ToString gives the JsonUtility JSON.
		request.postData = account.InProgressSaveRequestBody;
		request.callback = (x) => OnUploadSave(x, account);
		API.Post(request, account);
	}

	private void OnFirstLogin(LoginResponse response, System.Action callback)
	{
		SaveUserData localSaves;
		// Any failed login, including a transport error, leaves the account Unlinked so a later
		// TryLogin or UploadSave can retry.
		if (response.Status != GameServerResponseStatus.Ok) {
			localSaves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
			if (localSaves == null)
  			localSaves = GlobalStorageController.Instance.LocalStorage.GetNewLocalSaves();

			_currentAccount.Unlink();
			callback();
			return;
		}
		_isOnline = true;
		var data = response.data;
		// A reply without a token or session is treated like a failure, even though the server was
		// reached and the online flag is already set.
		if (String.IsNullOrEmpty(data.token) || String.IsNullOrEmpty(data.session)) {
			localSaves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
			_currentAccount.Unlink();
			callback();
			return;
		}
		_ABTestGroupIds = new List<string>(data.ab);
		// No stored token means this device had no account, so the server's account is adopted as
		// it is, stored, and its saves are reconciled.
		if (string.IsNullOrEmpty(_currentAccount.Token)) {
			_currentAccount = new GameServerAccount(data.id, data.token, data.session);
			GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
			GlobalStorageController.Instance.LocalStorage.SaveGameToken(_currentAccount.Token);
			_conflictResolver.ResolveSaveConflictOnStart(_currentAccount, (x) => {callback();} );
			return;
		}
		// The server confirmed the stored token; the account is linked with the new session and,
		// when the saves already match, the login ends here.
		if (_currentAccount.Token.Equals(data.token)) {
			_currentAccount.SetLinked(data.session);
			if (_currentAccount.IsSynchronized()) {
				callback();
				return;
			}
			GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
			GlobalStorageController.Instance.LocalStorage.SaveGameToken(_currentAccount.Token);
			_conflictResolver.ResolveSaveConflictOnStart(_currentAccount, (x) =>  {callback();} );
			return;
		}
		// The server returned a different account, so the current one is unlinked and both go to
		// the account-conflict resolver with the server's reason.
		_currentAccount.Unlink();
		_conflictAccount = new GameServerAccount(data.id, data.token, data.session);
		_conflictResolver.ResolveAccountConflictOnStart(_currentAccount, _conflictAccount, data.reason, (x) => { callback(); } );
	}

	private void OnLinkService(BaseServerResponce response, GameServerAccount acc)
	{
		// Only a successful link triggers a save upload; failures are ignored here.
		if (response.Status == GameServerResponseStatus.Ok) {
			var savesData = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
			UploadSave(_currentAccount, savesData);
		}
	}

	private void OnLoadSave(SaveResponce response, Action<SaveResponce> callback)
	{
		try
		{
			if (response != null && response.data != null)
			{
				// The reply's debug and qa flags overwrite the general settings, and its ts string
				// updates the server clock.
				ResourceManager.GetGeneralSettings().serverDebugMode = response.data.debug;
				ResourceManager.GetGeneralSettings().serverTestMode = response.data.qa;
				_gsTimer.UpdateServerTS(ParseLongFixed(response.data.ts));
			}
			if (ResourceManager.GetGeneralSettings().DisableDebugLogger && !ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.logger.logEnabled = false;
			}
			// Exceptions from the caller's callback are also caught and logged, together with the
			// reply status.
			callback(response);
		}
		catch (Exception e)
		{
			Debug.LogException(new Exception(String.Format("OnLoadSave Error {0}",response != null ? response.Status.ToString() : "null"), e));
		}
	}

	private void OnUploadSave(SaveResponce response, GameServerAccount account)
	{
		try
		{
			// Cleared first so that the next GetUploadSavePostData starts a new upload instead of
			// queuing.
			account.InProgressSaveRequestBody = null;
			if (response.Status == GameServerResponseStatus.Ok)
			{
				string newDate = response.data.date;
				_gsTimer.UpdateServerTS(ParseLongFixed(response.data.ts));
				account.SaveDate = newDate;
				GlobalStorageController.Instance.LocalStorage.SetLastSaveDate(newDate);
				if (account.DelayedSaveRequestBody != null)
				{
					account.InProgressSaveRequestBody = account.DelayedSaveRequestBody;
					account.DelayedSaveRequestBody = null;
					// The waiting save was built against the older date, so its previous field is
					// set from the date this reply just stored before it is sent.
					account.InProgressSaveRequestBody.previous = ParseLongFixed(account.SaveDate);
					UploadSave(account);
				}			
			}
			else if (response.Status == GameServerResponseStatus.GameError && response.code == 100)
			{
				account.DelayedSaveRequestBody = null;
				_conflictResolver.ResolveSaveConflictOnMismatch(account, 
					(x) => {});
			}
			else if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.LogFormat("OnUploadSave {0} {1}",response.Status,response.code);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(new Exception(String.Format("OnUploadSave Error {0}",response != null ? response.Status.ToString() : "null"), e));
		}
	}

	private void OnCheckServer(CheckResponce response)
	{
		// Rescheduled before anything else, so the cycle continues even if the reply is an error
		// or the handling below throws.
		if (IsAutoCheckerEnabled) {
			NextCheckTime = Time.time + AutoCheckerInterval;
		}
		_isOnline = response.Status == GameServerResponseStatus.Ok;
		if (response.Status == GameServerResponseStatus.Ok) {
			var data = response.data;
			ValidateNextIAP();
			SessionTracker.TrackOfflineEvents();

			if (data.isForcedToGetLogs && LogSystem.LogManager.HasInstance)
			{
				LogSystem.LogManager.Instance.UploadToServer(null);
			}
			// Server requests and gifts are added to locally held requests, e.g. 2 + 3 + 1 queued
			// = 6 passed to the message counter.
			int requestsCount = data.requests + data.gifts;
			if (RequestsManager.HasInstance)
			{
				requestsCount += RequestsManager.Instance.requests.Count;
			}
			EventHelper.SafeCall(MessagesManager.Instance.UpdateMessagesCount, requestsCount);
		}
	}

	private void OnSendFBRequest(string path, GameServerResponse response, System.Action<GameServerResponse> callback)
	{
		DebugResponse("ON_FB_RESPONSE_" + path, response);
		
		if (callback != null) {
			callback(response);
		}
	}

	private void OnValidatePurchase(ValidationResponse response,  System.Action<ValidationResult, ValidationResponse.ValidationData> callback)
	{
		if (callback != null) {
			if (response.Status == GameServerResponseStatus.Ok) {
				if (response.data != null) {
					Debug.Log("Received transaction id = " + response.data.id + " " + response.data.test);
					// The data.test flag picks SuccessTest over Success, and the server's
					// validation data goes with it.
					callback(response.data.test ? ValidationResult.SuccessTest : ValidationResult.Success, response.data);
				} else {
					// An Ok reply without data counts as Failed, while a non-Ok reply counts as
					// Error.
					callback(ValidationResult.Failed, null);
				}
			} else {
				callback(ValidationResult.Error, null);
			}
		}
	}

	private void OnTrackEventOffline(GameServerResponse<TrackOfflineEventResponseDTO> response, string sid, System.Action<GameServerResponseStatus> callback)
	{
		// The caller always gets the status first; the session rotation below only runs if the
		// pack belongs to the current session.
		callback(response.Status);
		if (response.Status == GameServerResponseStatus.Ok && response.data != null && sid.Equals(GetCurrentSessionId())) {
			string newSessionId = response.data.session;
			// Both the account and the session tracker move from the old session id to the new
			// one, so later events use the rotated id.
			if (!String.IsNullOrEmpty(newSessionId) && _currentAccount.IsAuthorized(GameServerAuthType.Session)) {
				string oldSessionId = _currentAccount.Session;
				_currentAccount.UpdateSessionId(newSessionId);
				SessionTracker.UpdateSessionId(oldSessionId, newSessionId);
			}
		}
	}

	private void DebugResponse(string name, GameServerResponse response)
	{
		// Logs only in DebugMode; ServerError and GameError go out as errors and Ok as a warning
		// carrying the data.
		if (!ResourceManager.GetGeneralSettings().DebugMode) {
			return;
		}
		if (response.Status == GameServerResponseStatus.ServerError) {
			Debug.LogErrorFormat("{0} SERVER ERROR", name);
		}
		else if (response.Status == GameServerResponseStatus.GameError) {
			Debug.LogErrorFormat("{0} GAME ERROR {1}", name, response.gameErrorMessage);
		}
		else if (response.Status == GameServerResponseStatus.Ok) {
			Debug.LogWarningFormat("{0} OK {1}", name, response.data == null ? String.Empty : response.data);
		}
	}

	private long ParseLongFixed(string s)
	{
		long d;
		// TryParse leaves 0 on null, empty or non-numeric input, so a missing date or ts becomes 0
		// rather than an exception.
		Int64.TryParse(s, out d);
		return d;
	}

	private string GetLoginPostData(string gameToken, UserAccountData uaData)
	{
		JSONObject json = new JSONObject();
		// Each service id is added only when present, and the token only when non-empty; an
		// install with no token gets one from the reply.
		if (uaData.FBToken != null) {
			json.AddFieldEscaped("facebook", uaData.FBToken);
		}
		if (uaData.GooglePlayId != null) {
			json.AddFieldEscaped("gplay", uaData.GooglePlayId);
		}
		if (uaData.GameCenterId != null) {
			json.AddFieldEscaped("gamecenter", uaData.GameCenterId);
		}
		if (!String.IsNullOrEmpty(gameToken)) {
			json.AddFieldEscaped("token", gameToken);
		}
		json.AddFieldEscaped("device", AppUtils.GetDeviceId());
		json.AddFieldEscaped("platform", "android");
		json.AddFieldEscaped("version", AppUtils.GetMobileOSVersion());
		json.AddFieldEscaped("name", AppUtils.GetDeviceModel());
		json.AddFieldEscaped("daid", AppUtils.GetAdvertisingId());
		json.AddFieldEscaped("locale", Language.CurrentLanguage().ToString().ToLower());
		string advertisingId = AppUtils.GetAdvertisingId();
		json.AddFieldEscaped("params", "AID=" + advertisingId);
		json.AddFieldEscaped("referrer", AppUtils.GetInstallReferrer());
		json.AddFieldEscaped("gv", Application.version);
		json.AddField("time", DateTimeUtils.GetCurrentTimeInMs());
		json.AddField("resolution", AppUtils.GetScreenResolutionString());

		var inviter = FacebookActions.GetFBInviterId();
		json.AddFieldIfNotNullAndNotEmpty("inviter", inviter);
		
		Debug.LogFormat("Login deviceId {0} UserId {1}",AppUtils.GetDeviceId(), GetActualId);
		return json.ToString();
	}

	private string GetLinkServicePostData(UserAccountData uaData, string service)
	{
		// Maps the service name to the matching field in the snapshot; other names keep the empty
		// string and produce null below.
		string accessToken = string.Empty;
		switch (service) {
			case "facebook": accessToken = uaData.FBToken; break;
			case "gplay": accessToken = uaData.GooglePlayId; break;
			case "gamecenter": accessToken = uaData.GameCenterId; break;
		}
		if (String.IsNullOrEmpty(accessToken)) {
			return null;
		}
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("service", service);
		json.AddField("token", accessToken);
		return json.ToString();
	}

	private string GetUploadSavePostData(GameServerAccount account, SaveUserData data)
	{
		SaveRequest request = new SaveRequest();
		request.state = data;
		string lang = Language.CurrentLanguage().ToString().ToLower();
		request.lang = lang;
		// The previous field carries the last known save date, parsed to a number, or 0 when there
		// is none.
		request.previous = ParseLongFixed(account.SaveDate);
		// With an upload in flight, this request becomes the waiting body, replacing any earlier
		// waiting one, so only the newest pending save is kept.
		if (account.InProgressSaveRequestBody != null)
		{
			account.DelayedSaveRequestBody = request;
			return null;
		}
		else
		{
			account.InProgressSaveRequestBody = request;
			account.DelayedSaveRequestBody = null;
			// The returned JSON only signals that an upload should start; UploadSave posts the
			// stored request object.
			return JsonUtility.ToJson(request);
		}

	}

	private JSONObject GetFBNotificationPostData(string key, int timeInSeconds = 0)
	{
		JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
		jsonObj.AddField("template", key);
		// A timeout of 0 or less leaves the field out, so the server's default timing applies.
		if (timeInSeconds > 0) {
			jsonObj.AddField("timeout", timeInSeconds);
		}
		return jsonObj;
	}

	//====================================
	// [ONLY FOR FB PAYMENTS]
	//====================================
	private void ConsumeFBPayments()
	{
		var paymentSystem = IapController.Instance.PaymentSystem as FBPaymentSystem;
		paymentSystem.OnPaymentsConsumedOnServer();
	}

	private JSONObject GetFBPaymentIds()
	{
		// Returns null when there is no IapController, when the payment system is not a Facebook
		// one, or when it reports no consumed ids.
		if (!IapController.HasInstance) {
			return null;
		}
		FBPaymentSystem paymentSystem = IapController.Instance.PaymentSystem as FBPaymentSystem;
		JSONObject jsonArray = new JSONObject();
		if (paymentSystem != null) {
			int num = 0;
			foreach (string paymentId in paymentSystem.GetConsumedOnClientPaymentIds()) {
				jsonArray.Add(paymentId);
				num++;
			}
			if (num > 0) {
				return jsonArray;
			}
		}
		return null;
	}

	private void OnNewFBPaymentsReceived(CheckResponce.PaymentsData[] paymentsData)
	{
		if (!IapController.HasInstance) {
			return;
		}
		FBPaymentSystem paymentSystem = IapController.Instance.PaymentSystem as FBPaymentSystem;
		paymentSystem.CheckPaymentsOnServer(paymentsData);
	}

	//====================================
	// [ONLY FOR MOBILE]
	//====================================
	private void ValidateNextIAP()
	{
		// Called on each successful check to move the mobile store's validation queue along.
		if (!IapController.HasInstance) {
			return;
		}
		MobileStorePaymentSystem paymentSystem = IapController.Instance.PaymentSystem as MobileStorePaymentSystem;
		paymentSystem.ValidateNext();
	}
}

/*
 * Holds one game-server account's id, bearer token and session, tracks whether it is linked, and
 * builds authorization strings for the bearer, Facebook and session schemes. SaveDate and the two
 * SaveRequest slots hold save bookkeeping, and a null SaveDate means the account is not
 * synchronized.
 */
using Facebook.Unity;

public class GameServerAccount : IGameServerCredentials {
	public AccountLinkingState LinkingState { get; private set; }
	public GameServerAuthType AuthType { get; private set; }
	public string Id { get; private set; }
	public string Token { get; private set; }
	public string Session { get; private set; }

	public string SaveDate { get; set; }
    public SaveRequest DelayedSaveRequestBody { get; set; }
    public SaveRequest InProgressSaveRequestBody { get; set; }

    public GameServerAccount(string id, string token, string session = null) {
		Id = id;
		Token = token;
		Session = session;
		// A null or empty session starts the account NotLinked, and any other value starts it
		// Linked.
		LinkingState = string.IsNullOrEmpty(session) ? AccountLinkingState.NotLinked : AccountLinkingState.Linked;
		SaveDate = null;
	}

	public void StartLinking() {
		LinkingState = AccountLinkingState.Linking;
	}
	public void SetLinked(string session) {
		LinkingState = AccountLinkingState.Linked;
		Session = session;
	}
	/// <summary>
	/// Session is kept, so a session check can still pass after unlinking.
	/// </summary>
	public void Unlink() {
		LinkingState = AccountLinkingState.NotLinked;
	}

	public bool IsSynchronized() {
		return SaveDate != null;
	}
	public bool IsAuthorized(GameServerAuthType authType) {
		switch (authType) {
			case GameServerAuthType.Bearer:
				return !string.IsNullOrEmpty(Token);
			case GameServerAuthType.Facebook:
				return FacebookActions.IsFacebookLoggedIn();
			case GameServerAuthType.Session:
				return !string.IsNullOrEmpty(Session);
			default:
				return false;
		}
	}
	/// <summary>
	/// Facebook uses the SDK's current access token only while logged in; otherwise it breaks out
	/// to return null, as any unlisted type does.
	/// </summary>
	public string GetAuthorizationString(GameServerAuthType authType = GameServerAuthType.Session) {
		switch (authType) {
			case GameServerAuthType.Bearer:
				return "Bearer " + Token;
			case GameServerAuthType.Facebook:
				if (FacebookActions.IsFacebookLoggedIn())
					return "Facebook " + AccessToken.CurrentAccessToken.TokenString;
				break;
			case GameServerAuthType.Session:
				return "Session " + Session;
		}
		return null;
	}

	public void UpdateSessionId(string newSessionId){
		this.Session = newSessionId;
	}
}

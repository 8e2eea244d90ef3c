/*
 * Decides whether local or server game progress wins when the two may differ: at start, on a save
 * mismatch, or when a login meets a different account. Each public entry wraps its arguments in a
 * case object with a behaviour. ResolveSaveConflict then loads the server save for that case and
 * runs a chain of checks that can settle the conflict on its own; if none does, it opens a popup
 * and lets the player choose. OnConflictResolved, or OnAccountConflictResolved for account cases,
 * applies the choice and then calls the caller's callback. CurrentResolveStatus is shared state:
 * it blocks repeated resolutions in the GameStart scene.
 */
using UnityEngine;
using Assets.Scripts.Analytics;
using System;
using UnityEngine.SceneManagement;

public class SavesConflictResolver
{
	/// <summary>
	/// Set from the behaviour when a resolution starts and set to Resolved when a result is
	/// applied. In GameStart, any value other than NotResolved makes later requests return without
	/// calling back.
	/// </summary>
	public ResolveStatus CurrentResolveStatus { get; private set; }

	/// <summary>
	/// Both start entries (save and account) use this behaviour, and the mismatch entry uses the
	/// other. The behaviour gives the status to record and whether automatic merging is allowed.
	/// </summary>
	private BaseResolverBehaviour _onLoginResolver = new OnStartResolverBehaviour();
	private BaseResolverBehaviour _onMismatchResolver = new OnMismatchResolverBehaviour();

	public void ResolveSaveConflictOnStart(GameServerAccount userAccount, Action<ResolveResult> callback)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("ResolveSaveConflictOnStart");
		// Only this entry sets IsInitialConflictCase, which turns on the date and sync shortcut in
		// ResolveSaveConflict.
		var cc = new ConflictCase
		{
			account = userAccount,
			callback = callback,
			behaviour = _onLoginResolver,
			IsInitialConflictCase = true
		};
		ResolveSaveConflict(cc);
	}

	public void ResolveSaveConflictOnMismatch(GameServerAccount userAccount, Action<ResolveResult> callback)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("ResolveSaveConflictOnMismatch");
		// IsInitialConflictCase stays false here, so the date and sync shortcut never applies;
		// only the levels-and-coins comparison can settle this case without a popup.
		var cc = new ConflictCase
		{
			account = userAccount,
			callback = callback,
			behaviour = _onMismatchResolver
		};
		ResolveSaveConflict(cc);
	}

	public void ResolveAccountConflictOnStart(GameServerAccount userAccount, GameServerAccount conflictAccount, string reason, Action<ResolveResult> callback)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log(" ResolveAccountConflictOnStart");
		// For this case GetSyncAccount returns conflictAccount, so that account's server save is
		// loaded. The date and sync shortcut is skipped for account cases.
		var cc = new AccountsConflictCase
		{
			account = userAccount,
			callback = callback,
			behaviour = _onLoginResolver,
			conflictAccount = conflictAccount,
			reason = reason
		};
		ResolveSaveConflict(cc);
	}


	private void ResolveSaveConflict(ConflictCase cc)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogFormat("ResolveSaveConflict {0} {1}", CurrentResolveStatus, SceneManager.GetActiveScene().name);

		// Outside GameStart every call goes ahead. Inside GameStart, once a resolution has started
		// or ended, further calls are dropped and their callbacks are never called.
		if (SceneManager.GetActiveScene().name == "GameStart" && CurrentResolveStatus != ResolveStatus.NotResolved)
		{
			return;
		}

		// The status is set before the asynchronous load, so a second call made in GameStart while
		// the load is pending is dropped by the check above.
		CurrentResolveStatus = cc.behaviour.GetResolvingStatus();

		var account = cc.GetSyncAccount();
		GameServer.Instance.LoadSave(account, (serverSave) =>
		{
			// Local saves are read when the response arrives, not when the request was made.
			cc.localState = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
			cc.serverSave = serverSave;

			// On a game error the local saves are kept. OnConflictResolved then skips the SaveDate
			// update because the status is not Ok.
			if (serverSave.Status == GameServerResponseStatus.GameError)
			{
				OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
				if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("ResolveSaveConflict v1");
				return;
			}

			if (serverSave.data.state == null)
			{
				OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
				if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("ResolveSaveConflict v2");
				return;
			}

			// The server has a state and no local saves exist, so the server copy is taken without
			// asking.
			if (cc.localState == null)
			{
				OnConflictResolved(cc, ResolveResult.GetServerSaves);
				if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("ResolveSaveConflict v3");
				return;
			}



			long tmp;
			if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogFormat("ResolveSaveConflict tmp {0} {1} {2}", cc is AccountsConflictCase, string.IsNullOrEmpty(serverSave.data.date), long.TryParse(serverSave.data.date, out tmp));
			// Runs only for non-account cases whose server date parses as a long. For example,
			// with a server date of "12345", an initial case keeps local saves when the local
			// LastSaveDate is 12345 or when IsSyncDataMatch is true.
			if (!(cc is AccountsConflictCase) && !string.IsNullOrEmpty(serverSave.data.date) && long.TryParse(serverSave.data.date, out tmp))
			{
				if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogFormat("ResolveSaveConflict tmp2 {0} {1} {2}", cc.IsInitialConflictCase, cc.localState.progressData.LastSaveDate == tmp, IsSyncDataMatch(cc.localState, cc.serverSave.data.state));
				if (cc.IsInitialConflictCase && (cc.localState.progressData.LastSaveDate == tmp || IsSyncDataMatch(cc.localState, cc.serverSave.data.state)))
				{
					OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
					if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("ResolveSaveConflict v4");
					return;
				}
			}

			// The double negative means: the behaviour's merge mode is AutoMerge and the level
			// count and coins are equal. Only then are local saves kept silently; otherwise the
			// player chooses.
			if (!(cc.behaviour.GetAutoMergeBehaviour() != AutoMergeBehaviour.AutoMerge) && IsSavesMainDataMatch(cc.localState, serverSave.data.state))
			{
				OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
				if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("ResolveSaveConflict v5");
				return;
			}

			ShowResolvePopup(cc);
		});
	}

	/// <summary>
	/// True when the local progress has a non-empty sync value and the local device id equals the
	/// server save's did value.
	/// </summary>
	bool IsSyncDataMatch(SaveUserData localSaves, SaveUserData serverSaves)
	{
		string localSyncData = localSaves.progressData.syncValue;
		string localDid = AppUtils.GetDeviceId();
		string serverDid = serverSaves.progressData.did;

		return !string.IsNullOrEmpty(localSyncData) && localDid.Equals(serverDid);
	}

	/// <summary>
	/// Account cases go to their own handler. For other cases, an Ok response copies the server
	/// date to the account's SaveDate, using the current time when that date is null.
	/// </summary>
	void OnConflictResolved(ConflictCase cc, ResolveResult result)
	{
		var acc = cc as AccountsConflictCase;
		if (acc != null)
		{
			OnAccountConflictResolved(acc, result);
			return;
		}

		if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogFormat("OnConflictResolved {0}", result);
		CurrentResolveStatus = ResolveStatus.Resolved;
		if (cc.serverSave.Status == GameServerResponseStatus.Ok)
		{
			cc.account.SaveDate = cc.serverSave.data.date == null ? DateTimeUtils.GetCurrentTime().ToString() : cc.serverSave.data.date;
		}

		if (result == ResolveResult.KeepLocalSaves)
		{
			// Keeping local saves refreshes their sync value and uploads them. When there are no
			// local saves, new ones are created instead and nothing is uploaded.
			if (cc.localState != null)
			{
				cc.localState.progressData.UpdateSyncValue();
				GameServer.Instance.UploadSavePublic(cc.account, cc.localState);
			}
			else
			{
				cc.localState = GlobalStorageController.Instance.LocalStorage.GetNewLocalSaves();
			}
			cc.callback(ResolveResult.KeepLocalSaves);

		}
		else
		{
			// Taking the server copy refreshes the server state's sync value and then stores it as
			// the local progress.
			cc.serverSave.data.state.progressData.UpdateSyncValue();
			GlobalStorageController.Instance.LocalStorage.SaveUserProgress(cc.serverSave.data.state);



			string sceneName = SceneManager.GetActiveScene().name;
			// In a running game scene the garden is reloaded and soft-reset, and the callback
			// waits for OnGardenLoaded. In GameStart or SplashScreen it runs at once.
			if (sceneName != "GameStart" && sceneName != "SplashScreen")
			{
				MonoSingleton<GameController>.Instance.OnGardenLoaded = () => { cc.callback(ResolveResult.GetServerSaves); };
				MonoSingleton<SceneLoader>.Instance.LoadGarden();
				MonoSingleton<GameController>.Instance.SoftReset();
			}
			else
			{
				cc.callback(ResolveResult.GetServerSaves);
			}
		}
	}

	/// <summary>
	/// Writes SaveDate onto conflictAccount. Keeping local saves links the service for that account
	/// with the given reason. Taking the server copy stores the server state and switches to that
	/// account. Only GameStart, not SplashScreen, calls back at once here.
	/// </summary>
	void OnAccountConflictResolved(AccountsConflictCase acc, ResolveResult result)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogFormat("OnAccountConflictResolved {0}", result);
		CurrentResolveStatus = ResolveStatus.Resolved;
		if (acc.serverSave.Status == GameServerResponseStatus.Ok)
		{
			acc.conflictAccount.SaveDate = acc.serverSave.data.date == null ? DateTimeUtils.GetCurrentTime().ToString() : acc.serverSave.data.date;
		}

		if (result == ResolveResult.KeepLocalSaves)
		{
			GameServer.Instance.LinkService(acc.conflictAccount, acc.reason);
			acc.callback(ResolveResult.KeepLocalSaves);
		}
		else
		{
			GlobalStorageController.Instance.LocalStorage.SaveUserProgress(acc.serverSave.data.state);
			GameServer.Instance.ChangeAccount(acc.conflictAccount);
			if (SceneManager.GetActiveScene().name != "GameStart")
			{
				MonoSingleton<GameController>.Instance.OnGardenLoaded = () => { acc.callback(ResolveResult.GetServerSaves); };
				MonoSingleton<SceneLoader>.Instance.LoadGarden();
				MonoSingleton<GameController>.Instance.SoftReset();
			}
			else
			{
				acc.callback(ResolveResult.GetServerSaves);
			}
		}
	}

	/// <summary>
	/// Compares only the completed level count and saved coins. For example, 40 levels and 1200
	/// coins on both sides count as a match even if other fields differ.
	/// </summary>
	bool IsSavesMainDataMatch(SaveUserData localSaves, SaveUserData serverSaves)
	{
		int serverLevel = serverSaves.progressData.AllCompletedM3Levels;
		int localLevel = localSaves.progressData.AllCompletedM3Levels;
		int serverCoins = serverSaves.progressData.SavedCoins;
		int localCoins = localSaves.progressData.SavedCoins;

		return serverLevel == localLevel && serverCoins == localCoins;
	}

	/// <summary>
	/// Fills the popup with local and server coins and levels, and records analytics values (using
	/// Coins, not SavedCoins). The player's choice goes back through OnConflictResolved: true keeps
	/// local saves, false takes the server copy.
	/// </summary>
	void ShowResolvePopup(ConflictCase cc)
	{
		int serverCoins = cc.serverSave.data.state.progressData.SavedCoins;
		int localCoins = cc.localState.progressData.SavedCoins;
		int serverLevel = cc.serverSave.data.state.progressData.AllCompletedM3Levels;
		int localLevel = cc.localState.progressData.AllCompletedM3Levels;

		if (ResourceManager.GetGeneralSettings().DebugMode) Debug.LogFormat("ShowResolvePopup {0} {1} {2} {3}", localCoins, localLevel, serverCoins, serverLevel);
		var window = UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow");
		window.OpenWindow();
		UnsincAnalyticsObject.Currency1Last = cc.localState.progressData.Coins;
		UnsincAnalyticsObject.AutoSync = "popup";
		UnsincAnalyticsObject.LevelsLast = cc.localState.progressData.AllCompletedM3Levels;
		window.currentCoinsText.text = localCoins.ToString();
		window.currentLevelText.text = localLevel.ToString();
		window.serverCoinsText.text = serverCoins.ToString();
		window.serverLevelText.text = serverLevel.ToString();
		window.SelectCallBack = (stayCurrentSaves) => OnConflictResolved(cc, stayCurrentSaves ? ResolveResult.KeepLocalSaves : ResolveResult.GetServerSaves);
	}
}

/// <summary>
/// Carries one resolution through the asynchronous load and the popup. localState and serverSave
/// are filled only when the server response arrives.
/// </summary>
public class ConflictCase
{
	public GameServerAccount account;
	public Action<ResolveResult> callback;
	public SaveUserData localState;
	public SaveResponce serverSave;
	public BaseResolverBehaviour behaviour;
	/// <summary>
	/// Разрешение первоначального конфликта при входе.
	/// </summary>
	public bool IsInitialConflictCase;

	/// <summary>
	/// Names the account whose server save is loaded. The base case uses its own account.
	/// </summary>
	public virtual GameServerAccount GetSyncAccount()
	{
		return this.account;
	}
}

public class AccountsConflictCase : ConflictCase
{
	public GameServerAccount conflictAccount;
	public string reason;

	/// <summary>
	/// Loads the other account's save, so the player compares against that account's progress.
	/// </summary>
	public override GameServerAccount GetSyncAccount()
	{
		return conflictAccount;
	}
}

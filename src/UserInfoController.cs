/*
 * Picks which account the game logs in with and caches its token and id. UserAccountController
 * tries the Facebook, social services and default accounts in that order and keeps the first that
 * reports active. The cached token and id change only when UpdateUserAccount runs again.
 * UserAccountData takes a snapshot of the Facebook and platform ids, so two snapshots can be
 * compared for a change in linked services.
 */
using System;
using UnityEngine;
using Facebook.Unity;
using static SocialServices;

public class UserAccountController 
{
	private static UserAccountController _instance;
	private string _currentToken;
	private string _currentId;

	private UserAccount _currentAccount;
	private UserAccount[] _accounts;
	

	public UserAccountController()
	{
		// Order sets priority: a logged-in Facebook account wins over the platform service, and
		// the device account is the fallback.
		_accounts = new UserAccount[] { new FacebookUserAccount(), new SocialServicesUserAccount(), new DefaultUserAccount() };
		UpdateUserAccount();
	}

	public static UserAccountController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserAccountController();
			}
			return _instance;
		}
	}

	public UserAccount GetActualUserAccount()
	{
		return _currentAccount;
	}

	public string GetActualUserToken()
	{
		return _currentToken;
	}

	public string GetActualUserId()
	{
		return _currentId;
	}

	public string GetServerAuthType()
	{
		return _currentAccount.GetServerAuthType();
	}

	public bool UpdateUserAccount()
	{
		UserAccount oldAccount = _currentAccount;
		_currentAccount = GetActualAccount();
		_currentToken = _currentAccount.GetToken();
		_currentId = _currentAccount.GetUserId();
		// Compares by reference. The first call, made from the constructor, always reports a
		// change because no account was set before.
		bool isChanged = oldAccount != _currentAccount;
		if (isChanged)
		{
			Debug.Log("ACCOUNT CHANGED");
		}
		return isChanged;
	}

	private UserAccount GetActualAccount()
	{
		for(int i = 0; i < _accounts.Length; i++)
		{
			if(_accounts[i].IsActive())
			{
				return _accounts[i];
			}
		}

		throw new Exception();
	}
}

public class UserAccountData
{
	public string FBUserId { get; private set; }
	public string FBToken { get; private set; }
	public string GooglePlayId { get; private set;}
	public string GameCenterId { get; private set;}

	public UserAccountData()
	{
		UpdateServicesData();
	}

	public void UpdateServicesData()
	{
		// Each value is null when its service is not logged in, so a login or logout shows up as a
		// change in IsChanged.
		FBUserId = FacebookActions.IsFacebookLoggedIn() ? AccessToken.CurrentAccessToken.UserId : null;
		FBToken = FacebookActions.IsFacebookLoggedIn() ? AccessToken.CurrentAccessToken.TokenString : null;
		GooglePlayId = SocialServicesPlatform.IsAuthenticated() ? SocialServicesPlatform.GetLocalUserId() : null;
	}

	public bool IsChanged(UserAccountData other)
	{
		// FBToken is left out, so a refreshed token with the same user id does not count as a
		// change.
		return FBUserId != other.FBUserId || GooglePlayId != other.GooglePlayId || GameCenterId != other.GameCenterId;
	}
}

/*
 * Defines the login sources the game can use, each giving a token, a user id, whether it is usable
 * now and the auth type name sent to the server. The Facebook account reads the current access
 * token. The social services account uses the local platform user id for both token and id. The
 * default account uses the device identifier and is always active, since it keeps the base
 * IsActive.
 */
using UnityEngine;
using Facebook.Unity;
using static SocialServices;
public abstract class UserAccount
{
	public abstract string GetToken();
	public abstract string GetUserId();
	public virtual bool IsActive()
	{
		return true;
	}

	/// <summary>
	/// Subclasses that do not override this, including the social services account, report
	/// "Device".
	/// </summary>
	public virtual string GetServerAuthType()
	{
		return "Device";
	}
}

public class FacebookUserAccount : UserAccount
{
	public override string GetToken()
	{
		return AccessToken.CurrentAccessToken.TokenString;
	}

	public override string GetUserId()
	{
		return AccessToken.CurrentAccessToken.UserId;
	}

	public override bool IsActive()
	{
		return FacebookActions.IsFacebookLoggedIn();
	}

	public override string GetServerAuthType()
	{
		return "Facebook";
	}
}

public class SocialServicesUserAccount : UserAccount
{

	public override string GetToken()
	{
		return SocialServicesPlatform.GetLocalUserId();
	}

	public override string GetUserId()
	{
		return SocialServicesPlatform.GetLocalUserId();
	}

	public override bool IsActive()
	{
		return SocialServicesPlatform.IsAuthenticated();
	}
}

public class DefaultUserAccount : UserAccount
{
	public override string GetToken()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public override string GetUserId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}

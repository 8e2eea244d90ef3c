/*
 * Mirrors the link.login reply: account id, token, session, conflict reason and A/B group ids.
 */
using System;

[Serializable]
public class LoginResponse : BaseServerResponce
{
	[Serializable]
	public class LoginData
	{
		public string id;
		public string token;
		public string session;
		public string reason;
		public string[] ab;
	}

	public LoginData data;
}

/*
 * Sends every game server call as a coroutine on one MonoBehaviour singleton, POSTing to the base
 * URL plus "v2/" and the request path. Headers depend on the request: Authorization only when
 * credentials are given, and an HMAC X-Signature of the body bytes only when postData is set. The
 * reply reaches the request's callback either parsed from JSON or, on a transport error, as an
 * empty TResp marked "WWWerror".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EncryptStringSample;
using UnityEngine;

public class GameServerAPI : MonoSingleton<GameServerAPI>
{
	public void Post<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials = null, GameServerAuthType authType = GameServerAuthType.Session) where TResp : BaseServerResponce, new()
	{
		StartCoroutine(PostCoroutine(gsRequest, credentials, authType));
	}

	IEnumerator PostCoroutine<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials, GameServerAuthType authType = GameServerAuthType.Session) where TResp : BaseServerResponce, new()
	{
		var url = ConstantsNetwork.GetBaseURL() + "v2/" + gsRequest.path;
		// A null postData sends an empty JSON object, which is not signed.
		string bodyStr = gsRequest.postData == null ? "{}" : gsRequest.postData.ToString();
		byte[] body = Encoding.UTF8.GetBytes(bodyStr);
		Dictionary<string, string> headers = new Dictionary<string, string>();
		if (credentials != null) {
			headers.Add("Authorization", credentials.GetAuthorizationString(authType));
		}
		if (gsRequest.postData != null) {
			headers.Add("X-Signature", StringCipher.ComputeHmac(body, ConstantsNetwork.GetServerKeyBytes()));
		}
		headers.Add("Content-Type", "application/json");

		using (WWW www = new WWW(url, body, headers)) {

		yield return www;

		// On a transport error a blank TResp with the "WWWerror" status is built, which is why
		// TResp needs new(), and its Status reads as ServerError.
		if (www.error != null) {
			var serverError = new TResp();
			serverError.SetStatus("WWWerror");
			EventHelper.SafeCall(gsRequest.callback, serverError as TResp);
		} else {
			if (gsRequest.callback != null) {
			// The body is parsed only when a callback exists; fire-and-forget calls such as logs
			// and tracking skip parsing.
			TResp resp = JsonUtility.FromJson<TResp>(Encoding.UTF8.GetString(www.bytes));
			gsRequest.callback(resp);
			}
		}
		}
	}
}

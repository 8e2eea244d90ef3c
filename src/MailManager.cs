/*
 * Keeps the names of the mails the player holds and fires an event after each change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MailManager: MonoSingleton<MailManager>
{
	public List<string> mails = new List<string>();
	public UnityAction OnAddMail = new UnityAction(() => { });
	public UnityAction OnRemoveMail = new UnityAction(() => { });

	public void AddMail(string mailName)
	{
		mails.Add(mailName);
		EventHelper.SafeCall(OnAddMail);
	}

	/// <summary>
	/// Removes only the first copy of a repeated name, since AddMail allows duplicates; nothing
	/// fires when the name is absent.
	/// </summary>
	public void RemoveMail(string mailName)
	{
		if(mails.Contains(mailName))
		{
			mails.Remove(mailName);
			EventHelper.SafeCall(OnRemoveMail);
		}
	}
}

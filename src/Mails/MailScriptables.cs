/*
 * Asset-based mail catalog: a Mails asset lists MailInfo entries, each with a key, a sender icon
 * location and the UI prefab that displays it. The three entry kinds add a photo, a gift pack or
 * text. GetMail finds entries by key through a lookup built on first use.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Gifts;
using UnityEngine;

namespace Mails
{

	[CreateAssetMenu(menuName = "Mails/Mails")]
	public class Mails : ScriptableObject
	{
		public List<MailInfo> mails = new List<MailInfo>();

		private Dictionary<string, MailInfo> mailDictionary;

		public MailInfo GetMail(string key)
		{
			// Built once from the list, so entries added to mails afterwards are not found; two
			// entries with the same key make Dictionary.Add throw ArgumentException.
			if(mailDictionary == null)
			{
				mailDictionary = new Dictionary<string, MailInfo>();
				foreach (MailInfo item in mails) {
					mailDictionary.Add(item.key, item);
				}
			}

			if(mailDictionary.ContainsKey(key))
			{
				return mailDictionary[key];
			}
			return null;
		}

	}

	public abstract class MailInfo : Node
	{
		public string key;
		public string senderIconPath;
		public string senderIconBundle;

		public abstract UIMailObject GetPrefab();
	}

	[NodeGroup("Photo mail")]
	public class MailWithPhoto : MailInfo
	{
		public string photoPath;
		public string photoBundle;


		[SerializeField]
		UIMailWithPhoto prefab;

		public override UIMailObject GetPrefab ()
		{
			return prefab;
		}
	}

	[NodeGroup("Reward mail")]
	public class MailWithRewards : MailInfo
	{
		public BasePack giftsPack;

		[SerializeField]
		UIMailWithRewards prefab;
		public override UIMailObject GetPrefab ()
		{
			return prefab;
		}
	}

	[NodeGroup("Text mail")]
	public class MailWithText : MailInfo
	{
		public string Text;

		[SerializeField]
		UIMailWithText prefab;

		public override UIMailObject GetPrefab ()
		{
			return prefab;
		}
	}

	public class MailNodeAttribute : System.Attribute
	{
		public string groupName;

		public MailNodeAttribute(string name)
		{
			groupName = name;
		}

		public class GroupAttribute
		{
			/// <summary>
			/// These strings match the NodeGroup names on the three mail classes above.
			/// </summary>
			public const string MAIL_WITH_PHOTO = "Photo mail";
			public const string MAIL_WITH_REWARDS = "Reward mail";
			public const string MAIL_WITH_TEXT = "Text mail";
		}
	}



}

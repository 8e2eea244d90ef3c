/*
 * Describes one pack inside a combined offer, built from an entry of its "group" array with the
 * parent's offer version. Only entries whose type resolves to RealMoney produce a pack; the
 * factory returns null for the others.
 */
using SimpleJSON;
using UnityEngine;

public abstract class SpecialOfferMiniPack
{
	public CurrencyType CurrencyType { get; set; }

	public RewardsList RewardsList { get; set; }

	public int Percent { get; set; }

	public int OfferVersion { get; set; }

	public static SpecialOfferMiniPack CreateSpecialOfferByJSON(JSONNode json, int offerVersion)
	{
		string stringCurrencyType = (string)json["type"];
		CurrencyType type = CurrencyTypeExtensions.GetCurrencyType(stringCurrencyType);

		if (type == CurrencyType.RealMoney)
		{
			StoreSpecialOfferMiniPack newOffer = new StoreSpecialOfferMiniPack();
			newOffer.InitByJSON(json, offerVersion);
			return newOffer;
		}

		return null;
	}

	public abstract void Use();

	public abstract bool IsSoldOut();

	/// <summary>
	/// Packs that don't override this count as ready, so they never block a combined offer's
	/// availability.
	/// </summary>
	public virtual bool IsInitialized()
	{
		return true;
	}

	public virtual string GetLocalizedOldPriceText()
	{
		return "old";
	}

	public virtual string GetLocalizedNewPriceText()
	{
		return "new";
	}

	public virtual string GetPercentText()
	{
		return string.Format("{0}%", Percent);
	}

	protected virtual void InitByJSON(JSONNode json, int offerVersion)
	{
		CurrencyType = CurrencyTypeExtensions.GetCurrencyType((string)json["type"]);
		RewardsList = new RewardsList(json["rewards"].AsArray);
		// Unlike SpecialOffer, percent is read as a string. Convert.ToInt32 gives 0 for a null
		// string and throws on non-numeric text.
		Percent = System.Convert.ToInt32((string)json["percent"]);
		OfferVersion = offerVersion;
	}
}

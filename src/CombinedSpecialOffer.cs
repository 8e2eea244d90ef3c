/*
 * Builds an offer of type "group" that bundles several mini packs, one for each entry of the JSON
 * "group" array. Its availability adds three checks to the base ones: IAP must be initialized,
 * every pack must report it is initialized, and at least one pack must not be sold out.
 */
using System.Linq;
using SimpleJSON;
using UnityEngine;

public class CombinedSpecialOffer : SpecialOffer
{
	public SpecialOfferMiniPack[] miniPacks;

	protected override void InitByJSON(JSONNode json)
	{
		base.InitByJSON(json);
		// Each entry becomes the mini pack at the same index. Each pack receives this offer's
		// OfferVersion, so all packs share the parent's version.
		JSONArray miniPacksJson = json["group"].AsArray;
		miniPacks = new SpecialOfferMiniPack[miniPacksJson.Count];
		for (int i = 0; i < miniPacksJson.Count; i++)
		{
			JSONNode miniPackJson = miniPacksJson[i];
			SpecialOfferMiniPack specialOfferMiniPack = SpecialOfferMiniPack.CreateSpecialOfferByJSON(miniPackJson, OfferVersion);
			miniPacks[i] = specialOfferMiniPack;
		}
	}


	/// <summary>
	/// Returns a fixed label rather than a value derived from Percent.
	/// </summary>
	public override string GetPercentText()
	{
		return "!!!";
	}

	public override void Use()
	{
	}

	public override bool IsAvailableOnLocation(SpecialOfferLocation location)
	{
		if (!base.IsAvailableOnLocation(location))
		{
			return false;
		}
		if (!MonoSingleton<IapController>.Instance.IsInitialized())
		{
			// it seems that iap has not initialized yet
			return false;
		}
		if (miniPacks.Any(x => !x.IsInitialized()))
		{
			// it seems that some iaps in the pack has not initialized yet
			return false;
		}
		// The offer stays visible while any pack remains; for example, with three packs of which
		// two are sold out, this check passes.
		if (miniPacks.All(x => x.IsSoldOut()))
		{
			return false;
		}

		return true;
	}
}

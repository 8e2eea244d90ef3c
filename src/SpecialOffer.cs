/*
 * Base for special offers parsed from JSON. CreateSpecialOfferByJSON picks the subclass from the
 * "type" field, and each InitByJSON fills the shared fields before the subclass fields.
 * IsAvailableOnLocation runs a chain of checks: location, completed level, money spent, days
 * without purchase, a required prior purchase and expiry. Subclasses add their own checks after
 * calling it. Times are kept in seconds, and Expired is recalculated at load and by
 * CheckExpiredNow.
 */
using SimpleJSON;
using UnityEngine;

public abstract class SpecialOffer
{
    public string Id { get; private set; }

    public CurrencyType CurrencyType { get; private set; }

    public RewardsList RewardsList { get; private set; }

    public string AssetName { get; private set; }

    public SpecialOfferLocation LocationFlags { get; private set; }

    public int Percent { get; private set; }
    public int MinLevel { get; private set; }
    public bool OneTimePurchase { get; private set; }

    public int DaysWithoutPurchase { get; private set; }
    public int DaysWithoutPurchaseFromLaunch { get; private set; }

    public float WastedMoney { get; private set; }
    public int MinWastedMoney { get; private set; }
    public int MaxWastedMoney { get; private set; }

    public string PurchasedOffer { get; private set; }

    public int Priority { get; private set; }

    public int LastRecoveryTime { get; private set; }

    public int OfferVersion { get; private set; }

    public int StartTime { get; private set; }
    public int EndTime { get; private set; }

    public bool Expired { get; private set; }

    /// <summary>
    /// Because GetCurrencyType falls back to RealMoney, an unknown type builds a StoreSpecialOffer.
    /// </summary>
    public static SpecialOffer CreateSpecialOfferByJSON(JSONNode json)
    {
        string stringCurrencyType = (string)json["type"];
        CurrencyType type = CurrencyTypeExtensions.GetCurrencyType(stringCurrencyType);

        if (type == CurrencyType.RealMoney)
        {
            StoreSpecialOffer newOffer = new StoreSpecialOffer();
            newOffer.InitByJSON(json);
            return newOffer;
        }
        else if (type == CurrencyType.GameMoney)
        {
            GameSpecialOffer newOffer = new GameSpecialOffer();
            newOffer.InitByJSON(json);
            return newOffer;
        }
        else if (type == CurrencyType.Group)
        {
            CombinedSpecialOffer newOffer = new CombinedSpecialOffer();
            newOffer.InitByJSON(json);
            return newOffer;
        }

        return null;
    }

    public abstract void Use();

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

    public virtual bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        // LocationFlags is a bit mask, and the offer passes when any of its bits matches the
        // requested location.
        if ((LocationFlags & location) == 0)
        {
            // location is incorrect
            return false;
        }

        if (MonoSingleton<GameController>.Instance.GetAllCompletedM3Level() < MinLevel)
        {
            // player didn't complete required level
            return false;
        }

        if (!CheckWastedMoney())
        {
            return false;
        }

        if (!CheckDays())
        {
            return false;
        }

        if (!CheckPurchasedOffer())
        {
            return false;
        }

        if (Expired)
        {
            return false;
        }

        return true;
    }

    public bool IsTimedOffer()
    {
        // A missing or unparsable "end" leaves EndTime at 0, which marks an untimed offer.
        return EndTime > 0;
    }

    public int GetSecondsLeft()
    {
        // Negative once EndTime has passed, and meaningless for untimed offers whose EndTime is 0.
        return EndTime - DateTimeUtils.GetCurrentTime();
    }

    /// <summary>
    /// Returns true only on the call that first sees the offer expire. After that Expired stays
    /// true and later calls return false, so callers can react to the expiry once.
    /// </summary>
    public bool CheckExpiredNow()
    {
        if (!Expired)
        {
            RecalculateExpired();
            if (Expired)
            {
                return true;
            }
        }

        return false;
    }

    private bool CheckWastedMoney()
    {
        // A bound of 0 or less disables that side; for example, min 5 and max 0 allow any
        // rounded-up total of at least 5.
        if (MinWastedMoney > 0)
        {
            if (MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.
                    GetTotalMoneySpentCeil() < MinWastedMoney)

            {
                return false;
            }
        }

        if (MaxWastedMoney > 0)
        {
            if (MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.
                    GetTotalMoneySpentCeil() > MaxWastedMoney)

            {
                return false;
            }
        }

        return true;
    }

    private bool CheckDays()
    {
        // Both day thresholds compare against the same days-without-purchase count; for example,
        // DaysWithoutPurchase 3 rejects a player at 2 days.
        int days = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.GetDaysWithoutPurchase();

        if (days < DaysWithoutPurchase)
        {
            return false;
        }

        // When this is set, the offer is limited to players for whom IsDepositor is false, who
        // must also reach the day count.
        if (DaysWithoutPurchaseFromLaunch > 0)
        {
            if (MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.IsDepositor())
            {
                return false;
            }
            if (days < DaysWithoutPurchaseFromLaunch)
            {
                return false;
            }
        }

        return true;
    }

    private bool CheckPurchasedOffer()
    {
        if (string.IsNullOrEmpty(PurchasedOffer))
        {
            return true;
        }

        IAPProduct product = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(PurchasedOffer);

        // With "purchasedOffer" set, the offer shows only after that product has been bought.
        return MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory.IsProductPurchased(product);
    }

    private void RecalculateExpired()
    {
        // A timed offer is expired when its end is at or before the current time.
        Expired = EndTime > 0 && EndTime <= DateTimeUtils.GetCurrentTime();
    }

    protected virtual void InitByJSON(JSONNode json)
    {
        Id = (string)json["id"];
        CurrencyType = CurrencyTypeExtensions.GetCurrencyType((string)json["type"]);
        RewardsList = new RewardsList(json["rewards"].AsArray);
        AssetName = (string) json["asset"];

        // The location name is matched ignoring case; an unknown name makes Enum.Parse throw.
        LocationFlags = (SpecialOfferLocation) (System.Enum.Parse(typeof (SpecialOfferLocation), (string) json["location"], true));
        Percent = json["percent"].AsInt;
        MinLevel = json["lvl"].AsInt;
        // Only the exact string "one-time" sets OneTimePurchase.
        OneTimePurchase = "one-time".Equals((string)json["purchase"]);
        DaysWithoutPurchase = json["mdwp"].AsInt;
        DaysWithoutPurchaseFromLaunch = json["dwpfl"].AsInt;


        // The "reset" value becomes OfferVersion and is also passed to each mini pack of a
        // combined offer.
        OfferVersion = json["reset"].AsInt;

        // WastedMoney and MinWastedMoney read the same key, as a float and as an int.
        WastedMoney = json["wastedMoney"].AsFloat;
        MinWastedMoney = json["wastedMoney"].AsInt;
        MaxWastedMoney = json["wastedMoneyTo"].AsInt;

        PurchasedOffer = (string) json["purchasedOffer"];

        Priority = json["priority"].AsInt;

        long tmpLong;
        // Start and end arrive in milliseconds and are stored as seconds; for example, "5000"
        // becomes 5. Missing or unparsable values leave the field at 0.
        if (long.TryParse((string) json["start"], out tmpLong))
        {
            StartTime = (int)(tmpLong/1000);
        }

        if (long.TryParse((string) json["end"], out tmpLong))
        {
            EndTime = (int) (tmpLong/1000);
        }
        // Runs last because it needs EndTime to be set.
        RecalculateExpired();
    }
}

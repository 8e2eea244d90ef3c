/*
 * Defines the rewards an offer can grant and the list that parses them from JSON. RewardsList
 * reads each entry's "id" and "amount", and BaseReward.CreateRewardByType turns them into a
 * concrete reward. Each reward type applies itself through ReceiveReward, mostly by calling
 * GameController, and names the UI prefab that shows it. The amount is the shared state that every
 * subclass reads.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public abstract class BaseReward
{
    /// <summary>
    /// Set once at construction. Its meaning depends on the subclass: a coin count, a booster
    /// count, a heart count or a chest level.
    /// </summary>
    protected int _amount;

    public BaseReward(): this(0)
    {}

    public BaseReward(int amount)
    {
        _amount = amount;
    }

    public int GetAmount()
    {
        return _amount;
    }

    /// <summary>
    /// Reward types not listed here fall back to a CoinsReward with the same amount.
    /// </summary>
    public static BaseReward CreateRewardByType(RewardType rewardType, int amount)
    {
        BaseReward reward;
        switch (rewardType)
        {
            case RewardType.Coins:
                reward = new CoinsReward(amount);
                break;
            case RewardType.BoosterHammer:
                reward = new BoosterReward(BoosterType.Hammer, amount);
                break;
            case RewardType.BoosterTwoBombs:
                reward = new BoosterReward(BoosterType.TwoBombs, amount);
                break;
            case RewardType.BoosterBomb1X3:
                reward = new BoosterReward(BoosterType.Bomb1X3, amount);
                break;
            case RewardType.BoosterBomb2AndBomb3:
                reward = new BoosterReward(BoosterType.Bomb2AndBomb3, amount);
                break;
            case RewardType.BoosterBomb4:
                reward = new BoosterReward(BoosterType.Bomb4, amount);
                break;
            case RewardType.BoosterBomb5X2:
                reward = new BoosterReward(BoosterType.Bomb5X2, amount);
                break;
            case RewardType.BoosterLightning:
                reward = new BoosterReward(BoosterType.Lightning, amount);
                break;
            case RewardType.BoosterDynamiteAndLightning:
                reward = new BoosterReward(BoosterType.DynamiteAndLightning, amount);
                break;
            case RewardType.BoosterSwap:
                reward = new BoosterReward(BoosterType.Swap, amount);
                break;
            case RewardType.LivesRefill:
                reward = new LivesRefillReward(amount);
                break;
            case RewardType.OneLiveRefill:
                reward = new OneLiveRefillReward(amount);
                break;
            case RewardType.RandomCoins:
                reward = new RandomCoinsReward(amount);
                break;
            case RewardType.UnlimitedLives:
                reward = new UnlimitedLivesReward(amount);
                break;
                        // For chests the amount selects the chest level, as ChestReward shows.
                        case RewardType.Chest:
                reward = new ChestReward(amount);
                break;
            default:
                reward = new CoinsReward(amount);
                break;
        }
        return reward;
    }

    public abstract void ReceiveReward();

    public abstract string GetUIPrefabName();

    public virtual string GetUIPrefabNameSpecialOffers()
    {
        return GetUIPrefabName();
    }

    /// <summary>
    /// Returns an empty label for amounts of 1 or less and the number otherwise; for example, 1
    /// gives "" and 5 gives "5".
    /// </summary>
    public virtual string GetUIText()
    {
        return _amount <= 1 ? string.Empty : _amount.ToString();
    }

    /// <summary>
    /// Base hook for subclasses that read extra XML attributes; it reads nothing and reports
    /// success.
    /// </summary>
    public virtual bool ReadAdditionalParamsFromXml(System.Xml.XmlReader subtree)
    {
        return true;
    }

    public virtual bool IsReceivableFromDCh()
    {
        return true;
    }
}

public class CoinsReward : BaseReward
{
    public CoinsReward(int amount) : base(amount)
    {}

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddRewardCoins(_amount);
    }

    public override string GetUIPrefabName()
    {
        return "coins";
    }
}


public class BoosterReward : BaseReward
{
    private BoosterType _boosterType;

    public BoosterReward(BoosterType boosterType, int amount) : base(amount)
    {
        _boosterType = boosterType;
    }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddBooster(_boosterType, _amount);
    }

    /// <summary>
    /// Prefab names come from the lower-cased enum name; for example, Hammer gives "hammer" here
    /// and "booster_hammer" for special offers.
    /// </summary>
    public override string GetUIPrefabName()
    {
        return _boosterType.ToString().ToLower();
    }

    public override string GetUIPrefabNameSpecialOffers()
    {
        return "booster_" + _boosterType.ToString().ToLower();
    }

    public BoosterType GetBoosterType()
    {
        return _boosterType;
    }
}

public class LivesRefillReward : BaseReward
{
    public LivesRefillReward(int amount) : base(amount)
    {}

    /// <summary>
    /// Refills hearts without using the amount.
    /// </summary>
    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.RefillHearts();
    }

    public override string GetUIPrefabName()
    {
        return "lives_refill";
    }
}

public class OneLiveRefillReward : BaseReward
{
    public OneLiveRefillReward(int amount) : base(amount)
    {}

    public override string GetUIPrefabName()
    {
        return "oneliverefill";
    }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddHearts(GetAmount());
    }
}

public class UnlimitedLivesReward : BaseReward
{
    public UnlimitedLivesReward(int amount) : base(amount)
    {}

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.UseInfinityLives(GetAmount());
    }

    public override string GetUIPrefabName()
    {
        return "unlimitedlives";
    }
}

public class RandomCoinsReward : BaseReward
{
    private int _minCoins;
    private int _maxCoins;

    /// <summary>
    /// Without XML parameters the range collapses to the single value amount, so exactly that many
    /// coins are granted.
    /// </summary>
    public RandomCoinsReward(int amount) : base(amount)
    {
        _minCoins = amount;
        _maxCoins = amount;
    }

    public override string GetUIPrefabName()
    {
        // This reward has no prefab name, so callers asking for one get a NotSupportedException.
        throw new System.NotSupportedException();
    }

    public override void ReceiveReward()
    {
        // get max is exclusive
        int randomCoinsCount = UnityEngine.Random.Range(_minCoins, _maxCoins + 1);
        MonoSingleton<GameController>.Instance.AddRewardCoins(randomCoinsCount);
    }

    /// <summary>
    /// Replaces the range with the "mincoins" and "maxcoins" attributes; for example, 10 and 20
    /// then grant 10 to 20 coins inclusive. A missing attribute yields a null string, which
    /// Convert.ToInt32 turns into 0.
    /// </summary>
    public override bool ReadAdditionalParamsFromXml(System.Xml.XmlReader subtree)
    {
        _minCoins = System.Convert.ToInt32(subtree.GetAttribute("mincoins"));
        _maxCoins = System.Convert.ToInt32(subtree.GetAttribute("maxcoins"));
        return base.ReadAdditionalParamsFromXml(subtree);
    }
}

public class ChestReward : BaseReward
{
    public Gifts.WeightedGiftNode reward;
    public ChestReward(int amount) : base(amount)
    {
        // Amount 2 draws from the "ChestLevel2" pack and any other amount from "ChestLevel1". The
        // gift is drawn once, in the constructor, so GameController and its gift packs must be
        // available when the reward is built, and every ReceiveReward call applies that same gift.
        Gifts.WeightedGiftsPack pack = null;
        if (GetAmount() == 2)
        { pack = MonoSingleton<GameController>.Instance.AllGiftsPacks.GetPack("ChestLevel2") as Gifts.WeightedGiftsPack;
        }
        else
        { pack = MonoSingleton<GameController>.Instance.AllGiftsPacks.GetPack("ChestLevel1") as Gifts.WeightedGiftsPack; }
        reward = pack.Gifts.GetRandomWeightedItem();
    }

    public override void ReceiveReward()
    {
        reward.ApplyGift();
    }

    public override string GetUIPrefabName()
    {
        // The prefab name follows the same amount rule as the pack choice.
        if (GetAmount() == 2)
            return "ChestLevel2";
        else
        return "ChestLevel1";
    }

}

public class RewardWithWeight
{
    public BaseReward reward;
    public int weight;
}

public class RewardsList
{
    public List<BaseReward> Rewards;

    /// <summary>
    /// Each entry needs an "id" naming a RewardType, matched ignoring case, and an "amount" string.
    /// An unknown id makes Enum.Parse throw ArgumentException and a non-numeric amount makes
    /// int.Parse throw FormatException, so one bad entry aborts the whole list. Entry order is
    /// kept.
    /// </summary>
    public RewardsList(JSONArray rewardsJSON)
    {
        Rewards = new List<BaseReward>();
        for (int i = 0; i < rewardsJSON.Count; i++)
        {
            RewardType rewardType = RewardType.RandomCoins;
            rewardType = (RewardType) (System.Enum.Parse(typeof (RewardType), (string) rewardsJSON[i]["id"], true));
            int amount = int.Parse((string) rewardsJSON[i]["amount"]);
            BaseReward reward = BaseReward.CreateRewardByType(rewardType, amount);
            Rewards.Add(reward);
        }
    }

    public void ReceiveAllRewards()
    {
        // Grants the rewards in list order.
        Rewards.ForEach(x => x.ReceiveReward());
    }

    public CoinsReward GetCoinsReward()
    {
        // Returns the first plain CoinsReward, or null if there is none. RandomCoinsReward derives
        // from BaseReward rather than CoinsReward, so it is never returned here.
        return Rewards.FirstOrDefault(x => x is CoinsReward) as CoinsReward;
    }
}

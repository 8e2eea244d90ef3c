/*
 * Defines the rewards a mail can grant: coins, or some number of boosters of one type. Each reward
 * parses its values from a reward subtree whose child elements hold text. When received, it hands
 * the reward to the game controller, and it supplies the prefab name and label shown by the mail
 * UI.
 */
using System;
using UnityEngine;

public class BoosterMailReward : MailRewardBase
{
    public int Amount { get; private set; }
    public BoosterType Type { get; private set; }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddBooster(Type, Amount);
    }

    public override string GetUIPrefabName()
    {
        return Type.ToString();
    }

    public override string GetUIText()
    {
        // A single booster gets no label: Amount 1 shows an empty string, while Amount 3 shows 3.
        return Amount > 1 ? Amount.ToString() : string.Empty;
    }

    public override bool ReadXml(System.Xml.XmlReader subtree)
    {
        string eName = string.Empty;
        string eValue = string.Empty;

        try
        {
            subtree.MoveToContent();

            // For each child element, one extra Read moves onto its text node, so Value holds the
            // text; <amount>3</amount> sets Amount to 3. Other element names are ignored, and
            // missing ones leave the default 0.
            while (subtree.Read())
            {
                if (subtree.NodeType != System.Xml.XmlNodeType.Element)
                    continue;

                eName = subtree.Name;
                subtree.Read();
                eValue = subtree.Value;

                switch (eName)
                {
                    case "amount":
                        Amount = Convert.ToInt32(eValue);
                        break;
                    case "type":
                        // Enum.Parse is case-sensitive here, so a type name that matches no
                        // BoosterType member throws and ends the parse with false.
                        Type = (BoosterType)Enum.Parse(typeof(BoosterType), eValue);
                        break;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            // Records which element and text were being read when the failure happened.
            Debug.LogErrorFormat("{0} {1}", eName, eValue);
        }

        return false;
    }
}

public class CoinsMailReward : MailRewardBase
{
    public int Coins { get; private set; }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddRewardCoins(Coins);
    }

    public override string GetUIPrefabName()
    {
        return "coins";
    }

    public override string GetUIText()
    {
        return Coins.ToString();
    }

    public override bool ReadXml(System.Xml.XmlReader subtree)
    {
        string eName = string.Empty;
        string eValue = string.Empty;

        try
        {
            subtree.MoveToContent();

            while (subtree.Read())
            {
                if (subtree.NodeType != System.Xml.XmlNodeType.Element)
                    continue;

                eName = subtree.Name;
                subtree.Read();
                eValue = subtree.Value;

                switch (eName)
                {
                    // Only a coins child is recognised; without one, Coins stays 0 and the reward
                    // is still reported as parsed.
                    case "coins":
                        Coins = Convert.ToInt32(eValue);
                        break;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            Debug.LogErrorFormat("{0} {1}", eName, eValue);
        }

        return false;
    }
}

public abstract class MailRewardBase
{
    public abstract void ReceiveReward();

    public abstract string GetUIPrefabName();

    public abstract string GetUIText();

    public abstract bool ReadXml(System.Xml.XmlReader subtree);
}

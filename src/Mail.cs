/*
 * Holds one mail definition read from XML: display attributes from the mail element and a list of
 * rewards built from its reward children. Each reward element's type attribute selects a coins or
 * booster reward, which then parses its own values from a subtree reader. ReceiveAllRewards grants
 * every parsed reward in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class Mail
{
    public Mail(string id)
    {
        Id = id;
    }

    public string Id { get; private set; }
    public string PrefabName { get; private set; }
    public string IconName { get; private set; }
    public string UISpriteName { get; private set; }
    public string TitleTextKey { get; private set; }
    public string MailTextKey { get; private set; }
    public string ButtonTextKey { get; private set; }
    public List<MailRewardBase> Rewards { get; private set; }

    /// <summary>
    /// ReadXml must run first, since Rewards stays null until then.
    /// </summary>
    public void ReceiveAllRewards()
    {
        Rewards.ForEach(x => x.ReceiveReward());
    }

    public bool ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        PrefabName = reader.GetAttribute("prefabName");
        IconName = reader.GetAttribute("iconName");
        UISpriteName = reader.GetAttribute("uiSprite");
        TitleTextKey = reader.GetAttribute("titleTextKey");
        MailTextKey = reader.GetAttribute("mailTextKey");
        ButtonTextKey = reader.GetAttribute("buttonTextKey");

        Rewards = new List<MailRewardBase>();

        try
        {
            reader.MoveToContent();
            // Moves through the given reader to each reward element in turn. Unknown type values
            // are logged and skipped, and a reward whose own parse fails is left out of the list.
            while (reader.ReadToFollowing("reward"))
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    XmlReader eventReader = reader.ReadSubtree();
                    // The type attribute comes from the outer reader, which is still on the reward
                    // element.
                    string type = reader.GetAttribute("type");
                    MailRewardBase newReward = null;
                    switch (type)
                    {
                        case "coins":
                            newReward = new CoinsMailReward();
                            break;
                        case "booster":
                            newReward = new BoosterMailReward();
                            break;
                        default:
                            Debug.LogFormat("Unknown action type: {0}", type);
                            break;
                    }
                    
                    if (newReward != null && newReward.ReadXml(eventReader))
                    {
                        Rewards.Add(newReward);
                    }
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            // After an exception, Rewards keeps the rewards parsed before it, and the method
            // returns false.
            Debug.LogError(ex.Message);
        }
        return false;
    }
}

/*
 * Loads all mail definitions from the mails settings XML when it is constructed and returns them
 * by name, or null for unknown names.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class MailSystem
{
    private readonly Dictionary<string, Mail> _mails = new Dictionary<string, Mail>();

    public MailSystem()
    {
        Init();
    }

    private void Init()
    {
        ReadXml();
    }

    public Mail GetMailById(string id)
    {
        return !_mails.ContainsKey(id) ? null : _mails[id];
    }

    private bool ReadXml()
    {
        TextAsset xmlTextAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, "mails");
        if (!xmlTextAsset)
        {
            Debug.Log("Problem loading XML");
            return false;
        }
        System.IO.MemoryStream memStrem = new System.IO.MemoryStream(xmlTextAsset.bytes);
        XmlReader reader = XmlReader.Create(memStrem);
        reader.MoveToContent();

        // Each mail element's name attribute is its key. A repeated name reuses the existing Mail,
        // so the later element overwrites its attributes and replaces its rewards. The result of
        // Mail.ReadXml is ignored, so a mail that fails to parse is still stored.
        while (reader.ReadToFollowing("mail"))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                var k = reader.GetAttribute("name");
                if (!_mails.ContainsKey(k))
                {
                    _mails.Add(k, new Mail(k));
                }
                _mails[k].ReadXml(reader.ReadSubtree());
            }
        }

        return true;
    }
}

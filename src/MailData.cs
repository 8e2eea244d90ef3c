/*
 * Mirrors the mail manager's list of mail strings. Update and Apply hand the same list object
 * across, and both do nothing when no manager exists.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MailData : BaseData
{
    public List<string> mails = new List<string>();

    public MailData(){ }

    public override void Update()
    {
        if(MailManager.HasInstance)
            mails = MailManager.Instance.mails;
    }

    public override void Apply()
    {
        if (MailManager.HasInstance)
            MailManager.Instance.mails = mails;
    }   
}

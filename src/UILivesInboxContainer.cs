/*
 * Rebuilds the lives inbox from a list of requests. Requests whose sender is named "ingameGift"
 * use the gift item template, all others use the request item template, and each created item is
 * linked back to this container.
 */
using System.Collections.Generic;

public class UILivesInboxContainer : UIContainer<UIRequestItem, RequestInfo>
{
    public UIRequestItem requestItem;
    public UIGiftRequestItem giftItem;

    protected override string GetKey(RequestInfo origin)
    {
        return origin.GetHashCode().ToString();
    }

    public void UpdateContainer(List<RequestInfo> list)
    {
        Clear();
        
        foreach (var request in list)
        {
            if (request.Sender.Name == "ingameGift")
            {
                // The base Add reads elementTemplate, so the template must be set right before
                // each Add.
                elementTemplate = giftItem;
            }
            else
            {
                elementTemplate = requestItem;
            }
            
            Add(request);
        }
    }

    public void ClearContainer()
    {
        Clear();
    }

    protected override UIRequestItem Add(RequestInfo origin)
    {
        var requestItem = base.Add(origin);
        requestItem.InboxContainer = this;
        return requestItem;
    }
}

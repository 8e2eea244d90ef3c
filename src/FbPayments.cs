/*
 * Static Facebook canvas purchase for a ProductItem, separate from FBPaymentSystem, which builds
 * an "opengraph/" product URL. Rewards are granted on the client, inside the dialog callback, only
 * when the result is neither cancelled nor an error and its response status is "completed". No
 * payment ids are recorded here, so there is no duplicate check.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using Assets.Scripts.Server;
using SimpleJSON;

public static class FbPayments {
    public static void BuyProduct(ProductItem data) {
        string productUrl = ConstantsNetwork.GetBaseURL() + "opengraph/" + data.LocalProductData.ProductKey + ".html";
        Debug.Log(productUrl);

        FB.Canvas.Pay(
            productUrl,
            "purchaseitem",
            1,
            null,
            null,
            null,
            null,
            null,
            delegate(IPayResult result) {
            if (!result.Cancelled && result.Error == null) {
                bool isVerified = false;
                var parsedResult = JSONNode.Parse(result.RawResult);
                var respons = parsedResult["response"].AsObject;
                // Any status other than "completed" leaves isVerified false, and the callback
                // returns without granting anything.
                if (String.Compare(respons["status"], "completed") == 0) {
                    isVerified = true;
                }
                if (!isVerified) {
                    return;
                }

                data.LocalProductData.RewardsList.ReceiveAllRewards();

                var price = data.LocalProductData.Price;
                // The same price is passed both as the localized price and as the USD price.
                Server.Instance.SaveMoney(data.LocalProductData.ProductKey, data.LocalProductData.Price.ToString(), "USD", price.ToString());
            }
        });
    }
}

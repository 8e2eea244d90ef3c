/*
 * Plain data for one building skin: identifiers, price, purchase flag, sprites and shop status.
 */
using UnityEngine;

public class BuildingSkinOption
{
    public string BuildingId;
    public string Name;
    public int BackofficeId;
    public int Price;
    public bool Purchased;
    public string UISprite;
    public string GameworldSprite;
    public Shop.Status status;
}

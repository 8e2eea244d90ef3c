/// <summary>
/// Four billboard sprite variants, numbered 0 to 3 in declaration order.
/// </summary>
public enum BillboardSprites
{
    Baner_v1,
    Baner_v2,
    Baner_v3,
    Baner_v4
}

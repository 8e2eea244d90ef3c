/// <summary>
/// Billboard side, where Left is 0 and Right is 1.
/// </summary>
public enum BillboardType
{
    Left,
    Right
}

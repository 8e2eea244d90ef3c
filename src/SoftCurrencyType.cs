/// <summary>
/// The soft currencies of the garden. ProgressData keeps each amount under the int value of its
/// type, so the values are the keys of the save.
/// </summary>
public enum SoftCurrencyType
{
    Coins,
    Stars,
    Materials,
    Food
}

/// <summary>
/// A gift whose value type is a BoosterType.
/// </summary>
public interface IBoosterGift
{
    BoosterType ValueType { get; }
}

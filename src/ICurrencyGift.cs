/// <summary>
/// A gift whose value type is a SoftCurrencyType.
/// </summary>
public interface ICurrencyGift
{
	SoftCurrencyType ValueType { get; }
}

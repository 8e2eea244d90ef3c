/// <summary>
/// Currency kinds with explicit values 0 to 2: real money, game money or group.
/// </summary>
public enum CurrencyType
{
    RealMoney = 0,
    GameMoney = 1,
    Group = 2
}

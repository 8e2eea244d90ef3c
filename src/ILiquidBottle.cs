/// <summary>
/// Container contract: capacity, reserving and filling amounts, progress toward a limit, processing
/// speed, and full, empty and reserve state flags.
/// </summary>
public interface ILiquidBottle
{
    float ReservedCapacity { get; }
    float FillingProgress { get; }
    float FillingProgressLimit { get; }
    float Capacity { get; set; }
    bool Filled { get; }
    bool Emptied { get; }
    bool FullReserve { get; }
    bool EmptyReserve { get; }
    float ProccesSpeed { get; set; }
    void ReserveCapacity(float amount);
    void FillIn(float amount);
}

/// <summary>
/// Implemented by objects that expose a read-only float Weight.
/// </summary>
public interface IWeightObject
{
    float Weight { get; }
}

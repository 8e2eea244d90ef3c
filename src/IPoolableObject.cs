/// <summary>
/// Pooled object contract: reset its state and initialize its pool.
/// </summary>
public interface IPoolableObject
{
    void Reset();

    void InitPool();
}

/// <summary>
/// Callbacks for an object entering and leaving a pool.
/// </summary>
public interface IPoolable
{
    void OnPoolEnter();

    void OnPoolExit();
}

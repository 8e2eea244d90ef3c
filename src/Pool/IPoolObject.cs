/*
 * An object kept by Pool<TKey, TValue>: its group key, and the calls the pool makes when the
 * object is stored (OnPush), refused because the pool is full (FailedPush) and taken out again
 * for use (Create).
 */
namespace Pool
{
	public interface IPoolObject<T>
	{
		T Group { get; }

		void OnPush();

		void FailedPush();

		void Create();
	}
}

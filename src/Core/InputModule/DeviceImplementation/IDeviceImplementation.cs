/*
 * One kind of input device (mouse, touch screen); Handle reads it once a frame and reports to its
 * adapter.
 */
namespace Core.InputModule.DeviceImplementation
{
	public interface IDeviceImplementation
	{
		void Handle();
	}
}

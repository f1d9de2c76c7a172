// Stand-in for the InControl gamepad library: the manager that hands out the active device.

namespace InControl
{
	/// <summary>
	/// Holds the one gamepad the game reads. The host may replace it with a fresh device, for
	/// example when it starts the game again.
	/// </summary>
	public static class InputManager
	{
		public static InputDevice ActiveDevice = new InputDevice();
	}
}

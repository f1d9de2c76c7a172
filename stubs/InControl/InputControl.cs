// Stand-in for the InControl gamepad library: one control of a device, holding the value the host sets.

namespace InControl
{
	/// <summary>
	/// One stick axis, trigger or button. The host sets the next value with SetValue; Update, run
	/// once a frame by InputDevice.Update, makes it the current Value and keeps the previous one as
	/// LastValue, so WasPressed sees a press only on the frame it starts.
	/// </summary>
	public class InputControl
	{
		/// <summary>
		/// A control counts as pressed once its value passes this size in either direction.
		/// </summary>
		public const float PRESS_THRESHOLD = 0.5f;

		public InputControlType target;
		public bool is_button;

		float value;
		float last_value;
		float next_value;

		public InputControl(InputControlType t, bool button)
		{
			target = t;
			is_button = button;
		}

		public float Value
		{
			get { return value; }
		}

		public float LastValue
		{
			get { return last_value; }
		}

		/// <summary>
		/// False for the stick axes and the plain analog axes, true for every other control.
		/// </summary>
		public bool IsButton
		{
			get { return is_button; }
		}

		public bool IsPressed
		{
			get { return System.Math.Abs(value) > PRESS_THRESHOLD; }
		}

		public bool WasPressed
		{
			get { return IsPressed && !(System.Math.Abs(last_value) > PRESS_THRESHOLD); }
		}

		/// <summary>
		/// Sets the value the control takes at the next Update; it stays until set again.
		/// </summary>
		public void SetValue(float v)
		{
			next_value = v;
		}

		public void Update()
		{
			last_value = value;
			value = next_value;
		}
	}
}

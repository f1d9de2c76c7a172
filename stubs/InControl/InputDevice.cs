// Stand-in for the InControl gamepad library: a gamepad whose controls take values the host sets.

namespace InControl
{
	/// <summary>
	/// A gamepad with one InputControl for each InputControlType below Count. The host sets values
	/// with SetValue at any time and calls Update once a frame, before the game's Update, to make
	/// them current. Values are read the way the game reads them: a stick's Y is positive downward
	/// (Controls.MenuUp fires on LeftStickY below -0.5), buttons are 1 when held and 0 when not.
	/// </summary>
	public class InputDevice
	{
		public InputControl[] control;
		/// <summary>
		/// Given for InputControlType.Count and anything outside the list; it stays at 0.
		/// </summary>
		public InputControl null_control = new InputControl(InputControlType.Count, true);

		public InputDevice()
		{
			control = new InputControl[(int)InputControlType.Count];
			for (int i = 0; i < (int)InputControlType.Count; ++i)
			{
				InputControlType t = (InputControlType)i;
				bool axis = t <= InputControlType.RightStickY || (t >= InputControlType.Analog0 && t <= InputControlType.Analog19);
				control[i] = new InputControl(t, !axis);
			}
		}

		public InputControl GetControl(InputControlType t)
		{
			if (t < 0 || t >= InputControlType.Count)
				return null_control;
			return control[(int)t];
		}

		public InputControl LeftStickX
		{
			get { return control[(int)InputControlType.LeftStickX]; }
		}

		public InputControl LeftStickY
		{
			get { return control[(int)InputControlType.LeftStickY]; }
		}

		public InputControl DPadUp
		{
			get { return control[(int)InputControlType.DPadUp]; }
		}

		public InputControl DPadDown
		{
			get { return control[(int)InputControlType.DPadDown]; }
		}

		public InputControl DPadLeft
		{
			get { return control[(int)InputControlType.DPadLeft]; }
		}

		public InputControl DPadRight
		{
			get { return control[(int)InputControlType.DPadRight]; }
		}

		public InputControl Action1
		{
			get { return control[(int)InputControlType.Action1]; }
		}

		public InputControl Action2
		{
			get { return control[(int)InputControlType.Action2]; }
		}

		/// <summary>
		/// True on the frame the Menu (start/pause) button goes down.
		/// </summary>
		public bool MenuWasPressed
		{
			get { return control[(int)InputControlType.Menu].WasPressed; }
		}

		/// <summary>
		/// Sets the value control t takes at the next Update.
		/// </summary>
		public void SetValue(InputControlType t, float v)
		{
			GetControl(t).SetValue(v);
		}

		/// <summary>
		/// Once a frame: every control's value becomes its LastValue and the value last set
		/// becomes its Value.
		/// </summary>
		public void Update()
		{
			for (int i = 0; i < (int)InputControlType.Count; ++i)
			{
				control[i].Update();
			}
		}
	}
}

using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Four options screens run from MAIN = 0 to CONTROL_POSITION = 3, and no count member follows
	/// them.
	/// </summary>
	public enum OptionsState
	{
    MAIN = 0,
    CONTROLS,
    GRAPHICS,
    CONTROL_POSITION
	}
}

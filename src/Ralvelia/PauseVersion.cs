using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Three pause variants run from PAUSE = 0 to GAMEPAD = 2, and NUM is 3, their count.
	/// </summary>
	public enum PauseVersion
	{
    PAUSE = 0,
    OPTIONS,
    GAMEPAD,
    NUM
	}
}

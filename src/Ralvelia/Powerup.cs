using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Four powerups run from REFLEX = 0 to WIDE = 3, and NUM is 4, their count.
	/// </summary>
	public enum Powerup
	{
    REFLEX = 0,
    DAMAGE,
    RAPID,
    WIDE,
    NUM
	}
}

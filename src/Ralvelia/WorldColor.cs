using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Four world colours run from WORLD1 = 0 to BONUS = 3, and NUM is 4. WORLD1 has the value 0,
	/// not 1.
	/// </summary>
	public enum WorldColor
	{
    WORLD1 = 0,
    WORLD2,
    SURVIVAL,
    BONUS,
    NUM
	}
}

using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Five kinds run from MOVE = 0 to PAUSE = 4, and NUM is 5. The member ABILITY2 has the value
	/// 3.
	/// </summary>
	public enum TBType
	{
    MOVE = 0,
    FIRE,
    ABILITY,
    ABILITY2,
    PAUSE,
		NUM
	}
}

using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Eleven spawn patterns run 0 to 10, and NUM is 11. Digits in the names are not the values:
	/// BOX_5 is 1.
	/// </summary>
	public enum SpawnType
	{
    ONE = 0,
    BOX_5,
    BOX_9,
    RECT_TALL,
    RECT_WIDE,
    MIRROR_X,
    MIRROR_Y,
    OUTER_3,
    OUTER_5,
    LR_7,
    ANYWHERE,
    NUM
	}
}

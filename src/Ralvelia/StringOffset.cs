using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Three string placements run from LEFT = 0 to RIGHT = 2, and NUM_STRING_OFFSTYPES is 3.
	/// </summary>
	public enum StringOffset
	{
    LEFT = 0,
    CENTER,
    RIGHT,
    NUM_STRING_OFFSTYPES
	}
}

using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Four directions are listed clockwise from UP = 0 to LEFT = 3, and NUM is 4, their count.
	/// </summary>
	public enum TileDirection
	{
    UP = 0,
    RIGHT,
    DOWN,
    LEFT,
		NUM
	}
}

using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Four tile collision kinds run from EMPTY = 0 to WALL = 3, and NUM is 4, their count.
	/// </summary>
	public enum TileCollide
	{
    EMPTY = 0,
    FLOOR,
    POISON,
    WALL,
		NUM
	}
}

using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// After INVALID = 0 come five tile kinds, FLOOR to FLOOR_NO_SPAWN (1 to 5), and NUM is 6.
	/// </summary>
	public enum TileType
	{
    INVALID = 0,
    FLOOR,
    WALL,
    WATER,
    POISON,
    FLOOR_NO_SPAWN,
    NUM
	}
}

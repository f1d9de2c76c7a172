/*
 * Eight block kinds run from BREAKABLE_WEAK = 0 to NO_ENEMY_SPAWN = 7, and NUM is 8.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum BlockType
	{
    BREAKABLE_WEAK = 0,
    CONTAINER,
    POISONED_WEAK,
    POISONED,
    POISONED_TURRET,
    BOOSTER,
    WARP,
    NO_ENEMY_SPAWN,
		NUM
	}
}

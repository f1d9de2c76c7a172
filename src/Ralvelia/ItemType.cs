/*
 * Twelve item kinds run 0 to 11, and NUM is 12. POWER_REFLEX to POWER_WIDE (2 to 5) list the
 * Powerup members in the same order, offset by 2.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum ItemType
	{
    UPGRADE_SHOTS = 0,
    UPGRADE_SPEED,
    POWER_REFLEX,
    POWER_DAMAGE,
    POWER_RAPID,
    POWER_WIDE,
    ENERGY_MINOR,
    ENERGY_MAJOR,
    SHIELD,
    BONUS_XP,
    POD,
    POD_SUPER,
    NUM
	}
}

/*
 * Twelve enemy kinds run from SEEKER = 0 to DESTROYER = 11, and NUM is 12, one past the last kind.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum EnemyType
	{
		SEEKER = 0,
    HARVESTER,
    BLADE,
    CHARGER,
    SPLITTER,
    SPRAYER,
    TANK,
    BLASTER,
    GENERATOR,
    ZIPPER,
    FIGHTER,
    DESTROYER,
    NUM
	}
}

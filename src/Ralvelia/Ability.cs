/*
 * Four abilities run from BOMB = 0 to SLOW_MO = 3, and NUM is 4, their count.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum Ability
	{
		BOMB = 0,
		DRONE,
		WARP,
		SLOW_MO,
    NUM
	}
}

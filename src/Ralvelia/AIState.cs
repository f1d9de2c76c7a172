/*
 * Eleven AI states run from INIT = 0 to MOVE_NO_FIRE = 10, and NUM is 11, the count of the states
 * before it.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum AIState
	{
		INIT = 0,
		WAIT,
		TURN,
		MOVE,
		SPLIT,
		DIG2,
		UNDIG1,
		UNDIG2,
		DUG,
		WAIT_NO_FIRE,
		TURN_NO_FIRE,
		MOVE_NO_FIRE,
		NUM
	}
}

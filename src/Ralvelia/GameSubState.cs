/*
 * Seven sub-states run from INIT = 0 to RESPAWN_WAIT = 6, and no count member follows them.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum GameSubState
	{
    INIT = 0,
    ROOM_START,
    GAMEPLAY,
    ROOM_END,
    PLAYER_DEAD,
    FINISHED,
    RESPAWN_WAIT
	}
}

/*
 * Five animation states run from WALKING = 0 to RECOIL = 4, and no count member follows them.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum AnimState
	{
    WALKING = 0,
    FLOATING,
    PUSHING,
    IDLE,
    RECOIL
	}
}

/*
 * Six input channels hold the X and Y move and fire axes, then USE_ABILITY2 = 4 before USE_ABILITY
 * = 5, and NUM is 6.
 */
using UnityEngine;
using InControl;

namespace Ralvelia
{
	public enum CCInput
	{
		MOVEX = 0,
		MOVEY,
		FIREX,
		FIREY,
		USE_ABILITY2,
		USE_ABILITY,
    NUM
	}
}

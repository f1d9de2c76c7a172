/*
 * Four head motions run from AI = 0 to CONSTANT = 3, and NUM is 4, their count.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum HeadMotion
	{
    AI = 0,
    BODY,
    TURRET,
    CONSTANT,
    NUM
	}
}

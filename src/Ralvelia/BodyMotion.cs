/*
 * Four body motions run from AI = 0 to HEAD = 3, and NUM is 4, their count.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum BodyMotion
	{
    AI = 0,
    SPIN,
    SPIN2,
    HEAD,
    NUM
	}
}

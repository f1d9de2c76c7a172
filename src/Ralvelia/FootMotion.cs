/*
 * Four foot motions run from CONSTANT = 0 to SLITHER_HALF = 3, and NUM is 4, their count.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum FootMotion
	{
    CONSTANT = 0,
    ALTERNATE,
    SLITHER,
    SLITHER_HALF,
    NUM
	}
}

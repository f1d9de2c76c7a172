/*
 * After NONE = 0 come four entity kinds, ITEM to SPECIAL (1 to 4), and NUM is 5.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum EntityType
	{
		NONE = 0,
    ITEM,
    BLOCK,
    ENEMY,
    SPECIAL,
    NUM
	}
}

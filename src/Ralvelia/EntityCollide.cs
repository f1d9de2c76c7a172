/*
 * After NONE = 0 come seven collision categories, numbered 1 to 7, and NUM is 8.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum EntityCollide
	{
    NONE = 0,
    PLAYER,
    PLAYER_FLYING,
    ITEM,
    ENEMY,
    ENEMY_FLYING,
    PROJECTILE_PLAYER,
    PROJECTILE_ENEMY,
    NUM
	}
}

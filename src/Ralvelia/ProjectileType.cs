using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Three PLAYER_ projectile kinds (0 to 2) come before seven ENEMY_ kinds (3 to 9), and NUM is
	/// 10.
	/// </summary>
	public enum ProjectileType
	{
    PLAYER_BLAST = 0,
    PLAYER_BLAST_SLOW,
    PLAYER_DRONE,
    ENEMY_NORMAL1,
    ENEMY_SLOW1,
    ENEMY_FAST1,
    ENEMY_REFLECT1,
    ENEMY_REFLECT2,
    ENEMY_PHANTOM1,
    ENEMY_PHANTOM2,
    NUM
	}
}

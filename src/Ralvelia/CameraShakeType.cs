using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Eight camera shake kinds run from PLAYER_HIT = 0 to EXPLODE_BOMB = 7, and
	/// NUM_CAMERA_SHAKE_TYPES is 8.
	/// </summary>
	public enum CameraShakeType
	{
    PLAYER_HIT = 0,
    PLAYER_DIE,
    BLOCK_DIE,
    DASH,
    SONIC_BOOM,
    ENEMY_DIE,
    BOSS_DIE,
    EXPLODE_BOMB,
    NUM_CAMERA_SHAKE_TYPES
	}
}

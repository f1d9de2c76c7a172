/*
 * After NONE = 0 come four platforms, numbered 1 to 4, and NUM_GAME_PLATFORMS is 5.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum GamePlatform
	{
    NONE = 0,
    IOS,
    GOOGLE,
    AMAZON,
    WP8,
    NUM_GAME_PLATFORMS
	}
}

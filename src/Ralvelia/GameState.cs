/*
 * Twelve top-level game states run from GS_INIT = 0 to GS_HOW_TO_PLAY = 11, and no count member
 * follows them.
 */
using UnityEngine;

namespace Ralvelia
{
	public enum GameState
	{
    GS_INIT = 0,
    GS_OPTIONS,
    GS_MORE_GAMES,
    GS_WAVE_SELECT,
    GS_ABILITY_SELECT,
    GS_GAMEPAD,
    GS_ACHIEVEMENTS,
    GS_MAIN_MENU,
    GS_GAMEPLAY,
    GS_GAMEOVER_WAIT,
    GS_CONQUERED,
    GS_HOW_TO_PLAY
	}
}

using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Twenty-one UI element kinds run from BASIC_TEXT = 0 to HUD = 20. NUM_UIELEMENT_TYPES is 21,
	/// one past the last, which is the count of real kinds.
	/// </summary>
	public enum UIElementType
	{
    BASIC_TEXT = 0,
    WAVE_COMPLETE,
    TUTORIAL_MENU,
    GAME_OVER_POPUP,
    ACHIEVEMENT_POPUP,
    MINOR_POPUP,
    ABILITY_POPUP,
    POWER_POPUP,
    TITLE,
    MAIN_MENU,
    WAVE_SELECT,
    ABILITY_SELECT,
    OPTIONS_MENU,
    ACHIEVEMENTS_MENU,
    GAME_OVER_MENU,
    CONQUERED_MENU,
    PAUSE_MENU,
    MORE_GAMES_MENU,
    TOUCH_CONTROLS,
    TAP_POPUP,
    HUD,
    NUM_UIELEMENT_TYPES
	}
}

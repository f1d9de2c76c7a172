using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class HowToPlayTests
{
	/// <summary>From the main menu with the gamepad: HARDCORE, the first wave, then ability select.</summary>
	static void ReachAbilitySelect(TestGame t)
	{
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		t.Frames(30, KeyCode.Space);
		t.Pad(InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_WAVE_SELECT && t.game.sub_state == 1);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_ABILITY_SELECT && t.game.sub_state == 1);
		// The menu slides in before the player moves on it.
		t.Frames(30);
	}

	[Fact]
	public void TheFirstStartShowsHowToPlayAndItsButtonStartsTheWave()
	{
		TestGame t = new TestGame();
		ReachAbilitySelect(t);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_HOW_TO_PLAY && t.game.sub_state == 1);
		Assert.True(t.game.ui_front.TypeExists(UIElementType.TUTORIAL_MENU));
		t.Pad(InputControlType.Action1);
		Assert.False(t.game.ui_front.TypeExists(UIElementType.TUTORIAL_MENU));
		t.Until(() => t.game.game_state == GameState.GS_GAMEPLAY);
		Assert.True(t.game.showed_tutorial);
	}

	[Fact]
	public void OnceSeenItOpensFromAbilitySelectAndBackReturnsThere()
	{
		TestGame t = new TestGame();
		t.game.showed_tutorial = true;
		ReachAbilitySelect(t);
		// HOW TO PLAY sits at the bottom right, right of BACK.
		t.Pad(InputControlType.DPadDown);
		t.Pad(InputControlType.DPadRight);
		Assert.Equal(11, t.game.menu_selection);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_HOW_TO_PLAY && t.game.sub_state == 1);
		Assert.True(t.game.ui_front.TypeExists(UIElementType.TUTORIAL_MENU));
		t.Frames(3, KeyCode.Escape);
		t.Until(() => t.game.game_state == GameState.GS_ABILITY_SELECT && t.game.sub_state == 1);
		Assert.True(t.game.ui_front.TypeExists(UIElementType.TITLE));
		Assert.False(t.game.ui_front.TypeExists(UIElementType.TUTORIAL_MENU));
	}
}

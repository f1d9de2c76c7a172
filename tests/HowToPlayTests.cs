/*
 * Checks the how-to-play screen. On a first start, ability select leads to it before the wave, and
 * its button starts play and marks it seen. Once it has been seen, its own entry opens it, and
 * Escape returns to ability select.
 */
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class HowToPlayTests
{
	[Fact]
	public void TheFirstStartShowsHowToPlayAndItsButtonStartsTheWave()
	{
		TestGame t = new TestGame();
		t.OpenAbilitySelect();
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_HOW_TO_PLAY && t.game.sub_state == 1);
		Assert.True(t.game.ui_front.TypeExists(UIElementType.TUTORIAL_MENU));
		t.Pad(InputControlType.Action1);
		// The tutorial menu is gone on the same press, before gameplay is reached.
		Assert.False(t.game.ui_front.TypeExists(UIElementType.TUTORIAL_MENU));
		t.Until(() => t.game.game_state == GameState.GS_GAMEPLAY);
		Assert.True(t.game.showed_tutorial);
	}

	[Fact]
	public void OnceSeenItOpensFromAbilitySelectAndBackReturnsThere()
	{
		TestGame t = new TestGame();
		t.game.showed_tutorial = true;
		t.OpenAbilitySelect();
		// HOW TO PLAY sits at the bottom right, right of BACK.
		t.Pad(InputControlType.DPadDown);
		t.Pad(InputControlType.DPadRight);
		Assert.Equal(11, t.game.menu_selection);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_HOW_TO_PLAY && t.game.sub_state == 1);
		Assert.True(t.game.ui_front.TypeExists(UIElementType.TUTORIAL_MENU));
		// Escape leaves the tutorial without starting a wave and returns to ability select with
		// its title showing.
		t.Frames(3, KeyCode.Escape);
		t.Until(() => t.game.game_state == GameState.GS_ABILITY_SELECT && t.game.sub_state == 1);
		Assert.True(t.game.ui_front.TypeExists(UIElementType.TITLE));
		Assert.False(t.game.ui_front.TypeExists(UIElementType.TUTORIAL_MENU));
	}
}

/*
 * Checks that a new TestGame reaches the main menu with title and menu shown, and that
 * StartWave(1) begins wave 1 on difficulty 1 with BOMB, enemies placed and the player at the first
 * room's start.
 */
using Ralvelia;
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void StartUpLoadsTheDataAndReachesTheMainMenu()
	{
		TestGame t = new TestGame();
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		Assert.True(t.game.ui_front.TypeExists(UIElementType.TITLE));
		Assert.True(t.game.ui_front.TypeExists(UIElementType.MAIN_MENU));
	}

	[Fact]
	public void ADifficultyAndAnAbilityStartAWaveWithTheRoomsEnemies()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		Assert.Equal(1, t.game.difficulty);
		Assert.Equal(Ability.BOMB, t.game.player.cur_ability);
		Assert.Equal(1, t.game.wave_num);
		Assert.True(t.game.enemy_manager.num_enemies > 0);
		Assert.Equal(t.game.cur_map.rooms[0].GetStartPos(), t.game.player.position);
	}
}

/*
 * Drives a TestGame through ship deaths and checks what follows. A death with lives left replays
 * the wave. The last death leads instead to the game-over wait, with its popup, the per-difficulty
 * high score table, the leaderboard report and the restart choice. Each test starts a wave, sets
 * score and lives directly, then calls Die; the checks after it poll with Until for the expected
 * state. Tests that read the shared Social.reported_scores list clear it first, and new
 * TestGame(fresh: false) reopens the game on its saved data.
 */
using System;
using System.Collections.Generic;
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class GameOverTests
{
	/// <summary>The unshielded ship, its auto fire off, is run into by a live enemy until the
	/// enemy's collision kills it.</summary>
	static void Die(TestGame t)
	{
		// Auto aim mode 2 keeps the ship from shooting the enemy before it arrives, and with the
		// shield off the first contact is fatal.
		t.game.opt_auto_aim = 2;
		t.game.player.shielded = false;
		t.Until(() =>
		{
			Enemy e = Array.Find(t.game.enemy_manager.enemy, x => x.alive);
			// Placing the enemy on the ship every frame makes a collision certain; the loop ends
			// once the ship is dead, within 300 frames.
			e.position = t.game.player.position;
			return !t.game.player.alive;
		}, 300);
	}

	[Fact]
	public void LosingTheLastLifeEndsTheGameAndKeepsTheScore()
	{
		Social.reported_scores.Clear();
		TestGame t = new TestGame();
		t.StartWave(1);
		t.game.score = 7777;
		// With no lives left this death ends the game, so lives are expected to fall to -1 below.
		t.game.lives = 0;
		Die(t);
		// Pausing is only for a wave in play: not over the death, which has recorded the score.
		t.Until(() => t.game.sub_state == (int)GameSubState.PLAYER_DEAD);
		t.host.Pause();
		t.Until(() => t.game.sub_state == (int)GameSubState.ROOM_END);
		t.host.Pause();
		t.Until(() => t.game.game_state == GameState.GS_GAMEOVER_WAIT);
		Assert.False(t.game.paused);
		Assert.Equal(-1, t.game.lives);
		Assert.Equal("GAME OVER!", TestGame.Shown(t.game.ui_pause, UIElementType.GAME_OVER_POPUP).display_string);
		Assert.Equal("NEW HIGH SCORE!", TestGame.Shown(t.game.ui_pause, UIElementType.GAME_OVER_POPUP).display_string4);
		Assert.True(t.game.ui_pause.TypeExists(UIElementType.GAME_OVER_MENU));
		// Table 1 belongs to the difficulty StartWave(1) chose: the score takes the top slot, the
		// next stays 0, and table 2 is untouched.
		Assert.Equal(new[] { 7777, 0 }, t.game.high_scores[1].score[0..2]);
		Assert.Equal(0, t.game.high_scores[2].score[0]);
		Assert.Contains(new KeyValuePair<string, long>("GOOGLE_LEADERBOARD_ID_1", 7777), Social.reported_scores);
		Assert.Contains(t.output, l => l.StartsWith("[frame ") && l.EndsWith("] leaderboard GOOGLE_LEADERBOARD_ID_1 score 7777"));

		t.Frames(1, KeyCode.Escape);
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		// A non-fresh game loads what was saved, so the score and its end wave must have been
		// written out before the menu was reached.
		t = new TestGame(fresh: false);
		Assert.Equal(7777, t.game.high_scores[1].score[0]);
		Assert.Equal(1, t.game.high_scores[1].wave_end[0]);
	}

	[Fact]
	public void ADeathWithLivesLeftReplaysTheWave()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		t.game.score = 500;
		t.game.lives = 1;
		Die(t);
		t.Until(() => t.game.sub_state == (int)GameSubState.GAMEPLAY && t.game.player.alive);
		Assert.Equal(GameState.GS_GAMEPLAY, t.game.game_state);
		Assert.Equal(0, t.game.lives);
		Assert.Equal(1, t.game.wave_num);
		Assert.Equal(500, t.game.score);
		Assert.Equal(0, t.game.high_scores[1].score[0]);

		// Lives are not set here, yet after one death this difficulty 0 game still has one life
		// and replays the wave.
		TestGame p = new TestGame();
		p.StartWave(0);
		Die(p);
		p.Until(() => p.game.sub_state == (int)GameSubState.GAMEPLAY && p.game.player.alive);
		Assert.Equal(GameState.GS_GAMEPLAY, p.game.game_state);
		Assert.Equal(1, p.game.lives);
	}

	[Fact]
	public void AScoreSortsIntoTheTableBelowHigherAndEqualOnes()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		// Fills the ten slots with 100000 down to 10000, each 10000 below the last.
		for (int i = 0; i < Stats.NUM_SCORES; i++) { t.game.high_scores[1].score[i] = 100000 - i * 10000; }

		t.game.score = 5000;
		t.game.lives = 0;
		Die(t);
		t.Until(() => t.game.game_state == GameState.GS_GAMEOVER_WAIT);
		// 5000 is below the lowest entry, so it is not placed and no high score message shows.
		Assert.Equal("", TestGame.Shown(t.game.ui_pause, UIElementType.GAME_OVER_POPUP).display_string4);
		Assert.Equal(new[] { 100000, 90000, 80000, 70000, 60000, 50000, 40000, 30000, 20000, 10000 }, t.game.high_scores[1].score);

		// RESTART AT the same wave
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_GAMEPLAY && t.game.sub_state == (int)GameSubState.GAMEPLAY);
		Assert.Equal(0, t.game.score);
		t.game.score = 50000;
		t.game.lives = 0;
		Die(t);
		t.Until(() => t.game.game_state == GameState.GS_GAMEOVER_WAIT);
		// 50000 ties slot 5, so it goes in below it at slot 6; the entries after it move down one
		// and 10000 drops off the end.
		Assert.Equal(new[] { 100000, 90000, 80000, 70000, 60000, 50000, 50000, 40000, 30000, 20000 }, t.game.high_scores[1].score);
		// Only the new entry records start wave 1; the filled-in entry above it keeps 0.
		Assert.Equal(1, t.game.high_scores[1].wave_start[6]);
		Assert.Equal(0, t.game.high_scores[1].wave_start[5]);
	}

	[Fact]
	public void RestartKeepsTheWaveOnHardcoreAndGoesToTheCheckpointOnElite()
	{
		Social.reported_scores.Clear();
		foreach (int difficulty in new[] { 1, 2 })
		{
			TestGame t = new TestGame();
			t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
			t.game.insane_unlocked = true;
			t.StartWave(difficulty, 5);
			t.game.score = 1000 * difficulty;
			t.game.lives = 0;
			Die(t);
			t.Until(() => t.game.game_state == GameState.GS_GAMEOVER_WAIT);
			Assert.Equal(5, t.game.high_scores[difficulty].wave_start[0]);
			t.Pad(InputControlType.Action1);
			t.Until(() => t.game.game_state == GameState.GS_GAMEPLAY && t.game.sub_state == (int)GameSubState.GAMEPLAY);
			// Hardcore (1) restarts at wave 5 with 4 lives, while Elite (2) goes back to wave 1
			// with 2 lives.
			Assert.Equal(difficulty == 1 ? 5 : 1, t.game.wave_num);
			Assert.Equal(difficulty == 1 ? 4 : 2, t.game.lives);
			Assert.Equal(0, t.game.score);
		}
		// Each difficulty reports to its own leaderboard, in the order the games ended.
		Assert.Equal(new[] { new KeyValuePair<string, long>("GOOGLE_LEADERBOARD_ID_1", 1000), new KeyValuePair<string, long>("GOOGLE_LEADERBOARD_ID_3", 2000) }, Social.reported_scores);
	}
}

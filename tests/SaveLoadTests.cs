using System.Collections.Generic;
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	/// <summary>Plays a HARDCORE game to its end: the last life is lost to an enemy's touch.</summary>
	static void PlayToGameOver(TestGame t, int score)
	{
		t.StartWave(1);
		t.game.score = score;
		t.game.lives = 0;
		for (int i = 0; i < 600 && t.game.player.alive; i++)
		{
			t.game.player.position = System.Array.Find(t.game.enemy_manager.enemy, e => e.alive).position;
			t.Frames(1);
		}
		t.Until(() => t.game.game_state == GameState.GS_GAMEOVER_WAIT && t.game.ui_pause.TypeExists(UIElementType.GAME_OVER_MENU));
	}

	/// <summary>The main menu's HARDCORE row, until its wave select (with its high-score table) is up.</summary>
	static void OpenHardcoreWaveSelect(TestGame t)
	{
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		t.Frames(30, KeyCode.Space);
		t.MoveTo(1, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_WAVE_SELECT && t.game.sub_state == 1);
	}

	[Fact]
	public void HighScoresAndAchievementsSurviveARestartAndKeepCounting()
	{
		TestGame t = new TestGame();
		PlayToGameOver(t, 600000);
		Stats before = t.game.high_scores[1];
		Assert.True(t.game.achievements.achieve_complete[1]);        // HIGH SCORE 500,000 - HARDCORE
		t.MoveTo(1, InputControlType.DPadDown);        // RETURN TO MENU saves
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU);

		t = new TestGame(fresh: false);
		Stats after = t.game.high_scores[1];
		Assert.Equal(new[] { before.score[0], before.sec_tenths[0], before.wave_start[0], before.wave_end[0] },
			new[] { after.score[0], after.sec_tenths[0], after.wave_start[0], after.wave_end[0] });
		Assert.True(after.sec_tenths[0] > 0);
		Assert.Equal(1, t.game.achievements.achieve_value[4]);       // DIE 50 TIMES: one so far

		// The next game goes on from the loaded progress: its 600,000 completes SCORE 1,000,000
		// TOTAL, and the HARDCORE high-score achievement, already done, is not announced again.
		Social.reported_progress.Clear();
		PlayToGameOver(t, 600000);
		Assert.Equal(new[] { GameServices.ach_names[0] }, new List<string>(Social.reported_progress.Keys));
		Assert.Equal(2, t.game.achievements.achieve_value[4]);
	}

	[Fact]
	public void TimedRecordsAreSentOnceAndThatIsRememberedAcrossARestart()
	{
		TestGame t = new TestGame();
		Stats hardcore = t.game.high_scores[1];                       // a full run, wave 1 to 54
		hardcore.AddNewStats(900000, 1, 54, 12345, Ability.BOMB);
		Social.reported_scores.Clear();
		OpenHardcoreWaveSelect(t);
		Assert.Contains(new KeyValuePair<string, long>("GOOGLE_LEADERBOARD_ID_2", 1234), Social.reported_scores);
		t.host.Quit();

		Social.reported_scores.Clear();
		t = new TestGame(fresh: false);
		Assert.Equal(12345, t.game.high_scores[1].sec_tenths[0]);
		OpenHardcoreWaveSelect(t);
		Assert.Empty(Social.reported_scores);
	}
}

/*
 * Plays the final waves through TestGame and checks the ending: the conquered screens and popups,
 * the high score table, and the scores sent to Social. It also checks the insane unlock, which
 * must survive a new game made over the same data. Practice instead ends at wave 32 with no score
 * kept or sent.
 */
using System;
using System.Collections.Generic;
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class ConqueredTests
{
	[Fact]
	public void ClearingTheLastWaveShowsTheConqueredScreen()
	{
		Social.reported_scores.Clear();
		TestGame t = new TestGame();
		// Difficulty 1 at wave 54; the next assert shows that wave 54 uses room index 53.
		t.StartWave(1, 54);
		Assert.Same(t.game.cur_map.rooms[53], t.game.cur_map.cur_room);
		Assert.False(t.game.insane_unlocked);
		t.ClearWave();
		t.Until(() => t.game.game_state == GameState.GS_CONQUERED);
		Assert.NotNull(TestGame.Shown(t.game.ui_front, UIElementType.MINOR_POPUP, "ALL WAVES CONQUERED!"));
		t.Until(() => t.game.sub_state == 1);
		Assert.NotNull(TestGame.Shown(t.game.ui_front, UIElementType.GAME_OVER_POPUP, "CONGRATULATIONS!"));
		Assert.True(t.game.ui_front.TypeExists(UIElementType.CONQUERED_MENU));
		int score = t.game.score;
		Assert.True(score > 0);
		Assert.Equal(score, t.game.high_scores[1].score[0]);
		Assert.Equal(54, t.game.high_scores[1].wave_end[0]);
		// Only the score board gets a value here; the time board gets one in the next test, whose
		// run starts at wave 1.
		Assert.Contains(new KeyValuePair<string, long>("GOOGLE_LEADERBOARD_ID_1", score), Social.reported_scores);
		Assert.DoesNotContain(Social.reported_scores, s => s.Key == "GOOGLE_LEADERBOARD_ID_2");
		Assert.True(t.game.insane_unlocked);

		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		// A second game made with fresh: false must still show the unlock and the score, so both
		// outlive the first game object.
		t = new TestGame(fresh: false);
		Assert.True(t.game.insane_unlocked);
		Assert.Equal(score, t.game.high_scores[1].score[0]);
	}

	[Fact]
	public void AFullRunSendsItsTimeAndTheLivesBonusGivesNoExtraLife()
	{
		Social.reported_scores.Clear();
		TestGame t = new TestGame();
		t.StartWave(1);
		// The 180 frames of play make the run's time in tenths greater than zero. Setting wave_num
		// to 53 makes the next clear lead to wave 54.
		t.Frames(180);
		t.game.wave_num = 53;
		t.ClearWave();
		t.Until(() => t.game.sub_state == (int)GameSubState.GAMEPLAY);
		Assert.Equal(54, t.game.wave_num);
		Assert.Same(t.game.cur_map.rooms[53], t.game.cur_map.cur_room);

		// With four lives left the bonus shown is 20,000, so the score passes at least 50,000, yet
		// no EXTRA LIFE popup may appear.
		t.game.score = 30000;
		t.ClearWave();
		t.Until(() => t.game.game_state == GameState.GS_CONQUERED);
		Assert.NotNull(TestGame.Shown(t.game.ui_front, UIElementType.MINOR_POPUP, "EXTRA LIVES BONUS: 20,000"));
		Assert.Equal(4, t.game.lives);
		Assert.Null(TestGame.Shown(t.game.ui_front, UIElementType.MINOR_POPUP, "EXTRA LIFE!"));
		t.Until(() => t.game.game_state == GameState.GS_CONQUERED && t.game.sub_state == 1);
		Assert.True(t.game.tenths > 0);
		// The time board gets tenths / 10 in integer division; for example, 1234 tenths sends 123.
		Assert.Contains(new KeyValuePair<string, long>("GOOGLE_LEADERBOARD_ID_2", t.game.tenths / 10), Social.reported_scores);
	}

	[Fact]
	public void PracticeIsConqueredAtWave32WithoutAScore()
	{
		Social.reported_scores.Clear();
		TestGame t = new TestGame();
		t.StartWave(0, 32);
		t.ClearWave();
		t.Until(() => t.game.game_state == GameState.GS_CONQUERED && t.game.sub_state == 1);
		Assert.NotNull(TestGame.Shown(t.game.ui_front, UIElementType.MINOR_POPUP, "YOU'RE READY TO PLAY HARDCORE"));
		Assert.False(t.game.ui_front.TypeExists(UIElementType.GAME_OVER_POPUP));
		Assert.True(t.game.ui_front.TypeExists(UIElementType.CONQUERED_MENU));
		// Difficulty 0 keeps no high score and sends nothing to Social, unlike difficulty 1 in the
		// tests above.
		Assert.Equal(0, t.game.high_scores[0].score[0]);
		Assert.Empty(Social.reported_scores);
		Assert.False(t.game.insane_unlocked);
	}
}

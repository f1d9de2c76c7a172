/*
 * Drives a whole game through TestGame and checks achievements. Play raises the counters, and a
 * completed achievement is reported to Social at 100 and shows a popup. Opening the achievements
 * screen from the main menu re-reports unlocks made earlier. Sign-in happens at start, and the
 * service buttons on the achievements and wave select screens open Social's UIs.
 */
using System;
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class AchievementsTests
{
	[Fact]
	public void PlayCountsProgressAndACompletedOneIsReportedAndShown()
	{
		// Social's records are static and keep values from earlier tests, so the progress map is
		// emptied before the game starts.
		Social.reported_progress.Clear();
		TestGame t = new TestGame();
		t.StartWave(1);
		Achievements a = t.game.achievements;
		// One ability use short of "USE AN ABILITY 100 TIMES", an enemy inside the bomb's blast.
		a.achieve_value[(int)AchieveType.USE_X_ABILITIES] = 99;
		Enemy e = Array.Find(t.game.enemy_manager.enemy, x => x.alive);
		e.position = t.game.player.position + Vector2.right * 20f;
		// The asserts expect three frames with Space held to fire the ability once, with these
		// results: the enemy dies, one kill is counted, and the use counter goes from 99 to 100,
		// completing the achievement.
		t.Frames(3, KeyCode.Space);
		Assert.False(e.alive);
		Assert.Equal(1, a.achieve_value[(int)AchieveType.COUNT_KILLS]);
		Assert.True(a.achieve_complete[(int)AchieveType.USE_X_ABILITIES]);
		Assert.Equal(100.0, Social.reported_progress[RGame.google_ach_names[(int)AchieveType.USE_X_ABILITIES]]);
		Assert.True(t.game.ui_pause.TypeExists(UIElementType.ACHIEVEMENT_POPUP));
	}

	[Fact]
	public void TheScreenShowsFromTheMenuAndReReportsEarlierUnlocks()
	{
		Social.reported_progress.Clear();
		TestGame t = new TestGame();
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		t.game.achievements.achieve_complete[(int)AchieveType.BEAT_HARDCORE] = true;
		// MoveTo brings the menu selection to index 3 with DPadDown presses, and Action1 picks it;
		// the test then waits for the achievements screen to settle.
		t.Frames(30, KeyCode.Space);
		t.MoveTo(3, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_ACHIEVEMENTS && t.game.sub_state == 1);
		Assert.True(t.game.ui_front.TypeExists(UIElementType.ACHIEVEMENTS_MENU));
		// The keys must equal exactly this one name, so opening the screen sends the unlock set by
		// hand before it and nothing else.
		Assert.Equal(new[] { RGame.google_ach_names[(int)AchieveType.BEAT_HARDCORE] }, Social.reported_progress.Keys);
	}

	[Fact]
	public void GameServicesSignInAtStartAndTheirUIsOpenFromAchievementsAndWaveSelect()
	{
		// Sign-in is reset and the UI counts are snapshotted, because these static fields carry
		// values from earlier tests; the later asserts compare against the snapshot plus one.
		Social.localUser.authenticated = false;
		int achievements_ui = Social.achievements_ui_shown;
		int leaderboard_ui = Social.leaderboard_ui_shown;
		TestGame t = new TestGame();
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		// The sign-in result is expected as a logged line in the game's captured output.
		Assert.Contains(t.output, l => l.EndsWith("log: Game Services login: True"));
		Assert.True(Social.localUser.authenticated);
		Assert.True(GameServices.GameServicesActive());

		// The achievements screen's service button (right of BACK).
		t.Frames(30, KeyCode.Space);
		t.MoveTo(3, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_ACHIEVEMENTS && t.game.sub_state == 1);
		t.MoveTo(11, InputControlType.DPadRight);
		t.Pad(InputControlType.Action1);
		Assert.Equal(achievements_ui + 1, Social.achievements_ui_shown);

		// The wave select's service button, on HARDCORE.
		t.Frames(3, KeyCode.Escape);
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		t.MoveTo(1, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_WAVE_SELECT && t.game.sub_state == 1);
		// Selection index 10 is HARDCORE, and one right press from it reaches the service button
		// at 11.
		t.MoveTo(10, InputControlType.DPadDown);
		t.MoveTo(11, InputControlType.DPadRight);
		t.Pad(InputControlType.Action1);
		Assert.Equal(leaderboard_ui + 1, Social.leaderboard_ui_shown);
	}
}

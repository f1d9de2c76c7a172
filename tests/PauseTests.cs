/*
 * Pause checks during a running wave: Escape, the gamepad Menu button, the touch pause button and
 * an application pause each bring up the pause menu. While paused, the wave timer and the enemy
 * and player positions stay frozen. The Pause helper presses Escape for one frame and waits for
 * PAUSE_MENU with pause_state 2. The tests also see pause_state 1 while the options panel is open
 * from pause and 3 while the quit question is shown.
 */
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class PauseTests
{
	static void Pause(TestGame t)
	{
		t.Frames(1, KeyCode.Escape);
		t.Until(() => t.game.ui_pause.TypeExists(UIElementType.PAUSE_MENU) && t.game.pause_state == 2);
	}

	[Fact]
	public void EscapePausesTheWaveAndResumeGoesOn()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		t.Frames(30);
		Pause(t);
		Assert.True(t.game.paused);
		float wave_timer = t.game.wave_timer;
		Vector2 enemy = t.game.enemy_manager.enemy[0].position;
		Vector2 player = t.game.player.position;
		// Holding a move key for 60 paused frames must change nothing: timer, first enemy and
		// player stay where they were.
		t.Hold(KeyCode.D);
		t.Frames(60);
		t.Release(KeyCode.D);
		Assert.Equal(wave_timer, t.game.wave_timer);
		Assert.Equal(enemy, t.game.enemy_manager.enemy[0].position);
		Assert.Equal(player, t.game.player.position);
		Assert.Equal(GameState.GS_GAMEPLAY, t.game.game_state);

		// Action1 on the row highlighted when the menu opens resumes the wave.
		t.Pad(InputControlType.Action1);
		t.Until(() => !t.game.paused);
		Assert.False(t.game.ui_pause.TypeExists(UIElementType.PAUSE_MENU));
		t.Frames(30);
		Assert.True(t.game.wave_timer > wave_timer);
		Assert.Equal((int)GameSubState.GAMEPLAY, t.game.sub_state);
	}

	[Fact]
	public void TheGamepadMenuButtonAndTheTouchPauseButtonPauseToo()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		t.Pad(InputControlType.Menu);
		t.Until(() => t.game.ui_pause.TypeExists(UIElementType.PAUSE_MENU) && t.game.pause_state == 2);
		t.Pad(InputControlType.Action2);
		t.Until(() => !t.game.paused);

		// Touch button 4 is the pause button; a tap also turns use_gamepad off.
		t.Tap(t.game.input.touch_button[4].pos);
		Assert.False(t.game.input.use_gamepad);
		// The touch pause must show its menu within 10 frames.
		t.Until(() => t.game.ui_pause.TypeExists(UIElementType.PAUSE_MENU), 10);
		Assert.True(t.game.paused);
	}

	[Fact]
	public void OptionsOpenFromPauseAndBackLeadsToPauseThenPlay()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		Pause(t);
		int sfx = t.game.option_volume_sfx;
		t.Pad(InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);
		// With options open from pause, pause_state is 1 and the pause menu is gone.
		t.Until(() => t.game.ui_pause.TypeExists(UIElementType.OPTIONS_MENU) && t.game.pause_state == 1);
		Assert.False(t.game.ui_pause.TypeExists(UIElementType.PAUSE_MENU));
		Assert.True(t.game.options_ingame);
		t.Pad(InputControlType.Action1);
		// Action1 steps the effects level by one and wraps over five levels, e.g. 4 becomes 0.
		Assert.Equal((sfx + 1) % 5, t.game.option_volume_sfx);

		// The first Escape returns from options to the pause menu; the second resumes play.
		t.Frames(1, KeyCode.Escape);
		t.Until(() => t.game.ui_pause.TypeExists(UIElementType.PAUSE_MENU) && t.game.pause_state == 2);
		Assert.False(t.game.ui_pause.TypeExists(UIElementType.OPTIONS_MENU));
		Assert.True(t.game.paused);
		t.Frames(1, KeyCode.Escape);
		t.Until(() => !t.game.paused);
		Assert.Equal(GameState.GS_GAMEPLAY, t.game.game_state);
		Assert.Equal((int)GameSubState.GAMEPLAY, t.game.sub_state);
	}

	[Fact]
	public void QuitFromPauseAsksFirstThenReturnsToTheMenuWithTheScore()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		Pause(t);
		// The score is set directly so it can be found in the difficulty 1 table after quitting.
		t.game.score = 4321;
		t.Pad(InputControlType.DPadDown);
		t.Pad(InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);
		// Two rows down is QUIT; pause_state 3 is its question, which Escape cancels back to 2
		// within three frames.
		Assert.Equal(3, t.game.pause_state);
		t.Frames(1, KeyCode.Escape);
		t.Frames(3);
		Assert.Equal(2, t.game.pause_state);
		Assert.True(t.game.paused);

		t.Pad(InputControlType.Action1);
		Assert.Equal(3, t.game.pause_state);
		// The first Action1 asks again and the second confirms, ending the wave into the main
		// menu.
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		Assert.False(t.game.paused);
		Assert.True(t.game.ui_front.TypeExists(UIElementType.MAIN_MENU));
		Assert.Equal(4321, t.game.high_scores[1].score[0]);
	}

	[Fact]
	public void AnApplicationPauseStopsAWaveInPlay()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		// host.Pause stands for the application losing focus; the timer read one frame later must
		// not move while the pause menu comes up.
		t.host.Pause();
		t.Frames(1);
		float wave_timer = t.game.wave_timer;
		t.Until(() => t.game.ui_pause.TypeExists(UIElementType.PAUSE_MENU));
		Assert.True(t.game.paused);
		Assert.Equal(wave_timer, t.game.wave_timer);
	}
}

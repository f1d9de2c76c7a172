/*
 * Drives the options screen with the gamepad as a player would, then starts a new TestGame with
 * fresh set to false to check that each changed setting was saved and applied again on load.
 * OpenOptions is the shared way in: it waits for the settled main menu, moves the highlight to row
 * 4 and confirms. Inside, Action1 steps the highlighted setting or opens a page, and Action2 backs
 * out. One test quits the host before restarting; the others restart straight after leaving the
 * screen, so that leaving must already have saved.
 */
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	/// <summary>The main menu's OPTIONS entry with the gamepad, until the options panel is up.</summary>
	internal static void OpenOptions(TestGame t)
	{
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		// Space goes in only on the first of these 30 frames; the rest run with no input.
		t.Frames(30, KeyCode.Space);
		t.MoveTo(4, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);
		// The options panel lives on the ui_pause layer, not ui_front, even when opened from the
		// main menu.
		t.Until(() => t.game.game_state == GameState.GS_OPTIONS && t.game.ui_pause.TypeExists(UIElementType.OPTIONS_MENU));
	}

	[Fact]
	public void OptionsChangedOnTheScreenAreKeptAcrossARestart()
	{
		TestGame t = new TestGame();
		OpenOptions(t);
		t.Pad(InputControlType.Action1);                  // SOUND FX: HIGH -> MAX
		t.MoveTo(1, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);                  // MUSIC: HIGH -> MAX -> OFF
		t.Pad(InputControlType.Action1);
		// Switching music OFF disables the audio layer's music at once, before any restart.
		Assert.False(t.game.game_manager.audio_layer_script.music_enabled);

		t.MoveTo(2, InputControlType.DPadDown);          // GRAPHICS page
		t.Pad(InputControlType.Action1);
		t.Pad(InputControlType.Action1);                  // GAME TEXTURES: HIGH -> LOW
		// The texture change is applied straight away: layer 0's material now uses the manager's
		// low texture.
		Assert.Same(t.host.manager.texture_low, t.host.layers[0].material.mainTexture);
		t.MoveTo(2, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);                  // PARTICLES: MAX -> MEDIUM
		// Action2 backs out of the GRAPHICS page so the CONTROLS row can be chosen next.
		t.Pad(InputControlType.Action2);

		t.MoveTo(3, InputControlType.DPadDown);          // CONTROLS page
		t.Pad(InputControlType.Action1);
		// On the CONTROLS page DPadRight moves the highlight, here until it reaches item 6.
		t.MoveTo(6, InputControlType.DPadRight);
		t.Pad(InputControlType.Action1);                  // SHIP ACCELERATION: NORMAL -> QUICK
		t.MoveTo(3, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);                  // AUTO-FIRE: ON -> MOVEMENT
		Assert.Equal("QUICK", t.game.GetShipAcceleration());
		Assert.Equal("MOVEMENT", t.game.GetAutoFire());

		// Quitting first means these values come back from whatever the host wrote on quit.
		t.host.Quit();
		t = new TestGame(fresh: false);
		Assert.Equal("MAX", t.game.GetSFXVolume());
		Assert.Equal("OFF", t.game.GetMusicVolume());
		Assert.False(t.game.game_manager.audio_layer_script.music_enabled);
		// Expects 4 × 0.12 = 0.48, compared to four decimal places, so the reloaded MAX setting
		// also reaches the static volume scale.
		Assert.Equal(4 * 0.12f, UnityAudioLayer.SOUND_VOLUME_MODIFIER, 4);
		Assert.Equal("LOW", t.game.GetGameTextures());
		Assert.Same(t.host.manager.texture_low, t.host.layers[0].material.mainTexture);
		Assert.Equal("MEDIUM", t.game.GetParticles());
		Assert.Equal("QUICK", t.game.GetShipAcceleration());
		Assert.Equal("MOVEMENT", t.game.GetAutoFire());
	}

	[Fact]
	public void LeavingOptionsSavesAtOnceAndSoundFxWrapsToOff()
	{
		TestGame t = new TestGame();
		OpenOptions(t);
		t.Pad(InputControlType.Action1);                  // SOUND FX: HIGH -> MAX -> OFF
		t.Pad(InputControlType.Action1);
		Assert.Equal("OFF", t.game.GetSFXVolume());
		// OFF zeroes only the effects volume; music stays enabled, so the two settings are kept
		// apart.
		Assert.Equal(0f, t.game.game_manager.audio_layer_script.volume_fx);
		Assert.True(t.game.game_manager.audio_layer_script.music_enabled);

		t.Pad(InputControlType.Action2);                  // BACK: saves, then the main menu
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU);
		Assert.True(t.game.ui_front.TypeExists(UIElementType.BASIC_TEXT));

		t = new TestGame(fresh: false);                   // no quit: the save was the screen's own
		Assert.Equal("OFF", t.game.GetSFXVolume());
		Assert.Equal(0f, t.game.game_manager.audio_layer_script.volume_fx);
	}

	[Fact]
	public void ALowerParticleLevelKeptAcrossARestartStillDrawsTheNextWave()
	{
		TestGame t = new TestGame();
		t.game.showed_tutorial = true;                    // a player who has played before
		OpenOptions(t);
		t.MoveTo(2, InputControlType.DPadDown);          // GRAPHICS page
		t.Pad(InputControlType.Action1);
		t.MoveTo(2, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);                  // PARTICLES: MAX -> MEDIUM
		t.Pad(InputControlType.Action2);
		// Two backs: one leaves the GRAPHICS page, the next leaves the options screen.
		t.Pad(InputControlType.Action2);
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU);

		t = new TestGame(fresh: false);                   // the smaller particle layer of MEDIUM
		t.StartWave(1);
		t.Frames(60);
		Assert.Equal(GameState.GS_GAMEPLAY, t.game.game_state);
		// Layer 0 must have drawn at least one quad and no more than it holds, so the layer sized
		// on load for MEDIUM still carries a wave.
		Assert.InRange(t.host.layers[0].quadIndex, 1, t.host.layers[0].MXnumQuads);
	}

	[Fact]
	public void FlippedTouchSticksAreStillFlippedAfterARestart()
	{
		TestGame t = new TestGame();
		OpenOptions(t);
		t.MoveTo(3, InputControlType.DPadDown);          // CONTROLS page
		t.Pad(InputControlType.Action1);
		t.MoveTo(1, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);                  // FLIP: the move stick goes right
		// Touch button 0 is the move stick; once flipped its start position is right of the screen
		// center.
		Assert.True(t.game.input.touch_button[0].start_pos.x > RGame.SCREEN_CENTER.x);
		t.Pad(InputControlType.Action2);
		t.Pad(InputControlType.Action2);
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU);

		t = new TestGame(fresh: false);
		Assert.True(t.game.opt_vc_flip);
		// After the reload both sticks are swapped: the move stick right of center, button 1 left
		// of it.
		Assert.True(t.game.input.touch_button[0].start_pos.x > RGame.SCREEN_CENTER.x);
		Assert.True(t.game.input.touch_button[1].start_pos.x < RGame.SCREEN_CENTER.x);
	}
}

using System.Collections.Generic;
using System.IO;
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class GamepadConfigTests
{
	static readonly string controls_file = Path.Combine(TestGame.data_path, "ControlsData.txt");

	/// <summary>Options, then its GAMEPAD row, until the configuration screen takes input.</summary>
	static void OpenGamepadScreen(TestGame t)
	{
		OptionsTests.OpenOptions(t);
		t.MoveTo(4, InputControlType.DPadDown);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_GAMEPAD && t.game.pause_state == 1);
	}

	/// <summary>An axis or control moved past the capture threshold for a few frames.</summary>
	static void Move(TestGame t, InputControlType control, float value, int frames = 3)
	{
		InputManager.ActiveDevice.SetValue(control, value);
		t.Frames(frames);
		InputManager.ActiveDevice.SetValue(control, 0f);
		t.Frames(3);
	}

	/// <summary>A ControlsData.txt as the game writes it: the key line, then type, invert, key and
	/// alt key for each of the six slots (the defaults, but USE ABILITY's key is ability_key).</summary>
	static void WriteControlsFile(string key_line, KeyCode ability_key, int cut_at = -1)
	{
		List<string> lines = new List<string> { key_line };
		object[] slots =
		{
			InputControlType.LeftStickX, KeyCode.D, KeyCode.A,
			InputControlType.LeftStickY, KeyCode.S, KeyCode.W,
			InputControlType.RightStickX, KeyCode.RightArrow, KeyCode.LeftArrow,
			InputControlType.RightStickY, KeyCode.DownArrow, KeyCode.UpArrow,
			InputControlType.RightBumper, ability_key, KeyCode.None,
			InputControlType.LeftBumper, KeyCode.Space, KeyCode.None,
		};
		for (int i = 0; i < slots.Length; i += 3)
		{
			lines.Add(((int)(InputControlType)slots[i]).ToString());
			lines.Add("False");
			lines.Add(((int)(KeyCode)slots[i + 1]).ToString());
			lines.Add(((int)(KeyCode)slots[i + 2]).ToString());
		}
		if (cut_at > -1)
		{
			lines[cut_at] = "not a number";
		}
		File.WriteAllLines(controls_file, lines);
	}

	[Fact]
	public void ARebindingIsSavedToControlsDataAndWorksAfterARestart()
	{
		TestGame t = new TestGame();
		OpenGamepadScreen(t);
		t.MoveTo(4, InputControlType.DPadDown);      // USE ABILITY
		t.Pad(InputControlType.Action1);
		Assert.Equal(2, t.game.controls.select_state);              // PUSH A BUTTON TO USE
		t.Pad(InputControlType.Action3);
		t.MoveTo(5, InputControlType.DPadRight);     // USE ABILITY (ALT) takes a key
		t.Pad(InputControlType.Action1);
		t.Frames(3, KeyCode.E);
		Assert.Equal(0, t.game.controls.select_state);
		t.MoveTo(4, InputControlType.DPadLeft);
		t.MoveTo(0, InputControlType.DPadUp);        // MOVE LEFT/RIGHT
		t.Pad(InputControlType.Action1);
		Assert.Equal(1, t.game.controls.select_state);              // MOVE AN AXIS TO USE
		Move(t, InputControlType.Analog0, 1f);
		t.MoveTo(8, InputControlType.DPadDown);      // RESET, then DONE beside it
		t.MoveTo(9, InputControlType.DPadRight);
		t.Pad(InputControlType.Action1);
		t.Until(() => t.game.game_state == GameState.GS_OPTIONS);
		string[] saved = File.ReadAllLines(controls_file);
		Assert.Equal("RGCD", saved[0]);
		Assert.Equal(((int)InputControlType.Analog0).ToString(), saved[1]);
		Assert.Equal(((int)InputControlType.Action3).ToString(), saved[1 + 4 * 4]);
		Assert.Equal(((int)KeyCode.E).ToString(), saved[1 + 5 * 4 + 2]);

		t = new TestGame(fresh: false);
		t.StartWave(1);
		t.game.player.energy = 100;
		t.Pad(InputControlType.RightBumper);                        // the old button does nothing
		Assert.Equal(100, t.game.player.energy);
		t.Frames(3, KeyCode.E);                                     // the new key drops the bomb
		Assert.True(t.game.player.energy < 100);
		t.Frames(120);
		t.game.player.energy = 100;
		t.Pad(InputControlType.Action3);                            // so does the new button
		Assert.True(t.game.player.energy < 100);
		float x = t.game.player.position.x;
		Move(t, InputControlType.Analog0, 1f, 20);                  // the new axis moves the ship
		Assert.True(t.game.player.position.x > x + 10);
	}

	[Fact]
	public void TheScreenCancelsACaptureInvertsAnAxisAndResetsTheDefaults()
	{
		TestGame t = new TestGame();
		OpenGamepadScreen(t);
		t.Pad(InputControlType.Action1);                            // MOVE LEFT/RIGHT: capture...
		t.Pad(InputControlType.Action2);                            // ...cancelled with back
		Assert.Equal(0, t.game.controls.select_state);
		Assert.Equal(InputControlType.LeftStickX, t.game.controls.input_type[0]);

		t.MoveTo(100, InputControlType.DPadDown);    // INVERT AXIS: On
		t.Pad(InputControlType.Action1);
		Assert.True(t.game.controls.input_invert[0]);

		t.MoveTo(4, InputControlType.DPadDown);      // USE ABILITY -> Action4
		t.Pad(InputControlType.Action1);
		t.Pad(InputControlType.Action4);
		Assert.Equal(InputControlType.Action4, t.game.controls.input_type[4]);
		t.MoveTo(8, InputControlType.DPadDown);      // RESET
		t.Pad(InputControlType.Action1);
		Assert.Equal(InputControlType.RightBumper, t.game.controls.input_type[4]);
		Assert.False(t.game.controls.input_invert[0]);
	}

	[Fact]
	public void TheReaderTakesAGoodFileRefusesAWrongKeyAndKeepsWhatItReadBeforeAnError()
	{
		TestGame t = new TestGame();
		WriteControlsFile("RGCD", KeyCode.E);
		t = new TestGame(fresh: false);
		Assert.Equal(KeyCode.E, t.game.controls.input_kb[4]);
		t.StartWave(1);
		t.game.player.energy = 100;
		t.Frames(3, KeyCode.E);                                     // the saved key drops the bomb
		Assert.True(t.game.player.energy < 100);
		t.Frames(120);
		t.game.player.energy = 100;
		t.Frames(3, KeyCode.E);                                     // so does the new key
		Assert.True(t.game.player.energy < 100);

		WriteControlsFile("RGCD-OLD", KeyCode.E);
		t = new TestGame(fresh: false);
		Assert.Equal(KeyCode.LeftShift, t.game.controls.input_kb[4]);
		Assert.Contains(t.output, l => l.Contains("Controls save file has an incorrect key"));

		WriteControlsFile("RGCD", KeyCode.E, 1 + 5 * 4);             // the last slot's type line broken
		t = new TestGame(fresh: false);
		Assert.Contains(t.output, l => l.Contains("Controls save file had an error while reading"));
		Assert.Equal(KeyCode.E, t.game.controls.input_kb[4]);
	}
}

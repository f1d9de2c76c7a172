using System;
using System.Collections.Generic;
using System.IO;
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the host starts it, driven frame by frame the way a player would. The game keeps
/// its files under one folder per test run (some of its file names are fixed at first use).
/// </summary>
public class TestGame
{
	public static readonly string data_path = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	public GameHost host;
	public List<string> output = new List<string>();
	readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
	Touch[] touches = new Touch[0];

	/// <summary>Starts the game; a fresh start first removes what earlier runs saved.</summary>
	public TestGame(bool fresh = true, string more_games_url = null)
	{
		if (fresh && Directory.Exists(data_path))
		{
			Directory.Delete(data_path, true);
		}
		// A new TestGame is a new start of the program: the saved settings store is read again
		// from its file, as in a new process.
		typeof(PreviewLabs.PlayerPrefs).GetField("loaded_path", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		UnityEngine.Random.InitState(1);
		host = new GameHost(data_path, 1280, 720, more_games_url);
		host.output = output.Add;
		host.Start();
	}

	public RGame game { get { return host.game; } }

	public void Frames(int n, params KeyCode[] once)
	{
		for (int i = 0; i < n; i++)
		{
			List<KeyCode> keys = new List<KeyCode>(held);
			if (i == 0) { keys.AddRange(once); }
			host.Step(keys, touches);
		}
	}

	/// <summary>Runs frames until the condition holds; fails after max frames.</summary>
	public void Until(Func<bool> condition, int max = 1200)
	{
		for (int i = 0; i < max && !condition(); i++) { Frames(1); }
		Assert.True(condition(), "condition not reached by frame " + host.frame + "\n" + string.Join("\n", output.FindAll(l => !l.Contains("quads"))));
	}

	public void Hold(params KeyCode[] keys) { held.UnionWith(keys); }
	public void Release(params KeyCode[] keys) { held.ExceptWith(keys); }

	/// <summary>A gamepad button pressed for a few frames, then released.</summary>
	public void Pad(InputControlType control)
	{
		InputManager.ActiveDevice.SetValue(control, 1f);
		Frames(3);
		InputManager.ActiveDevice.SetValue(control, 0f);
		Frames(3);
	}

	/// <summary>A finger down on a UI position for a few frames, then lifted.</summary>
	public void Tap(Vector2 ui_pos)
	{
		touches = new[] { new Touch { position = host.ScreenPoint(ui_pos) } };
		Frames(3);
		touches = new Touch[0];
		Frames(3);
	}

	/// <summary>Presses a direction until the highlight reaches the item, as a player would.</summary>
	public void MoveTo(int item, InputControlType direction)
	{
		for (int i = 0; i < 12 && game.menu_selection != item; i++)
		{
			Pad(direction);
		}
		Assert.Equal(item, game.menu_selection);
	}

	/// <summary>The live element of that type on a UI layer (with that text, where given), or null.</summary>
	public static UIElement Shown(UIManager ui, UIElementType type, string text = null)
	{
		return Array.Find(ui.ui_element, e => e.alive && !e.fade_die && e.type == type && (text == null || e.display_string == text));
	}

	/// <summary>Every live enemy of the room is destroyed until the wave ends.</summary>
	public void ClearWave()
	{
		game.opt_auto_aim = 2;
		Until(() =>
		{
			foreach (Enemy e in game.enemy_manager.enemy)
			{
				if (e.alive) { e.Destroy(); }
			}
			return game.game_state != GameState.GS_GAMEPLAY || game.sub_state != (int)GameSubState.GAMEPLAY;
		}, 300);
	}

	/// <summary>From the main menu with the gamepad: the difficulty row, then the first wave, up to
	/// the ability screen once it has slid in.</summary>
	public void OpenAbilitySelect(int difficulty = 1)
	{
		Until(() => game.game_state == GameState.GS_MAIN_MENU && game.sub_state == 1);
		Frames(30, KeyCode.D);	// a move key hands the menus to keys and gamepad
		for (int i = 0; i < difficulty; i++) { Pad(InputControlType.DPadDown); }
		Pad(InputControlType.Action1);
		Until(() => game.game_state == GameState.GS_WAVE_SELECT && game.sub_state == 1);
		Pad(InputControlType.Action1);
		Until(() => game.game_state == GameState.GS_ABILITY_SELECT && game.sub_state == 1);
		Frames(30);
	}

	/// <summary>Starts a wave (another than the first is set on the ability screen) with the first
	/// ability (the others unlock with achievements); the first start shows how to play, which
	/// the button passes.</summary>
	public void StartWave(int difficulty = 1, int wave = 1)
	{
		OpenAbilitySelect(difficulty);
		game.wave_num = wave;
		Pad(InputControlType.Action1);
		Until(() => game.game_state == GameState.GS_GAMEPLAY || game.game_state == GameState.GS_HOW_TO_PLAY);
		if (game.game_state == GameState.GS_HOW_TO_PLAY)
		{
			Until(() => game.sub_state == 1);
			Pad(InputControlType.Action1);
		}
		Until(() => game.game_state == GameState.GS_GAMEPLAY && game.sub_state == (int)GameSubState.GAMEPLAY);
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using InControl;
using UnityEngine;

/// <summary>
/// The start: runs the game under GameHost, playing back an input script.
/// Usage: Host [--frames N] [--data DIR] [--width W] [--height H] [--more-games-url URL]
///             [--seed N] [--editor] [SCRIPT | -]
/// --editor runs as in the editor, where the game reads the mouse in place of touches.
/// Script lines are "FRAME VERB ARGS" (# starts a comment); what they set holds until changed:
///   down K..      keys held from that frame (KeyCode names; Mouse0 is the left button)
///   up K..        keys released
///   press K..     keys down for that one frame
///   mouse X Y     mouse position in screen pixels
///   touch X Y ..  the touches on the screen from that frame (none when no position is given)
///   pad C=V ..    gamepad controls (InControl.InputControlType names) set to values
///   pause         the application is paused (OnApplicationPause)
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = 600;
		string data = Path.Combine(Environment.CurrentDirectory, "save");
		int width = 1280, height = 720;
		string more_games_url = null, script = null;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--frames": frames = int.Parse(args[++i]); break;
				case "--data": data = args[++i]; break;
				case "--width": width = int.Parse(args[++i]); break;
				case "--height": height = int.Parse(args[++i]); break;
				case "--more-games-url": more_games_url = args[++i]; break;
				case "--seed": UnityEngine.Random.InitState(int.Parse(args[++i])); break;
				case "--editor": Application.isEditor = true; break;
				default: script = args[i]; break;
			}
		}
		string[] lines = script == null ? new string[0] : (script == "-" ? Console.In.ReadToEnd().Split('\n') : File.ReadAllLines(script));
		GameHost host = new GameHost(data, width, height, more_games_url);
		host.Start();
		Play(host, lines, frames);
		host.Quit();
		host.output("[frame " + host.frame + "] quit");
		return 0;
	}

	/// <summary>Runs frames until Application.Quit is called or the frame count is reached.</summary>
	public static void Play(GameHost host, string[] lines, int frames)
	{
		HashSet<KeyCode> held = new HashSet<KeyCode>();
		Touch[] touches = new Touch[0];
		while (host.frame < frames && !Application.quit_requested)
		{
			int f = host.frame + 1;
			List<KeyCode> once = new List<KeyCode>();
			bool pause = false;
			foreach (string raw in lines)
			{
				string[] w = raw.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length < 2 || int.Parse(w[0]) != f) { continue; }
				switch (w[1])
				{
					case "down": for (int i = 2; i < w.Length; i++) { held.Add(Key(w[i])); } break;
					case "up": for (int i = 2; i < w.Length; i++) { held.Remove(Key(w[i])); } break;
					case "press": for (int i = 2; i < w.Length; i++) { once.Add(Key(w[i])); } break;
					case "mouse": Input.mousePosition = new Vector3(Num(w[2]), Num(w[3]), 0f); break;
					case "touch":
						touches = new Touch[(w.Length - 2) / 2];
						for (int i = 0; i < touches.Length; i++) { touches[i] = new Touch { position = new Vector2(Num(w[2 + i * 2]), Num(w[3 + i * 2])) }; }
						break;
					case "pad":
						for (int i = 2; i < w.Length; i++)
						{
							string[] kv = w[i].Split('=');
							InputManager.ActiveDevice.SetValue((InputControlType)Enum.Parse(typeof(InputControlType), kv[0]), Num(kv[1]));
						}
						break;
					case "pause": pause = true; break;
				}
			}
			if (pause) { host.Pause(); }
			once.AddRange(held);
			host.Step(once, touches);
		}
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name); }

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using InControl;
using Ralvelia;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Camera = UnityEngine.Camera;

/// <summary>
/// Does the engine's part: builds the scene the game expects, calls UnityManager's messages in
/// Unity's order with 1/60 s frames, feeds the input of each frame, and reports what changes.
/// </summary>
public class GameHost
{
	public const int NUM_RENDER_LAYERS = 4;
	static readonly FieldInfo game_field = typeof(UnityManager).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance);

	public UnityManager manager;
	public UnityRenderLayer[] layers = new UnityRenderLayer[NUM_RENDER_LAYERS];
	public Camera overlay_camera;
	public int frame;
	public Action<string> output = Console.WriteLine;

	GameState last_state = (GameState)(-1);
	int last_sub_state = -1;
	bool last_paused;
	int last_urls;

	/// <summary>Sets the engine's settings and builds the scene; the game starts with Start.</summary>
	public GameHost(string data_path, int width = 1280, int height = 720, string more_games_url = null)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Directory.CreateDirectory(data_path);
		Application.persistentDataPath = data_path;
		Screen.width = width;
		Screen.height = height;
		Time.deltaTime = 1f / 60f;
		Time.timeSinceLevelLoad = 0f;
		Application.quit_requested = false;
		Application.opened_urls.Clear();
		InputManager.ActiveDevice = new InputDevice();
		Input.NextFrame(new KeyCode[0], new Touch[0]);
		// Nothing calls the more-games address written in the game: without a setting it points at this
		// machine, where nothing answers, and the game falls back to its saved or shipped copy.
		MoreGames.release_file_url = more_games_url ?? "http://127.0.0.1:9/MoreGamesData.txt";
		GameObject.ClearScene();
		Debug.handler = s => output("[frame " + frame + "] log: " + s);
		Social.handler = s => output("[frame " + frame + "] " + s);

		UnityAudioLayer audio_layer = new GameObject("AudioLayer").AddComponent<UnityAudioLayer>();
		for (int i = 0; i < audio_layer.music_clips.Length; i++) { audio_layer.music_clips[i] = new AudioClip { name = "blank music " + i }; }

		GameObject main_camera = new GameObject("Main Camera");
		main_camera.AddComponent<Camera>();
		main_camera.AddComponent<UnityCamera>();
		main_camera.AddComponent<ScreenOverlay>();

		// The overlay camera looks at the UI plane, centred on the screen centre (y negated).
		overlay_camera = new GameObject("Overlay Camera").AddComponent<Camera>();
		overlay_camera.transform.position = new Vector3(RGame.SCREEN_CENTER.x, -RGame.SCREEN_CENTER.y, -100f);

		GameObject game_object = new GameObject("UnityManager");
		game_object.transform.position = new Vector3(RGame.SCREEN_CENTER.x, -RGame.SCREEN_CENTER.y, 0f);
		game_object.AddComponent<BoxCollider>().size = new Vector3(100000f, 100000f, 1f);
		manager = game_object.AddComponent<UnityManager>();
		manager.ipowerful = 4;
		manager.texture_hi = new Texture2D(2048, 2048) { name = "blank atlas (hi)" };
		manager.texture_low = new Texture2D(1024, 1024) { name = "blank atlas (low)" };
		manager.render_layer = new GameObject[NUM_RENDER_LAYERS];
		manager.render_layer_script = new UnityRenderLayer[NUM_RENDER_LAYERS];
		for (int i = 0; i < NUM_RENDER_LAYERS; i++)
		{
			manager.render_layer[i] = new GameObject("RenderLayer" + i);
			layers[i] = manager.render_layer[i].AddComponent<UnityRenderLayer>();
			layers[i].material = new Material();
		}
	}

	/// <summary>The game the manager started.</summary>
	public RGame game
	{
		get { return (RGame)game_field.GetValue(manager); }
	}

	/// <summary>Loads the scene: the engine sends Awake.</summary>
	public void Start()
	{
		Send("Awake");
		Report();
	}

	/// <summary>One frame: this frame's keys, mouse buttons (KeyCode.Mouse0..) and touches, then
	/// Update, LateUpdate and OnGUI.</summary>
	public void Step(IEnumerable<KeyCode> keys_down, Touch[] touches)
	{
		frame++;
		Input.NextFrame(keys_down, touches);
		InputManager.ActiveDevice.Update();
		Time.timeSinceLevelLoad += Time.deltaTime;
		Send("Update");
		Send("LateUpdate");
		Send("OnGUI");
		Report();
	}

	public void Pause()
	{
		Send("OnApplicationPause");
	}

	public void Quit()
	{
		Send("OnApplicationQuit");
	}

	/// <summary>The screen pixel under a UI position, through the overlay camera.</summary>
	public Vector2 ScreenPoint(Vector2 ui_pos)
	{
		float size = overlay_camera.orthographicSize;
		float aspect = (float)Screen.width / Screen.height;
		float x = (ui_pos.x - overlay_camera.transform.position.x) / (size * aspect);
		float y = (-ui_pos.y - overlay_camera.transform.position.y) / size;
		return new Vector2((x + 1f) / 2f * Screen.width, (y + 1f) / 2f * Screen.height);
	}

	void Send(string message)
	{
		typeof(UnityManager).GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null);
	}

	void Report()
	{
		RGame g = game;
		if (g == null) { return; }
		if (g.game_state != last_state || g.sub_state != last_sub_state || g.paused != last_paused)
		{
			last_state = g.game_state;
			last_sub_state = g.sub_state;
			last_paused = g.paused;
			output("[frame " + frame + "] state " + g.game_state + " sub " + g.sub_state + (g.paused ? " paused" : "") + " wave " + g.wave_num + " score " + g.score + " lives " + g.lives);
		}
		for (; last_urls < Application.opened_urls.Count; last_urls++)
		{
			output("[frame " + frame + "] open url " + Application.opened_urls[last_urls]);
		}
		if (frame % 60 == 0)
		{
			string s = "[frame " + frame + "] quads";
			for (int i = 0; i < NUM_RENDER_LAYERS; i++) { s += " L" + i + "=" + layers[i].quadIndex; }
			output(s);
		}
	}
}

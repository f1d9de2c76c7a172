/*
 * Holds the game-wide state and constants and wires the subsystems together. Fields cover render
 * layers, tile and angle constants, HSB-built colour palettes, options, wave and score counters
 * and the managers. The constructor builds each subsystem in a fixed order, passing `this` so they
 * can all reach this shared object. The maps are loaded before the UI managers, selection list and
 * globals are set up. Touch input, enemy data and the current room's tile fade are set up last.
 */
using System;

using UnityEngine;

namespace Ralvelia
{
	public partial class RGame
	{
		/// <summary>
		/// The constructor does not assign these layers or url_drawing, so they stay null until
		/// something else sets them.
		/// </summary>
		public UnityRenderLayer url_base;
		public UnityRenderLayer url_add;
		public UnityRenderLayer url_base2;
		public UnityRenderLayer url_overlay;
		
		public bool hide_ui = false;
		public float main_bg_fade = 0.0f;
		
		public float room_glow_fade = 0.0f;
		
		/// <summary>
		/// Tile sizes in world units: a full tile is 20, with half (10) and quarter (5) below it.
		/// </summary>
		public const float TILE_SZ  = 20.0f;
		public const float TILE_SZH = 10.0f;
		public const float TILE_SZQ = 5.0f;
		
		/// <summary>
		/// A ladder of sizes just under and over half a tile: D=8.5, C=8.9, B=9.3, then A=9.7,
		/// 0=10.3, 0a=10.45, 0b=10.55 and 1=10.7, all derived from TILE_SZB, so changing TILE_SZB
		/// shifts every one of them.
		/// </summary>
		public const float TILE_SZD = 8.5f;
		public const float TILE_SZC = 8.9f;
		public const float TILE_SZB = 9.3f;
		public const float TILE_SZA = TILE_SZB + 0.4f;
		public const float TILE_SZ0 = TILE_SZB + 1.0f;
		public const float TILE_SZ0a = TILE_SZB + 1.15f;
		public const float TILE_SZ0b = TILE_SZB + 1.25f;
		public const float TILE_SZ1 = TILE_SZB + 1.4f;
		
		/// <summary>
		/// Built on TILE_SZ1 (10.7): SZ2=11.1, SZ3=11.5, SZ4=12.0, SZ5=15.0 and SZ6=17.5.
		/// </summary>
		public const float TILE_SZ2 = TILE_SZ1 + 0.4f;
		public const float TILE_SZ3 = TILE_SZ1 + 0.8f;
		public const float TILE_SZ4 = TILE_SZ1 + 1.3f;
		public const float TILE_SZ5 = TILE_SZ1 + 4.3f;
		
		public const float TILE_SZ6 = TILE_SZ1 + 6.8f;
		
		public float rg_fade;
	
		/// <summary>
		/// The constructor does not allocate atlas or font; cur_atlas and cur_font start null.
		/// </summary>
		public GameAtlas[] atlas;
		public GameAtlas cur_atlas;
		private const int NUM_ATLASES = 1;
		
		public FontInfo[] font;
		public FontInfo cur_font;
		private const int NUM_FONTS = 1;
		
		/// <summary>
		/// These vertex, UV and colour arrays are not allocated by the constructor, so they are
		/// null until assigned.
		/// </summary>
		public Vector3[] vertices;
		public Vector2[] UVs;
		public Color[] colors;

		// Vertex buffer management: one large, fixed-size buffer instead of
		// multiple smaller buffers. Avoids buffer reallocation/copying.
		public int numTotalQuads = 0;
		public int quadIndex = 0;
		
		public float z_offset = 0.0f;		// Used to force sorting vars

		private UnityRenderLayer url_drawing;
		
		private const float STRING_OFFSETX = 0.135f;
		private const float STRING_OFFSETY = 1.38f;
		
		/// <summary>
		/// Despite the DEGREES_ names, the step values are radians. A full circle split into 32
		/// segments gives 2π/32 ≈ 0.196 rad (11.25°) per step, and the doubled count of 64 halves
		/// that to ≈ 0.098 rad.
		/// </summary>
		public const int ARC360_SEGMENTS = 32;
		public const float DEGREES_ARC360 = ((2 * Mathf.PI) / ARC360_SEGMENTS);
		public const int ARC360_SEGMENTS2 = ARC360_SEGMENTS * 2;
		public const float DEGREES_ARC3602 = ((2 * Mathf.PI) / ARC360_SEGMENTS2);

		/// <summary>
		/// A quarter circle in 8 segments gives π/16 ≈ 0.196 rad per step, the same step as the
		/// 32-segment full circle, so quarter arcs join full arcs without a change in spacing.
		/// </summary>
		public const int ARC90_SEGMENTS = 8;
		public const float DEGREES_ARC90 = ((0.5f * Mathf.PI) / ARC90_SEGMENTS);

		public const int VIEWPORT_WIDTH = 1280;
		public const int VIEWPORT_HEIGHT = 720;
		
		public bool slow_frametime = false;

		/// <summary>
		/// All of these are radians. DEGREES_1 = π/180 ≈ 0.01745, so multiplying a degree count by
		/// it converts to radians; for example, 45 * DEGREES_1 ≈ DEGREES_45 ≈ 0.785.
		/// </summary>
		public const float DEGREES_360 = (2 * Mathf.PI);
		public const float DEGREES_270 = (1.5f * Mathf.PI);
		public const float DEGREES_180 = (1.0f * Mathf.PI);
		public const float DEGREES_120 = (1.0f * Mathf.PI) / 1.5f;
		public const float DEGREES_90 = (0.5f * Mathf.PI);
		public const float DEGREES_60 = (1.0f * Mathf.PI) / 3.0f;
		public const float DEGREES_45 = (0.25f * Mathf.PI);
		public const float DEGREES_30 = (0.5f * Mathf.PI) / 3.0f;
		public const float DEGREES_22_5 = (0.125f * Mathf.PI);
		public const float DEGREES_15 = (0.25f * Mathf.PI) / 3.0f;
		public const float DEGREES_1 = ((1.0f * Mathf.PI) / 180.0f);
		public const float DEGREES_0 = 0.0f;

		public const int WAVES_PER_CHAPTER = 11;

		/// <summary>
		/// Colours are built with HSBColor.ConvertToColor taking hue, saturation and brightness in
		/// 0..1, plus an optional alpha. Field initialisers run on every construction, so each
		/// RGame gets its own copies.
		/// </summary>
		public Color C_red = HSBColor.ConvertToColor(0, 1, 1);
		public Color C_green = HSBColor.ConvertToColor(0.33f, 1, 1);
		public Color C_blue = HSBColor.ConvertToColor(0.66f, 1, 1);
		public Color C_white = HSBColor.ConvertToColor(0, 0.0f, 1);
		public Color C_gray = HSBColor.ConvertToColor(0, 0.0f, 0.6f);
		public Color C_black = HSBColor.ConvertToColor(0, 0, 0);
		/// <summary>
		/// The player ramp moves hue down by 0.01 per step (0.6 to 0.54). Brightness climbs to 1 by
		/// C_player3, and after that saturation falls from 0.9 to 0.3.
		/// </summary>
		public Color C_player0 = HSBColor.ConvertToColor(0.6f, 0.9f, 0.3f);
		public Color C_player1 = HSBColor.ConvertToColor(0.59f, 0.9f, 0.6f);
		public Color C_player2 = HSBColor.ConvertToColor(0.58f, 0.9f, 0.8f);
		public Color C_player3 = HSBColor.ConvertToColor(0.57f, 0.9f, 1);
		public Color C_player4 = HSBColor.ConvertToColor(0.56f, 0.7f, 1);
		public Color C_player5 = HSBColor.ConvertToColor(0.55f, 0.5f, 1);
		public Color C_player6 = HSBColor.ConvertToColor(0.54f, 0.3f, 1);
		/// <summary>
		/// The hue is drawn from 0.05–0.1 and the brightness from 0.9–0.95 each time an RGame is
		/// constructed, so eye colour can differ between instances.
		/// </summary>
		public Color C_player_eyes = HSBColor.ConvertToColor(UnityEngine.Random.Range(0.05f, 0.1f), 0.8f, UnityEngine.Random.Range(0.9f, 0.95f));
		public Color C_world_damage1 = HSBColor.ConvertToColor(0.12f, 0.5f, 1);
		public Color C_world_damage2 = HSBColor.ConvertToColor(0.14f, 0.4f, 1);
		public Color C_world_damage3 = HSBColor.ConvertToColor(0.16f, 0.3f, 1);
		public Color C_player_damage1 = HSBColor.ConvertToColor(0.8f, 0.8f, 1);
		public Color C_player_damage2 = HSBColor.ConvertToColor(0.8f, 0.6f, 1);
		public Color C_player_damage3 = HSBColor.ConvertToColor(0.8f, 0.4f, 1);
		public Color C_enemy_damage0 = HSBColor.ConvertToColor(0.06f, 0.7f, 1);
		public Color C_enemy_damage1 = HSBColor.ConvertToColor(0.1f, 0.6f, 1);
		public Color C_enemy_damage2 = HSBColor.ConvertToColor(0.13f, 0.5f, 1);
		public Color C_enemy_damage3 = HSBColor.ConvertToColor(0.16f, 0.4f, 1);

		public Color C_player_boost = HSBColor.ConvertToColor(0.63f, 0.7f, 1);

		/// <summary>
		/// The UI colours start black; the only other colours in this set start as Color.clear.
		/// </summary>
		public Color C_ui0 = new Color(0, 0, 0);
		public Color C_ui1 = new Color(0, 0, 0);
		public Color C_ui2 = new Color(0, 0, 0);
		public Color C_ui3 = new Color(0, 0, 0);
		public Color C_ui4 = new Color(0, 0, 0);

		public Color C_water1 = HSBColor.ConvertToColor(0.6f, 0.45f, 0.9f);

		/// <summary>
		/// Color.clear is all zeros: black and fully transparent.
		/// </summary>
		public Color C_water2 = Color.clear;
		public Color C_water3 = HSBColor.ConvertToColor(0.6f, 0.25f, 1, 0.7f);

		public Color C_floor1 = HSBColor.ConvertToColor(0.1f, 0.2f, 0.8f);
		public Color C_floor2 = Color.clear;

		public Color C_wall1 = HSBColor.ConvertToColor(0.3f, 0.4f, 0.95f);
		public Color C_wall2 = Color.clear;
		public Color C_wall3 = Color.clear;
		public Color C_wall4 = Color.clear;
		public Color C_wall5 = Color.clear;
		public Color C_wall6 = Color.clear;
		public Color C_wall7 = Color.clear;

		/// <summary>
		/// Shadows are black with low alpha (0.05 or 0.07), so they only slightly darken what they
		/// are drawn over.
		/// </summary>
		public Color C_shadow_floor = HSBColor.ConvertToColor(0, 0, 0, 0.05f);
		public Color C_shadow_wall = HSBColor.ConvertToColor(0, 0, 0, 0.07f);
		public Color C_shadow_room = HSBColor.ConvertToColor(0, 0, 0, 0.05f);

		public Color C_bg = HSBColor.ConvertToColor(0.1f, 0.2f, 0.9f);
		public Color C_totem0 = HSBColor.ConvertToColor(0.06f, 0.37f, 0.48f);
		public Color C_totem1 = HSBColor.ConvertToColor(0.06f, 0.35f, 0.6f);
		public Color C_totem2 = HSBColor.ConvertToColor(0.06f, 0.33f, 0.72f);
		public Color C_statue0 = HSBColor.ConvertToColor(0.0f, 0.5f, 0.5f);
		public Color C_statue1 = HSBColor.ConvertToColor(0.0f, 0.45f, 0.62f);

		public Color C_poison0c = HSBColor.ConvertToColor(0.03f, 0.95f, 0.2f);
		public Color C_poison0b = HSBColor.ConvertToColor(0.04f, 0.95f, 0.35f);
		public Color C_poison0 = HSBColor.ConvertToColor(0.05f, 0.95f, 0.5f);
		public Color C_poison1 = HSBColor.ConvertToColor(0.06f, 0.95f, 0.7f);
		public Color C_poison2 = HSBColor.ConvertToColor(0.07f, 0.95f, 0.9f);
		public Color C_poison3 = HSBColor.ConvertToColor(0.08f, 0.9f, 1);
		public Color C_poison4 = HSBColor.ConvertToColor(0.09f, 0.7f, 1);
		public Color C_poison5 = HSBColor.ConvertToColor(0.1f, 0.5f, 1);

		/// <summary>
		/// The enemy ramp runs from near-black red (brightness 0.2) up to full brightness at
		/// C_enemy5. Saturation then drops toward 0.5 while hue drifts from 0.0 to 0.12.
		/// </summary>
		public Color C_enemy0 = HSBColor.ConvertToColor(0.0f, 1, 0.2f); // dark
		public Color C_enemy1 = HSBColor.ConvertToColor(0.01f, 0.99f, 0.35f); // red
		public Color C_enemy2 = HSBColor.ConvertToColor(0.02f, 0.98f, 0.55f);
		public Color C_enemy3 = HSBColor.ConvertToColor(0.03f, 0.97f, 0.75f);
		public Color C_enemy4 = HSBColor.ConvertToColor(0.04f, 0.96f, 0.95f);
		public Color C_enemy5 = HSBColor.ConvertToColor(0.05f, 0.95f, 1);
		public Color C_enemy6 = HSBColor.ConvertToColor(0.06f, 0.85f, 1);
		public Color C_enemy7 = HSBColor.ConvertToColor(0.07f, 0.75f, 1);
		public Color C_enemy8 = HSBColor.ConvertToColor(0.08f, 0.6f, 1);
		public Color C_enemy9 = HSBColor.ConvertToColor(0.12f, 0.5f, 1);

		/// <summary>
		/// Each G_ colour starts equal to the C_ colour with the same suffix. The G_ set covers
		/// only the ui, water1–2, floor, wall, shadow, bg and totem entries; it has no water3,
		/// statue, poison or enemy colours.
		/// </summary>
		public Color G_ui0 = new Color(0, 0, 0);
		public Color G_ui1 = new Color(0, 0, 0);
		public Color G_ui2 = new Color(0, 0, 0);
		public Color G_ui3 = new Color(0, 0, 0);
		public Color G_ui4 = new Color(0, 0, 0);

		public Color G_water1 = HSBColor.ConvertToColor(0.6f, 0.45f, 0.9f);

		public Color G_water2 = Color.clear;

		public Color G_floor1 = HSBColor.ConvertToColor(0.1f, 0.2f, 0.8f);
		public Color G_floor2 = Color.clear;

		public Color G_wall1 = HSBColor.ConvertToColor(0.3f, 0.4f, 0.95f);
		public Color G_wall2 = Color.clear;
		public Color G_wall3 = Color.clear;
		public Color G_wall4 = Color.clear;
		public Color G_wall5 = Color.clear;
		public Color G_wall6 = Color.clear;
		public Color G_wall7 = Color.clear;

		public Color G_shadow_floor = HSBColor.ConvertToColor(0, 0, 0, 0.05f);
		public Color G_shadow_wall = HSBColor.ConvertToColor(0, 0, 0, 0.07f);
		public Color G_shadow_room = HSBColor.ConvertToColor(0, 0, 0, 0.05f);

		public Color G_bg = HSBColor.ConvertToColor(0.1f, 0.2f, 0.9f);
		public Color G_totem0 = HSBColor.ConvertToColor(0.06f, 0.37f, 0.48f);
		public Color G_totem1 = HSBColor.ConvertToColor(0.06f, 0.35f, 0.6f);
		public Color G_totem2 = HSBColor.ConvertToColor(0.06f, 0.33f, 0.72f);

		/// <summary>
		/// Both brightness values start at 1.
		/// </summary>
		public float overlay_brightness = 1.0f;
		public float G_overlay_brightness = 1.0f;

		public float color_blend = 1;
		private float world_hue = 0.63f;
		private float world_sat = 0.8f;
		private float world_shadow = 0.5f;
		private float world_bright = 0.5f;

		public const float BLEND_F = 0.95f;

		public float fade_fill = 0;
		public bool mouse_locked = false;
		public bool mouse_moved = false;
		/// <summary>
		/// mouse_position and flash_missile both hold four entries.
		/// </summary>
		public Vector2[] mouse_position = new Vector2[4];
		
		public RaycastHit raycast_hit;
		
		public float pulse0 = 0.0f;
		public float pulse_out0 = 0.0f;
		
		public float pulse = 0.0f;
		public float pulse_out = 0.0f;
		
		public float pulse2 = 0.0f;
		public float pulse_out2 = 0.0f;
		
		public float pulse4 = 0.0f;
		public float pulse_out4 = 0.0f;
		
		public bool pause_hide = false;
		public bool running_slow = false;
		public int frame_counter_2 = 0;
		public int frame_counter_3 = 0;
		
		public Achievements achievements;
		public Stats[] high_scores;
		
		public bool insane_unlocked = false;
		public bool cheats = false;
		public bool ai_off = false;
		
		/// <summary>
		/// NUM_DIFFICULTIES is a const, so it can size this array even though it is declared after
		/// it. The default difficulty 0 indexes "PRACTICE".
		/// </summary>
		public string[] difficulty_string = new string[NUM_DIFFICULTIES] { "PRACTICE", "HARDCORE", "ELITE" };
		public const int NUM_DIFFICULTIES = 3;
		public int difficulty = 0;
		public int pause_version = 0;
		public bool paused = false;
		public bool option_sfx = false;
		public bool option_music = false;
		public int option_volume_sfx = 0;
		public int option_volume_music = 0;
		public int option_brightness = 0;
		public bool opt_vc_flip = false;
		public bool opt_button_left = false;

		/// <summary>
		/// The five offsets start at Vector2.zero.
		/// </summary>
		public Vector2[] opt_vc_offset = new Vector2[5];
		public int opt_vc_size = 1;
		public int opt_ship_accel = 1;
		public int opt_auto_aim = 0;
		public int opt_floating_stick = 0;
		
		public bool showed_tutorial = false;
		
		public float music_fade = 1.0f;
		public float music_fade_speed = 2.0f;
		public float music_volume = 1.0f;
		public bool music_fade_out = false;
		
		public int music_track_next = 0;
		/// <summary>
		/// music_track_playing starts at -1 and music_track_next at 0, so the two differ at
		/// start-up.
		/// </summary>
		public int music_track_playing = -1;
		
		public int sound_spawn = 0;
		public int sound_hit = 0;
		public int sound_destroy_sm = 0;
		public int sound_destroy_lg = 0;
		public int sound_shield = 0;

		public float achieve_timer = 0.0f;

		public ParticleManager pm_back;
		public ParticleManager pm_front;
		public ParticleManager pm_add;
		public RingManager pm_ring;
		public RingManager pm_ring_add;

		public Player player;
		public BlockManager block_manager;
		public ItemManager item_manager;
		public EnemyManager enemy_manager;
		public ProjManager proj_manager;
		public UIManager ui_front;
		public UIManager ui_pause;
		public Camera camera;
		public RInput input;
		public Controls controls;

		public UnityAudioLayer audio;
		public UnityManager game_manager;
			
		public const int NUM_MAPS = 1;
		/// <summary>
		/// With NUM_MAPS = 1 the array has one slot; the constructor fills it.
		/// </summary>
		public Map[] map = new Map[NUM_MAPS];
		public Map cur_map;
		public int cur_map_idx;
		
		public GameState game_state;
		
		public GameState next_game_state;
		public int sub_state;
		public float state_timer;
		public int micro_state;
		
		/// <summary>
		/// These offsets are instance fields, not constants, so they can be changed at run time.
		/// </summary>
		public float TOP_OFFSET = 300;
		public float SIDE_OFFSET = 460;
		
		public int ss_trigger_cnt = 0;
		public bool ss_delayed = false;
		public bool ss_mode = false;
		public string ss_name = string.Empty;
		
		/// <summary>
		/// These bounds are static, so every RGame instance shares one set.
		/// </summary>
		public static float UI_TOP;
		public static float UI_BOTTOM;
		public static float UI_LEFT;
		public static float UI_RIGHT;
		
		public bool slowdown = false;
		public float slowdown_filter = 0.0f;
		public float bonus_pitch = 0.0f;
		public float slowdown_amount = 1.0f;
		public float slowdown_goal = 0.70f;
		
		public bool options_ingame = false;
		
		public bool old_custom = false;
		public int old_idx = 0;
		public bool old_fs = false;
			
		public UnityEngine.Vector2 POPUP_CENTER = Vector2.up * 20.0f;
		
		public int menu_ui = -1;
		
		public bool menu_use_mouse = true;
		public int menu_selection = 0;
		public int mouse_menu_selection = 0;
		
		public bool use_local = true;
		
		public float[] menu_bg_fade = new float[375];
		public float particle_fade = 1.0f;
		
		public int save_slot;
		
		public bool new_game = false;
		public bool can_continue = false;
		public bool load_data = false;
		
		public const float FADE_TIME = 0.5f;
		
		public int pause_ui = -1;
		
		public int row_step;
		
		public float[] flash_missile = new float[4];
		public int wave_num = 1;
		public int next_wave = 1;
		public int wave_start = 0;
		public int waves_without_dying = 0;
		
		public float wave_timer = 0.0f;
		public int destroyer_count = 0;
		public float destroyer_timer = 0;
		public bool bonus_wave_done = false;
		public int lives = 5;

		public bool reset_energy = false;
		public bool just_finished_game = false;
		public int pause_state = 0;
		public float pause_timer = 0.0f;
		public float pulse_wave = 0.0f;
		public float pause_volume_sfx = 1.0f;

		public ItemType pod_type = ItemType.POD;

		public int bg_color = 0;
		public float flash_drone = 0;
		
		public float flash_key = 0.0f;
		public float flash_armor = 0.0f;
		
		public float flash_power = 0.0f;
		
		public const int MAX_RECENT_SCORES = 5;
		/// <summary>
		/// Both arrays are sized by MAX_RECENT_SCORES (5), so an index valid in one is valid in the
		/// other.
		/// </summary>
		public int[] recent_scores = new int[MAX_RECENT_SCORES];
		public float[] recent_score_fade = new float[MAX_RECENT_SCORES];
		
		public float flash_gold = 0.0f;
		public float flash_xp = 0.0f;
		public float flash_core = 0.0f;
		
		public float bg_flash_yellow = 0.0f;
		public float bg_flash_blue = 0.0f;
		
		public int xp = 0;

		public int tenths = 0;
		public int score = 0;
		public int wave_score = 0;
		public const int EXTRA_LIFE = 50000;

		public float score_flash = 0.0f;
		public float camera_offset_fade = 0.0f;

		public UnityEngine.Vector2 transition_offset_start = Vector2.zero; // starting offset at transition in/out

		public Room prev_room;

		public const float BORDER_X = 250.0f;
		public const float BORDER_Y = 150.0f;

		public int next_map_idx = 0;
		public int next_door_idx = 0;
		public int next_room_idx = 0;

		public UnityEngine.Vector2 prev_player_pos;
		public bool player_using_door;
		public bool in_shop;

		public UnityEngine.Vector2 camera_offset = Vector2.zero;
		public bool prev_room_out = true;

		public BlockType next_door_type = BlockType.NUM;

		public const int NUM_ROOM_RESTORE = 5;
		/// <summary>
		/// The five restore slots start null.
		/// </summary>
		public Room[] room_restore = new Room[NUM_ROOM_RESTORE];
		public int prev_contents;
		
		public int save_version = 0;

		/// <summary>
		/// MAX_SL (32) sizes sl_dir and sl_score. sl_pos and sl_menu_select are not allocated here
		/// and start null.
		/// </summary>
		public const int MAX_SL = 32;
		public bool sl_prev_valid = false;
		public Vector2 sl_prev_pos = new Vector2(0, 0);
		public int sl_num = 0;
		public Vector2[] sl_pos;
		public int[] sl_menu_select;
		public Vector2[] sl_dir = new Vector2[MAX_SL];
		public float[] sl_score = new float[MAX_SL];
		
		public float cc_fade = 0.0f;
		public bool cc_on = false;
		public int selected_control = 0;

		public const int NUM_LEADERBOARDS = 1;

		/// <summary>
		/// gm must be non-null: game_manager is dereferenced to fetch the audio layer, so a null
		/// argument throws a NullReferenceException there.
		/// </summary>
		public RGame(UnityManager gm)
		{
			game_manager = gm;
			// InitUISizes runs before any subsystem is created.
			InitUISizes();

			// Input and controls get a back-reference to this object. The audio layer is not
			// created here; it is taken from the UnityManager's audio_layer_script.
			input = new RInput(this);
			controls = new Controls(this);
			audio = game_manager.audio_layer_script;

			// Capacities are passed at creation: 500 particles behind, 3000 each in front and
			// additive, and 400 for each ring manager.
			pm_back = new ParticleManager(this, 500);
			pm_front = new ParticleManager(this, 3000);
			pm_add = new ParticleManager(this, 3000);
			pm_ring = new RingManager(this, 400);
			pm_ring_add = new RingManager(this, 400);

			// The camera, player and object managers are created before the maps, so any of them
			// already exists when LoadMap runs.
			camera = new Camera(this);
			player = new Player(this);
			block_manager = new BlockManager(this);
			item_manager = new ItemManager(this);
			enemy_manager = new EnemyManager(this);
			proj_manager = new ProjManager(this);

			// Each map gets its game reference before LoadMap is called. With NUM_MAPS = 1 the
			// loop runs once, loading map 0.
			for (int i = 0; i < NUM_MAPS; i++)
			{
				map[i] = new Map();
				map[i].game = this;
				map[i].LoadMap(i);
			}
			// The current map is always the first one after construction.
			cur_map_idx = 0;
			cur_map = map[cur_map_idx];

			// Both UI managers share one class and differ only in the value passed to Initialize:
			// 0 for the front UI and 1 for the pause UI.
			ui_front = new UIManager(this);
			ui_front.Initialize(0);
			ui_pause = new UIManager(this);
			ui_pause.Initialize(1);

			// Selection-list and global set-up run after the maps and UI managers exist.
			InitSelectionList();
			InitializeGlobals();
			// The touch buttons were placed before the options loaded; they take the saved ones now.
			input.InitTouch();
			LoadEnemyData();

			// cur_map.cur_room must be set by this point, or this line throws a
			// NullReferenceException.
			cur_map.cur_room.InitTileFade();
			// The constructor ends unpaused whatever the set-up calls above left in this flag.
			paused = false;
		}
		
		/// <summary>
		/// minute_global defaults to 0.
		/// </summary>
		public int minute_global;
	}
}

/*
 * Holds one on-screen interface element: a menu, popup, HUD or title. It runs the element's
 * fade-in and fade-out and its animation timers, and draws it as quads and strings through the
 * shared RGame. One of the Create overloads fills position, type and strings, then Initialize
 * resets all state, and some defaults depend on the type. Each frame, Update advances alpha and
 * the timers, and Draw dispatches on type to a Draw method that reads game state such as wave,
 * score, player, input and options. The Draw methods also register clickable rows through
 * TestMouseInRect. Alpha drives both visibility and the slide-in offsets from Appear and
 * AppearRev.
 */
using UnityEngine;
using Ralvelia;

namespace Ralvelia {
	public class UIElement {
	
		/// <summary>
		/// Shared game object that every draw, audio and input call goes through. It is set once in
		/// the constructor.
		/// </summary>
		RGame game;
		public int element_num;
		/// <summary>
		/// Chooses the Draw branch and a few type-specific defaults in Initialize and Update. It
		/// must be set before Initialize runs.
		/// </summary>
		public UIElementType type;
		public int sort;
		/// <summary>
		/// Set true by Initialize. It becomes false only in Update, once a fade-and-die element has
		/// reached alpha 0.
		/// </summary>
		public bool alive;
		public bool menu;
		public Vector2 position;
		public float rotation;
		/// <summary>
		/// Visibility from 0 to 1. It also drives the slide offsets from Appear and AppearRev, and
		/// Draw does nothing while it is 0.
		/// </summary>
		public float alpha;
		public int owner;
		/// <summary>
		/// Distance that menu panels slide by, multiplied by AppearRev or Appear.
		/// </summary>
		public const float DOWNSCREEN = 400;
		/// <summary>
		/// When true, Update raises alpha toward 1. When false, it lowers alpha toward 0.
		/// </summary>
		public bool fade_in;
		/// <summary>
		/// Set by FadeAndDie, so the element dies when the fade-out finishes instead of just
		/// staying hidden.
		/// </summary>
		public bool fade_die;
		public bool done_fading;
		public float fade_speed;
		/// <summary>
		/// anim_state is a phase that wraps at RGame.DEGREES_360. anim_state2 is its sine mapped to
		/// 0..1. anim_state3 is a countdown, and for achievement popups it is a delay before
		/// appearing. anim_state4 is the flash strength used by the Draw methods.
		/// </summary>
		public float anim_state;
		public float anim_state2;
		public float anim_state3;
		public float anim_state4;
		public string display_string;
		public string display_string2;
		public string display_string3;
		public string display_string4;
		public bool unlocked;
		/// <summary>
		/// Seconds-like countdown that triggers FadeAndDie when it reaches 0. The value -1 set by
		/// Initialize means no timed death.
		/// </summary>
		public float death_timer;
		/// <summary>
		/// For achievement popups, this arms a one-time sound cue that plays once alpha passes 0.5.
		/// </summary>
		public bool flash;
		/// <summary>
		/// Initialize sets this to true, and nothing in this class reads it.
		/// </summary>
		public bool paused;
		public int player_num;
		/// <summary>
		/// Touch-control alpha and size factors. TC_SZ1 scales each button's base quad, and TC_SZ2
		/// scales the inner icon.
		/// </summary>
		public const float TC_ALPHA = 0.4f;
		public const float TC_SZ1 = 0.8f;
		public const float TC_SZ2 = 0.55f;
		public int tex_index;
		/// <summary>
		/// Latched by AppearDoneFrame the first time a fade-in completes, so the appear flash fires
		/// once.
		/// </summary>
		public bool done_appearing;
		/// <summary>
		/// Width passed for full-width quads. It is an instance field, not a constant.
		/// </summary>
		public float SCREEN_W = 1000.0f;
		const float MENU_OFFSET_SM = 75;
		const float MENU_OFFSET_LG = 90;
		
		/// <summary>
		/// SMALL_WIDE is the bar width for menu items and small titles. SMALL_THICK and TALL_THICK
		/// are bar heights.
		/// </summary>
		public const float SMALL_WIDE = 500;
		public const float SMALL_THICK = 20;
		public const float TALL_THICK = 30;
		
		
		/// <summary>
		/// Base text heights that the scale argument multiplies. For example, a large string at
		/// scale 0.25 is 10 high, and a small string at scale 0.5 is also 10.
		/// </summary>
		public const float LARGE_STRING = 40;
		public const float SMALL_STRING = 20;
		public const float STRING_OFFSET = 3;
		/// <summary>
		/// Four diagonal unit offsets that DrawStringLargeOutline uses to stamp the outline colour
		/// around the text. The array is static, so all elements share it.
		/// </summary>
		public static Vector2[] outline_offset = new Vector2[4];
		public const float SHADOW_ALPHA = 0.2f;
		
		/// <summary>
		/// Leaves the element dead until Create is called. It refills the shared outline_offset
		/// array with the same four diagonals each time.
		/// </summary>
		public UIElement (RGame g) {
			game = g;
			alive = false;
			
			outline_offset[0].x = -1; outline_offset[0].y = -1;
			outline_offset[1].x = 1;	outline_offset[1].y = -1;
			outline_offset[2].x = 1;	outline_offset[2].y = 1;
			outline_offset[3].x = -1;	outline_offset[3].y = 1;
		}
		
		/// <summary>
		/// Each overload first runs the base Create, which clears all four strings and calls
		/// Initialize, and then stores its own strings. Because Initialize resets death_timer to
		/// -1, the dt overloads must assign death_timer afterwards, as they do.
		/// </summary>
		public void Create (Vector2 pos, int e_num, int s, UIElementType ut, int o, string s1) {
			Create (pos,e_num, s, ut, o);
			display_string = s1;
		}
		
		public void Create (Vector2 pos, int e_num, int s, UIElementType ut, int o, string s1, string s2, float dt) {
			Create (pos,e_num, s, ut, o);
			display_string = s1;
			display_string2 = s2;
			death_timer = dt;
		}
		
		public void Create (Vector2 pos, int e_num, int s, UIElementType ut, int o, string s1, string s2, string s3, string s4, float dt) {
			Create (pos,e_num, s, ut, o);
			display_string = s1;
			display_string2 = s2;
			display_string3 = s3;
			display_string4 = s4;
			death_timer = dt;
		}
		
		/// <summary>
		/// Assigns type before calling Initialize, because Initialize's switch reads type to pick
		/// fade_speed and flash.
		/// </summary>
		public void Create (Vector2 pos, int e_num, int s, UIElementType ut, int o) {
			position = pos;
			type = ut;
			element_num = e_num;
			sort = s;
			display_string = string.Empty;
			display_string2 = string.Empty;
			display_string3 = string.Empty;
			display_string4 = string.Empty;
			owner = o;
			
			Initialize ();
		}
		
		/// <summary>
		/// Resets the element to a fresh fade-in from alpha 0 with no death timer. This also lets a
		/// pooled element be reused by calling Create again.
		/// </summary>
		public void Initialize () {
			alive = true;
			menu = false;
			unlocked = true;
			alpha = 0.0f;
			fade_in = true;
			fade_die = false;
			done_fading = false;
			flash = false;
			paused = true;
			done_appearing = false;
			fade_speed = 2.0f;
			anim_state = 0;
			anim_state2 = 0;
			anim_state3 = 0;
			anim_state4 = 0;
			rotation = 0;
			death_timer = -1.0f;
			
			// TAP_POPUP fades at 0.5 per time unit instead of 2.0, so it takes four times as long
			// to appear. Achievement popups arm their one-time sound cue.
			switch (type) {
				case UIElementType.TAP_POPUP: fade_speed = 0.5f; break;	
				case UIElementType.ACHIEVEMENT_POPUP: flash = true; break;	
			}
		}
		
		public void PostInitialize () {
		}
		
		/// <summary>
		/// Called once per frame. It steps the fade first and then the type-specific timers, so the
		/// achievement delay below can override the alpha just computed.
		/// </summary>
		public void Update () {
			
			// Alpha moves by fade_speed times RGame.FRAMETIME_ACTUAL and is clamped to 0..1. For
			// example, at the default speed 2.0, a full fade-in needs 0.5 accumulated frame time.
			if (fade_in) {
				if (alpha < 1) {
					alpha = Mathf.Min (1.0f, alpha + fade_speed * RGame.FRAMETIME_ACTUAL);
				}
			}
			else {
				if (alpha > 0) {
					alpha = Mathf.Max (0.0f, alpha - fade_speed * RGame.FRAMETIME_ACTUAL);
				}
				else {
					// Death happens only after the fade-out has fully reached 0. Hiding without
					// fade_die keeps the element alive at alpha 0.
					if (fade_die && alive) {
						alive = false;
					}
				}
			} // !fade_in
						
			switch (type) {
			
			case UIElementType.ACHIEVEMENT_POPUP:
				// A positive anim_state3 holds the popup invisible and counts down first. Neither
				// the flash nor the death timer advances until it reaches 0.
				if (anim_state3 > 0) {
					alpha = 0;
					 anim_state3 = Mathf.Max (0.0f, anim_state3 - RGame.FRAMETIME_ACTUAL);
				}
				else {
					// The sound plays only once, because flash is cleared here. It waits until the
					// popup is more than half visible, and cue 44 is started twice with different
					// last arguments.
					if (flash && alpha > 0.5f) {
						flash = false;
						game.audio.PlayCue (44, 1.0f, 0.0f);
						game.audio.PlayCue (44, 1.0f, 0.25f);
					}
				
						// The phase advances by 0.1 times RGame.FRAMETIME_RATIO and wraps at
						// DEGREES_360, so it stays bounded. anim_state2 then becomes 0.5 + 0.5 ×
						// sin(phase), which ranges from 0 to 1. For example, a phase of π/2 gives
						// 1.
						anim_state = (anim_state + 0.1f * RGame.FRAMETIME_RATIO) % RGame.DEGREES_360;
						anim_state2 = 0.5f + Mathf.Sin (anim_state) * 0.5f;
					
					// Only positive timers count down, so the default -1 never fires. When a timer
					// reaches 0, FadeAndDie starts a fade-out and the element dies later in
					// Update.
					if (death_timer > 0.0f) {
						death_timer = Mathf.Max (0.0f, death_timer - RGame.FRAMETIME_ACTUAL);
						
						if (death_timer <= 0.0f) {
							FadeAndDie ();
						}
					}
				}
				
				break;
			
			default:
			
				anim_state = (anim_state + 0.1f * RGame.FRAMETIME_RATIO) % RGame.DEGREES_360;
				anim_state2 = 0.5f + Mathf.Sin (anim_state) * 0.5f;
				
				// The default branch also runs anim_state3 down to 0 but never below it.
				anim_state3 = Mathf.Max (0.0f, anim_state3 - RGame.FRAMETIME_ACTUAL);
				
				if (death_timer > 0.0f) {
					death_timer = Mathf.Max (0.0f, death_timer - RGame.FRAMETIME_ACTUAL);
					
					if (death_timer <= 0.0f) {
						FadeAndDie ();
					}
				}
				
				break;
			}
		} // Update ()
		
		/// <summary>
		/// Starts the fade-out leading to death. The element stays alive and drawable until Update
		/// brings alpha to 0.
		/// </summary>
		public void FadeAndDie () {
			fade_die = true;
			fade_in = false;
		}
		
		public void Draw () {
			
			// An element at alpha 0 draws nothing. Because hit-testing happens inside the draw
			// methods, it also registers no selectable rows that frame.
			if (alpha > 0) {
			
				switch (type) {
				
				case UIElementType.BASIC_TEXT:
					DrawBasicText ();
					break;
					
				case UIElementType.MAIN_MENU:
					DrawMainMenu ();
					break;
					
				case UIElementType.GAME_OVER_MENU:
					DrawGameOverMenu ();
					break;
					
				case UIElementType.CONQUERED_MENU:
					DrawConqueredMenu ();
					break;
					
				case UIElementType.PAUSE_MENU:
					DrawPauseMenu ();
					break;
										
				case UIElementType.ACHIEVEMENTS_MENU:
					DrawAchievementsMenu ();
					break;	
					
				case UIElementType.MORE_GAMES_MENU:
					DrawMoreGamesMenu ();
					break;	
					
				case UIElementType.OPTIONS_MENU:
					DrawOptionsMenu ();
					break;	
				
				case UIElementType.HUD:
					DrawHUD ();
					break;

				case UIElementType.TITLE:
					DrawTitle ();
					break;
				
				case UIElementType.WAVE_COMPLETE:
					DrawWaveComplete ();
					break;
				
				case UIElementType.GAME_OVER_POPUP:
					DrawGameOverPopup ();
					break;	
					
				case UIElementType.TUTORIAL_MENU:
					DrawTutorialMenu ();
					break;	
					
				case UIElementType.ACHIEVEMENT_POPUP:
					DrawAchievementPopup ();
					break;		
					
				case UIElementType.MINOR_POPUP:
					DrawMinorPopup ();
					break;		
					
				case UIElementType.TAP_POPUP:
					DrawTapPopup ();
					break;
					
				case UIElementType.ABILITY_POPUP:
					DrawAbilityPopup ();
					break;	
					
				case UIElementType.POWER_POPUP:
					DrawPowerPopup ();
					break;		
				
				case UIElementType.WAVE_SELECT:
					DrawWaveSelect ();
					break;	
					
				case UIElementType.ABILITY_SELECT:
					DrawAbilitySelect ();
					break;		
				
				case UIElementType.TOUCH_CONTROLS:
					DrawTouchControls ();					
					break;

				} // switch
			}
		}
		
		/// <summary>
		/// Returns true on exactly one frame: the first time a fading-in element reaches full
		/// alpha. The popup and title draws use it to start their flash.
		/// </summary>
		public bool AppearDoneFrame () { 
			if (!done_appearing && fade_in && alpha >= 1.0f) {
				done_appearing = true;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Squares a Coserp of 1 - alpha, so the result is 0 at full alpha and grows as alpha
		/// drops. It is positive while fading in and negative while fading out. Callers multiply it
		/// by a distance, so content slides in from one side and leaves toward the other.
		/// </summary>
		public float Appear () {
			if (fade_in) {
				return Mathfx.Coserp (0.0f,1.0f,1.0f - alpha) * Mathfx.Coserp (0.0f,1.0f,1.0f - alpha);
			}
			else {
				return -Mathfx.Coserp (0.0f,1.0f,1.0f - alpha) * Mathfx.Coserp (0.0f,1.0f,1.0f - alpha);
			}
		}
		
		/// <summary>
		/// Same magnitude as Appear, but it keeps the same sign while fading out, so content leaves
		/// the way it came in.
		/// </summary>
		public float AppearRev () {
			if (fade_in) {
				return Mathfx.Coserp (0.0f,1.0f,1.0f - alpha) * Mathfx.Coserp (0.0f,1.0f,1.0f - alpha);
			}
			else {
				return Mathfx.Coserp (0.0f,1.0f,1.0f - alpha) * Mathfx.Coserp (0.0f,1.0f,1.0f - alpha);
			}
		}
		
		/// <summary>
		/// Draws a filled bar at 0.8 × alpha with height h - 5 and index 10. Over it goes a
		/// full-alpha bar of height h whose last argument is 6 + line_thick. The colours are passed
		/// by value, so setting .a here does not change the caller's colour.
		/// </summary>
		public void DrawBackdrop (Vector2 pos, float h, float middle, Color c1, Color c2, int line_thick) {
			c1.a = alpha * 0.8f;
			game.DrawQuadBarHorizontal (pos, h-5, h-5, middle, c1, 10);
			c2.a = alpha;
			game.DrawQuadBarHorizontal (pos, h, h, middle, c2, 6 + line_thick);
		}
		
		public void DrawSimpleBackdrop (Vector2 pos, float h, float middle, Color c) {
			c.a = alpha * 0.8f;
			game.DrawQuadBarHorizontal (pos, h, h, middle, c, 10);
		}
		
		public void DrawOutlineBackdrop (Vector2 pos, float h, float middle, Color c, int line_thick) {
			c.a = alpha;
			game.DrawQuadBarHorizontal (pos, h, h, middle, c, 6 + line_thick);
		}
		
		/// <summary>
		/// Draws the in-game overlay. The wave name and upgrade boxes are at top centre, with
		/// active powerups below them. Lives, time, score and recent gains are on the right, and
		/// the ability and energy bar on the left. Screenshot mode draws nothing.
		/// </summary>
		public void DrawHUD () {
			
			if (game.ss_mode) {
				return;
			}
			
			Vector2 pos1 = position;
			pos1.y = RGame.UI_TOP + 20;
		
		
			DrawOutlineBackdrop (pos1, 15, 228, game.C_wall1, 1);
			DrawStringLarge (game.GetWaveName (-1), pos1, 0.25f, StringOffset.CENTER, game.C_wall1, 1.0f);
			
			pos1.x = position.x + 60;
			game.DrawQuadUI (pos1, 11, 11, game.C_wall1, 1.0f, 99);
			
			DrawUpgradeBoxes (pos1 + Vector2.right * 25, 2, game.player.shot_upgrade);
			
			pos1.x = position.x - 60;
			game.DrawQuadUI (pos1, 11, 11, game.C_wall1, 1.0f, 100);
			
			// Passing a gap of -25 makes the speed boxes run leftward from their icon, mirroring
			// the shot boxes on the right.
			DrawUpgradeBoxes (pos1 - Vector2.right * 25, 2, game.player.speed_upgrade, -25.0f);
			
			pos1.x = position.x;
			pos1.y += 35;
			
			// The quad index is recorded before the powerup icons are drawn, so
			// PreviousQuadsOffset can shift just those quads afterwards.
			int q_start = game.quadIndex;
			int ei_cnt = 0;
			Color c = Color.Lerp (game.C_wall3, game.C_wall4, UnityEngine.Random.Range (0.0f, 1.0f));
			Color c2 = Color.Lerp (game.C_wall4, game.C_wall6, UnityEngine.Random.Range (0.0f, 1.0f));
			
			for (int ei = 0; ei < (int)Powerup.NUM; ei++) {
				
				if (game.player.power_timer[ei] > 0.0f) {
					ei_cnt++;
					// Icon size follows the remaining time, capped at 10, so the maximum size is
					// 13.5. The two background quads fade out over the final unit of the timer
					// through Min(timer, 1).
					float ei_sz = 1.35f * Mathf.Min (10.0f, game.player.power_timer[ei]);
					game.DrawQuadUI (pos1, ei_sz, ei_sz, game.C_wall1, this.alpha, 50);
					game.DrawQuadUI (pos1, 17, 17, c, this.alpha * Mathf.Min (game.player.power_timer[ei], 1.0f), 46);
					game.DrawQuadUI (pos1, 13, 13, c2, this.alpha * Mathf.Min (game.player.power_timer[ei], 1.0f), 87 + ei);
					
					pos1.x += 35;
				}
			}
			
			if (ei_cnt > 1) {
				// Each drawn icon advanced pos1.x by 35. The whole group is then shifted left, since
				// PreviousQuadsOffset subtracts its offset, by half that step for every icon after the
				// first, so it is centred. For example, with 3 icons the shift is 35.
				game.PreviousQuadsOffset (q_start, Vector2.right * 17.5f * (ei_cnt - 1));
			}
			
			pos1.y = RGame.UI_TOP + 20;
			pos1.x = RGame.UI_RIGHT - 15;
		
			c = game.C_wall3; c.a = this.alpha;
			c2 = Color.Lerp (game.C_wall1, game.C_wall4, game.score_flash);
	
			DrawOutlineBackdrop (pos1 - Vector2.right * MENU_OFFSET_LG, 15, 168, game.C_wall1, 1);
			// Difficulty 0 labels the counter as lives used. Other difficulties label the same
			// game.lives value as extra lives.
			DrawStringLarge (game.difficulty == 0 ? "LIVES USED" : "EXTRA LIVES", pos1 - Vector2.right * 180, 0.25f, StringOffset.LEFT, c, 1.0f);
			DrawStringLarge (game.lives.ToString (), pos1, 0.25f, StringOffset.RIGHT, c, 1.0f);
			pos1.y += LARGE_STRING * 0.8f;
			
			DrawOutlineBackdrop (pos1 - Vector2.right * MENU_OFFSET_LG, 15, 168, game.C_wall1, 1);
			DrawStringLarge ("TIME", pos1 - Vector2.right * 180, 0.25f, StringOffset.LEFT, c, 1.0f);
			
			// Combines the stored tenths with the current wave timer, which is cast to int and so
			// truncated. For example, 1234 tenths plus a wave_timer of 5.67 gives 1234 + 56 = 1290
			// tenths.
			int ch_t = game.tenths + (int) (game.wave_timer  * 10);
			
			DrawStringLarge (RGlobal.ConvertTenthsToTime (ch_t), pos1, 0.25f, StringOffset.RIGHT, c, 1.0f);
			pos1.y += LARGE_STRING;
			
			// Score and the recent-score list appear only above difficulty 0.
			if (game.difficulty > 0) {
				DrawBackdrop (pos1 - Vector2.right * MENU_OFFSET_LG, 25, 150, game.C_wall2, game.C_wall1, 0);
				
				DrawStringLarge (RGlobal.ConvertToScore (game.score), pos1, 0.5f, StringOffset.RIGHT, c2, 1.0f);
				pos1.y += 35;
				
				c = Color.Lerp (game.C_wall1, game.C_wall3, UnityEngine.Random.Range (0.0f, 0.2f));
				// Every slot moves down one row even when it is invisible, so each recent score
				// keeps a fixed line while it fades. Fade values are clamped to 0..1 and used as
				// the text alpha.
				for (int i = 0; i < RGame.MAX_RECENT_SCORES; i++) {
					float sf = Mathf.Clamp (game.recent_score_fade[i], 0.0f, 1.0f);
					if (sf > 0.0f) {
						DrawStringLarge ("+" + RGlobal.ConvertToScore (game.recent_scores[i]), pos1, 0.25f, StringOffset.RIGHT, c, sf);
					}
					pos1.y += SMALL_STRING;
				}
			} // difficulty > 0
			
			pos1.y = RGame.UI_TOP + 20;
			pos1.x = RGame.UI_LEFT + 15;
			
			DrawOutlineBackdrop (pos1 + Vector2.right * MENU_OFFSET_LG, 15, 168, game.C_wall1, 1);
			
			
			// When the ability is usable, the name gets a random blue-range colour and an extra
			// quad 72 is drawn behind the icon. Otherwise the name uses the wall colour, and the
			// random colour goes only to the energy bar.
			if (game.player.CanUseAbility ()) {
				c = HSBColor.ConvertToColor (UnityEngine.Random.Range (.64f, .74f), .9f, UnityEngine.Random.Range (.8f, .9f));
				c2 = HSBColor.ConvertToColor (UnityEngine.Random.Range (.64f, .74f), UnityEngine.Random.Range (.5f, .6f), 1.0f);
				game.DrawQuadUI (pos1+ Vector2.right * 5, 11, 11, c2, alpha, 72);
			}
			else {
				c = game.C_wall1;
				c2 = HSBColor.ConvertToColor (UnityEngine.Random.Range (.64f, .74f), .9f, UnityEngine.Random.Range (.8f, .9f));
			}
			
			game.DrawQuadUI (pos1 + Vector2.right * 5, 12, 12, game.C_wall1, alpha, game.GetAbilityIcon (game.player.cur_ability));
			DrawStringLarge (game.GetAbilityName (game.player.cur_ability), pos1 + Vector2.right * 20, 0.25f, StringOffset.LEFT, c, 1.0f);
			pos1.y += LARGE_STRING * 0.8f;
			
			pos1.x += MENU_OFFSET_LG;
			
			DrawBackdrop (pos1, 15, 168, game.C_wall2, game.C_wall1, 0);
			DrawOutlineBackdrop (pos1, 10, 168, game.C_wall1, 1);
			
			
			// Energy is scaled by 0.01 into a fraction. Both bars shrink in width and move their
			// centre left by MENU_OFFSET_LG × (1 - f). For example, an energy of 50 gives f = 0.5,
			// a width of 84 and a centre 45 left of pos1.
			float f_tmp = game.player.energy * 0.01f;
			c2.a = alpha;
			game.DrawQuadBarHorizontal (
				pos1 - Vector2.right * MENU_OFFSET_LG * (1-f_tmp),
				6 * f_tmp, 6, f_tmp * 168,
				c2, 11);
			// The second, taller bar reuses c2 at a random 40-70% of its alpha, so it flickers.
			c2.a *= UnityEngine.Random.Range (.4f, .7f);
			game.DrawQuadBarHorizontal (
				pos1 - Vector2.right * MENU_OFFSET_LG * (1-f_tmp),
				10 * f_tmp, 10, f_tmp * 168,
				c2, 1);
		} // DrawHUD
		
		/// <summary>
		/// Draws cnt box outlines spaced gap apart and fills the first amt of them. For example,
		/// with amt 1 and cnt 2, only the box at pos is filled. The fill colour and glow alpha are
		/// re-randomised on every call.
		/// </summary>
		public void DrawUpgradeBoxes (Vector2 pos, int cnt, int amt, float gap = 25.0f) {
			
			Color c = Color.Lerp (game.C_wall3, game.C_wall4, UnityEngine.Random.Range (0.0f, 1.0f));
			
			for (int i = 0; i < cnt; i ++) {
				game.DrawQuadUI (pos + Vector2.right * gap * i, 12, 8, game.C_wall2, this.alpha * 0.8f, 10);
				game.DrawQuadUI (pos + Vector2.right * gap * i, 12, 8, game.C_wall1, this.alpha, 7);
				if (amt > i) {
					game.DrawQuadUI (pos + Vector2.right * gap * i, 10, 6, c, this.alpha, 11);
					game.DrawQuadUI (pos + Vector2.right * gap * i, 14, 8, c, UnityEngine.Random.Range (0.5f, 0.7f) * this.alpha, 1);
				}
			}
		}
		
		/// <summary>
		/// A labelled value row: s1 is left-aligned at -90 and s2 is right-aligned at +90 on a
		/// 168-wide outline.
		/// </summary>
		public void DrawSimpleDisplay (Vector2 pos, string s1, string s2) {
			
			DrawOutlineBackdrop (pos, 15, 168, game.C_wall1, 1);
			DrawStringLarge (s1, pos - Vector2.right * MENU_OFFSET_LG, 0.25f, StringOffset.LEFT, game.C_wall1, 1.0f);
			DrawStringLarge (s2, pos + Vector2.right * MENU_OFFSET_LG, 0.25f, StringOffset.RIGHT, game.C_wall3, 1.0f);
		}
		
		/// <summary>
		/// Full-width banner for the end of a run. It flashes for one frame-pulse when the fade-in
		/// completes, then display_string slides in, with the optional display_string4 title and
		/// TIME and SCORE rows from display_string2 and display_string3.
		/// </summary>
		public void DrawGameOverPopup () {
			Vector2 pos1 = position;
			Color c = game.C_wall1;
			
			// anim_state4 jumps to 1 on the completion frame, then falls by 2 per unit of frame
			// time. The extra flash quad is drawn only while it is above 0, which lasts about half
			// a unit.
			if (AppearDoneFrame ()) {
				anim_state4 = 1;
			} else {
				anim_state4 = Mathf.Max (0, anim_state4 - 2 * RGame.FRAMETIME_ACTUAL);
			}
			
			c = Color.Lerp (game.C_wall3, game.C_wall4, UnityEngine.Random.Range (0.0f, 0.5f));
			c = Color.Lerp (c, game.C_wall6, anim_state4);

			
			if (anim_state4 > 0.0f) {
				game.DrawQuadUI (pos1, SCREEN_W, 80, game.C_wall5, alpha * anim_state4, 27);
			}
			
			game.DrawQuadUI (pos1, SCREEN_W , 38, c, alpha * 0.8f, 6);
			game.DrawQuadUI (pos1, SCREEN_W, TALL_THICK, c, alpha * 0.8f, 9);
						
			Vector2 v2 = Vector2.right * Appear () * 1000;
			
			c = Color.Lerp (game.C_floor2, game.C_wall2, UnityEngine.Random.Range (0.0f, 0.5f));
			DrawStringSmall (display_string, pos1 + v2, 1.2f, StringOffset.CENTER, c, 1.0f);

			// The title row is skipped when display_string4 is empty, which Create leaves it as
			// unless the four-string overload is used.
			if (display_string4 != string.Empty) {
				v2 = Vector2.right * Appear () * 700;
				DrawTitleSmall (pos1 - Vector2.up * 55 + v2, display_string4);
			}
			v2 = Vector2.right * Appear () * SMALL_WIDE;
			pos1.y += 55;

			
			DrawSimpleDisplay (pos1 + v2, "TIME", display_string2);
			
			pos1.y += 32;
			DrawSimpleDisplay (pos1 + v2, "SCORE", display_string3);
			
	
		}
		
		/// <summary>
		/// Shows the wave name and a WAVE TIME row. At difficulties above 0 it adds TIME BONUS from
		/// display_string4 and WAVE SCORE from display_string3, so the strings are shown out of
		/// order relative to their numbering.
		/// </summary>
		public void DrawWaveComplete () {
			Vector2 pos1 = position;
			Color c = game.C_wall1;
			
			if (AppearDoneFrame ()) {
				anim_state4 = 1;
			} else {
				anim_state4 = Mathf.Max (0, anim_state4 - 2 * RGame.FRAMETIME_ACTUAL);
			}
			
			c = Color.Lerp (game.C_wall1, game.C_wall4, anim_state4);
			
			if (anim_state4 > 0.0f) {
				game.DrawQuadUI (pos1, SCREEN_W, 80, game.C_wall3, alpha * anim_state4, 27);
			}
			game.DrawQuadUI (pos1, SCREEN_W , 38, c, alpha * 0.8f, 6);
			game.DrawQuadUI (pos1, SCREEN_W, TALL_THICK, c, alpha * 0.8f, 9);
						
			Vector2 v2 = Vector2.right * Appear () * 1000;
			
			c = Color.Lerp (game.C_wall5, game.C_wall6, UnityEngine.Random.Range (0.0f, 1.0f));
			DrawStringSmall (display_string, pos1 + v2, 1.2f, StringOffset.CENTER, c, 1.0f);
			
			
			
	
			// The rows use AppearRev, so they slide in and out on the same side.
			v2 = Vector2.right * AppearRev () * 200;
			pos1.y += 55;
			pos1.x = RGame.UI_RIGHT - 105;
			DrawSimpleDisplay (pos1 + v2, "WAVE TIME", display_string2);
			if (game.difficulty > 0) {
				pos1.y += 32;
				DrawSimpleDisplay (pos1 + v2, "TIME BONUS", display_string4);
				pos1.y += 32;
				DrawSimpleDisplay (pos1 + v2, "WAVE SCORE", display_string3);
			}
			
		}
		
		/// <summary>
		/// Same banner and flash as the wave-complete popup, with the fixed heading drawn above
		/// display_string.
		/// </summary>
		public void DrawAchievementPopup () {
			Vector2 pos1 = position;
			Color c = game.C_wall1;
			
			if (AppearDoneFrame ()) {
				anim_state4 = 1;
			} else {
				anim_state4 = Mathf.Max (0, anim_state4 - 2 * RGame.FRAMETIME_ACTUAL);
			}
			
			c = Color.Lerp (game.C_wall1, game.C_wall4, anim_state4);
			
			if (anim_state4 > 0.0f) {
				game.DrawQuadUI (pos1, SCREEN_W, 80, game.C_wall3, alpha * anim_state4, 27);
			}
			game.DrawQuadUI (pos1, SCREEN_W , 38, c, alpha * 0.8f, 6);
			game.DrawQuadUI (pos1, SCREEN_W, TALL_THICK, c, alpha * 0.8f, 9);
						
			Vector2 v2 = Vector2.right * Appear () * 1000;
			
			c = Color.Lerp (game.C_wall5, game.C_wall6, UnityEngine.Random.Range (0.0f, 1.0f));
			DrawStringSmall (display_string, pos1 + v2, 1.2f, StringOffset.CENTER, c, 1.0f);
			
			v2 = Vector2.right * Appear () * SMALL_WIDE;
			DrawTitleSmall (pos1 + v2 - Vector2.up * 55, "ACHIEVEMENT COMPLETE!");
			
		}
		
		/// <summary>
		/// Ignores position and always centres on the screen's top area. The sprite pair 149 and
		/// 148 is drawn in a flickering colour and then in the plain wall colour over it.
		/// </summary>
		public void DrawTitle () {
			Vector2 pos1;
			
			pos1.y = RGame.UI_TOP + 60;
			pos1.x = RGame.SCREEN_CENTER.x;
			Color c = game.C_wall2;
			
			if (AppearDoneFrame ()) {
				anim_state4 = 1;
			} else {
				anim_state4 = Mathf.Max (0, anim_state4 - 2 * RGame.FRAMETIME_ACTUAL);
			}
			
			c = Color.Lerp (game.C_wall2, game.C_wall3, anim_state4);
			
			if (anim_state4 > 0.0f) {
				game.DrawQuadUI (pos1, SCREEN_W, 100, game.C_wall3, alpha * anim_state4, 27);
			}
			
			game.DrawQuadUI (pos1, SCREEN_W, 50, c, alpha * 0.8f, 9);
						
			Vector2 v2 = Vector2.right * Appear () * 1000;
			
			
			c = Color.Lerp (game.C_wall4, game.C_wall5, UnityEngine.Random.Range (0.0f, 1.0f));
			game.DrawQuadUI (pos1 + Vector2.up * 52, SCREEN_W, 1, c, alpha, 10);
			game.DrawQuadUI (pos1 - Vector2.up * 52, SCREEN_W, 1, c, alpha, 10);
			
			game.DrawSpriteUI (pos1 + v2, 0.3f, 0.3f, c, alpha, 149);
			game.DrawSpriteUI (pos1 + v2, 0.3f, 0.3f, game.C_wall1, alpha, 148);
		}
		
		/// <summary>
		/// A thinner banner for short messages. The secondary title is drawn above the main text
		/// only when display_string2 is not empty.
		/// </summary>
		public void DrawMinorPopup () {
			Vector2 pos1 = position;
			Color c = game.C_wall1;
			
			if (AppearDoneFrame ()) {
				anim_state4 = 1;
			} else {
				anim_state4 = Mathf.Max (0, anim_state4 - 2 * RGame.FRAMETIME_ACTUAL);
			}
			
			c = Color.Lerp (game.C_wall2, game.C_wall1, anim_state4);
			
			if (anim_state4 > 0.0f) {
				game.DrawQuadUI (pos1, SCREEN_W, 50, game.C_wall1, alpha * anim_state4, 27);
			}
			
			game.DrawQuadUI (pos1, SCREEN_W, SMALL_THICK, c, alpha * 0.8f, 9);
			game.DrawQuadUI (pos1, SCREEN_W, SMALL_THICK, game.C_wall1, alpha * 0.8f, 7);

			Vector2 v2 = Vector2.right * Appear () * 1000;
			
			c = Color.Lerp (game.C_wall5, game.C_wall6, UnityEngine.Random.Range (0.0f, 1.0f));
			DrawStringSmall (display_string, pos1 + v2, 0.8f, StringOffset.CENTER, c, 1.0f);

			if (display_string2 != string.Empty) {
				v2 = Vector2.right * Appear () * SMALL_WIDE;
				pos1.y -= 37;
				DrawTitleSmall (pos1 + v2, display_string2);
			}
		}
		
		/// <summary>
		/// Registers a full-screen hit area under selection 0, so touching anywhere selects it.
		/// Then it draws display_string as a small title.
		/// </summary>
		public void DrawTapPopup () {
			Vector2 pos1 = position;
			
			TestMouseInRect (pos1, SCREEN_W, 800, 0);
			
			DrawTitleSmall (pos1, display_string);
			
		}
		
		/// <summary>
		/// Instead of the one-time appear flash, the flash strength is (1 - alpha)² during fade-in.
		/// For example, at alpha 0.5 it is 0.25. It is 0 during fade-out, and the flash quads are
		/// skipped once it falls to 0.01 or less, which is above about 0.9 alpha.
		/// </summary>
		public void DrawAbilityPopup () {
			Vector2 pos1 = position;
			Color c = game.C_wall1;
			
			if (fade_in) {
				anim_state4 = (1.0f - alpha) * (1.0f - alpha);
			}
			else {
				anim_state4 = 0;
			}
			
			if (anim_state4 > 0.01f) {
				game.DrawQuadUI (pos1, SCREEN_W, 80, game.C_wall3, anim_state4, 27);
				game.DrawQuadUI (pos1, SCREEN_W , 38, game.C_wall4, anim_state4, 10);
			}
			
			c = Color.Lerp (game.C_wall1, game.C_wall4, anim_state4);
			game.DrawQuadUI (pos1, SCREEN_W , 38, c, alpha, 6);
			
			Vector2 v2 = Vector2.zero;
			c = Color.Lerp (game.C_wall5, game.C_wall6, UnityEngine.Random.Range (0.0f, 1.0f));
			
			// The text blends toward white by the same flash strength, so it starts bright and
			// settles to the flickering wall colour.
			c = Color.Lerp (c, game.C_white, anim_state4);
			DrawStringLarge (display_string, pos1 + v2, 0.8f, StringOffset.CENTER, c, 1.0f);
		} // DrawAbilityPopup ()
		
		
		/// <summary>
		/// Smaller version of the ability popup with the same (1 - alpha)² flash rule and
		/// white-tinted text.
		/// </summary>
		public void DrawPowerPopup () {
			Vector2 pos1 = position;
			Color c = game.C_wall1;
			
			if (fade_in) {
				anim_state4 = (1.0f - alpha) * (1.0f - alpha);
			}
			else {
				anim_state4 = 0;
			}
			
			
			if (anim_state4 > 0.01f) {
				game.DrawQuadUI (pos1, SCREEN_W, 50, game.C_wall3, anim_state4, 27);
				game.DrawQuadUI (pos1, SCREEN_W , 25, game.C_wall5, anim_state4, 10);
			}
			
			c = Color.Lerp (game.C_wall3, game.C_wall5, anim_state4);
			game.DrawQuadUI (pos1, SCREEN_W , TALL_THICK, c, alpha, 7);
			game.DrawQuadUI (pos1, SCREEN_W , 25, c, alpha, 7);
			
			Vector2 v2 = Vector2.zero;
			c = Color.Lerp (game.C_wall5, game.C_wall6, UnityEngine.Random.Range (0.0f, 1.0f));
			c = Color.Lerp (c, game.C_white, anim_state4);
			DrawStringLarge (display_string, pos1 + v2, 0.5f, StringOffset.CENTER, c, 1.0f);
		}
		
	
		
		/// <summary>
		/// The box half-width is AppearRev × -100 + 200, so it is 200 at full alpha and narrower
		/// while partly faded. Three stacked boxes are drawn, then shadowed text.
		/// </summary>
		public void DrawTitleMedium (Vector2 pos, string s) {
			float g_width = AppearRev () * -100 + 200;
			
			DrawWideBox (pos, g_width, 45, game.C_black, 0.12f * alpha, 0);
			DrawWideBox (pos, g_width, TALL_THICK, game.C_ui0, 1.0f * alpha, 10);
			DrawWideBox (pos, g_width, 27, game.C_ui2, 1.0f * alpha, 6);
			DrawStringSmallShadow (s, pos, 1.0f, StringOffset.CENTER, game.C_ui3, game.C_black, alpha);
				
		}
		
		public void DrawTitleSmall (Vector2 pos, string s) {
			DrawOutlineBackdrop (pos, 15, SMALL_WIDE, game.C_wall1, 1);
			DrawStringSmall (s, pos, 0.5f, StringOffset.CENTER, game.C_wall1, alpha);
		}
		
		/// <summary>
		/// w is treated as a half-width: the bar is drawn 2w wide.
		/// </summary>
		public void DrawWideBox (Vector2 pos, float w, float h, Color c, float a, int tex) {
			c.a = a;
			game.DrawQuadBarHorizontal (pos, h, h, w*2, c, tex);
		}
		
		/// <summary>
		/// Draws the on-screen stick and button overlays from game.input.touch_button. With a
		/// gamepad they are hidden during play but still shown inside the options screen.
		/// options_menu labels the sticks and shows every button brighter.
		/// </summary>
		public void DrawTouchControls (bool options_menu = false) {
			
			if (game.input.use_gamepad && !options_menu) {
				return;
			}
			
			TouchButton tb;
			Color c;
			
			for (int i = 0; i < (int)TBType.NUM; i++) {
				tb = game.input.touch_button[i];
				
				c = Color.Lerp (game.C_wall1, game.C_wall4, tb.flash);
				
				// Base alpha is 0.4 plus 0.1 × flash, times element alpha. In options it becomes
				// 0.1α + 2 × that, so with flash 0 and α 1 the value is 0.9. While paused in play
				// it drops to 0.08.
				c.a = (TC_ALPHA + 0.1f * tb.flash) * alpha;
				
				if (options_menu) {
					c.a = 0.1f * alpha + c.a * 2;
				}
				else if (game.paused) {
					c.a *= 0.2f;
				}
				
				// Buttons 0 and 1 are the move and fire sticks. During play each gets a small knob
				// pushed from its centre by the matching virtual-joystick vector times 0.35 of the
				// button size.
				if (i == 1) {
					game.DrawQuadUI (tb.pos, tb.size * TC_SZ1, tb.size * TC_SZ1, c, c.a, tb.tex_index);
					if (options_menu) {
						DrawStringSmall ("FIRE", tb.pos, 0.8f, StringOffset.CENTER, c, c.a * 0.5f);
					}
					else {
						game.DrawQuadUI (tb.pos + game.input.vj_pos_right * (tb.size * 0.35f), tb.size * 0.2f, tb.size * 0.2f, c, c.a * 0.5f, 72);
					}
				}
				else if (i == 0) {
					game.DrawQuadUI (tb.pos, tb.size * TC_SZ1, tb.size * TC_SZ1, c, c.a, tb.tex_index);
					if (options_menu) {
						DrawStringSmall ("MOVE", tb.pos, 0.8f, StringOffset.CENTER, c, c.a * 0.5f);
					}
					else {
						game.DrawQuadUI (tb.pos + game.input.vj_pos_left * (tb.size * 0.35f), tb.size * 0.2f, tb.size * 0.2f, c, c.a * 0.5f, 72);
					}
				}
				else if (i == 4 && !options_menu) {
					game.DrawQuadUI (tb.pos, tb.size * TC_SZ1, tb.size * TC_SZ1, c, c.a, tb.tex_index);
					game.DrawQuadUI (tb.pos, tb.size * TC_SZ2 * TC_SZ1, tb.size * TC_SZ2 * TC_SZ1, c, c.a, 152);
				}
				else if (i == 2){
					if (!game.opt_button_left) {
						if (!game.player.CanUseAbility () && !options_menu) {
							c.a *= 0.5f;
						}
						game.DrawQuadUI (tb.pos, tb.size * TC_SZ1, tb.size * TC_SZ1, c, c.a, tb.tex_index);
						game.DrawQuadUI (tb.pos, tb.size * TC_SZ2, tb.size * TC_SZ2, c, c.a, game.GetAbilityIcon (game.player.cur_ability));
					}
				}
				else if (i == 3 && game.opt_button_left) {
					if (!game.player.CanUseAbility () && !options_menu) {
						c.a *= 0.5f;
					}
					game.DrawQuadUI (tb.pos, tb.size * TC_SZ1, tb.size * TC_SZ1, c, c.a, tb.tex_index);
					game.DrawQuadUI (tb.pos, tb.size * TC_SZ2, tb.size * TC_SZ2, c, c.a, game.GetAbilityIcon (game.player.cur_ability));
				}
			} // for
		}
		
		/// <summary>
		/// game.micro_state chooses the page: 0 is the top options, 1 controls, 2 graphics and 3
		/// the touch-layout editor. Selection numbers are local to each page, so the same number
		/// can mean different rows on different pages.
		/// </summary>
		public void DrawOptionsMenu () {
			
			Vector2 pos = position;
			
			// Pages other than 3 get a sliding right-hand panel and a dimmed band only when
			// paused. Page 3 instead covers almost the whole screen so the touch controls can be
			// edited over it.
			if (game.micro_state != 3) {
				if (game.paused) {
					game.DrawQuadUI (pos, SCREEN_W, 255, game.C_bg, alpha * 0.8f, 9);
				}
				
				game.DrawQuadUI (pos + Vector2.up * 250, SCREEN_W , 1, game.C_wall1, alpha, 10);
				game.DrawQuadUI (pos - Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
				
				pos.x = RGame.UI_RIGHT - 300;
				pos.x += AppearRev () * DOWNSCREEN;
				DrawMenuBackdrop (pos, 550, 450);
				
			}
			else {
				game.DrawQuadUI (pos, SCREEN_W, 800, game.C_bg, alpha * 0.9f, 9);
			}
			
			switch (game.micro_state) {
			
			case 0:
				
				DrawTitleSmall (pos - Vector2.up * 200, "OPTIONS");
				
				
				pos.y -= 125;
				
				// Volume rows show their current level as filled pips. GAMEPAD is drawn faded
				// whenever the gamepad is not in use.
				SelectAndDrawScaleOptionItem ("SOUND FX", pos, 0, game.option_volume_sfx);
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawScaleOptionItem ("MUSIC", pos, 1, game.option_volume_music);
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawItem ("GRAPHICS", pos, 2, false);
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawItem ("CONTROLS", pos, 3, false);
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawItem ("GAMEPAD", pos, 4, game.input.use_gamepad == false);
				
				break;
				
			case 2:
				
				DrawTitleSmall (pos - Vector2.up * 200, "GRAPHICS OPTIONS");
				
				
				pos.y -= MENU_OFFSET_SM;
				
				SelectAndDrawStringOptionItem ("GAME TEXTURES", pos, 0, game.GetGameTextures ());
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawStringOptionItem ("UI TEXTURES", pos, 1, game.GetUITextures ());
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawStringOptionItem ("PARTICLES", pos, 2, game.GetParticles ());
				
				break;
				
				
			// The controls page splits its selections across two panels. The right panel holds 6,
			// 3 and 2, the left holds 0, 5 and 1, and ADJUST POSITIONS at the bottom is 4, faded
			// while a gamepad is used.
			case 1:
				
				DrawTitleSmall (pos - Vector2.up * 200, "CONTROL OPTIONS");
				
				pos.y -= 125;
				
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawStringOptionItem ("SHIP ACCELERATION", pos, 6, game.GetShipAcceleration ());
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawStringOptionItem ("AUTO-FIRE", pos, 3, game.GetAutoFire ());
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawStringOptionItem ("ABILITY BUTTON", pos, 2, game.GetAbilityButton ());
				
				
				pos.y = position.y;
				pos.x = RGame.UI_LEFT + 300;
				DrawMenuBackdrop (pos, 550, 450);
				
				DrawTitleSmall (pos - Vector2.up * 200, "STICK OPTIONS");
				
				pos.y -= 125;
				
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawStringOptionItem ("STICK RANGE", pos, 0, game.GetStickRange ());
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawStringOptionItem ("FLOATING STICK", pos, 5, game.GetFloatingStick ());
				pos.y += MENU_OFFSET_SM;
				
				
				SelectAndDrawStringOptionItem ("FLIP CONTROLS", pos, 1, game.GetFlipSticks ());
				
				pos.y = RGame.UI_BOTTOM - 30;
				
				SelectAndDrawItem ("ADJUST POSITIONS", pos, 4, game.input.use_gamepad);
				
				break;
			
			// Draws the touch controls in their labelled layout form. RESET is 0 and DONE reuses
			// 10, the same number as BACK on the other pages.
			case 3:
				
				DrawTouchControls (true);
				
				pos.y = RGame.UI_TOP + 30;
				pos.x = RGame.SCREEN_CENTER.x;
				
				DrawTitleSmall (pos, "ADJUST CONTROL POSITIONS");
				
				pos.y += MENU_OFFSET_SM;
				SelectAndDrawItem ("RESET", pos, 0, false);
				pos.y += MENU_OFFSET_SM;
				SelectAndDrawItem ("DONE", pos, 10, false);
			
				
				break;
				
			} // switch
			
			// Page 3 has no BACK, because DONE takes its selection number.
			if (game.micro_state != 3) {
				pos.y = RGame.UI_BOTTOM - 30;
				pos.x = RGame.UI_RIGHT - 300;
				pos.x += AppearRev () * 300;
				
				SelectAndDrawItem ("BACK", pos, 10, false);
			}
		
		}
		
		/// <summary>
		/// Calls SelectAndDrawItem with an empty string to register the hit area and draw the
		/// highlight bar. Then it draws its label to the left and four pips to the right. The pips
		/// sit at -30, -10, +10 and +30 from the pip box, and pip i uses texture 10 when amt &gt;
		/// i. For example, amt 2 fills the first two.
		/// </summary>
		public void SelectAndDrawScaleOptionItem (string s, Vector2 pos, int selection, int amt) {
			SelectAndDrawItem (string.Empty, pos, selection, false);
			
			Color c;
			if (selection == game.menu_selection) {
				c = Color.Lerp (game.C_wall4, game.C_wall5, UnityEngine.Random.Range (0.0f, 1.0f));
			}
			else {
				c = game.C_wall3;
			}
			DrawStringSmall (s, pos - Vector2.right * 265, 0.75f, StringOffset.LEFT, c, 1.0f);
			
			pos.x += 220;
			DrawOutlineBackdrop (pos, 15, 60, c, 1);
			
			for(int i = 0; i < 4; i++) {
				game.DrawQuadUI (pos - Vector2.right * ((1.5f - i) * 20), 10, 10, c, 1.0f, amt > i ? 10 : 7);
			}
		} // SelectAndDrawScaleOptionItem ()
		
		/// <summary>
		/// Same registration as the scale item, with the current value string centred in a 120-wide
		/// outline 190 to the right.
		/// </summary>
		public void SelectAndDrawStringOptionItem (string s, Vector2 pos, int selection, string s2) {
			SelectAndDrawItem (string.Empty, pos, selection, false);
			
			Color c;
			if (selection == game.menu_selection) {
				c = Color.Lerp (game.C_wall4, game.C_wall5, UnityEngine.Random.Range (0.0f, 1.0f));
			}
			else {
				c = game.C_wall3;
			}
			DrawStringSmall (s, pos - Vector2.right * 265, 0.75f, StringOffset.LEFT, c, 1.0f);
			
			pos.x += 190;
			DrawOutlineBackdrop (pos, 15, 120, c, 1);
			
			DrawStringSmall (s2, pos, 0.5f, StringOffset.CENTER, c, 1.0f);
		} // SelectAndDrawStringOptionItem ()
		
		
		/// <summary>
		/// pause_state 3 or 4 shows the exit confirmation with EXIT as 0 and CANCEL as 1. Any other
		/// state shows RESUME, OPTIONS and QUIT as 0, 1 and 2.
		/// </summary>
		public void DrawPauseMenu () {
			Vector2 pos = position;
			
			game.DrawQuadUI (pos, SCREEN_W, 180, game.C_bg, alpha * 0.8f, 9);
			
			game.DrawQuadUI (pos + Vector2.up * 175, SCREEN_W , 1, game.C_wall1, alpha, 10);
			game.DrawQuadUI (pos - Vector2.up * 175, SCREEN_W, 1, game.C_wall1, alpha, 10);
			
			pos.x = RGame.UI_RIGHT - 300;
			pos.x += AppearRev () * DOWNSCREEN;
			DrawMenuBackdrop (pos, 550, 300);
			
			if (game.pause_state == 3 || game.pause_state == 4) {
				DrawTitleSmall (pos - Vector2.up * 125, "EXIT TO MENU");
				pos.y -= 25;
				SelectAndDrawItem ("EXIT", pos, 0, false);
				pos.y += MENU_OFFSET_SM;
				SelectAndDrawItem ("CANCEL", pos, 1, false);
			}
			else {
				DrawTitleSmall (pos - Vector2.up * 125, "PAUSED");
				pos.y -= 50;
				SelectAndDrawItem ("RESUME", pos, 0, false);
				
				pos.y += MENU_OFFSET_SM;
				SelectAndDrawItem ("OPTIONS", pos, 1, false);
				
				pos.y += MENU_OFFSET_SM;
				SelectAndDrawItem ("QUIT", pos, 2, false);
			}
		}
		
		/// <summary>
		/// One-option panel. RETURN TO MENU is selection 0, and the title names the current
		/// difficulty.
		/// </summary>
		public void DrawConqueredMenu () {
			Vector2 pos = position;
			
			game.DrawQuadUI (pos + Vector2.up * 125, SCREEN_W, 1, game.C_wall1, alpha, 10);
			game.DrawQuadUI (pos - Vector2.up * 125, SCREEN_W, 1, game.C_wall1, alpha, 10);
			
			pos.x = RGame.UI_RIGHT - 300;
			pos.x += AppearRev () * DOWNSCREEN;
			DrawMenuBackdrop (pos, 550, 200);
			
			DrawTitleSmall (pos - Vector2.up * MENU_OFFSET_SM, game.GetDifficultyName () + " CONQUERED");
			pos.y += 25;
			
			SelectAndDrawItem ("RETURN TO MENU", pos, 0, false);
			
		}
		
		public void DrawGameOverMenu () {
			Vector2 pos = position;
			
			game.DrawQuadUI (pos + Vector2.up * 125, SCREEN_W, 1, game.C_wall1, alpha, 10);
			game.DrawQuadUI (pos - Vector2.up * 125, SCREEN_W, 1, game.C_wall1, alpha, 10);
			
			pos.x = RGame.UI_RIGHT - 300;
			pos.x += AppearRev () * DOWNSCREEN;
			DrawMenuBackdrop (pos, 550, 200);
			
			
			DrawTitleSmall (pos - Vector2.up * MENU_OFFSET_SM, "GAME OVER - " + game.GetWaveName (-1));
			pos.y -= 25;
			
			// Difficulties 0 and 1 restart at the current wave. Higher difficulties restart at the
			// checkpoint wave.
			if (game.difficulty < 2) {
				SelectAndDrawItem ("RESTART AT " + game.GetWaveName (-1), pos, 0, false);
			} else {
				SelectAndDrawItem ("RESTART AT " + game.GetCheckpointWaveName (), pos, 0, false);
			}

			pos.y += MENU_OFFSET_SM;
			
			SelectAndDrawItem ("RETURN TO MENU", pos, 1, false);
		}
		
		/// <summary>
		/// A filled frame at 0.8 alpha, with an empty outline frame inset by TALL_THICK drawn over
		/// it.
		/// </summary>
		public void DrawMenuBackdrop (Vector2 pos, float w, float h) {
			Color c = game.C_bg;
			c.a = alpha * 0.8f;
			game.DrawFrameFullCenter (pos, 5, 5, w, h, c, 10);
			
			c = game.C_wall1;
			c.a = alpha;
			game.DrawFrameEmptyCenter (pos, 25, 25, w - TALL_THICK, h - TALL_THICK, c, 6);
		}
		
		public void DrawMainMenu () {
			Vector2 pos = position;
			
			
			game.DrawQuadUI (pos + Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			game.DrawQuadUI (pos - Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			
			pos.x = RGame.UI_RIGHT - 300;
			pos.x += AppearRev () * DOWNSCREEN;
			DrawMenuBackdrop (pos, 550, 450);
			
			// Back on the main menu (sub_state 10) asks before quitting: QUIT is 0, CANCEL is 1.
			if (game.game_state == GameState.GS_MAIN_MENU && game.sub_state == 10) {
				DrawTitleSmall (pos - Vector2.up * 125, "QUIT GAME");
				pos.y -= 25;
				SelectAndDrawItem ("QUIT", pos, 0, false);
				pos.y += MENU_OFFSET_SM;
				SelectAndDrawItem ("CANCEL", pos, 1, false);
				return;
			}
			
			pos.y -= 200;
			
			
			// The three difficulty rows are selections 0 to 2, spaced MENU_OFFSET_LG apart. The
			// third is faded, and so not hit-testable, until game.insane_unlocked is set.
			SelectAndDrawDifficultyItem ("PLAY " + game.GetDifficultyName (0), "UNLIMITED LIVES, NO SCORE", "NO DESTROYERS", pos, 0, false);
			pos.y += MENU_OFFSET_LG;
			
			SelectAndDrawDifficultyItem ("PLAY " + game.GetDifficultyName (1), "5 LIVES, UNLIMITED CONTINUES", "EXTRA LIFE EVERY " + RGlobal.ConvertToScore (RGame.EXTRA_LIFE), pos, 1, false);
			pos.y += MENU_OFFSET_LG;
			
			SelectAndDrawDifficultyItem ("PLAY " + game.GetDifficultyName (2), "3 LIVES, NO CONTINUES", "FASTER GAMEPLAY, MORE ENEMIES", pos, 2, !game.insane_unlocked);
			
			// The unlock hint is drawn directly over the locked row, using the same pos.
			if (!game.insane_unlocked) {
				DrawBackdrop (pos + Vector2.up * 0, 15, 250, game.C_wall2, game.C_wall1, 1);
				DrawStringSmall ("DEFEAT " + game.GetDifficultyName (1) + " TO UNLOCK", pos + Vector2.up * 0, 0.5f, StringOffset.CENTER, game.C_wall1, 1.0f);
			}
			
			pos.y += MENU_OFFSET_LG;
			SelectAndDrawItem ("ACHIEVEMENTS", pos, 3, false);
			pos.y += 65;
			
			SelectAndDrawItem ("OPTIONS", pos, 4, false);
			pos.y += 65;
			
			SelectAndDrawItem ("MORE GAMES", pos, 5, false);
			
			// The credit line slides horizontally with Appear, independent of the panel's
			// AppearRev slide.
			pos.x = position.x;
			pos.x -= Appear () * SMALL_WIDE;
			
			pos.y = RGame.UI_BOTTOM - 20;
			DrawStringSmall ("DEVELOPED BY RALVELIA", pos, 0.5f, StringOffset.CENTER, game.C_wall2, 1.0f);
		}
		
		/// <summary>
		/// Four entries are selections 0 to 3 and are spaced 100 apart. BACK is 10 on the right and
		/// the rating button is 11 on the left, each sliding outward with AppearRev.
		/// </summary>
		public void DrawMoreGamesMenu () {
			Vector2 pos = position;

			
			game.DrawQuadUI (pos + Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			game.DrawQuadUI (pos - Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			
			pos.x = RGame.UI_RIGHT - 300;
			pos.x += AppearRev () * DOWNSCREEN;
			DrawMenuBackdrop (pos, 550, 450);
			
			DrawTitleSmall (pos - Vector2.up * 200, "MORE FROM RALVELIA");
			
			pos.y -= 140;
			
			SelectAndDrawMoreGamesItem (0, pos);
			pos.y += 100;
			
			SelectAndDrawMoreGamesItem (1, pos);
			pos.y += 100;
			
			SelectAndDrawMoreGamesItem (2, pos);
			pos.y += 100;
			
			SelectAndDrawMoreGamesItem (3, pos);

			
			pos.x = RGame.UI_RIGHT - 300;
			pos.x += AppearRev () * 300;
			pos.y = RGame.UI_BOTTOM - 30;
			
			SelectAndDrawItem ("BACK", pos, 10, false);
			
			pos.x = RGame.UI_LEFT + 300;
			pos.x -= AppearRev () * 300;
			pos.y = RGame.UI_BOTTOM - 30;
			
			SelectAndDrawItem ("RATE DEVASTATOR", pos, 11, false);
			
		}
		
		/// <summary>
		/// Registers a 270 by 55 half-extent hit area 20 below pos, so the two description lines
		/// are clickable too. The name bar is drawn last so it sits over the frame.
		/// </summary>
		public void SelectAndDrawMoreGamesItem (int idx, Vector2 pos) {
			TestMouseInRect (pos + Vector2.up * 20, 270, 55, idx);
			
			bool highlight = game.menu_selection == idx;
			
			Color c;
			
			if (highlight) {
				c = Color.Lerp (game.C_wall4, game.C_wall5, UnityEngine.Random.Range (0.0f, 1.0f));
			}
			else {
				c = game.C_wall3;
			}
			c.a = alpha;
			game.DrawFrameEmptyCenter (pos + Vector2.up * 20, 20, 20, 515, 55, c, 6);
			
			DrawStringSmall (MoreGames.GetGameDesc1 (idx).ToUpper (), pos + Vector2.up * 34, 0.5f, StringOffset.CENTER, c, 1.0f);
			DrawStringSmall (MoreGames.GetGameDesc2 (idx).ToUpper (), pos + Vector2.up * 54, 0.5f, StringOffset.CENTER, c, 1.0f);

			DrawSmallItem (MoreGames.GetGameName (idx).ToUpper (), pos, highlight, false);
			
		} // SelectAndDrawMoreGamesItem ()
		
		/// <summary>
		/// Lists every achievement with an icon, name and value. Odd rows get a faint stripe, and
		/// completed rows use a flickering colour with icon 72 instead of 73.
		/// </summary>
		public void DrawAchievementsMenu () {
			Vector2 pos = position;
			
			game.DrawQuadUI (pos + Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			game.DrawQuadUI (pos - Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			
			pos.x = position.x;
			pos.x -= Appear () * SMALL_WIDE;
			
			DrawMenuBackdrop (pos, 740, 450);
			
			DrawTitleSmall (pos - Vector2.up * 200, "ACHIEVEMENTS");
			
			pos.y -= 150;
			
			Color c;
			for (int i = 0; i < (int)AchieveType.NUM_ACHIEVEMENTS; i++) {
				
				c = game.achievements.achieve_complete[i] ? Color.Lerp (game.C_wall3, game.C_wall4, UnityEngine.Random.Range (0.0f, 1.0f)) : game.C_wall1;
				
				if (i % 2 == 1) {
					game.DrawQuadUI (pos, 395 , 15, game.C_wall2, 0.35f * alpha, 9);
				}
					
				game.DrawQuadUI (pos - Vector2.right * 350, 12, 12, c, alpha, game.achievements.achieve_complete[i] ? 72 : 73);
				
	
				
				DrawStringSmall (game.achievements.achieve_names[i], pos - Vector2.right * 335, 0.5f, StringOffset.LEFT, c, 1.0f);
				DrawStringSmall (RGlobal.ConvertToScore (game.achievements.achieve_value[i]), pos + Vector2.right * 360, 0.5f, StringOffset.RIGHT, c, 1.0f);
				
				pos.y += 30;
			}
			
			pos.y = RGame.UI_BOTTOM - 30;
			
			// When service buttons are shown, the service button takes selection 11 on the right
			// and is faded while services are inactive, and BACK moves to the left. Otherwise BACK
			// is centred.
			if (GameServices.ShowServiceButtons ()) {
				pos.x = RGame.UI_RIGHT - 300;
				pos.x += AppearRev () * 300;
				SelectAndDrawItem (GameServices.ServiceName (), pos, 11, !GameServices.services_active);
				
				pos.x = RGame.UI_LEFT + 300;
				pos.x -= AppearRev () * 300;
				
			}
			else {
				pos.x = position.x;
				pos.x -= Appear () * 300;
			}
			
			SelectAndDrawItem ("BACK", pos, 10, false);

		} // DrawAchievementsMenu ()
		
		/// <summary>
		/// Static instructions. The only selectable row is 10, labelled READY! until
		/// game.showed_tutorial is set and BACK after that.
		/// </summary>
		public void DrawTutorialMenu () {
			Vector2 pos = position;
			
			game.DrawQuadUI (pos + Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			game.DrawQuadUI (pos - Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			
			pos.x = pos.x - Appear () * SMALL_WIDE;
			
			DrawMenuBackdrop (pos, 550, 450);
			
			DrawTitleSmall (pos - Vector2.up * 200, "HOW TO PLAY");
			
			int col2_off = 250;
			
			pos.y -= 150;
			
			Color c = Color.Lerp (game.C_wall4, game.C_wall5, UnityEngine.Random.Range (0.0f, 1.0f));
			
			DrawStringSmall ("OBJECTIVES", pos, 0.5f, StringOffset.CENTER, c, 1.0f);
			pos.y += 50;
			
			DrawOutlineBackdrop (pos, 20, 490, game.C_wall2, 1);
			DrawStringSmall ("DESTROY EVERYTHING", pos, 0.75f, StringOffset.CENTER, game.C_wall3, 1.0f);
			pos.y += 50;
			
			DrawOutlineBackdrop (pos, 20, 490, game.C_wall2, 1);
			DrawStringSmall ("COLLECT PODS AND ORBS", pos, 0.75f, StringOffset.CENTER, game.C_wall3, 1.0f);
			
			pos.y += MENU_OFFSET_SM;
			
			DrawStringSmall ("CONTROLS", pos, 0.5f, StringOffset.CENTER, c, 1.0f);
			pos.y += 50;
			
			DrawOutlineBackdrop (pos, 20, 490, game.C_wall2, 1);
			DrawStringSmall ("LEFT STICK", pos - Vector2.right * col2_off, 0.75f, StringOffset.LEFT, game.C_wall3, 1.0f);
			DrawStringSmall ("MOVE", pos + Vector2.right * col2_off, 0.75f, StringOffset.RIGHT, game.C_wall4, 1.0f);
			pos.y += 50;
			
			DrawOutlineBackdrop (pos, 20, 490, game.C_wall2, 1);
			DrawStringSmall ("RIGHT STICK", pos - Vector2.right * col2_off, 0.75f, StringOffset.LEFT, game.C_wall3, 1.0f);
			DrawStringSmall ("FIRE", pos + Vector2.right * col2_off, 0.75f, StringOffset.RIGHT, game.C_wall4, 1.0f);
			pos.y += 50;
			
			DrawOutlineBackdrop (pos, 20, 490, game.C_wall2, 1);
			DrawStringSmall ("BUTTON", pos - Vector2.right * col2_off, 0.75f, StringOffset.LEFT, game.C_wall3, 1.0f);
			DrawStringSmall ("USE ABILITY", pos + Vector2.right * col2_off, 0.75f, StringOffset.RIGHT, game.C_wall4, 1.0f);
			
			pos.y = RGame.UI_BOTTOM - 30;
			pos.x = position.x;
			pos.x -= Appear () * 300;
			
			SelectAndDrawItem (game.showed_tutorial ? "BACK" : "READY!", pos, 10, false);

		} // DrawTutorialMenu ()
		
		public void DrawWaveSelect () {
			Vector2 pos = position;
			
			game.DrawQuadUI (pos + Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			game.DrawQuadUI (pos - Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			
			pos.x = RGame.UI_LEFT + 300;
			pos.x  = pos.x - AppearRev () * DOWNSCREEN;
			
			DrawMenuBackdrop (pos, 550, 450);
			
			DrawTitleSmall (pos - Vector2.up * 200, "WAVE SELECT - " + game.GetDifficultyName ());
			
			// Difficulty 0 lists three start waves, starting 50 up. Others list five, starting 125
			// up, so each list sits roughly centred in the panel.
			if (game.difficulty == 0) {
				pos.y -= 50;
			} else {
				pos.y -= 125;
			}
			SelectAndDrawItem ("WAVE 1", pos, 0, false);
			pos.y += MENU_OFFSET_SM;
			
			SelectAndDrawItem ("WAVE 11", pos, 1, false);
			pos.y += MENU_OFFSET_SM;
			
			SelectAndDrawItem ("WAVE 21", pos, 2, false);
			
			if (game.difficulty > 0) {
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawItem ("WAVE 31", pos, 3, false);
				pos.y += MENU_OFFSET_SM;
				
				SelectAndDrawItem ("WAVE 41", pos, 4, false);
				pos.y += MENU_OFFSET_SM;
			}
			
			pos.x = RGame.UI_LEFT + 300;
			pos.x -= AppearRev () * 300;
			
			pos.y = RGame.UI_BOTTOM - 30;
			SelectAndDrawItem ("BACK", pos, 10, false);
			
			// Above difficulty 0 the right side shows the high-score table and, when enabled, the
			// service button as 11. Difficulty 0 shows a fixed practice notice instead.
			if (game.difficulty > 0) {
				pos.x = RGame.UI_RIGHT - 300;
				pos.x += AppearRev () * 300;
				
				if (GameServices.ShowServiceButtons ()) {
					SelectAndDrawItem (GameServices.ServiceName (), pos, 11, !GameServices.services_active);
				}
				
				pos.y = position.y;
				pos.x = RGame.UI_RIGHT - 395;
				pos.x += AppearRev () * DOWNSCREEN;
				
				DrawScoreboard (pos);
			}
			else {
				pos.y = position.y;
				pos.x = RGame.UI_RIGHT - 395;
				pos.x += AppearRev () * DOWNSCREEN;
				
				DrawPracticeScoreboard (pos);
			}
						
		} // DrawWaveSelect ()
		
		/// <summary>
		/// Four abilities in a 2 by 2 grid at ±285, as selections 0 to 3. Drone, warp and slow-mo
		/// stay faded until the achievement count reaches 1, 2 and 3 respectively.
		/// </summary>
		public void DrawAbilitySelect () {
			Vector2 pos = position;
			
			game.DrawQuadUI (pos + Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			game.DrawQuadUI (pos - Vector2.up * 250, SCREEN_W, 1, game.C_wall1, alpha, 10);
			
			pos.x = pos.x - Appear () * SMALL_WIDE;
			
			DrawMenuBackdrop (pos, 1120, 450);
			
			DrawTitleSmall (pos - Vector2.up * 200, "ABILITY SELECT");
			
			pos.y -= 135;
			SelectAndDrawAbilityItem (Ability.BOMB, pos - Vector2.right * 285, 0, false);
			
			SelectAndDrawAbilityItem (Ability.DRONE, pos + Vector2.right * 285, 1, game.achievements.GetAchievementCount () < 1);
			
			pos.y += 200;
			
			SelectAndDrawAbilityItem (Ability.WARP, pos - Vector2.right * 285, 2, game.achievements.GetAchievementCount () < 2);
			
			SelectAndDrawAbilityItem (Ability.SLOW_MO, pos + Vector2.right * 285, 3, game.achievements.GetAchievementCount () < 3);
			
			pos.y = RGame.UI_BOTTOM - 30;
			// Before the tutorial has been shown there is no HOW TO PLAY button, and BACK is
			// centred. Afterwards HOW TO PLAY is 11 on the right and BACK moves left.
			if (!game.showed_tutorial) {
				pos.x = position.x - Appear () * 300;
			}
			else {
				pos.x = RGame.UI_RIGHT - 300;
				pos.x += AppearRev () * 300;
				SelectAndDrawItem ("HOW TO PLAY", pos, 11, false);
				pos.x = RGame.UI_LEFT + 300;
				pos.x -= AppearRev () * 300;
			}
			
			SelectAndDrawItem ("BACK", pos, 10, false);
			
		} // DrawAbilitySelect ()
			
		/// <summary>
		/// Locked or fading-out cards are not hit-tested, so they can't be picked. Locked cards
		/// draw at half alpha and show the unlock text at the bottom of the card.
		/// </summary>
		public void SelectAndDrawAbilityItem (Ability a, Vector2 pos, int selection, bool fade) {
			string name = game.GetAbilityName (a);
			string desc1 = game.GetAbilityDesc (a);
			string desc2 = game.GetAbilityDesc2 (a);
			string unlock_text = game.GetAbilityUnlock (a);
			int img = game.GetAbilityIcon (a);
			
			if (!fade && !fade_die) {
				TestMouseInRect (pos + Vector2.up * 55, 275, 85, selection);
			}
			
			bool highlight = game.menu_selection == selection;
			
			Color c;
			
			if (highlight) {
				c = Color.Lerp (game.C_wall4, game.C_wall5, UnityEngine.Random.Range (0.0f, 1.0f));
			}
			else {
				c = game.C_wall3;
			}
			c.a = alpha * (fade ? 0.5f : 1.0f);
			game.DrawFrameEmptyCenter (pos + Vector2.up * 55, 20, 20, 515, 125, c, 6);
			
			game.DrawQuadUI (pos + Vector2.up * 77, 55, 55, game.C_wall2, alpha * (fade ? 0.5f : 1.0f), img);
			
			DrawStringSmall (desc1, pos+ Vector2.up * 34, 0.5f, StringOffset.CENTER, c, fade ? 0.5f : 1.0f);
			DrawStringSmall (desc2, pos + Vector2.up * 54, 0.5f, StringOffset.CENTER, c, fade ? 0.5f : 1.0f);
			
			if (fade) {
				DrawOutlineBackdrop (pos + Vector2.up * (116), 15, 250, game.C_wall1, 1);
				DrawStringSmall (unlock_text, pos + Vector2.up * (116), 0.5f, StringOffset.CENTER, game.C_wall1, 1.0f);
			}
						
			DrawSmallItem (name, pos, highlight, fade);
		} // SelectAndDrawAbilityItem ()
		
		
		/// <summary>
		/// Draws a header and then Stats.NUM_SCORES rows from the current difficulty's table, 37.5
		/// apart. A row whose sec_tenths is 0 is dimmed, and a wave_start of 0 shows "-" in place
		/// of the wave range.
		/// </summary>
		public void DrawScoreboard (Vector2 pos) {
			Vector2 off1 = Vector2.right * -300;
			Vector2 off2 = Vector2.right * -200;
			Vector2 off3 = Vector2.right * 200;
			Vector2 off4 = Vector2.right * 300;
			
			DrawMenuBackdrop (pos, 740, 450);
			
			pos.y -= 200;
			DrawOutlineBackdrop (pos, 15, 690, game.C_wall1, 1);
			DrawStringSmall ("WAVES", pos + off1, 0.5f, StringOffset.CENTER, game.C_wall1, 1.0f);
			DrawStringSmall ("ABILITY", pos + off2, 0.5f, StringOffset.CENTER, game.C_wall1, 1.0f);
			DrawStringSmall ("SCORE", pos + off3, 0.5f, StringOffset.RIGHT, game.C_wall1, 1.0f);
			DrawStringSmall ("TIME", pos + off4, 0.5f, StringOffset.CENTER, game.C_wall1, 1.0f);
			
			
			pos.y += 37.5f;
			
			string s1;
			Color c;
			
			for (int i = 0; i < Stats.NUM_SCORES; i++) {
				c = game.high_scores[game.difficulty].sec_tenths[i] > 0 ? game.C_wall3 : game.C_wall2;
				
				if (i % 2 == 1) {
					game.DrawQuadUI (pos, 395 , 15, game.C_wall2, 0.35f * alpha, 9);
				}
				
				if (game.high_scores[game.difficulty].wave_start[i] > 0) {
					s1 = game.GetWaveNameNum (game.high_scores[game.difficulty].wave_start[i]) + "-" + game.GetWaveNameNum (game.high_scores[game.difficulty].wave_end[i]);
				}
				else {
					s1 = "-";
				}
				
				DrawStringSmall (s1, pos + off1, 0.5f, StringOffset.CENTER, c, 1.0f);
				game.DrawQuadUI (pos + off2, 10, 10, c, this.alpha, game.GetAbilityIcon (game.high_scores[game.difficulty].ability[i]));
				
				s1 = RGlobal.ConvertToScore (game.high_scores[game.difficulty].score[i]);
				DrawStringSmall (s1, pos + off3, 0.5f, StringOffset.RIGHT, c, 1.0f);
				
				s1 = RGlobal.ConvertTenthsToTime (game.high_scores[game.difficulty].sec_tenths[i]);
				DrawStringSmall (s1, pos + off4, 0.5f, StringOffset.CENTER, c, 1.0f);
				
				pos.y += 37.5f;
			}
		}
		
		public void DrawPracticeScoreboard (Vector2 pos) {
			DrawMenuBackdrop (pos, 740, 450);
			
			pos.y -= 200;
			DrawOutlineBackdrop (pos, 15, 690, game.C_wall1, 1);
			DrawStringSmall ("PRACTICE DIFFICULTY", pos, 0.5f, StringOffset.CENTER, game.C_wall1, 1.0f);
			
			pos.y += 175;
			DrawStringSmall ("NO TIME OR SCORING PRESSURE", pos, 0.5f, StringOffset.CENTER, game.C_wall1, 1.0f);
			
			pos.y += 50;
			DrawStringSmall ("LIMITED TO FIRST 30 WAVES", pos, 0.5f, StringOffset.CENTER, game.C_wall1, 1.0f);
			
			pos.y += 50;
			DrawStringSmall ("[ALL WAVES AND SCORES IN HARDCORE AND ELITE]", pos, 0.5f, StringOffset.CENTER, game.C_wall2, 1.0f);
			
		} // DrawPracticeScoreboard ()
		
		/// <summary>
		/// A main row with two sub-captions aligned left and right under it. Like the other items,
		/// it registers its hit area only when not faded and not dying.
		/// </summary>
		public void SelectAndDrawDifficultyItem (string s, string s2, string s3, Vector2 pos, int selection, bool fade) {
			
			if (!fade && !fade_die) {
				TestMouseInRect (pos + Vector2.up * 10, 270, 35, selection);
			}
			
			bool highlight = game.menu_selection == selection;
			
			
			Color c;
			
			if (highlight) {
				c = Color.Lerp (game.C_wall4, game.C_wall5, UnityEngine.Random.Range (0.0f, 1.0f));
			}
			else {
				c = game.C_wall3;
			}
			c.a = alpha * (fade ? 0.5f : 1.0f);
			game.DrawFrameEmptyCenter (pos + Vector2.up * 10, 20, 20, 515, 35, c, 6);
			
			DrawStringSmall (s2, pos - Vector2.right * 272 +  Vector2.up * 34, 0.5f, StringOffset.LEFT, c, fade ? 0.5f : 1.0f);
			DrawStringSmall (s3, pos + Vector2.right * 272 +  Vector2.up * 34, 0.5f, StringOffset.RIGHT, c, fade ? 0.5f : 1.0f);
			
			
			DrawSmallItem (s, pos, highlight, fade);
			
		} // SelectAndDrawDifficultyItem ()
		
		/// <summary>
		/// The basic selectable row. It registers a 270 by 25 half-extent hit area and then draws
		/// highlighted when its number equals game.menu_selection.
		/// </summary>
		public void SelectAndDrawItem (string s, Vector2 pos, int selection, bool fade) {
			if (!fade && !fade_die) {
				TestMouseInRect (pos, 270, 25, selection);
			}
			
			bool highlight = game.menu_selection == selection;
			DrawSmallItem (s, pos, highlight, fade);
		}
		
		/// <summary>
		/// A highlighted item draws both bars in random, flickering colours. An unhighlighted one
		/// uses plain wall colours, dimmed when faded. The label reuses the last bar colour, c, for
		/// its text, at half alpha when faded.
		/// </summary>
		public void DrawSmallItem (string s, Vector2 pos, bool highlight, bool fade) {
			
			Color c;
			float g_width = SMALL_WIDE;
			
			if (highlight) {
				c = Color.Lerp (game.C_wall2, game.C_wall1, UnityEngine.Random.Range (0.0f, 0.5f));
				c.a = alpha;
				game.DrawQuadBarHorizontal (pos, 20, 20, g_width, c, 10);
				
				c = Color.Lerp (game.C_wall4, game.C_wall5, UnityEngine.Random.Range (0.0f, 1.0f));
				c.a = alpha;
				game.DrawQuadBarHorizontal (pos, 24, 24, g_width, c, 6);
			}
			else {
				c = game.C_wall2;
				c.a = alpha * (fade ? 0.3f : 1.0f);
				game.DrawQuadBarHorizontal (pos, 20, 20, g_width, c, 10);
				
				c = game.C_wall3;
				c.a = alpha * (fade ? 0.5f : 1.0f);
				game.DrawQuadBarHorizontal (pos, 24, 24, g_width, c, 6);
			}
			
			if (fade) {
				DrawStringSmall (s, pos, 0.75f, StringOffset.CENTER, c, 0.5f);
			}
			else {
				DrawStringSmall (s, pos, 0.75f, StringOffset.CENTER, c, 1.0f);
			}
					
		} // DrawSmallItem ()
		
		/// <summary>
		/// Adds pos to the game's selection list on every call, which happens each frame the
		/// element draws. It then checks the first touch or mouse position against a rectangle
		/// centred on pos with half-extents x and y.
		/// </summary>
		public void TestMouseInRect (Vector2 pos, float x, float y, int selection) {
			
			game.AddToSelectionList (pos , selection);
			
			// The current selection gets extra margin, so the pointer has to move further before
			// it leaves that selection. A touch buffer is added to every row.
			if (selection == game.menu_selection) {
				x += RGame.UI_SELECT_BUFFER;
				y += RGame.UI_SELECT_BUFFER;
			}
			x += RGame.UI_TOUCH_BUFFER;
			y += RGame.UI_TOUCH_BUFFER;
			
			Rect r = new Rect (pos.x - x, pos.y - y, x * 2, y * 2);
			if (r.Contains (game.input.unity_touch_pos[0])) {
				// With touch input, a hit counts only while touch frames are active. Without
				// touch, such as with a mouse, hovering is enough to set
				// game.mouse_menu_selection.
				if (game.input.touch_frames_any > 0 || !game.input.use_touch	) {
					game.mouse_menu_selection = selection;
				}
			}
			
		} // TestMouseInRect ()
	
		public void DrawBasicText () {
			DrawOutlineBackdrop (position, 15, 250, game.C_wall1, 1);
			DrawStringSmall (display_string, position, 0.5f, StringOffset.CENTER, game.C_wall1, 1.0f);
		}
		
		/// <summary>
		/// The text is shifted down by STRING_OFFSET × scale × 2, for example 1.5 at scale 0.25.
		/// The shadow is drawn first at (+2, +2) so the main text lands on top. Shadow alpha is
		/// squared, so at alpha 0.5 the shadow is 0.25 and fades faster than the text.
		/// </summary>
		public void DrawStringLargeShadow (string s, Vector2 pos, float scale, StringOffset so, Color c1, Color c2, float alpha_mod) {
			c1.a = alpha_mod * this.alpha;
			c2.a = alpha_mod * this.alpha * this.alpha;
			pos.y += STRING_OFFSET * scale * 2;
			
			switch (so) {
			case StringOffset.CENTER:
				game.DrawStringAlignCenter (s, pos + Vector2.one * 2, LARGE_STRING * scale, c2);
				game.DrawStringAlignCenter (s, pos, LARGE_STRING * scale, c1);
				break;
			case StringOffset.RIGHT:
				game.DrawStringAlignRight (s, pos + Vector2.one * 2, LARGE_STRING * scale, c2);
				game.DrawStringAlignRight (s, pos, LARGE_STRING * scale, c1);
				break;
			case StringOffset.LEFT:
				game.DrawStringAlignLeft (s, pos + Vector2.one * 2, LARGE_STRING * scale, c2);
				game.DrawStringAlignLeft (s, pos, LARGE_STRING * scale, c1);
				break;
			}
		} // DrawStringLargeShadow ()
		
		/// <summary>
		/// Draws the outline colour four times at diagonal offsets of outline_thickness, then the
		/// main text on top.
		/// </summary>
		public void DrawStringLargeOutline (string s, Vector2 pos, float scale, StringOffset so, Color c1, Color c2, float alpha_mod, float outline_thickness = 2) {
			// The outline alpha uses alpha squared, like the shadow version, and the vertical
			// shift matches the other large-string methods.
			c1.a = alpha_mod * this.alpha;
			c2.a = alpha_mod * this.alpha * this.alpha;
			pos.y += STRING_OFFSET * scale * 2;
			
			switch (so) {
			case StringOffset.CENTER:
				for (int i = 0; i < 4; i++) {
					game.DrawStringAlignCenter (s, pos + outline_offset[i] * outline_thickness, LARGE_STRING * scale, c2);
				}
				game.DrawStringAlignCenter (s, pos, LARGE_STRING * scale, c1);
				
				break;
			case StringOffset.RIGHT:
				for (int i = 0; i < 4; i++) {
					game.DrawStringAlignRight (s, pos + outline_offset[i] * outline_thickness, LARGE_STRING * scale, c2);
				}
				game.DrawStringAlignRight (s, pos, LARGE_STRING * scale, c1);
				
				break;
			case StringOffset.LEFT:
				for (int i = 0; i < 4; i++) {
					game.DrawStringAlignLeft (s, pos + outline_offset[i] * outline_thickness, LARGE_STRING * scale, c2);
				}
				game.DrawStringAlignLeft (s, pos, LARGE_STRING * scale, c1);
				
				break;
			}
		} // DrawStringLargeOutline ()
		
		/// <summary>
		/// Large text at LARGE_STRING × scale height, shifted down by 2 × STRING_OFFSET × scale.
		/// The text alpha is alpha_mod × element alpha, so a text fades with its element.
		/// </summary>
		public void DrawStringLarge (string s, Vector2 pos, float scale, StringOffset so, Color c1, float alpha_mod) {
			c1.a = alpha_mod * this.alpha;
			pos.y += STRING_OFFSET * scale * 2;
			
			switch (so) {
			case StringOffset.CENTER:
				game.DrawStringAlignCenter (s, pos, LARGE_STRING * scale, c1);
				break;
			case StringOffset.RIGHT:
				game.DrawStringAlignRight (s, pos, LARGE_STRING * scale, c1);
				break;
			case StringOffset.LEFT:
				game.DrawStringAlignLeft (s, pos, LARGE_STRING * scale, c1);
				break;
			}
		} // DrawStringLarge ()
		
		/// <summary>
		/// Small strings shift down by STRING_OFFSET × scale, without the doubling used by the
		/// large ones. The shadow alpha is also scaled by SHADOW_ALPHA: at full alpha the shadow is
		/// 0.2.
		/// </summary>
		public void DrawStringSmallShadow (string s, Vector2 pos, float scale, StringOffset so, Color c1, Color c2, float alpha_mod) {
			c1.a = alpha_mod * this.alpha;
			c2.a = alpha_mod * this.alpha * this.alpha * SHADOW_ALPHA;
			pos.y += STRING_OFFSET * scale;
			
			
			switch (so) {
			case StringOffset.CENTER:
				game.DrawStringAlignCenter (s, pos + Vector2.one * 2, SMALL_STRING * scale, c2);
				game.DrawStringAlignCenter (s, pos, SMALL_STRING * scale, c1);
				break;
			case StringOffset.RIGHT:
				game.DrawStringAlignRight (s, pos + Vector2.one * 2, SMALL_STRING * scale, c2);
				game.DrawStringAlignRight (s, pos, SMALL_STRING * scale, c1);
				break;
			case StringOffset.LEFT:
				game.DrawStringAlignLeft (s, pos + Vector2.one * 2, SMALL_STRING * scale, c2);
				game.DrawStringAlignLeft (s, pos, SMALL_STRING * scale, c1);
				break;
			}
		} // DrawStringSmallShadow ()
		
		/// <summary>
		/// Shared by most labels. The size is SMALL_STRING × scale, so scale 0.75 gives 15, and the
		/// alpha is alpha_mod × element alpha.
		/// </summary>
		public void DrawStringSmall (string s, Vector2 pos, float scale, StringOffset so, Color c1, float alpha_mod) {
			c1.a = alpha_mod * this.alpha;
			pos.y += STRING_OFFSET * scale;
			
			
			switch (so) {
			case StringOffset.CENTER:
				game.DrawStringAlignCenter (s, pos, SMALL_STRING * scale, c1);
				break;
			case StringOffset.RIGHT:
				game.DrawStringAlignRight (s, pos, SMALL_STRING * scale, c1);
				break;
			case StringOffset.LEFT:
				game.DrawStringAlignLeft (s, pos, SMALL_STRING * scale, c1);
				break;
			}
		} // DrawStringSmall ()
		
		
	} // class
} // namespace

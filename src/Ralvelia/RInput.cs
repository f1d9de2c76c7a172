/*
 * Turns mouse, touch, keyboard and gamepad input into shared state that is read elsewhere:
 * stick_move and stick_fire vectors capped at length 1, and counters such as button_ability,
 * button_pause, menu_select and menu_back. Those counters count held frames, drop to -1 for one
 * call after release, then return to 0. Update chooses a path each frame. On devices outside the
 * editor it runs ControllerTouch, which tracks touches per screen half and drives the five
 * touch_button slots, then runs either the virtual joystick or the keyboard/joystick reader. In
 * the editor it runs the mouse and keyboard readers. game.menu_use_mouse and use_gamepad decide
 * which path runs and are switched by whichever device was used last.
 */
using UnityEngine;

namespace Ralvelia
{
	public class RInput
	{
		public RGame game;
		public Vector2 stick_move;
		public Vector2 stick_fire;
		public int button_ability;
		public int button_pause;
		public bool use_keyboard;
		public KeyCode kc_kb_menu_up = KeyCode.UpArrow;
		public KeyCode kc_kb_menu_down = KeyCode.DownArrow;
		public KeyCode kc_kb_menu_left = KeyCode.LeftArrow;
		public KeyCode kc_kb_menu_right = KeyCode.RightArrow;
		public bool use_gamepad;
		/// <summary>
		/// Counts consecutive frames in which a menu direction is held, and is zeroed when none is
		/// held.
		/// </summary>
		public int stick_menu_frames = 0;
		public Vector2 stick_menu;
		
		public int menu_lb;
		public int menu_rb;
		public int menu_select;
		public int menu_back;
		public int menu_exit;

		private bool set_timeout;
		
		public KeyCode kc_ms_select = KeyCode.Mouse0;
		
		// Touch
		public bool use_touch = true;

		public TouchButton[] touch_button;
		/// <summary>
		/// Off-screen starting values, kept until a touch on that half is recorded.
		/// </summary>
		public Vector2 touch_posL = Vector2.up * -1000;
		public Vector2 touch_posR = Vector2.up * -1000;
		public Vector2 touch_lastL = Vector2.up * 1000;
		public Vector2 touch_lastR = Vector2.up * 1000;
		public int touch_framesL;
		public int touch_framesR;

		/// <summary>
		/// Indexed by game.opt_vc_size and passed to GetX/GetY, so that option must stay within
		/// 0..3.
		/// </summary>
		public float[] stick_sens = {3.5f, 2.5f, 1.75f, 1.2f};
		
		Vector3 raw_mouse_pos;
		public Vector2 raw_touch_pos;
		
		/// <summary>
		/// Per-touch positions in UI space from the overlay raycast, with y negated; a slot keeps
		/// its old value when the raycast misses.
		/// </summary>
		public Vector2[] unity_touch_pos = new Vector2[UNITY_TOUCHES];
		
		public Vector2 stick_move_raw = Vector2.zero;
		public Vector2 stick_fire_raw = Vector2.zero;
	
		public const int UNITY_TOUCHES = 4;
		public int touch_frames_any;
		
		public bool select_up;
		
		public Vector2 last_touch_pos;
		public int last_touch_count;
		
		public float mm_last_tap = 9999;
		
		public Vector2 vj_pos_left;
		public Vector2 vj_pos_right;
		
		/// <summary>
		/// Static, so the tablet value set in the constructor stays for every later instance.
		/// </summary>
		public static float BUTTON_BUFFER = 20;
		
		/// <summary>
		/// Analog threshold that counts a stick as pushed in PressingKBOrJoystick and for menu
		/// directions.
		/// </summary>
		public const float JOY_DIR_TOL = 0.75f;
		
		public RInput (RGame g)
		{
			game = g;
			if (UnityManager.tablet)
				BUTTON_BUFFER = 5;
			
			use_touch = true;
			// Must run after game is set, because InitTouchPositions reads the game's touch
			// options.
			InitTouch();
		}
		
		public void Update()
		{
			if (use_touch && !Application.isEditor)
			{
				if (use_gamepad)
				{
					// Gamepad mode while menus use the pointer: touches keep working, and any
					// ability press or nonzero move axis hands menus back to the gamepad.
					if (game.menu_use_mouse)
					{
						ControllerTouch();
						if (game.controls.IsPressed(CCInput.USE_ABILITY) || game.controls.IsPressed(CCInput.USE_ABILITY2)
						   || game.controls.AnalogValue(CCInput.MOVEX) != 0
						   || game.controls.AnalogValue(CCInput.MOVEY) != 0
						   )
							game.menu_use_mouse = false;
					}
					else
					{
						ControllerKeyboardOrJoystick();
						// In full gamepad mode, any screen touch switches back to touch control.
						if (Input.touchCount > 0)
						{
							game.menu_use_mouse = true;
							use_gamepad = false;
						}
					}
				}
				else
				{
					ControllerTouch();
					
					// In touch mode, a clear keyboard or joystick input switches to gamepad mode
					// and keeps the screen from sleeping.
					if (PressingKBOrJoystick())
					{
						Screen.sleepTimeout = SleepTimeout.NeverSleep;
						game.menu_use_mouse = false;
						use_gamepad = true;
					}
				}
			}
			else
			{
				// The mouse is always polled here, but any keyboard or joystick input that frame
				// takes menus back, and use_gamepad then mirrors that choice.
				ControllerMouse();
				
				if (ControllerKeyboardOrJoystick())
					game.menu_use_mouse = false;
				
				use_gamepad = !game.menu_use_mouse;
			}
		}
		
		public void InitTouch()
		{
			touch_button = new TouchButton[(int)TBType.NUM];
			
			for (int i=0; i<(int)TBType.NUM; i++)
				touch_button[i] = new TouchButton();
			
			InitTouchPositions();
			ResetPositions();
		}
		
		/// <summary>
		/// With floating sticks, both sticks return to their resting positions.
		/// </summary>
		public void MaybeResetSticks()
		{
			if (game.opt_floating_stick > 0)
			{
				touch_button[0].pos = touch_button[0].start_pos;
				touch_button[1].pos = touch_button[1].start_pos;
			}
		}
		
		/// <summary>
		/// Slots: 0 move stick, 1 fire stick, 2 and 3 ability buttons on right and left, 4 pause.
		/// The flip option mirrors the defaults; saved offsets, when nonzero, then replace 0..3.
		/// </summary>
		public void InitTouchPositions(bool load = true)
		{
			touch_button[0].start_pos.x = RGame.UI_LEFT + 145;
			touch_button[0].start_pos.y = RGame.UI_BOTTOM - 145;
			touch_button[0].size = 115;
			touch_button[0].left_side = true;
			touch_button[0].tex_index = 150;
			
			touch_button[1].start_pos.x = RGame.UI_RIGHT - 145;
			touch_button[1].start_pos.y = RGame.UI_BOTTOM - 145;
			touch_button[1].size = 115;
			touch_button[1].tex_index = 150;
			
			touch_button[3].start_pos.x = RGame.UI_LEFT + 360;
			touch_button[3].start_pos.y = RGame.UI_BOTTOM - 65;
			touch_button[3].size = 70;
			touch_button[3].left_side = true;
			touch_button[3].tex_index = 151;
			
			touch_button[2].start_pos.x = RGame.UI_RIGHT - 360;
			touch_button[2].start_pos.y = RGame.UI_BOTTOM - 65;
			touch_button[2].size = 70;
			touch_button[2].tex_index = 151;
			
			if (game.opt_vc_flip)
				FlipTouchButtons();
			
			if (load)
			{
				for (int i=0; i<4; i++)
				{
					if (game.opt_vc_offset[i] != Vector2.zero)
					{
						touch_button[i].start_pos = game.opt_vc_offset[i];
						// left_side is read from pos here; ResetPositions, which InitTouch calls
						// next, recomputes it from start_pos.
						touch_button[i].left_side = touch_button[i].pos.x < RGame.SCREEN_CENTER.x;
					}
				}
			}
			
			// The pause button is placed after flipping and loading, so neither moves it.
			// limited_range makes a held touch on it be checked with ContainsLimited.
			touch_button[4].start_pos.x = RGame.UI_RIGHT - 280;
			touch_button[4].start_pos.y = RGame.UI_TOP + 65;
			touch_button[4].size = 70;
			touch_button[4].limited_range = true;
			touch_button[4].tex_index = 151;
			
			// On tablets, every button shrinks to 85%. The sticks and ability buttons move further
			// toward the side edges and bottom, and pause moves toward the top-right.
			if (UnityManager.tablet)
			{
				for (int i=0; i<(int)TBType.NUM; i++)
					touch_button[i].size *= 0.85f;
				
				touch_button[0].start_pos.x -= 25;
				touch_button[0].start_pos.y += 25;
				touch_button[1].start_pos.x += 25;
				touch_button[1].start_pos.y += 25;
				
				touch_button[3].start_pos.x -= 35;
				touch_button[3].start_pos.y += 10;
				touch_button[2].start_pos.x += 35;
				touch_button[2].start_pos.y += 10;
				
				touch_button[4].start_pos.x += 10;
				touch_button[4].start_pos.y -= 10;
			}
		}
		/// <summary>
		/// Mirrors start_pos.x about SCREEN_CENTER.x as 2·center − x; with a center of 640, x = 785
		/// becomes 495. With all false, only the two sticks swap sides.
		/// </summary>
		public void FlipTouchButtons(bool all = true)
		{
			for (int i=0; i<4; i++)
			{
				if (all || i < 2)
				{
					touch_button[i].start_pos.x = RGame.SCREEN_CENTER.x - (touch_button[i].start_pos.x - RGame.SCREEN_CENTER.x);
					touch_button[i].left_side = touch_button[i].start_pos.x < RGame.SCREEN_CENTER.x;
				}
			}
		}
		
		public void ResetPositions()
		{
			for (int i=0; i<(int)TBType.NUM; i++)
			{
				touch_button[i].pos = touch_button[i].start_pos;
				touch_button[i].left_side = touch_button[i].start_pos.x < RGame.SCREEN_CENTER.x;
			}
		}
		
		public float InputToGameX(float x) {return x + RGame.SCREEN_CENTER.x;}
		public float InputToGameY(float y) {return y + RGame.SCREEN_CENTER.y;}
		
		public Vector2 InputToGameVec(Vector2 v)
		{
			return InputToGameX(v.x) * Vector2.right + InputToGameY(v.y) * Vector2.up;
		}
		
		/// <summary>
		/// The identity conversion, so GameToInputVec returns its argument unchanged.
		/// </summary>
		public float GameToInputX(float x) {return x;}
		public float GameToInputY(float y) {return y;}
		
		public Vector2 GameToInputVec(Vector2 v)
		{
			return GameToInputX(v.x) * Vector2.right + GameToInputY(v.y) * Vector2.up;
		}
		
		/// <summary>
		/// Keeps a button on its own half. For size 115 on the left, x stays between UI_LEFT + 95
		/// and SCREEN_CENTER.x − 125, and y stays between SCREEN_CENTER.y + 15 and UI_BOTTOM − 90.
		/// </summary>
		public void LimitTouchButton(int idx)
		{
			float sz = touch_button[idx].size;
			
			if (touch_button[idx].left_side)
			{
				touch_button[idx].pos.x = Mathf.Clamp(touch_button[idx].pos.x, RGame.UI_LEFT + touch_button[idx].size - 20, RGame.SCREEN_CENTER.x - 10 - touch_button[idx].size);
				
				touch_button[idx].pos.y = Mathf.Clamp(touch_button[idx].pos.y, RGame.SCREEN_CENTER.y-100+sz, RGame.UI_BOTTOM - sz + 25);
			}
			else
			{
				touch_button[idx].pos.x = Mathf.Clamp(touch_button[idx].pos.x, RGame.SCREEN_CENTER.x + 10 + touch_button[idx].size, RGame.UI_RIGHT - touch_button[idx].size + 20);
				
				touch_button[idx].pos.y = Mathf.Clamp(touch_button[idx].pos.y, RGame.SCREEN_CENTER.y-100+sz, RGame.UI_BOTTOM - sz + 25);
			}
		}
		
		public void ControllerMouse()
		{
			// Stores the previous position before this frame's raycast overwrites slot 0.
			last_touch_pos = unity_touch_pos[0];
			
			raw_mouse_pos = Input.mousePosition;
			
			if (game.game_manager.box.Raycast(game.game_manager.camera_script.overlay_camera.ScreenPointToRay(raw_mouse_pos), out game.raycast_hit, Mathf.Infinity))
			{
				unity_touch_pos[0].x = game.raycast_hit.point.x;
				unity_touch_pos[0].y = -game.raycast_hit.point.y;
			}
			
			// touch_frames_any counts held frames. On release it becomes -1 for one call and sets
			// select_up, which PushedSelect consumes.
			if (Input.GetMouseButton(0))
			{
				game.menu_use_mouse = true;
				
				touch_frames_any ++;
			}
			else
			{
				if (touch_frames_any > 0)
				{
					touch_frames_any = -1;
					select_up = true;
				}
				else touch_frames_any = 0;
			}
			
			if (Input.GetMouseButton(1) || Input.GetMouseButton(2))
				game.menu_use_mouse = true;
		}
		
		public void ControllerTouch()
		{
			// Large starting distances make the first candidate on each half always win the
			// nearest-touch test.
			float distL = 9999999;
			float distR = 9999999;
			float check_dist;
			
			last_touch_pos = unity_touch_pos[0];
			
			touch_lastL = touch_posL;
			touch_lastR = touch_posR;
			
			bool touchedL = false;
			bool touchedR = false;
			for (int i=0; i<UNITY_TOUCHES; i++)
			{
				if (Input.touchCount > i)
				{
					Touch t = Input.GetTouch(i);
					
					raw_touch_pos = t.position;
					
					if (game.game_manager.box.Raycast(game.game_manager.camera_script.overlay_camera.ScreenPointToRay(raw_touch_pos), out game.raycast_hit, Mathf.Infinity))
					{
						unity_touch_pos[i].x = game.raycast_hit.point.x;
						unity_touch_pos[i].y = -game.raycast_hit.point.y;
					}
					// The halves split at SCREEN_CENTER.x. While a half has no held frames, each
					// touch there overwrites its position, so the highest-index touch wins. Once
					// the half is held, the touch nearest to last frame's position is kept, so a
					// second finger on that half does not take over.
					if (unity_touch_pos[i].x < RGame.SCREEN_CENTER.x)
					{
						touchedL = true;
						if (touch_framesL == 0)
						{
							touch_posL = unity_touch_pos[i];
							distL = 0;
						}
						else
						{
							check_dist = (touch_lastL-unity_touch_pos[i]).SqrMagnitude();
							if (check_dist < distL)
							{
								touch_posL = unity_touch_pos[i];
								distL = check_dist;
							}
						}
					}
					else
					{
						touchedR = true;
						if (touch_framesR == 0)
						{
							touch_posR = unity_touch_pos[i];
							distR = 0;
						}
						else
						{
							check_dist = (touch_lastR-unity_touch_pos[i]).SqrMagnitude();
							if (check_dist < distR)
							{
								touch_posR = unity_touch_pos[i];
								distR = check_dist;
							}
						}
					}
				}
			}
			
			int tc = Input.touchCount;

			if (tc > 0)
			{
				game.menu_use_mouse = true;
				if (tc != last_touch_count)
				{
					last_touch_pos = unity_touch_pos[0];
				}
				
				touch_frames_any ++;
			}
			else
			{
				if (touch_frames_any > 0)
				{
					touch_frames_any = -1;
					select_up = true;
				}
				else touch_frames_any = 0;
			}
			
			last_touch_count = tc;
			
			// Frame counters and buttons only change during unpaused gameplay; otherwise they keep
			// their last values.
			if (game.game_state == GameState.GS_GAMEPLAY && !game.paused)
			{
				if (touchedL)
					touch_framesL ++;
				else
				{
					touch_framesL = 0;
				}
				
				if (touchedR)
					touch_framesR ++;
				else
				{
					touch_framesR = 0;
				}
				
				touch_posL = GameToInputVec(touch_posL);
				touch_posR = GameToInputVec(touch_posR);
				
				for (int b = 0; b<(int)TBType.NUM; b++)
				{
					bool buttonTouched = false;
					
					if (touch_button[b].left_side)
					{
						if (touch_framesL > 0)
						{
							// A button keeps a touch whose previous position matches its last_pos.
							// Otherwise a touch claims a button only within its first two held
							// frames. The two sticks can also be claimed later by a finger sliding
							// onto them, which resets down_pos there.
							if (touch_button[b].last_pos == touch_lastL)
								buttonTouched = true;
							else
							{
								if (touch_framesL < 3 && touch_button[b].Contains(touch_posL))
									buttonTouched = true;
								else if (b == 0 || b == 1)
								{
									if (touch_button[b].Contains(touch_posL) && touch_framesL >= 3)
									{
										touch_button[b].down_pos = touch_posL;
										buttonTouched = true;
									}
								}
							}
						}
						
						if (buttonTouched)
						{
							// down_pos records where a press began on its first frame.
							if (touch_framesL == 1)
								touch_button[b].down_pos = touch_posL;
							
							touch_button[b].last_pos = touch_posL;
							touch_button[b].frames ++;
							touch_button[b].flash = 1;
						}
						else
						{
							touch_button[b].last_pos = Vector2.zero;
							touch_button[b].frames = 0;
							
							// The flash fades by 0.1 per frame, taking 10 frames to go from 1 to
							// 0.
							touch_button[b].flash = Mathf.Max(0, touch_button[b].flash - 0.1f);
						}
					}
					else
					{
						if (touch_framesR > 0)
						{
							if (touch_button[b].last_pos == touch_lastR)
							{
								// A right-side limited_range button loses a held touch once the
								// finger leaves ContainsLimited. Other buttons keep the touch
								// wherever the finger goes.
								if (touch_button[b].limited_range)
								{
									if (touch_button[b].ContainsLimited(touch_posR))
										buttonTouched = true;
								}
								else buttonTouched = true;
							}
							else
							{
								if (touch_framesR < 3 && touch_button[b].Contains(touch_posR))
									buttonTouched = true;
								else if (b == 0 || b == 1)
								{
									if (touch_button[b].Contains(touch_posR) && touch_framesR >= 3)
									{
										touch_button[b].down_pos = touch_posR;
										buttonTouched = true;
									}
								}
							}
						}
						
						if (buttonTouched)
						{
							if (touch_framesR == 1)
								touch_button[b].down_pos = touch_posR;
							
							touch_button[b].last_pos = touch_posR;
							touch_button[b].frames ++;
							touch_button[b].flash = 1;
						}
						else
						{
							touch_button[b].last_pos = Vector2.zero;
							touch_button[b].frames = 0;
							
							touch_button[b].flash = Mathf.Max(0, touch_button[b].flash - 0.1f);
						}
					}
				}
				
				if (use_gamepad)
					ControllerKeyboardOrJoystick();
				else
					ControllerVirtualJoystick();
			}
		}
		
		/// <summary>
		/// select_up is consumed once and confirms only when a menu item is highlighted. Otherwise,
		/// a first-frame back press or Escape picks back_selection, if one was given.
		/// </summary>
		public bool PushedSelect(int back_selection = -1)
		{
			if (select_up)
			{
				select_up = false;
				return game.menu_selection > -1;
			}
			else
			{
				if (menu_back == 1 || Input.GetKeyDown(KeyCode.Escape))
				{
					if (back_selection > -1)
					{
						game.menu_selection = back_selection;
						return true;
					}
				}
			}
			
			return false;
		}
		
		public void ControllerVirtualJoystick()
		{
			stick_move = Vector2.zero;
			float mag;
			if (touch_button[0].frames > 0)
			{
				// With floating sticks, the move stick jumps to the finger on its first frame,
				// taking the right half when the layout is flipped.
				if (touch_button[0].frames == 1 && game.opt_floating_stick > 0)
				{
					touch_button[0].pos = (game.opt_vc_flip ? touch_posR : touch_posL);
					LimitTouchButton(0);
				}
				
				stick_move.x = touch_button[0].GetX(stick_sens[game.opt_vc_size]);
				stick_move.y = touch_button[0].GetY(stick_sens[game.opt_vc_size]);
				
				stick_move_raw = stick_move;
				
				mag = stick_move.magnitude;
				// Readings under 0.1 count as zero, and readings above 1 are scaled to length 1.
				if (mag < 0.1f)
					stick_move = Vector2.zero;
				else if (mag > 1)
				{
					// A floating stick follows the finger beyond a radius of 2 −
					// 0.5·opt_floating_stick. With option 2 the radius is 1, so a reading of (1.5,
					// 0) moves pos by (0.5, 0) before the reading is normalized.
					if (game.opt_floating_stick > 0 && mag > 2 - game.opt_floating_stick * 0.5f)
					{
						touch_button[0].pos += (stick_move - stick_move.normalized * (2 - game.opt_floating_stick * 0.5f));
						LimitTouchButton(0);
					}
					stick_move.x /= mag;
					stick_move.y /= mag;
				}
				vj_pos_left = (stick_move);

			}
			else vj_pos_left = (vj_pos_left * 0.96f);
			

			stick_fire = Vector2.zero;
			if (touch_button[1].frames > 0)
			{
				if (touch_button[1].frames == 1 && game.opt_floating_stick > 0)
				{
					touch_button[1].pos = (game.opt_vc_flip ? touch_posL : touch_posR);
					LimitTouchButton(1);
				}
				
				stick_fire.x = touch_button[1].GetX(stick_sens[game.opt_vc_size]);
				stick_fire.y = touch_button[1].GetY(stick_sens[game.opt_vc_size]);
				
				stick_fire_raw = stick_fire;
				
				mag = stick_fire.magnitude;
				if (mag < 0.1f)
					stick_fire = Vector2.zero;
				else if (mag > 1)
				{
					if (game.opt_floating_stick > 0 && mag > 2 - game.opt_floating_stick * 0.5f)
					{
						touch_button[1].pos += (stick_fire - stick_fire.normalized * (2 - game.opt_floating_stick * 0.5f));
						LimitTouchButton(1);
					}
					stick_fire.x /= mag;
					stick_fire.y /= mag;
				}
				vj_pos_right = (stick_fire);
			}
			else vj_pos_right = (vj_pos_right * 0.96f);
			
			// The ability comes from the right-side button unless opt_button_left selects the left
			// one.
			if ((touch_button[2].frames > 0 && !game.opt_button_left)
			       || (touch_button[3].frames > 0 && game.opt_button_left))
				button_ability ++;
			else if (button_ability > 0)
				button_ability = -1;
			else
				button_ability = 0;
			
			if (touch_button[4].frames > 0)
				button_pause ++;
			else if (button_pause > 0)
				button_pause = -1;
			else
				button_pause = 0;
		}
		
		/// <summary>
		/// Only clear inputs count: an axis past JOY_DIR_TOL, either ability, or the menu button.
		/// </summary>
		public bool PressingKBOrJoystick()
		{
			if (Mathf.Abs(game.controls.AnalogValue(CCInput.MOVEX)) > JOY_DIR_TOL
			       || Mathf.Abs(game.controls.AnalogValue(CCInput.MOVEY)) > JOY_DIR_TOL)
				return true;
			
			if (game.controls.IsPressed(CCInput.USE_ABILITY))
				return true;
			
			if (game.controls.IsPressed(CCInput.USE_ABILITY2))
				return true;
			
			if (game.controls.input_device.MenuWasPressed)
				return true;
			
			return false;
		}
		
		/// <summary>
		/// Returns true when a menu direction, the menu button, Action1 or Action2 is active.
		/// Ability presses and Escape alone do not count.
		/// </summary>
		public bool ControllerKeyboardOrJoystick()
		{
			bool select = false;
			
			stick_move.x = game.controls.AnalogValue(CCInput.MOVEX);
			stick_move.y = game.controls.AnalogValue(CCInput.MOVEY);
			
			float mag = stick_move.magnitude;
			// The move axis uses a 0.2 dead zone and fire uses 0.1; both are capped at length 1.
			if (mag < 0.2f)
				stick_move = Vector2.zero;
			else if (mag > 1)
			{
				stick_move.x /= mag;
				stick_move.y /= mag;
			}
			
			stick_fire.x = game.controls.AnalogValue(CCInput.FIREX);
			stick_fire.y = game.controls.AnalogValue(CCInput.FIREY);
			
			mag = stick_fire.magnitude;
			if (mag < 0.1f)
				stick_fire = Vector2.zero;
			else if (mag > 1)
			{
				stick_fire.x /= mag;
				stick_fire.y /= mag;
			}

			float menu_x = 0;
			if (game.controls.MenuLeft())
				menu_x = -1;
			else if (game.controls.MenuRight())
				menu_x = 1;
			
			float menu_y = 0;
			if (game.controls.MenuUp())
				menu_y = -1;
			else if (game.controls.MenuDown())
				menu_y = 1;
			
			// menu_x and menu_y are always -1, 0 or 1, so this test means any menu direction is
			// held.
			if (menu_x < -JOY_DIR_TOL || menu_x > JOY_DIR_TOL || menu_y < -JOY_DIR_TOL || menu_y > JOY_DIR_TOL)
			{
				select = true;
				stick_menu_frames ++;
				stick_menu.x = menu_x;
				stick_menu.y = menu_y;
				
			}
			else stick_menu_frames = 0;
			
			if (game.controls.IsPressedPhantom(CCInput.USE_ABILITY) || game.controls.IsPressedPhantom(CCInput.USE_ABILITY2))
				button_ability ++;
			else if (button_ability > 0)
				button_ability = -1;
			else
				button_ability = 0;

			if (game.controls.input_device.MenuWasPressed)
			{
				select = true;
				button_pause ++;
			}
			else if (button_pause > 0)
				button_pause = -1;
			else
				button_pause = 0;

			if (game.controls.input_device.Action1.IsPressed)
			{
				select = true;
				menu_select ++;
				// Only the first held frame sets select_up, so holding the button confirms once.
				if (menu_select == 1)
					select_up = true;
			}
			else if (menu_select > 0)
				menu_select = -1;
			else
				menu_select = 0;

			// Escape counts as back but does not mark the frame as gamepad input.
			if (game.controls.input_device.Action2.IsPressed || Input.GetKey(KeyCode.Escape))
			{
				if (game.controls.input_device.Action2.IsPressed)
					select = true;
				
				menu_back ++;
			}
			else if (menu_back > 0)
				menu_back = -1;
			else
				menu_back = 0;

			if (select)
			{
				// set_timeout makes the sleep timeout be set only once, on the first gamepad
				// input.
				if (!set_timeout)
				{
					Screen.sleepTimeout = SleepTimeout.NeverSleep;
					set_timeout = true;
				}
			}

			return select;
		}
	}
}

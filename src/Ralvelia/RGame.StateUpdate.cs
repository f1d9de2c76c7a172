/*
 * Runs the per-frame top level of the game: Update turns the requested state into the current one
 * and works out a scaled frame time (slow-motion, music filter and pause ducking). It then calls
 * exactly one state handler, chosen by game_state. Each menu handler steps through its own
 * sub_state: wait, build the UI element, read the selection, then set next_game_state, which only
 * takes effect at the start of the next Update. The Options screen uses pause_state, pause_timer
 * and micro_state instead, so it can run both from the main menu and from the in-game pause. Every
 * menu handler ends with MenuUpdate, which animates the background grid and updates the UI and
 * camera.
 */
using System;
using UnityEngine;

namespace Ralvelia
{
	public partial class RGame
	{
		public void Update()
		{
			// State changes made by handlers during a frame are only applied here, so every
			// handler in one frame sees the same game_state.
			game_state = next_game_state;
			
			// Caps the step at FRAMETIME_MINIMUM, so a long stall cannot turn into one huge
			// simulation step.
			FRAMETIME_ACTUAL = Mathf.Min(FRAMETIME_MINIMUM, Time.deltaTime);
			
			if (FRAMETIME_ACTUAL > FRAMETIME_TOO_SLOW)
			{
				slow_frametime = true;
			}
			else
			{
				slow_frametime = false;
			}
			
			// During slow-motion, slowdown_amount snaps to slowdown_goal and scales the frame
			// time. Afterwards it climbs back by 0.01 per ideal frame (using the ratio from the
			// previous frame, since FRAMETIME_RATIO is only set below). It keeps scaling time
			// while still under 1. It is not clamped, so it can exceed 1, and then no scaling
			// happens.
			if (player.slowmo_timer > 0 && game_state == GameState.GS_GAMEPLAY && !paused)
			{
				slowdown_amount = slowdown_goal;
				FRAMETIME_ACTUAL *= slowdown_amount;
			}
			else
			{
				slowdown_amount += 0.01f * FRAMETIME_RATIO;
				
				if (slowdown_amount < 1)
				{
					FRAMETIME_ACTUAL *= slowdown_amount;
				}
			}
			
			// Blends the old filter value (weight 0.05) with how far time is slowed, clamped to
			// 0..1. Example: amount 0.5 and a previous filter of 0 give 0.5*2*BLEND_F. Once amount
			// is at or above 1, the second term is 0 or negative.
			slowdown_filter = Mathf.Max(0, Mathf.Min(1, slowdown_filter*0.05f + (1.0f-slowdown_amount)*2*BLEND_F));
			
			// Uses the already slowed frame time: the pitch rises at 0.5 per second (2 s from 0 to
			// 1) and falls at 2 per second (0.5 s).
			if (IsBonusWave() && sub_state != 3)
			{
				bonus_pitch = Mathf.Min(1, bonus_pitch + FRAMETIME_ACTUAL*0.5f);
			}
			else
			{
				bonus_pitch = Mathf.Max(0, bonus_pitch - FRAMETIME_ACTUAL*2);
			}
			
			// The pitch argument is scaled to at most 0.25, since bonus_pitch never exceeds 1.
			audio.AdjustMusicFilter(slowdown_filter, bonus_pitch*0.25f);
			// Computed after slow-motion scaling, so per-frame code later in this frame also runs
			// slowed.
			FRAMETIME_RATIO = FRAMETIME_ACTUAL / FRAMETIME_IDEAL;
			// Cleared every frame, so it only reads true if something sets it again after this
			// point.
			slowdown = false;
			
			// Counts down in scaled time and stops at 0.
			achieve_timer = Mathf.Max(0, achieve_timer - FRAMETIME_ACTUAL);

			input.Update();
			UpdateMusicTrack();

			if (game_state != GameState.GS_GAMEPLAY)
			{
				MoreGames.CheckWWW(false);
			}

			// Exactly one handler runs per frame. GS_INIT is handled inline, and states with no
			// case do nothing here.
			switch (game_state)
			{
			case GameState.GS_INIT:
				state_timer += FRAMETIME_ACTUAL;
				main_bg_fade = Mathf.Min(1, main_bg_fade + FRAMETIME_ACTUAL);
				
				// Fades in over the 0.25 s start-up wait (0.25*4 = 1).
				fade_fill = state_timer*4;
				
				if (state_timer > 0.25f)
				{
					sub_state = 0;
					// Starting the main menu at 0.5 rather than 0 means its sub_state 0 check
					// (timer > 0.5 after adding the frame time) passes on the first main-menu
					// frame, so the menu appears without a second delay.
					state_timer = 0.5f;
					next_game_state = GameState.GS_MAIN_MENU;
					UnityManager.DebugOut("Start-up confirmed");
					
					GameServices.DelayedGoogleSignIn();
				}
				break;
				
			case GameState.GS_OPTIONS:
				OptionsMenu();
				break;
				
			case GameState.GS_GAMEPAD:
				ControlConfigMenu();
				break;
				
			case GameState.GS_ACHIEVEMENTS:
				AchievementsUpdate();
				break;
				
			case GameState.GS_WAVE_SELECT:
				WaveSelectUpdate();
				break;
				
			case GameState.GS_ABILITY_SELECT:
				AbilitySelectUpdate();
				break;
				
			case GameState.GS_MAIN_MENU:
				main_bg_fade = Mathf.Min(1, main_bg_fade + FRAMETIME_ACTUAL*0.5f);
				MainMenuUpdate();
				break;
				
			// Gameplay clears zoom_out before its own update. MenuUpdate sets it back to true in
			// menu states.
			case GameState.GS_GAMEPLAY:
				main_bg_fade = Mathf.Max(0, main_bg_fade - FRAMETIME_ACTUAL);
				camera.zoom_out = false;
				GameplayUpdate();
				break;
				
			case GameState.GS_GAMEOVER_WAIT:
				main_bg_fade = Mathf.Min(1, main_bg_fade + FRAMETIME_ACTUAL*0.25f);
				GameOverWaitUpdate();
				break;
				
			case GameState.GS_CONQUERED:
				main_bg_fade = Mathf.Min(1, main_bg_fade + FRAMETIME_ACTUAL*0.25f);
				ConqueredUpdate();
				break;
			case GameState.GS_MORE_GAMES:
				MoreGamesUpdate();
				break;
			case GameState.GS_HOW_TO_PLAY:
				HowToPlayUpdate();
				break;
				
			}
			
			// While paused (or in sub_state 6), music drops at 3 per second and effects at 2 per
			// second, down to a floor of 0.3. Unpaused, effects come back at 4 per second;
			// music_volume is only lowered here.
			if (game_state == GameState.GS_GAMEPLAY)
			{
				if (paused || sub_state == 6)
				{
					music_volume = Mathf.Max(0.3f, music_volume - FRAMETIME_ACTUAL*3);
					pause_volume_sfx = Mathf.Max(0.3f, pause_volume_sfx - FRAMETIME_ACTUAL*2);
					mouse_locked = false;
				}
				else
				{
					pause_volume_sfx = Mathf.Min(1, pause_volume_sfx + FRAMETIME_ACTUAL*4);
					mouse_locked = true;
				}
			}
			else
			{
				pause_volume_sfx = Mathf.Max(0.3f, pause_volume_sfx - FRAMETIME_ACTUAL*2);
				mouse_locked = false;
			}
			
			// Cleared after the handlers have read it. MouseSelectUpdate treats -1 as no hover, so
			// a hover value only counts if it is set again before the next read.
			mouse_menu_selection = -1;
			
			if (cheats)
			{
				// Screenshots are named from the time since level load and captured at 5x size.
				// They fire on joystick button 8 or 9, Left Shift, or when ss_trigger_cnt is
				// exactly 1.
				if (UnityEngine.Input.GetKeyDown(KeyCode.JoystickButton8) || UnityEngine.Input.GetKeyDown(KeyCode.JoystickButton9) || UnityEngine.Input.GetKeyDown(KeyCode.LeftShift) || ss_trigger_cnt == 1)
				{
					ss_name = "ss_" + Time.timeSinceLevelLoad.ToString();
					
					if (ss_mode)
					{
						Application.CaptureScreenshot(ss_name + ".png", 5);
					}
					else
					{
						Application.CaptureScreenshot(ss_name + ".png", 5);
					}
				}
			}
			
			if (cheats)
			{
				if (UnityEngine.Input.GetKeyDown(KeyCode.F5))
				{
					hide_ui = !hide_ui;
				}
				
				if (UnityEngine.Input.GetKeyDown(KeyCode.C))
				{
					// Cycles the room colour and wraps back to the first value after the last real
					// one, since WorldColor.NUM is the modulus.
					cur_map.cur_room.world_color = (WorldColor)(((int)cur_map.cur_room.world_color+1) % (int)WorldColor.NUM);
					SetWorldColors();
				}
				
				if (UnityEngine.Input.GetKeyDown(KeyCode.F6))
				{
					ai_off = !ai_off;
					UnityEngine.Debug.Log("AI Off: " + ai_off);
				}
			}
		}
		
		/// <summary>
		/// Menu flow: sub_state 0 waits 0.5 s, then builds the achievements menu and syncs earlier
		/// achievements; 1 reads input; 2 returns to the main menu. Mouse hover is only applied
		/// while the menu is live (sub_state 1).
		/// </summary>
		public void AchievementsUpdate()
		{
			if (sub_state == 1) MouseSelectUpdate();
			Vector2 ui_pos = SCREEN_CENTER;
			state_timer += FRAMETIME_ACTUAL;
			
			switch (sub_state)
			{
				case 0:
					if (state_timer > 0.5f)
					{
						PlayMusicTrack(0, false);
						
						menu_ui = ui_front.CreateUIElement(ui_pos,
						                                   7000,
						                                   UIElementType.ACHIEVEMENTS_MENU);
						
						sub_state = 1;
						menu_selection = MenuSelectDefault(10);
						ForcePreviousAchievements();
					}
					break;
					
				case 1:
					ControllerMenu();
				
				    // A selection of -1 means nothing is highlighted, so a confirm press is
				    // ignored.
				    if (input.PushedSelect(10) && menu_selection > -1)
				    {
				        switch(menu_selection)
				        {
				        case 10: // Back
							// The title element is kept, so the main menu can reuse it instead of
							// creating a second one.
							ui_front.DestroyAllButType(UIElementType.TITLE);
							sub_state = 2;
							state_timer = 0;
							audio.PlayCue(32, 1, 0);
				            break;
							
						case 11:
							GameServices.ShowGSAchievements();
							audio.PlayCue(33, 1, 0);
				            break;
				        }
				    }
					break;
					
				case 2:
					// state_timer was reset to 0 and has already had this frame's time added, so
					// this passes on the first frame with a positive frame time.
					if (state_timer > 0.0f)
					{
						next_game_state = GameState.GS_MAIN_MENU;
						sub_state = 0;
						state_timer = 0;
					}
					break;
			}
			
			MenuUpdate();
		}
		
		/// <summary>
		/// Tutorial screen. On first viewing, confirming starts gameplay after a 0.5 s pause
		/// (sub_state 2); after that, it leads back to ability select.
		/// </summary>
		public void HowToPlayUpdate()
		{
			if (sub_state == 1) MouseSelectUpdate();
			
			Vector2 ui_pos = SCREEN_CENTER - new Vector2(0, 0f);
			
			state_timer += FRAMETIME_ACTUAL;
			
			switch (sub_state)
			{
				case 0:
					if (state_timer > 0.5f)
					{
						menu_ui = ui_front.CreateUIElement(ui_pos,
						                                   7000,
						                                   UIElementType.TUTORIAL_MENU);
						
						sub_state = 1;
						menu_selection = MenuSelectDefault(10);
					}
					break;
					
				case 1:
					ControllerMenu();
			
				    if (input.PushedSelect(10) && menu_selection > -1)
				    {
				        switch (menu_selection)
				        {
				        case 10:
							// showed_tutorial is only set in sub_state 2, so the direct gameplay
							// route is taken just once, the first time the tutorial is confirmed.
							if (showed_tutorial)
							{
								ui_front.DestroyAllButType(UIElementType.TITLE);
								next_game_state = GameState.GS_ABILITY_SELECT;
								sub_state = 0;
								state_timer = 0;
								audio.PlayCue(32, 1, 0);
							}
							else
							{
								// Destroys all UI including the title, since gameplay follows.
								ui_front.DestroyAll();
								sub_state = 2;
								state_timer = 0;
								audio.PlayCue(32, 1, 0);
							}
				            break;
				        }
				    }
				    
					break;
					
				case 2:
					if (state_timer > 0.5f)
					{
						showed_tutorial = true;
						
						// Clears every pause field, so gameplay does not open with a leftover
						// pause menu.
						paused = false;
						pause_state = 0;
						pause_timer = 0;
						pause_version = 0;
						
						next_game_state = GameState.GS_GAMEPLAY;
						sub_state = 0;
						state_timer = 0;
					}
					break;
			}

			MenuUpdate();
		}
		
		/// <summary>
		/// menu_ui is -1 when no menu element is held. Otherwise anim_state3 = 1 triggers that
		/// element's flash animation.
		/// </summary>
		public void FlashMenu()
		{
			if(menu_ui > -1)
				ui_front.ui_element[menu_ui].anim_state3 = 1;
		}

		public void AudioPlayMinorSelect()
		{
			audio.PlayCue(32, 0.5f, 0.25f);
		}

		public void FlashPauseMenu()
		{
			if (pause_ui > -1)
				ui_pause.ui_element[pause_ui].anim_state3 = 1;
		}
		
		/// <summary>
		/// Options flow, driven by pause_state: 0 builds the menu once pause_timer turns positive;
		/// 1 handles the page chosen by micro_state (0 main, 1 misc, 2 texture, 3 button
		/// positions); 2 closes. From the main menu pause_timer starts at -0.5, so building waits
		/// half a second.
		/// </summary>
		public void OptionsMenu()
		{
			MouseSelectUpdate();
			
			Vector2 ui_pos = SCREEN_CENTER;
			pause_timer += FRAMETIME_ACTUAL;
			
			switch (pause_state)
			{
				case 0:
					if (pause_timer > 0)
					{
						pause_ui = ui_pause.CreateUIElement(ui_pos,
															4000,
															UIElementType.OPTIONS_MENU);
															
						pause_state = 1;
						menu_selection = MenuSelectDefault(0);
					}
					break;
					
				case 1:
					ControllerMenu();
					
					switch (micro_state)
					{
					case 0:
						if (input.PushedSelect(10))
						{
							switch (menu_selection)
							{
							case 0:
								// Volume settings cycle 0..4 and wrap: 4 becomes 0.
								option_volume_sfx = (option_volume_sfx+1) % 5;
								ResetSound();
								AudioPlayMinorSelect();
								break;
								
							case 1:
								option_volume_music = (option_volume_music+1) % 5;
								ResetSound();
								
								// Restarts the current track when music has just come back on from
								// its lowest settings (values 0 and 1).
								if (option_volume_music <= 1)
								{
									audio.PlayCurrentTrack();
								}
								AudioPlayMinorSelect();
								break;
								
							case 2: // To Texture Options
								audio.PlayCue(32, 1, 0);
								FlashPauseMenu();
								
								micro_state = 2;
								// Changing page only changes micro_state. The same OPTIONS_MENU
								// element stays up, and the flash marks the switch.
								menu_selection = MenuSelectDefault(0);
								break;
								
							case 3: // To Misc Options
								audio.PlayCue(32, 1, 0);
								FlashPauseMenu();
								
								micro_state = 1;
								menu_selection = MenuSelectDefault(0);
								break;
								
							case 4: // To Control Config
								audio.PlayCue(32, 1, 0);
								// Leaves the options menu entirely. In game, pause_version 2 hands
								// over to the control-config view of the pause menu; otherwise the
								// state changes to GS_GAMEPAD.
								ui_pause.DestroyAll();
								FlashPauseMenu();
								
								pause_state = 0;
								pause_timer = 0;
								
								if (options_ingame)
								{
									pause_version = 2;
								}
								else
								{
									next_game_state = GameState.GS_GAMEPAD;
								}
								break;
								
							case 10: // back from Options
								ui_pause.DestroyAll();
								pause_state = 2;
								pause_timer = 0;
								audio.PlayCue(32, 1, 0);
								break;
							}
						}
						break;
						
					case 2: // Texture Options
						if (input.PushedSelect(10))
						{
							switch (menu_selection)
							{
							case 0:
								UnityManager.itexture = NextTexture(UnityManager.itexture);
								game_manager.SetGameTextures();
								// Frees the texture assets dropped by the switch right away.
								Resources.UnloadUnusedAssets();
								AudioPlayMinorSelect();
								break;
								
							case 1:
								UnityManager.itexture_ui = NextTextureUI(UnityManager.itexture_ui);
								game_manager.SetUITextures();
								Resources.UnloadUnusedAssets();
								AudioPlayMinorSelect();
								break;
								
							case 2:
								// Cycles particle quality 0, 1, 2, then back to 0.
								UnityManager.iparticles = (UnityManager.iparticles + 1) % 3;
								AudioPlayMinorSelect();
								break;
								
							case 10: // back from texture Options
								audio.PlayCue(32, 1, 0);
								FlashPauseMenu();
								micro_state = 0;
								// Returning from a sub-page highlights the entry that opened it (2
								// for textures, 3 for misc, 4 for positions).
								menu_selection = MenuSelectDefault(2);
								break;
							}
						}
						break;
					
					case 1: // Misc Options
						if (input.PushedSelect(10))
						{
							switch (menu_selection)
							{
							case 0: // VC Size
								opt_vc_size = (opt_vc_size + 1) % 4;
								AudioPlayMinorSelect();
								break;
								
							case 1: // VC Flip
								opt_vc_flip = !opt_vc_flip;
								input.FlipTouchButtons(true);
								input.ResetPositions();
								AudioPlayMinorSelect();
								break;
								
							case 2: // VC Button Left
								opt_button_left = !opt_button_left;
								AudioPlayMinorSelect();
								break;
								
							case 3: // Auto Aim
								opt_auto_aim = (opt_auto_aim + 1) % 3;
								AudioPlayMinorSelect();
								break;
								
							case 4: // Adjust Positions
								// Dragging buttons needs touch, so the page is refused while a
								// gamepad is in use.
								if (!input.use_gamepad)
								{
									state_timer = 0;
									micro_state = 3;
									audio.PlayCue(32, 1, 0);
									menu_selection = MenuSelectDefault(10);
								}
								else
								{
									UnityEngine.Debug.Log("Can't go to adjust positions because you're using a gamepad");
								}
								break;
								
							case 5: // Floating Stick
								opt_floating_stick = (opt_floating_stick + 1) % 3;
								input.ResetPositions();
								AudioPlayMinorSelect();
								break;
								
							case 6: // Ship Acceleration
								opt_ship_accel = (opt_ship_accel + 1) % 3;
								AudioPlayMinorSelect();
								break;
								
							case 10:
								audio.PlayCue(32, 1, 0);
								FlashPauseMenu();
								micro_state = 0;
								menu_selection = MenuSelectDefault(3);
								break;
							}
						}
						break;
					
					case 3: // Adjust Positions
						// Dragging only happens with exactly one touch, not over a highlighted
						// menu item (menu_selection < 0), and on the button side of the line
						// SCREEN_CENTER.y - 50 in input coordinates. The screen half picks which
						// group of buttons can move.
						if (input.touch_frames_any > 0 && UnityEngine.Input.touchCount == 1 && menu_selection < 0 &&
							input.GameToInputY(input.unity_touch_pos[0].y) > SCREEN_CENTER.y - 50)
						{
							if (input.GameToInputX(input.unity_touch_pos[0].x) < SCREEN_CENTER.x)
							{
								// Only buttons closer than 400 input units can be grabbed. Index 3
								// joins the left group only when opt_button_left is set.
								float closest_distance = 400.0f;
								int closest_index = -1;
								
								for (int i = 0; i < 4; i++)
								{
									if (input.touch_button[i].left_side)
									{
										if (i == 3 && !opt_button_left) continue;
										
										float new_distance = (input.touch_button[i].pos - input.GameToInputVec(input.touch_posL)).magnitude;
										
										if (new_distance < closest_distance)
										{
											closest_index = i;
											closest_distance = new_distance;
										}
									}
								}
								
								// Move closest button
								
								if (closest_index > -1)
								{
									// Moves the button 4% of the remaining distance per frame.
									// Example: a button at x 0 with the touch at 100 goes to 4,
									// then 7.84, then about 11.5. The speed depends on frame rate,
									// not on frame time.
									input.touch_button[closest_index].pos = (input.touch_button[closest_index].pos*0.96f +
																			input.GameToInputVec(input.touch_posL)*0.04f);
									input.LimitTouchButton(closest_index);
									input.touch_button[closest_index].flash = 1;
									
									// The new spot is stored in opt_vc_offset, so it outlasts this
									// screen.
									opt_vc_offset[closest_index] = input.touch_button[closest_index].pos;
								}
							}
							else
							{
								float closest_distance = 400.0f;
								int closest_index = -1;
								
								for (int i = 0; i < 4; i++)
								{
									if (!input.touch_button[i].left_side)
									{
										// Mirror of the left side: index 2 leaves the right group
										// when opt_button_left moves it to the left.
										if (i == 2 && opt_button_left) continue;
										
										float new_distance = (input.touch_button[i].pos - input.GameToInputVec(input.touch_posR)).magnitude;
										
										if (new_distance < closest_distance)
										{
											closest_index = i;
											closest_distance = new_distance;
										}
									}
								}
								
								// Move closest button
								
								if (closest_index > -1)
								{
									input.touch_button[closest_index].pos = (input.touch_button[closest_index].pos*0.96f +
																			input.GameToInputVec(input.touch_posR)*0.04f);
									input.LimitTouchButton(closest_index);
									input.touch_button[closest_index].flash = 1;
									
									opt_vc_offset[closest_index] = input.touch_button[closest_index].pos;
								}
							}
						}
						
						for (int i = 0; i < 4; i++)
						{
							input.touch_button[i].flash = Mathf.Max(0, input.touch_button[i].flash - FRAMETIME_ACTUAL*3);
							// start_pos follows pos every frame, so a later ResetPositions treats
							// the dragged spot as the base.
							input.touch_button[i].start_pos = input.touch_button[i].pos;
						}
						
						if (input.PushedSelect(10))
						{
							switch (menu_selection)
							{
							case 0: // Reset Positions
								{
									// Rebuilds the default layout, then copies it into the saved
									// offsets so the reset persists.
									input.InitTouchPositions(false);
									input.ResetPositions();
									
									for (int i = 0; i < 4; i++)
									{
										opt_vc_offset[i] = input.touch_button[i].start_pos;
									}
									AudioPlayMinorSelect();
								}
								break;
								
							case 10: // back from Options
								audio.PlayCue(32, 1, 0);
								FlashPauseMenu();
								micro_state = 1;
								menu_selection = MenuSelectDefault(4);
								break;
							}
						}
						break;
					}

					break;
					
				case 2:
					// In game, closing waits just over one 80 Hz frame, then resets the pause menu
					// to version 0. From the main menu it returns at once and saves settings to
					// the device.
					if (options_ingame)
					{
						if (pause_timer > 1.0f/80)
						{
							pause_state = 0;
							pause_version = 0;
							ui_pause.DestroyAll();
						}
					}
					else
					{
						next_game_state = GameState.GS_MAIN_MENU;
						sub_state = 0;
						state_timer = 0;
						
						SaveToDevice();
					}
					break;
			}
			
			// In game, only the pause UI is updated here; the background, camera and front UI are
			// left to the gameplay code.
			if (options_ingame)
			{
				ui_pause.Update();
			}
			else
			{
				MenuUpdate();
			}
		}
		
		/// <summary>
		/// Steps to the next texture setting and wraps: TEXTURE_MAX goes back to TEXTURE_MIN.
		/// NextTextureUI does the same with TEXTURE_MAX_UI as the top.
		/// </summary>
		public int NextTexture(int i)
		{
			i ++;
			if (i > UnityManager.TEXTURE_MAX)
			{
				return UnityManager.TEXTURE_MIN;
			}
			return i;
		}
		
		public int NextTextureUI(int i)
		{
			i ++;
			if (i > UnityManager.TEXTURE_MAX_UI)
			{
				return UnityManager.TEXTURE_MIN;
			}
			return i;
		}
		
		/// <summary>
		/// Turns the hover index into menu_selection and returns true only when the selection
		/// changes to a real item (a hover sound plays). With touch, hover is adopted only while
		/// touch_frames_any is 1 to 3, i.e. just after the finger lands. A later drag onto a
		/// different item clears the selection to -1. No hover at all also clears it. Does nothing
		/// when menu_use_mouse is off.
		/// </summary>
		public bool MouseSelectUpdate()
		{
			if (menu_use_mouse)
			{
				if (input.touch_frames_any > -1 || !input.use_touch)
				{
					if (mouse_menu_selection != -1)
					{
						int temp_index = menu_selection;
						
						if ((input.touch_frames_any > 0 && input.touch_frames_any < 4) || !input.use_touch)
						{
							menu_selection = mouse_menu_selection;
						}
						else if (menu_selection != mouse_menu_selection)
						{
							menu_selection = -1;
						}
						
						if (temp_index != menu_selection && menu_selection > -1)
						{
							audio.PlayCue(34, 1, 0);
							return true;
						}
					}
					else
					{
						menu_selection = -1;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Main menu: sub_state 0 builds the title and menu after 0.5 s; 1 reads choices; 10 is the
		/// quit prompt.
		/// </summary>
		public void MainMenuUpdate()
		{
			MouseSelectUpdate();
			
			Vector2 ui_pos = SCREEN_CENTER;
			state_timer += FRAMETIME_ACTUAL;
			
			switch (sub_state)
			{
				case 0:
					if (state_timer > 0.5f)
					{
						// The title usually survives from the previous menu, because other screens
						// destroy everything except it. It is only created when missing.
						if (!ui_front.TypeExists(UIElementType.TITLE))
						{
							ui_front.CreateUIElement(ui_pos,
								                 	 7000,
								                 	 UIElementType.TITLE);
						}
						
						menu_ui = ui_front.CreateUIElement(ui_pos,
						                                   7000,
						                                   UIElementType.MAIN_MENU);
						
						sub_state = 1;
						menu_selection = MenuSelectDefault(0);
						state_timer = 0;
						
						PlayMusicTrack(0, false);
					}
					break;
					
				case 1:
					ControllerMenu();
				
					// Back (Escape / Action2) selects 10, which opens the quit prompt.
					if (input.PushedSelect(10) && menu_selection > -1)
					{
						switch (menu_selection)
						{
						case 0: // Start Game
						// Entries 0, 1 and 2 are the difficulties, so the selected index is stored
						// directly as difficulty, and a new game starts at wave 1.
						case 1:
						case 2:
							// To Wave Select
							next_game_state = GameState.GS_WAVE_SELECT;
							sub_state = 0;
							state_timer = 0;
							
							wave_num = 1;
							difficulty = menu_selection;
							new_game = true;
							load_data = false;
							
							ui_front.DestroyAllButType(UIElementType.TITLE);
							audio.PlayCue(32, 1, 0);
							break;
							
						case 3: // Achievements
							next_game_state = GameState.GS_ACHIEVEMENTS;
							sub_state = 0;
							state_timer = 0;
							
							ui_front.DestroyAllButType(UIElementType.TITLE);
							audio.PlayCue(32, 1, 0);
							break;
							
						case 4: // Options
							next_game_state = GameState.GS_OPTIONS;
							
							options_ingame = false;
							micro_state = 0;
							
							pause_version = 1;
							// The negative timer gives the options menu a 0.5 s delay before it
							// builds, and options_ingame = false makes it return to the main menu.
							pause_timer = -0.5f;
							pause_state = 0;
							
							ui_front.DestroyAllButType(UIElementType.TITLE);
							audio.PlayCue(32, 1, 0);
							break;
							
						case 5: // More Games
							next_game_state = GameState.GS_MORE_GAMES;
							sub_state = 0;
							state_timer = 0;
							
							ui_front.DestroyAllButType(UIElementType.TITLE);
							audio.PlayCue(32, 1, 0);
							break;
							
						case 10: // Back From Start Game
							sub_state = 10;
							state_timer = 0;
							menu_selection = MenuSelectDefault(0);
							FlashMenu();
							audio.PlayCue(33, 1, 0);
							break;
						}
					}
					
					break;
					
				case 10: // if player selects Back button
					ControllerMenu();
					
					// In the quit prompt, entry 0 quits and entry 1 returns to sub_state 1 with
					// the flash and selection reset.
					if (input.PushedSelect(1) && menu_selection > -1)
					{
						switch (menu_selection)
						{
						case 0: // Quit
							Application.Quit();
							audio.PlayCue(32, 1, 0);
							break;
							
						case 1: // Cancel Quit
							FlashMenu();
							menu_selection = MenuSelectDefault(0);
							sub_state = 1;
							state_timer = 0;
							audio.PlayCue(32, 1, 0);
							break;
						}
					}
					break;
			}
			
			MenuUpdate();
		}
		
		/// <summary>
		/// Runs once per save: save_version 0 becomes 1 before submitting. Every stored run in
		/// difficulty slots 1 and 2 that started at wave 1 or earlier and reached wave 54 is sent
		/// to leaderboards 1 and 3. Tenths are turned into whole seconds by integer division, so
		/// 12345 tenths becomes 1234.
		/// </summary>
		public void MaybeSubmitTimedHighScore()
		{
			if (save_version == 0)
			{
				save_version = 1;

				for (int i = 0; i < Stats.NUM_SCORES; i++)
				{
					if (high_scores[1].wave_start[i] <= 1 &&
						high_scores[1].wave_end[i] >= 54)
					{	// submit to easy/recommended time
						GameServices.SendGSScore(high_scores[1].sec_tenths[i]/10, 1);
					}

					if (high_scores[2].wave_start[i] <= 1 &&
						high_scores[2].wave_end[i] >= 54)
					{	// submit to manic time
						GameServices.SendGSScore(high_scores[2].sec_tenths[i]/10, 3);
					}
				}
			}
		}
		
		/// <summary>
		/// Wave select: sub_state 0 builds the menu after 0.5 s and submits any pending timed
		/// scores; 1 reads the chosen row; 2 returns to the main menu.
		/// </summary>
		public void WaveSelectUpdate()
		{
			if (sub_state == 1) MouseSelectUpdate();
			
			Vector2 ui_pos = SCREEN_CENTER;
			state_timer += FRAMETIME_ACTUAL;
			
			switch (sub_state)
			{
				case 0:
					if (state_timer > 0.5f)
					{
						menu_ui = ui_front.CreateUIElement(ui_pos,
						                                   7000,
						                                   UIElementType.WAVE_SELECT);
						
						sub_state = 1;
						menu_selection = MenuSelectDefault(0);
						
						MaybeSubmitTimedHighScore();
					}
					break;
					
				case 1:
					ControllerMenu();
				
				    if (input.PushedSelect(10) && menu_selection > -1)
				    {
				        switch (menu_selection)
				        {
						case 0: // Start Game
						case 1:
						case 2:
						case 3:
						case 4:
							// Each row starts WAVES_PER_CHAPTER waves later than the one before; row 2 starts
							// at wave 1 + 2*WAVES_PER_CHAPTER.
							wave_num = 1 + menu_selection * WAVES_PER_CHAPTER;
							next_game_state = GameState.GS_ABILITY_SELECT;
							sub_state = 0;
							state_timer = 0;
							ui_front.DestroyAllButType(UIElementType.TITLE);
							audio.PlayCue(32, 1, 0);
				            break;
							
				        case 10: // Back
							sub_state = 2;
							state_timer = 0;
							ui_front.DestroyAllButType(UIElementType.TITLE);
							audio.PlayCue(32, 1, 0);
				            break;
							
						case 11: // Leaderboards
							// Shows the leaderboard for the difficulty chosen in the main menu.
							GameServices.ShowGSLeaderboard(difficulty);
							audio.PlayCue(33, 1, 0);
							break;
					}
				}
					
					break;
					
				case 2:
					if (state_timer > 0f)
					{
						next_game_state = GameState.GS_MAIN_MENU;
						sub_state = 0;
						state_timer = 0;
					}
					break;
			}
			
			MenuUpdate();
		}
		
		/// <summary>
		/// Same three-step flow as the other menus. Entries 0 to 3 open the link for that index,
		/// entry 11 opens this game's own page, and 10 goes back.
		/// </summary>
		public void MoreGamesUpdate()
		{
			if (sub_state == 1) MouseSelectUpdate();
			
			Vector2 ui_pos = SCREEN_CENTER;
			state_timer += FRAMETIME_ACTUAL;

			switch (sub_state)
			{
				case 0:
					if (state_timer > 0.5f)
					{
						menu_ui = ui_front.CreateUIElement(ui_pos,
						                                   7000,
						                                   UIElementType.MORE_GAMES_MENU);
						
						sub_state = 1;
						menu_selection = MenuSelectDefault(0);
					}
					break;
					
				case 1:
					ControllerMenu();
				
				    if (input.PushedSelect(10) && menu_selection > -1)
				    {
				        switch (menu_selection)
				        {
						case 0:
						case 1:
						case 2:
						case 3:
							MoreGames.OpenGameLink(menu_selection);
							audio.PlayCue(33, 1, 0);
				            break;
							
				        case 10:
							ui_front.DestroyAllButType(UIElementType.TITLE);
							sub_state = 2;
							state_timer = 0;
							audio.PlayCue(32, 1, 0);
							ui_front.DestroyAllButType(UIElementType.TITLE);
				            break;
							
						case 11:
							MoreGames.OpenThisGame();
							audio.PlayCue(33, 1, 0);
							break;
					}
				}
					
					break;
					
				case 2:
					if (state_timer > 0f)
					{
						next_game_state = GameState.GS_MAIN_MENU;
						sub_state = 0;
						state_timer = 0;
					}
					break;
			}
			
			MenuUpdate();
		}
		
		/// <summary>
		/// Ability select. Entries 0 to 3 become the player's ability by direct cast. If the
		/// tutorial was already shown, gameplay starts after a 0.5 s wait (sub_state 3); otherwise
		/// sub_state 2 moves to the tutorial on the next frame. Entry 11 opens the tutorial, and 10
		/// goes back to wave select.
		/// </summary>
		public void AbilitySelectUpdate()
		{
			if (sub_state == 1) MouseSelectUpdate();
			
			Vector2 ui_pos = SCREEN_CENTER;
			state_timer += FRAMETIME_ACTUAL;
			
			switch (sub_state)
			{
				case 0:
					if (state_timer > 0.5f)
					{
						menu_ui = ui_front.CreateUIElement(ui_pos,
						                                   7000,
						                                   UIElementType.ABILITY_SELECT);
						
						sub_state = 1;
						menu_selection = MenuSelectDefault(0);
					}
					break;
					
				case 1:
					ControllerMenu();
				
				    if (input.PushedSelect(10) && menu_selection > -1)
				    {
				        switch (menu_selection)
				        {
						case 0:
						case 1:
						case 2:
						case 3:
							player.cur_ability = (Ability)menu_selection;
							
							if (showed_tutorial)
							{
								sub_state = 3;
								// Removes the title too, since gameplay comes next and the menu
								// flow will not reuse it.
								ui_front.DestroyAll();
							}
							else
							{
								ui_front.DestroyAllButType(UIElementType.TITLE);
								sub_state = 2;
							}
							
							audio.PlayCue(32, 1, 0);
				            break;
				        
				        case 10:
				            ui_front.DestroyAllButType(UIElementType.TITLE);
							next_game_state = GameState.GS_WAVE_SELECT;
							sub_state = 0;
							state_timer = 0;
							audio.PlayCue(32, 1, 0);
				            break;
							
						case 11:
							ui_front.DestroyAllButType(UIElementType.TITLE);
							sub_state = 2;
							audio.PlayCue(32, 1, 0);
							break;
				    }
				}
					
					break;
					
				case 2:
					next_game_state = GameState.GS_HOW_TO_PLAY;
					sub_state = 0;
					state_timer = 0;
					break;
				
				case 3:
					if (state_timer > 0.5f)
					{
						paused = false;
						pause_state = 0;
						pause_timer = 0;
						pause_version = 0;
						
						next_game_state = GameState.GS_GAMEPLAY;
						sub_state = 0;
						state_timer = 0;
					}
					break;
			}
			
			MenuUpdate();
		}
		
		/// <summary>
		/// Game-over prompt with no sub-states; the menu is built elsewhere. A selection of -1
		/// matches no case, so a press with nothing highlighted does nothing.
		/// </summary>
		public void GameOverWaitUpdate()
		{
			MouseSelectUpdate();
			ControllerMenu();
			
			if (input.PushedSelect(1))
			{
				switch (menu_selection)
				{
				case 0:
					camera.QuickFocus();
					next_game_state = GameState.GS_GAMEPLAY;
					sub_state = 0;
					
					// On difficulty 2 a retry restarts from the checkpoint wave given by
					// GetCheckpointWave(-1). Other difficulties keep wave_num as it is.
					if (difficulty == 2)
					{
						next_wave = GetCheckpointWave(-1);
						wave_num = next_wave;
					}
					
					state_timer = 0;
					
					ui_pause.DestroyAll();
					audio.PlayCue(32, 1, 0);
					break;
					
				case 1:
					SaveToDevice();
					ReturnToMenu();
					audio.PlayCue(32, 1, 0);
					break;
				}
			}
			
			MenuUpdate();
		}
		
		/// <summary>
		/// Shown after the final wave: waits 4 s, then locks in the score, shows the result popup
		/// and the menu, and grants the achievement for the difficulty beaten.
		/// </summary>
		public void ConqueredUpdate()
		{
			if (sub_state == 1) MouseSelectUpdate();
			
			Vector2 ui_pos = SCREEN_CENTER;
			state_timer += FRAMETIME_ACTUAL;
			
			switch (sub_state)
			{
				case 0:
					if (state_timer > 4f)
					{
						if (difficulty > 0)
						{
							insane_unlocked = true;
						}
						
						// FinalizeScore is called before the popup because its result decides the
						// "NEW HIGH SCORE!" line.
						bool isnew_score = FinalizeScore();
						
						ui_front.DestroyAll();
						
						// Difficulty 0 gets a short message inviting the next difficulty instead
						// of the time and score popup.
						if (difficulty == 0)
						{
							ui_front.CreateUIElement(SCREEN_CENTER - Vector2.up * 155f,
						                    	    7000,
						                    	    UIElementType.MINOR_POPUP,
													"YOU'RE READY TO PLAY HARDCORE",
													"CONGRATULATIONS!",
													-1);
						}
						else
						{
							ui_front.CreateUIElement(SCREEN_CENTER - Vector2.up * 235f,
						                        	7000,
						                        	UIElementType.GAME_OVER_POPUP,
													"CONGRATULATIONS!",
													RGlobal.ConvertTenthsToTime(tenths),
													RGlobal.ConvertToScore(score),
													isnew_score ? "NEW HIGH SCORE!" : String.Empty,
													-1);
						}
						
						if (difficulty == 1)
						{
							achievements.AchieveAdd((int)AchieveType.BEAT_HARDCORE);
						}
						else if (difficulty == 2)
						{
							achievements.AchieveAdd((int)AchieveType.BEAT_ELITE);
						}
						
						ui_front.CreateUIElement(ui_pos,
						                         7000,
						                         UIElementType.CONQUERED_MENU);
					
						sub_state = 1;
						menu_selection = MenuSelectDefault(0);
					}
					break;
					
				case 1:
					ControllerMenu();
				
				    if (input.PushedSelect(0) && menu_selection > -1)
				    {
				        switch (menu_selection)
				        {
				        case 0:
							SaveToDevice();
							ReturnToMenu();
							audio.PlayCue(32, 1, 0);
				            break;
				    }
				}
					
					break;
			}
			
			MenuUpdate();
		}
		
		/// <summary>
		/// Animates a 15 x 25 grid of cells (375 values). Every cell decays by 1.5% per frame. The
		/// current row, which advances every 10 frames, gets a small boost. Three random cells in
		/// that row or the next two (wrapping past row 14) get a bigger boost. row_step runs 0 to
		/// 149, so a full sweep takes 150 frames regardless of frame time.
		/// </summary>
		public void MainBGUpdate()
		{
			for (int i = 0; i < 375; i++)
			{
				menu_bg_fade[i] = menu_bg_fade[i]*0.985f;
			}
			
			for (int i = 0; i < 25; i++)
			{
				menu_bg_fade[i + (row_step/10) * 25] += 0.01f;
			}
			
			for (int i = 0, row = 0; i < 3; i++)
			{
				row = ((row_step/10) + UnityEngine.Random.Range(0,3)) % 15;
				menu_bg_fade[UnityEngine.Random.Range(0, 25) + row*25] += 0.15f;
			}
			
			row_step = (row_step+1) % 150;
		}
		
		/// <summary>
		/// Common per-frame update for menu states: it clears sound counts, animates the background
		/// grid, zooms the camera out, updates the fade and both UI layers, then the camera and
		/// background.
		/// </summary>
		public void MenuUpdate()
		{
			ResetSoundCounts();
			MainBGUpdate();
			
			camera.zoom_out = true;

			FadeAwayGame();
			ui_front.Update();
			ui_pause.Update();
			camera.Update();
			BackgroundUpdate();
		}
		
		/// <summary>
		/// Clears every enemy, projectile, item, block and particle, and resets the player before a
		/// wave.
		/// </summary>
		public void ResetGameplay()
		{
			enemy_manager.DestroyAll();
			proj_manager.DestroyAll();
			item_manager.DestroyAll();
			block_manager.DestroyAll();
			player.ResetForWave();
			ResetParticles();
		}
		
		public void ResetParticles()
		{
			pm_front.DestroyAll();
			pm_back.DestroyAll();
			pm_add.DestroyAll();
			pm_ring.DestroyAll();
			pm_ring_add.DestroyAll();
		}
		
		/// <summary>
		/// Prepares the current room: tile fade, shadows, visited flag, then applies its colours.
		/// </summary>
		public void InitRoom()
		{
			cur_map.cur_room.InitTileFade();
			cur_map.cur_room.CalculateShadows();
			cur_map.cur_room.visited = true;
			SetColorsForRoom();
		}
		
		public void SetColorsForRoom()
		{
			// Copies the room's colour into world_color before SetWorldColors applies it.
			world_color = cur_map.cur_room.world_color;
			SetWorldColors();
		}
	}
}

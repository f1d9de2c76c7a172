/*
 * Runs the in-wave game as a per-frame state machine on sub_state. State 0 sets up a new game, 1
 * fades the wave in, 2 is live play, 4 is the short pause after a death, and 3 fades the room out
 * before the next wave or game over. StartNextWave loads the room for wave_num and enters state 1.
 * EndWave and the death path set next_wave, which state 3 copies into wave_num after two seconds.
 * While paused, the same update instead drives the pause, options or controller menu. Score,
 * energy and pickups go through AddScore and the PlayerAdd methods, and helpers handle tile
 * positions, per-tile fade timing and area effects.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using Random = UnityEngine.Random;

namespace Ralvelia {
/// <summary>
/// This class provides all of the main gameplay logic for RG1. It also provides several public
/// methods for use by the classes that track the entities in the game.
/// </summary>
public partial class RGame {
	public void GameplayUpdate() {
		if (!paused) {
			MouseSelectUpdate();
			/* UPDATE: */
			state_timer += FRAMETIME_ACTUAL;
			switch (sub_state) {
				// Runs for a single frame, because StartNextWave switches sub_state to 1.
				// wave_start keeps the wave the run began on, which FinalizeScore later uses to
				// decide whether a full-run time is sent.
				case 0: // GS_INIT
					input.ResetPositions();
					/* We want the player to fully recharge on our first wave: */
					reset_energy = true;
					ui_front.CreateUIElement(SCREEN_CENTER, 7000, UIElementType.HUD);
					audio.InitVolumeLevels();
					wave_start = wave_num;
					StartNextWave();
					player.ResetForNewGame();
					player.ResetForWave();
					waves_without_dying = 0;
					score = 0;
					tenths = 0;
					// Difficulty 0 starts with 0 lives, 1 with 4, and any other value with 2. Game
					// over is only checked when difficulty is above 0 and lives has dropped below
					// zero.
					switch (difficulty) {
						/* MIN: */
						case 0:
							lives = 0;
							break;
						/* MED: */
						case 1:
							lives = 4;
							break;
						/* MAX: */
						default:
							lives = 2;
							break;
					}
					break;
				// Entry lasts two seconds. The glow reaches 1 after one second, and the sparkle
				// strength falls from 2 to 0. When reset_energy is set, energy climbs as
				// state_timer*50, for example 60 at 1.2 s; Max keeps any higher energy the player
				// already has.
				case 1: // GS_A_ENTRY
					just_finished_game = false;
					// Music alternates between tracks 1 and 2 every WAVES_PER_CHAPTER waves.
					PlayMusicTrack(1 + ((wave_num - 1) / WAVES_PER_CHAPTER % 2));
					/* ROOM: */
					room_glow_fade = Mathf.Min(1f, room_glow_fade + FRAMETIME_ACTUAL);
					enemy_manager.SpawnSparkle();
					item_manager.SpawnSparkle();
					player.Sparkle(2f - state_timer);
					if (reset_energy) {
						player.energy = Mathf.Max(player.energy, (int)(state_timer * 50));
					}
					if (!ui_front.TypeExists(UIElementType.TOUCH_CONTROLS)) {
						ui_front.CreateUIElement(SCREEN_CENTER, 8100, UIElementType.TOUCH_CONTROLS);
					}
					// Per-wave counters start fresh here. Energy is forced to 100 only on the
					// first wave or after a death, and the flag is cleared so a cleared wave does
					// not refill it.
					if (state_timer >= 2f) {
						wave_timer = 0;
						wave_score = 0;
						destroyer_timer = 0f;
						destroyer_count = 0;
						sub_state = 2;
						bonus_wave_done = false;
						if (reset_energy) {
							player.energy = 100;
						}
						reset_energy = false;
					}
					break;
				case 2: // GS_R_GAMEPLAY
					wave_timer += FRAMETIME_ACTUAL;
					// No destroyers spawn on difficulty 0. The timer grows faster when the
					// multiplier is higher. The cap is the truncated timer divided by 10 on
					// difficulty 1 and by 7 above it: a timer of 15.3 on difficulty 2 gives 15/7 =
					// 2. At most one destroyer spawns per frame, even if the cap jumps by more.
					if (difficulty > 0) {
						int et;
						float destroyer_mult;
						et = enemy_manager.EnemyToughness();
						destroyer_mult = DestroyerMultiplier(et);
						destroyer_timer += FRAMETIME_ACTUAL * destroyer_mult;
						int destroyer_max;
						destroyer_max = (int)destroyer_timer / (difficulty == 1 ? 10 : 7);
						if (destroyer_max > destroyer_count) {
							destroyer_count += 1;
							SpawnDestroyer(100f);
						}
					}
					// Bonus waves end once bonus_wave_done is set, which PlayerAddShots and
					// PlayerAddSpeed do. Other waves end when the enemy manager reports every
					// enemy destroyed. EndWave moves to state 3, or to state 0 after the final
					// wave.
					if (IsBonusWave()) {
						/* (No enemies to destroy on bonus waves) */
						if (bonus_wave_done) {
							MusicFadeOut(0.5f);
							EndWave();
							audio.PlayCue(43, 0.4f, 0.2f);
						}
					} else if (enemy_manager.EnemiesDestroyed()) {
						waves_without_dying += 1;
						achievements.AchieveMax(9, waves_without_dying);
						achievements.AchieveAdd(8);
						EndWave();
						audio.PlayCue(40, 1f, 0f);
						audio.PlayCue(43, 0.4f, 0.2f);
					}
					/* Did the player die? */
					if (!player.alive) {
						String s;
						if (difficulty > 0) {
							/* Check for game over... */
							if (lives < 0) {
								bool new_high_score;
								new_high_score = FinalizeScore();
								PlayMusicTrack(4);
								ui_front.DestroyAll();
								ui_pause.CreateUIElement(SCREEN_CENTER - UnityEngine.Vector2.up * 235f, 7000, UIElementType.GAME_OVER_POPUP, "GAME OVER!", RGlobal.ConvertTenthsToTime(tenths), RGlobal.ConvertToScore(score), (new_high_score ? "NEW HIGH SCORE!" : string.Empty), -1f);
							} else {
								// Any count other than 1 uses the plural wording.
								s = lives.ToString() + " EXTRA LIVES LEFT!";
								if (lives == 1) {
									s = "1 EXTRA LIFE LEFT!";
								}
								ui_front.CreateUIElement(SCREEN_CENTER + POPUP_CENTER, 7000, UIElementType.MINOR_POPUP, s, string.Empty, string.Empty, string.Empty, 2f);
								if (input.use_gamepad) {
									s = "PRESS A TO CONTINUE";
								} else {
									s = "TAP TO CONTINUE";
								}
							}
						} else {
							s = lives.ToString() + " LIVES USED!";
							if (lives == 1) {
								s = "1 LIFE USED";
							}
							ui_front.CreateUIElement(SCREEN_CENTER + POPUP_CENTER, 7000, UIElementType.MINOR_POPUP, s, string.Empty, string.Empty, string.Empty, 2f);
							if (input.use_gamepad) {
								s = "PRESS A TO CONTINUE";
							} else {
								s = "TAP TO CONTINUE";
							}
						}
						// Touch controls are removed while dead; the entry state creates them
						// again if they are missing.
						ui_front.DestroyType(UIElementType.TOUCH_CONTROLS);
						waves_without_dying = 0;
						achievements.AchieveAdd(4);
						sub_state = 4; // GS_R_GAMEPLAY_DEATH
						state_timer = 0f;
					}
					break;
				// Over two seconds the camera eases from its saved scale to 0.7, since the lerp
				// factor state_timer*0.5 reaches 1 at 2 s. The recurrence p = 0.98p + 0.01 draws
				// particle_fade toward 0.5.
				case 3: // GS_R_GAMEPLAY_END
					camera.scale = Mathf.Lerp(camera.last_scale, 0.7f, state_timer * 0.5f);
					room_glow_fade = Mathf.Max(0f, room_glow_fade - FRAMETIME_ACTUAL);
					particle_fade = particle_fade * 0.98f + 0.01f;
					if ((lives < 0)) {
						// On game over, the main background fades in at 0.25 per second alongside
						// the room fade-out.
						main_bg_fade = Mathf.Min(1f, main_bg_fade + FRAMETIME_ACTUAL * 0.25f);
						MainBGUpdate();
					}
					if ((!player.alive)) {
						FadeAwayPowerups();
					}
					// The game-over path returns before banking time, because FinalizeScore
					// already added wave_timer into tenths at the moment of death.
					if ((state_timer >= 2f)) {
						if ((lives < 0)) {
							camera.ResetFocus();
							player.position = UnityEngine.Vector2.zero;
							sub_state = 0;
							next_game_state = GameState.GS_GAMEOVER_WAIT;
							return;
						}
						// The ship comes back shielded after a death (next_wave equals wave_num then)
						// and after a bonus wave; a cleared wave keeps the shield as it was.
						if (bonus_wave_done || wave_num == next_wave) {
							player.shielded = true;
						}
						// Wave time is banked in tenths of a second: 34.56 s adds 345.
						tenths += (int)(wave_timer * 10f);
						wave_timer = 0f;
						wave_num = next_wave;
						StartNextWave();
						camera.QuickFocus();
					}
					break;
				// Same recurrence as state 3, but 0.98p + 0.004 settles toward 0.2, so particles
				// dim further after a death.
				case 4: // GS_R_GAMEPLAY_DEATH
					particle_fade = particle_fade * 0.98f + 0.004f;
					room_glow_fade = Mathf.Max(0f, room_glow_fade - FRAMETIME_ACTUAL);
					// After one second the room begins fading out around the player. next_wave
					// equals wave_num, so state 3 replays the same wave, and reset_energy makes
					// the next entry refill energy.
					if (state_timer >= 1f) {
						FadeAwayEntities();
						SetFadeDelayOut(cur_map.cur_room, player.position);
						sub_state = 3;
						state_timer = 0f;
						next_wave = wave_num;
						reset_energy = true;
						camera.SetLastScale();
						ui_front.DestroyType(UIElementType.TAP_POPUP);
						input.ResetPositions();
						if (lives < 0) {
							ui_pause.CreateUIElement(SCREEN_CENTER, 7000, UIElementType.GAME_OVER_MENU);
						}
						audio.PlayCue(39, 1f, 0f);
					}
					break;
			}
			// Entities only simulate in live play. In every other state only projectile and item
			// colours keep animating, so the fades still progress.
			ResetSoundCounts();
			if (sub_state == 2) {
				player.Update();
				enemy_manager.Update();
				proj_manager.Update();
				block_manager.Update();
				item_manager.Update();
			} else {
				proj_manager.UpdateColor();
				item_manager.UpdateColor();
			}
			ui_front.Update();
			ui_pause.Update();
			cur_map.cur_room.UpdateTileAnim();
			pm_front.UpdateSparkle();
			pm_back.UpdateSparkle();
			pm_add.UpdateSparkle();
			pm_ring.Update();
			pm_ring_add.Update();
			camera.Update();
			BackgroundUpdate();
			// Tiles fade in for every state except 3, where they fade out using the delays set by
			// SetFadeDelayOut.
			if (sub_state != 3) {
				TransitionRoomIn(cur_map.cur_room);
			} else {
				TransitionRoomOut(cur_map.cur_room);
			}
		} else {
			// pause_version 0, or any value without a case, shows the pause menu.
			switch (pause_version) {
				default:
					/* Pause Menu */
					PauseMenu();
					break;
				case 1:
					/* Options Menu */
					OptionsMenu();
					break;
				case 2:
					/* Controller Configuration Menu */
					ControlConfigMenu();
					break;
			}
			// fade_fill drops by 2 per second and is clamped to the 0..1 range.
			fade_fill = Mathf.Max(0f, Mathf.Min(1f, fade_fill - FRAMETIME_ACTUAL * 2f));
		}
	}
	/// <summary>
	/// Adds the unbanked wave time and zeroes wave_timer first, so a second call cannot count the
	/// same time twice. It returns AddNewStats' result, which the death path shows as a new high
	/// score. The chapter is an integer division: wave_num below WAVES_PER_CHAPTER gives 0.
	/// </summary>
	public bool FinalizeScore() {
		bool output;
		tenths += (int)(wave_timer * 10f);
		wave_timer = 0f;
		output = high_scores[difficulty].AddNewStats(score, wave_start, wave_num, tenths, player.cur_ability);
		// Chapter index reached, counted in blocks of WAVES_PER_CHAPTER waves.
		high_scores[difficulty].AddHighChapter(wave_num / WAVES_PER_CHAPTER);
		// Difficulty 1 sends to ids 0 and 1, difficulty 2 to ids 2 and 3, and difficulty 0 sends
		// nothing. The time is sent in whole seconds (1234 tenths gives 123), and only for a run
		// that started at wave 1 or earlier and cleared the final wave.
		switch (difficulty) {
			case 1:
				GameServices.SendGSScore(score, 0);
				if (wave_start <= 1 && just_finished_game) {
					GameServices.SendGSScore(tenths / 10, 1);
				}
				break;
			case 2:
				GameServices.SendGSScore(score, 2);
				if (wave_start <= 1 && just_finished_game) {
					GameServices.SendGSScore(tenths / 10, 3);
				}
				break;
		}
		achievements.AchieveAddValue(0, score);
		if (difficulty == 1) {
			achievements.AchieveMax(1, score);
		} else if (difficulty == 2) {
			achievements.AchieveMax(2, score);
		}
		return output;
	}
	/// <summary>
	/// Applies the same per-frame fade steps as state 3, without touching the camera or the state.
	/// </summary>
	public void FadeAwayGame() {
		particle_fade = particle_fade * 0.98f + 0.01f;
		room_glow_fade = Mathf.Max(0f, room_glow_fade - FRAMETIME_ACTUAL);
		proj_manager.UpdateColor();
		item_manager.UpdateColor();
		TransitionRoomOut(cur_map.cur_room);
		pm_front.UpdateSparkle();
		pm_back.UpdateSparkle();
		pm_add.UpdateSparkle();
		pm_ring.Update();
		pm_ring_add.Update();
	}
	/// <summary>
	/// max_warrant is 0 until 20 s into the wave, then rises to its 0.5 cap at 40 s. For a normal
	/// wave at 30 s, et 5 gives 0.25 + 15/20 = 1.0, et 20 gives 0.25 + 10/40 = 0.5, and et above 30
	/// gives 0.25. On bonus waves, et 10 or less gives warrant + 0.5, and anything higher stops the
	/// destroyer timer.
	/// </summary>
	public float DestroyerMultiplier(int et) {
		float output;
		float max_warrant;
		/* The longer you go without ending environment period, the more you warrant an end: */
		max_warrant = Mathf.Clamp((wave_timer - 20f) / 40f, 0f, 0.5f);
		if (IsBonusWave()) {
			if (et <= 10) {
				output = max_warrant + 0.5f;
			} else {
				output = 0f;
			}
		} else {
			if (et <= 30) {
				if (et <= 10) {
					output = max_warrant + (20 - et) / 20f;
				} else {
					output = max_warrant + (30 - et) / 40f;
				}
			} else {
				output = max_warrant;
			}
		}
		return output;
	}
	/// <summary>
	/// The bonus is 100 per whole second left before 31.001 s plus 5 s per chapter. Clearing a
	/// chapter-0 wave at 12.4 s gives (int)18.601 = 18, so 1800 points; a late finish clamps to 0.
	/// AddScore ignores it on difficulty 0.
	/// </summary>
	public void EndWave() {
		int cb;
		float end_time;
		/* The score bonus based on how quickly the player completed the environment: */
		end_time = 31.001f + 5 * (wave_num / WAVES_PER_CHAPTER);
		cb = Mathf.Max(0, 100 * (int)(end_time - wave_timer));
		PlayerAddEnergy(20);
		player.boost_flash = 0f;
		AddScore(cb);
		float delay;
		delay = 2f;
		// The extra-lives bonus of 5000 per remaining life passes final_bonus so it cannot award
		// another life. The second popup is shifted 45 units in y to sit beside the first.
		// sub_state 0 makes the next game begin with setup.
		if (IsFinalWave()) {
			just_finished_game = true;
			PlayMusicTrack(3);
			delay = 4f;
			camera.ResetFocus();
			ui_front.DestroyAll();
			Vector2 center;
			center = SCREEN_CENTER + POPUP_CENTER - UnityEngine.Vector2.up * 60f;
			if (difficulty > 0) {
				int xlb;
				xlb = lives * 5000;
				AddScore(xlb, true);
				ui_front.CreateUIElement(center, 7000, UIElementType.MINOR_POPUP, "EXTRA LIVES BONUS: " + RGlobal.ConvertToScore(xlb), string.Empty, delay);
				center.y -= 45f;
			}
			ui_front.CreateUIElement(center, 7000, UIElementType.MINOR_POPUP, "ALL WAVES CONQUERED!", GetDifficultyName(), delay);
			sub_state = 0;
			next_game_state = GameState.GS_CONQUERED;
		} else {
			sub_state = 3;
		}
		// wave_timer still holds the full wave time here; state 3 banks it and zeroes it.
		// next_wave is copied into wave_num by state 3.
		ui_front.CreateUIElement(SCREEN_CENTER + POPUP_CENTER, 7000, UIElementType.WAVE_COMPLETE, GetWaveName() + " COMPLETE!", RGlobal.ConvertTenthsToTime((int)(wave_timer * 10f)), RGlobal.ConvertToScore(wave_score), RGlobal.ConvertToScore(cb), delay);
		camera.SetLastScale();
		FadeAwayEntities();
		SetFadeDelayOut(cur_map.cur_room, player.position);
		state_timer = 0f;
		next_wave = wave_num + 1;
	}
	/// <summary>
	/// rooms is indexed by wave_num - 1, so wave_num counts from 1. Entities load before block
	/// collision is updated and before the player is placed at the room's start. The fade-in delays
	/// are centred on that start position, so tiles appear outward from the player.
	/// </summary>
	public void StartNextWave() {
		ResetGameplay();
		camera.ResetFocus();
		room_glow_fade = 0;
		particle_fade = 1f;
		player.alive = true;
		camera.scale = 0.7f;
		cur_map.cur_room = cur_map.rooms[wave_num - 1];
		SetWorldColors();
		LoadRoomEntities(cur_map.cur_room);
		cur_map.cur_room.UpdateCollisionForBlocks();
		player.position = cur_map.cur_room.GetStartPos();
		player.UpdateTileIndex();
		enemy_manager.Update();
		InitRoom();
		SetFadeDelayIn(cur_map.cur_room, player.position);
		audio.PlayCue(42, 1f, 0f);
		audio.PlayCue(42, 0.7f, -0.25f);
		state_timer = 0f;
		sub_state = 1;
		ui_front.CreateUIElement(SCREEN_CENTER + POPUP_CENTER, 7000, UIElementType.MINOR_POPUP, GetWaveName() + " START!", (IsFinalWave() ? "FINAL WAVE" : string.Empty), string.Empty, string.Empty, 2f);
	}
	/// <summary>
	/// Pausing is only accepted during live play (sub_state 2) and when not already paused.
	/// </summary>
	public void MakeGamePause() {
		if (!paused) {
			if (sub_state == 2) {
				pause_state = 0;
				pause_timer = 0f;
				paused = true;
				AudioPlayMinorSelect();
			}
		}
	}
	/// <summary>
	/// The cap (2 - state_timer)*0.5 is 1 s at the start of state 3 and 0 at 2 s. Min only ever
	/// shortens a timer, so each power-up ends by the time the state leaves.
	/// </summary>
	public void FadeAwayPowerups() {
		float fade_time;
		fade_time = (2 - state_timer) * 0.5f;
		for (int c = 0; c < (int)Powerup.NUM; c++) {
			player.power_timer[c] = Mathf.Min(fade_time, player.power_timer[c]);
		}
	}
	/// <summary>
	/// pause_state 0 builds the menu, or records -1 when pause_hide is set. State 1 waits 0.1 s
	/// before state 2 reads input. Resume goes through state 12 (0.25 s), options through 10 (0.5
	/// s, then pause_version 1), and main menu through the confirmation in state 3. State 9
	/// restarts the menu with no selection.
	/// </summary>
	public void PauseMenu() {
		MouseSelectUpdate();
		pause_timer += FRAMETIME_ACTUAL;
		switch (pause_state) {
			case 0:
				if (pause_hide == false) {
					pause_ui = ui_pause.CreateUIElement(SCREEN_CENTER, 7500, UIElementType.PAUSE_MENU);
				} else {
					pause_ui = -1;
				}
				pause_state = 1;
				pause_timer = 0f;
				menu_selection = MenuSelectDefault(0);
				input.select_up = false;
				break;
			case 1:
				if (pause_timer > 0.1f) {
					pause_state = 2;
				}
				break;
			case 2:
				ControllerMenu();
				if (input.PushedSelect(0)) {
					switch (menu_selection) {
						case 0:
							/* FINISH */
							pause_timer = 0f;
							pause_state = 12;
							ui_pause.DestroyAll();
							audio.PlayCue(32, 1f, 0f);
							break;
						case 1:
							/* OPTIONS */
							ui_pause.DestroyAll();
							audio.PlayCue(32, 1f, 0f);
							pause_state = 10;
							pause_timer = 0f;
							break;
						case 2:
							/* MAIN MENU */
							pause_state = 3;
							audio.PlayCue(32, 1f, 0f);
							menu_selection = MenuSelectDefault(0);
							break;
					}
					FlashPauseMenu();
				}
				break;
			case 3:
				ControllerMenu();
				if (input.PushedSelect(1)) {
					// In the confirmation, selection 1 returns to the main pause choices. Any
					// other non-negative selection quits, and after 0.5 s state 4 finalizes the
					// score, saves and returns to the menu.
					if (menu_selection > -1) {
						if (menu_selection == 1) {
							pause_state = 2;
							menu_selection = MenuSelectDefault(2);
							audio.PlayCue(32, 1f, 0f);
						} else {
							/* YES */
							pause_state = 4;
							pause_timer = 0f;
							ui_pause.DestroyAll();
							ui_front.DestroyAll();
							audio.PlayCue(32, 1f, 0f);
							MusicFadeOut(1f);
							FadeAwayEntities();
							SetFadeDelayOut(cur_map.cur_room, player.position);
						}
						FlashPauseMenu();
					}
				}
				break;
			case 4:
				if (pause_timer > 0.5f) {
					FinalizeScore();
					SaveToDevice();
					ReturnToMenu();
					audio.PlayCue(39, 1f, 0f);
				}
				break;
			case 9:
				if (pause_timer > 0f) {
					pause_state = 0;
					pause_timer = 0f;
					menu_selection = -1;
				}
				break;
			case 10:
				if (pause_timer > 0.5f) {
					options_ingame = true;
					micro_state = 0;
					pause_version = 1;
					pause_timer = 0f;
					pause_state = 0;
				}
				break;
			case 12:
				if (pause_timer > 0.25f) {
					paused = false;
					pause_state = 0;
				}
				break;
		}
		ui_pause.Update();
	}
	/// <summary>
	/// fade_fill starts at 1 so the next screen fades in as it is reduced each frame.
	/// </summary>
	public void ReturnToMenu() {
		camera.ResetFocus();
		ui_pause.DestroyAll();
		ui_front.DestroyAll();
		paused = false;
		pause_version = 0;
		next_game_state = GameState.GS_MAIN_MENU;
		sub_state = 0;
		state_timer = 0;
		fade_fill = 1f;
	}
	/// <summary>
	/// recent_score_fade keeps decreasing below zero without a floor. Each pulse phase runs twice
	/// as fast as the one before it (0.025, 0.05, 0.1, 0.2 per frame ratio) and wraps at
	/// DEGREES_360, and each sine output stays within 0..1. frame_counter_2 toggles between 0 and
	/// 1, and frame_counter_3 cycles 0, 1, 2.
	/// </summary>
	public void BackgroundUpdate() {
		score_flash = Mathf.Max(0f, score_flash - FRAMETIME_ACTUAL * 2f);
		for (int p = 0; p < MAX_RECENT_SCORES; p++) {
			recent_score_fade[p] = recent_score_fade[p] - FRAMETIME_ACTUAL;
		}
		pulse_wave = (pulse_wave + FRAMETIME_ACTUAL * 1.5f) % 1f;
		bg_flash_blue = Mathf.Max(0f, bg_flash_blue - FRAMETIME_ACTUAL * 2f);
		BlendColors();
		fade_fill = Mathf.Max(0f, Mathf.Min(1f, fade_fill - FRAMETIME_ACTUAL * 2f));
		// pulse
		pulse0 = (pulse0 + 0.025f * FRAMETIME_RATIO) % DEGREES_360;
		pulse_out0 = (0.5f) + (0.5f) * Mathf.Sin(pulse0);
		pulse = (pulse + 0.05f * FRAMETIME_RATIO) % DEGREES_360;
		pulse_out = (0.5f) + (0.5f) * Mathf.Sin(pulse);
		pulse2 = (pulse2 + 0.1f * FRAMETIME_RATIO) % DEGREES_360;
		pulse_out2 = (0.5f) + (0.5f) * Mathf.Sin(pulse2);
		pulse4 = (pulse4 + 0.2f * FRAMETIME_RATIO) % DEGREES_360;
		pulse_out4 = (0.5f) + (0.5f) * Mathf.Sin(pulse4);
		frame_counter_2 = 1 - frame_counter_2;
		frame_counter_3 = (frame_counter_3 + 1) % 3;
	}
	public void AdjustBGMusic() {
		PlayMusicTrack(1);
	}
	/// <summary>
	/// Nothing scores on difficulty 0 or for a non-positive amount. The recent list shifts down
	/// through slots 0..4.
	/// </summary>
	public void AddScore(int num, bool final_bonus = false) {
		if (difficulty <= 0 || num <= 0) {
			return;
		}
		for (int n = 4; n > 0; n--) {
			recent_scores[n] = recent_scores[n - 1];
			recent_score_fade[n] = recent_score_fade[n - 1];
		}
		recent_scores[0] = num;
		recent_score_fade[0] = 3;
		// 0.25 + sqrt(num*0.012) reaches 1 once num is 47 or more, so most awards fill the flash
		// at once.
		score_flash = Mathf.Min(score_flash + 0.25f + Mathf.Sqrt(num * 0.012f), 1f);
		// An extra life is detected when the remainder of score modulo EXTRA_LIFE drops after
		// adding, meaning a multiple was crossed. Only one life is granted per call, even if num
		// spans several multiples.
		int x0 = (score % EXTRA_LIFE);
		score += num;
		wave_score += num;
		if (score % EXTRA_LIFE < x0 && (!final_bonus)) {
			lives += 1;
			ui_front.CreateUIElement(UnityEngine.Vector2.up * (UI_TOP + TILE_SZ*5.25f) + UnityEngine.Vector2.right * SCREEN_CENTER.x, 7500, UIElementType.MINOR_POPUP, "EXTRA LIFE!", string.Empty, 1.5f);
			audio.PlayCue(38, 1f, 0f);
			audio.PlayCue(38, 0.8f, 0.25f);
		}
	}
	/// <summary>
	/// Energy is capped at 100. The cue plays only when this gain makes the ability usable where it
	/// was not before. The flash grows with the amount: 20 energy gives 0.6.
	/// </summary>
	public void PlayerAddEnergy(int num) {
		bool can_use_ability_now;
		can_use_ability_now = player.CanUseAbility();
		player.energy = Mathf.Min(100, player.energy + num);
		if (player.CanUseAbility() && !can_use_ability_now) {
			audio.PlayCue(14, 1f, 0f);
		}
		player.BoostFlash(0.2f + num * 0.02f);
	}
	/// <summary>
	/// this.xp is the game's field, which the parameter of the same name hides.
	/// </summary>
	public void PlayerAddXP(int xp, int score = 0) {
		this.xp += xp;
		player.BoostFlash(0.2f);
	}
	/// <summary>
	/// Refreshing an active power-up pays 200 per whole second it had left, so 7.8 s gives 1400,
	/// and then restarts it at 15 s.
	/// </summary>
	public void PlayerAddPowerup(Powerup p) {
		if (player.power_timer[(int)p] > 0f) {
			AddScore(200 * ((int)(player.power_timer[(int)p])));
		}
		player.power_timer[(int)p] = 15f;
		player.BoostFlash(1f);
		audio.PlayCue(15, 1f, 0f);
		audio.PlayCue(16, 0.6f, 0.2f);
		ui_front.CreateUIElement(UnityEngine.Vector2.up * (UI_TOP + TILE_SZ*5.25f) + UnityEngine.Vector2.right * SCREEN_CENTER.x, 7500, UIElementType.POWER_POPUP, GetPowerupName(p) + "!", string.Empty, 1.5f);
	}
	/// <summary>
	/// A second shield while already shielded becomes 5000 points instead.
	/// </summary>
	public void PlayerAddShield() {
		if (player.shielded) {
			AddScore(5000);
		} else {
			player.shielded = true;
			player.BoostFlash(1f);
			ui_front.CreateUIElement(UnityEngine.Vector2.up * (UI_TOP + TILE_SZ*5.25f) + UnityEngine.Vector2.right * SCREEN_CENTER.x, 7500, UIElementType.POWER_POPUP, "SHIELD!", string.Empty, 1.5f);
		}
		audio.PlayCue(16, 1f, 0f);
		audio.PlayCue(15, 0.6f, 0.2f);
	}
	/// <summary>
	/// Upgrades cap at 5, and any further pickup gives 1000 points. Setting bonus_wave_done ends a
	/// bonus wave and also makes state 3 shield the ship; entry clears the flag.
	/// </summary>
	public void PlayerAddShots() {
		if (player.shot_upgrade < 5) {
			player.shot_upgrade = Mathf.Min(5, player.shot_upgrade + 1);
		} else {
			AddScore(1000);
		}
		player.BoostFlash(0.3f);
		bonus_wave_done = true;
		audio.PlayCue(35, 1f, 0f);
		audio.PlayCue(35, 0.8f, -0.25f);
		ui_front.CreateUIElement(UnityEngine.Vector2.up * (UI_TOP + TILE_SZ*5.25f) + UnityEngine.Vector2.right * SCREEN_CENTER.x, 7500, UIElementType.POWER_POPUP, "SHOTS UPGRADED!", string.Empty, 2f);
	}
	public void PlayerAddSpeed() {
		if (player.speed_upgrade < 5) {
			player.speed_upgrade = Mathf.Min(5, player.speed_upgrade + 1);
		} else {
			AddScore(1000);
		}
		player.BoostFlash(0.3f);
		bonus_wave_done = true;
		audio.PlayCue(35, 1f, 0f);
		audio.PlayCue(35, 0.8f, -0.25f);
		ui_front.CreateUIElement(UnityEngine.Vector2.up * (UI_TOP + TILE_SZ*5.25f) + UnityEngine.Vector2.right * SCREEN_CENTER.x, 7500, UIElementType.POWER_POPUP, "SPEED UPGRADED!", string.Empty, 2f);
	}
	/// <summary>
	/// The position is shifted by the border, divided by TILE_SZ and stored as a row-major index.
	/// Casting truncates toward zero, so small negative offsets still land in column or row 0.
	/// </summary>
	public static int PositionToTile(UnityEngine.Vector2 pos) {
		/* pos is relative to the center of the map, so this is required to convert it to [0, MAX] */
		pos.x += BORDER_X;
		pos.y += BORDER_Y;
		/* How many tiles across is the player? */
		pos /= TILE_SZ;
		return (int)(pos.y) * Room.WIDTH + (int)(pos.x);
	}
	/// <summary>
	/// Undoes the row-major index with the tile at column 12, row 7 placed at the origin; y grows
	/// with the row.
	/// </summary>
	public static UnityEngine.Vector2 TileToPosition(int tile_idx) {
		UnityEngine.Vector2 output;
		int x0 = (tile_idx % Room.WIDTH);
		int y0 = (tile_idx - x0) / Room.WIDTH;
		output.y = -(7 - y0) * TILE_SZ;
		output.x = -(12 - x0) * TILE_SZ;
		return output;
	}
	/// <summary>
	/// Because a row step raises y in TileToPosition, rot 0 (+WIDTH) matches RotToVector's up. Rot
	/// 1 is left, 2 is down, 3 is right, and any other value gives 0.
	/// </summary>
	public int RotToAdjIdx(int rot) {
		switch (rot) {
			case 0:
				return Room.WIDTH;
			case 1:
				return -1;
			case 2:
				return -Room.WIDTH;
			case 3:
				return 1;
			default:
				return 0;
		}
	}
	public UnityEngine.Vector2 RotToVector(int rot) {
		switch (rot) {
			case 0:
				return UnityEngine.Vector2.up;
			case 1:
				return -UnityEngine.Vector2.right;
			case 2:
				return -UnityEngine.Vector2.up;
			case 3:
				return UnityEngine.Vector2.right;
			default:
				return UnityEngine.Vector2.zero;
		}
	}
	/// <summary>
	/// Keeps the five most recently entered rooms, newest first. A room already in the list leaves
	/// the order unchanged. Otherwise the room leaving slot 4 has its destroyed count cleared and
	/// RestoreStuff called before it is dropped.
	/// </summary>
	public void UpdateRoomRestore(Room next_room) {
		for (int rr = 0; rr < NUM_ROOM_RESTORE; rr++) {
			if (object.ReferenceEquals(next_room, room_restore[rr])) {
				return;
			}
		}
		if (room_restore[4] != null) {
			room_restore[4].enemies_destroyed = 0;
			room_restore[4].RestoreStuff();
		}
		for (int rr = 4; rr > 0; rr--) {
			room_restore[rr] = room_restore[rr - 1];
		}
		room_restore[0] = next_room;
	}
	public void FadeAwayEntities() {
		item_manager.FadeAway();
		enemy_manager.FadeAway();
		block_manager.FadeAway();
		proj_manager.FadeAway();
		pm_front.FadeAway();
		pm_back.FadeAway();
		pm_add.FadeAway();
		pm_ring.FadeAway();
		pm_ring_add.FadeAway();
	}
	/// <summary>
	/// The delay is 1.2 - dist/(20 tiles) plus up to 0.32 s of jitter, so far tiles leave first: 0
	/// tiles gives 1.2–1.52 s and 20 tiles gives 0.2–0.52 s. Beyond 24 tiles the delay can start
	/// negative, and that tile fades at once without a particle.
	/// </summary>
	public void SetFadeDelayOut(Room r, UnityEngine.Vector2 center) {
		int ti;
		UnityEngine.Vector2 pos_diff;
		float dist;
		for (ti = 0; ti < Room.NUM_TILES; ti++) {
			pos_diff = center - Room.TileToPosition(ti);
			dist = pos_diff.magnitude;
			r.fade_delay[ti] = 1.2f - dist / (TILE_SZ*20) + Random.Range(0f, 0.32f);
		}
	}
	/// <summary>
	/// The delay is dist/(10 tiles) plus jitter, so tiles appear outward from the player, about 1 s
	/// for a tile 10 tiles away.
	/// </summary>
	public void SetFadeDelayIn(Room r, UnityEngine.Vector2 center) {
		int ti;
		UnityEngine.Vector2 pos_diff;
		float dist;
		for (ti = 0; ti < Room.NUM_TILES; ti++) {
			pos_diff = center - Room.TileToPosition(ti);
			dist = pos_diff.magnitude;
			r.fade_delay[ti] = dist / (TILE_SZ*10) + Random.Range(0f, 0.32f);
		}
	}
	/// <summary>
	/// The particle spawns in the frame the countdown crosses zero. After that the delay stays
	/// negative, so the tile stops counting and only fades, at 4 per second (0.25 s from 1 to 0).
	/// Water tiles fade without a particle.
	/// </summary>
	public void TransitionRoomOut(Room r) {
		int ti;
		for (ti = 0; ti < Room.NUM_TILES; ti++) {
			if (r.fade_delay[ti] >= 0f) {
				r.fade_delay[ti] -= FRAMETIME_ACTUAL;
				if (r.fade_delay[ti] <= 0f) {
					if (cur_map.cur_room.tiles[ti].type != TileType.WATER) {
						pm_back.Single2(6, TileToPosition(ti), UnityEngine.Vector2.zero, 0f, 0f, 0f, 0f, UnityEngine.Vector2.one * TILE_SZH, UnityEngine.Vector2.zero, C_wall1, C_wall2, 1f, 2f);
					}
				}
			}
			if (r.fade_delay[ti] <= 0f) {
				if (r.fade[ti] > 0f) {
					r.fade[ti] = r.fade[ti] - FRAMETIME_ACTUAL * 4f;
					if (r.fade[ti] <= 0f) {
						r.fade[ti] = 0f;
					}
				}
			}
		}
	}
	/// <summary>
	/// Mirrors TransitionRoomOut, raising fade to 1 at 4 per second with a different particle
	/// burst.
	/// </summary>
	public void TransitionRoomIn(Room r) {
		int ti;
		for (ti = 0; ti < Room.NUM_TILES; ti++) {
			if (r.fade_delay[ti] >= 0f) {
				r.fade_delay[ti] -= FRAMETIME_ACTUAL;
				if (r.fade_delay[ti] <= 0f) {
					if (cur_map.cur_room.tiles[ti].type != TileType.WATER) {
						pm_front.Single2(9, TileToPosition(ti), UnityEngine.Vector2.zero, 0f, 0f, 0f, 0f, UnityEngine.Vector2.one * 9.2f, UnityEngine.Vector2.zero, C_wall1, C_wall2, 1f, 1.2f);
						pm_add.RadialDebrisRegularInvert(35, TileToPosition(ti), 4, 1, 0f, 0.01f, 0.01f, 0.003f, 70f, 70f, 0.2f, 0.015f, 0.015f, C_wall1, C_wall2, 0.6f, 1.6f, 9.9f);
					}
				}
			}
			if (r.fade_delay[ti] <= 0f) {
				if (r.fade[ti] < 1f) {
					r.fade[ti] = r.fade[ti] + FRAMETIME_ACTUAL * 4f;
					if (r.fade[ti] >= 1f) {
						r.fade[ti] = 1f;
					}
				}
			}
		}
	}
	/// <summary>
	/// Enemies whose rot is not 0 only appear on difficulty 2. A block's manager index is written
	/// into its tile so AlertBlockCollision can find it. Each entity index is passed along for
	/// later SetEntityUsed calls.
	/// </summary>
	public void LoadRoomEntities(Room r) {
		/* Clear the shop state */
		in_shop = false;
		for (int ei = 0; ei < Room.MAX_ENTITIES; ei++) {
			switch (r.entity[ei].type) {
				case EntityType.ENEMY:
					if (difficulty == 2 || r.entity[ei].rot == 0) {
						enemy_manager.CreateEnemy(TileToPosition(r.entity[ei].tile_idx), (EnemyType)(r.entity[ei].subtype), r.entity[ei].props, ei);
					}
					break;
				case EntityType.BLOCK:
					int bi = block_manager.CreateBlock(r.entity[ei].tile_idx, (BlockType)(r.entity[ei].subtype), r.entity[ei].props, r.entity[ei].rot, ei);
					r.tiles[r.entity[ei].tile_idx].block_num = bi;
					break;
				case EntityType.ITEM:
					item_manager.CreateItem(TileToPosition(r.entity[ei].tile_idx), (ItemType)(r.entity[ei].subtype), ei);
					break;
				case EntityType.SPECIAL:
					break;
			}
		}
	}
	public void UpdateRoomItems(Room r) {
		item_manager.MaybeHideItems(r);
	}
	public void UpdateRoomEnemies(Room r) {
		enemy_manager.RemoveRandomEnemies(r.enemies_destroyed);
		enemy_manager.RedistributeEnemies();
	}
	public void SetEntityUsed(int idx) {
		cur_map.cur_room.SetEntityUsed(idx);
	}
	/// <summary>
	/// A block_num of -1 marks a tile with no block.
	/// </summary>
	public void AlertBlockCollision(int tile_idx, EntityBase eb) {
		if (cur_map.cur_room.tiles[tile_idx].block_num > -1) {
			block_manager.block[cur_map.cur_room.tiles[tile_idx].block_num].CollisionAlert(eb);
		}
	}
	/// <summary>
	/// Checks the tile under pos and its eight neighbours, skipping invalid ones, and scans every
	/// live block on each. An enemy within bomb_size plus its size is destroyed. Out to 3*bomb_size
	/// it is only stunned for 0.5 + (3b - d)/b: with b 10 and d 20 that is 1.5, falling to 0.5 at
	/// the outer edge. Only enemy projectiles within bomb_size are removed.
	/// </summary>
	public void BombExplosion(UnityEngine.Vector2 pos, float bomb_size, int bomb_damage) {
		int bi;
		for (int adj = 0; adj < 9; adj++) {
			bi = Room.PositionToTileValidate(pos + Room.tile_offset_pos[adj]);
			if (bi > -1) {
				for (int t = 0; t < BlockManager.MAX_BLOCKS; t++) {
					if (block_manager.block[t].alive) {
						if (block_manager.block[t].tile_idx == bi) {
							block_manager.block[t].MaybeExplode();
						}
					}
				}
			}
		}
		UnityEngine.Vector2 pos_diff;
		float dist;
		for (int ei = 0; ei < EnemyManager.MAX_ENEMIES; ei++) {
			if (enemy_manager.enemy[ei].alive) {
				Enemy e;
				e = enemy_manager.enemy[ei];
				pos_diff = e.position - pos;
				dist = pos_diff.magnitude;
				if (dist < bomb_size + e.size_world) {
					e.Destroy();
					e.ShockWave(1f);
				} else if (dist < bomb_size * 3f) {
					e.ShockWave(0.5f + (3f * bomb_size - dist) / bomb_size);
				}
			}
		}
		for (int proj_i = 0; proj_i < ProjManager.MAX_PROJECTILES; proj_i++) {
			if (proj_manager.projectile[proj_i].alive) {
				if (proj_manager.projectile[proj_i].team == TeamType.ENEMY) {
					Projectile p;
					p = proj_manager.projectile[proj_i];
					pos_diff = p.position - pos;
					dist = pos_diff.magnitude;
					if (dist < bomb_size) {
						p.Destroy(false);
					}
				}
			}
		}
	}
	/// <summary>
	/// Stuns every live enemy and clears all enemy projectiles, whatever their distance.
	/// </summary>
	public void StunAllEnemies(float stun_time) {
		for (int ei = 0; ei < EnemyManager.MAX_ENEMIES; ei++) {
			if (enemy_manager.enemy[ei].alive) {
				enemy_manager.enemy[ei].ShockWave(stun_time);
			}
		}
		for (int proj_i = 0; proj_i < ProjManager.MAX_PROJECTILES; proj_i++) {
			if (proj_manager.projectile[proj_i].alive) {
				if (proj_manager.projectile[proj_i].team == TeamType.ENEMY) {
					proj_manager.projectile[proj_i].Destroy(false);
				}
			}
		}
	}
	public void SpawnBreakableContents(UnityEngine.Vector2 pos) {
		// Random.Range with integer bounds excludes the maximum, so this is a 50/50 roll between 0
		// and 1. On difficulty 0, pod_type is replaced by minor energy.
		switch (Random.Range(0, 2)) {
			case 0:
				if (difficulty == 0) {
					item_manager.CreateItem(pos, ItemType.ENERGY_MINOR, -1);
				} else {
					item_manager.CreateItem(pos, pod_type, -1);
				}
				break;
			case 1:
				item_manager.CreateItem(pos, ItemType.ENERGY_MAJOR, -1);
				break;
		}
	}
	public void SpawnPoisonContents(UnityEngine.Vector2 pos) {
		// Either roll spawns minor energy.
		switch (Random.Range(0, 2)) {
			case 0:
				item_manager.CreateItem(pos, ItemType.ENERGY_MINOR, -1);
				break;
			case 1:
				item_manager.CreateItem(pos, ItemType.ENERGY_MINOR, -1);
				break;
		}
	}
}

}

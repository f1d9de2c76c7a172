/*
 * Holds RGame's shared helpers: palette setup, music crossfading, option labels, wave naming,
 * angle and score math, loading enemy data, and start-up. SetWorldColors fills the G_ palette from
 * a few base HSB values, and SetUIColors then derives UI tones from G_bg. PlayMusicTrack and
 * MusicFadeOut only record the requested track and fade settings in fields; UpdateMusicTrack must
 * run every frame to fade, switch tracks and push the volume. InitializeGlobals sets option
 * defaults before LoadFromDevice, then applies sound settings. Initialize runs the camera, colors,
 * platform settings, services and first music request in a fixed order.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;

namespace Ralvelia
{
	public partial class RGame
	{
		/// <summary>
		/// Rebuilds the whole world palette from the current world_color, then derives UI colors
		/// from the new G_bg. The three coloured cases share one set of formulas and differ only in
		/// their base hue, saturation and brightness, plus WORLD1's floor multipliers.
		/// </summary>
		public void SetWorldColors()
		{
		    // Every colour below except the fixed water, totem and background ones is derived from
		    // world_hue, world_sat and world_bright. Changing the base values here therefore
		    // shifts every floor, wall and shadow colour together.
		    switch (world_color)
		    {
		        case WorldColor.WORLD1:
		            world_hue = 0.6f;
		            world_sat = 0.9f;
		            world_shadow = 0.4f;
		            world_bright = 0.5f;
		            G_water1 = HSBColor.ConvertToColor(0, 0, 0);
		            G_water2 = HSBColor.ConvertToColor(0, 0, 0);
		            // WORLD1 floors are 0.55 and 0.2 of world_bright (0.275 and 0.1 at brightness
		            // 0.5). The other worlds use 0.4 and 0.1.
		            G_floor1 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.55f);
		            G_floor2 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.2f);
		            G_wall1 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright);
		            G_wall2 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.4f);
		            // Walls 3 to 7 add to brightness while lowering saturation. For WORLD1 the
		            // brightness values passed are 0.7, 0.9, 1.0, 1.1 and 1.2, so the later ones
		            // go past 1.0.
		            G_wall3 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright + 0.2f);
		            G_wall4 = HSBColor.ConvertToColor(world_hue, world_sat * 0.8f, world_bright + 0.4f);
		            G_wall5 = HSBColor.ConvertToColor(world_hue, world_sat * 0.6f, world_bright + 0.5f);
		            G_wall6 = HSBColor.ConvertToColor(world_hue, world_sat * 0.4f, world_bright + 0.6f);
		            G_wall7 = HSBColor.ConvertToColor(world_hue, world_sat * 0.2f, world_bright + 0.7f);
		            // The fourth argument is passed as the shadow colour's alpha. With
		            // world_shadow 0.4 that gives 0.28 for floor, 0.2 for wall and 0.4 for room
		            // shadows.
		            G_shadow_floor = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.6f, world_shadow * 0.7f);
		            G_shadow_wall = HSBColor.ConvertToColor(world_hue, world_sat, world_bright, world_shadow * 0.5f);
		            G_shadow_room = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 1.2f, world_shadow);
					// The totem colours are the same fixed values in every world case, independent
					// of world_hue.
					G_totem0 = HSBColor.ConvertToColor(0.08f, 0.37f, 0.48f);
					G_totem1 = HSBColor.ConvertToColor(0.08f, 0.35f, 0.60f);
					G_totem2 = HSBColor.ConvertToColor(0.08f, 0.33f, 0.72f);
					G_bg = HSBColor.ConvertToColor(0, 0, 0);	
		            G_overlay_brightness = 1.05f;
		            break;
		        case WorldColor.WORLD2:
		            world_hue = 0.02f;
		            world_sat = 0.95f;
		            world_shadow = 0.4f;
		            world_bright = 0.52f;
		            G_water1 = HSBColor.ConvertToColor(0, 0, 0);
		            G_water2 = HSBColor.ConvertToColor(0, 0, 0);
		            G_floor1 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.4f);
		            G_floor2 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.1f);
		            G_wall1 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright);
		            G_wall2 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.4f);
		            G_wall3 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright + 0.2f);
		            G_wall4 = HSBColor.ConvertToColor(world_hue, world_sat * 0.8f, world_bright + 0.4f);
		            G_wall5 = HSBColor.ConvertToColor(world_hue, world_sat * 0.6f, world_bright + 0.5f);
		            G_wall6 = HSBColor.ConvertToColor(world_hue, world_sat * 0.4f, world_bright + 0.6f);
		            G_wall7 = HSBColor.ConvertToColor(world_hue, world_sat * 0.2f, world_bright + 0.7f);
		            G_shadow_floor = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.6f, world_shadow * 0.7f);
		            G_shadow_wall = HSBColor.ConvertToColor(world_hue, world_sat, world_bright, world_shadow * 0.5f);
		            G_shadow_room = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 1.2f, world_shadow);
					G_totem0 = HSBColor.ConvertToColor(0.08f, 0.37f, 0.48f);
					G_totem1 = HSBColor.ConvertToColor(0.08f, 0.35f, 0.60f);
					G_totem2 = HSBColor.ConvertToColor(0.08f, 0.33f, 0.72f);
					G_bg = HSBColor.ConvertToColor(0, 0, 0);
		            G_overlay_brightness = 1.05f;
		            break;
		        // SURVIVAL assigns nothing, so the G_ palette keeps whatever an earlier call set.
		        // SetUIColors still runs and color_blend is still reset.
		        case WorldColor.SURVIVAL:
		            break;
		        case WorldColor.BONUS:
		            world_hue = 0.72f;
		            world_sat = 0.95f;
		            world_shadow = 0.4f;
		            world_bright = 0.65f;
		            G_water1 = HSBColor.ConvertToColor(0, 0, 0);
		            G_water2 = HSBColor.ConvertToColor(0, 0, 0);
		            G_floor1 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.4f);
		            G_floor2 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.1f);
		            G_wall1 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright);
		            G_wall2 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.4f);
		            G_wall3 = HSBColor.ConvertToColor(world_hue, world_sat, world_bright + 0.2f);
		            G_wall4 = HSBColor.ConvertToColor(world_hue, world_sat * 0.8f, world_bright + 0.4f);
		            G_wall5 = HSBColor.ConvertToColor(world_hue, world_sat * 0.6f, world_bright + 0.5f);
		            G_wall6 = HSBColor.ConvertToColor(world_hue, world_sat * 0.4f, world_bright + 0.6f);
		            G_wall7 = HSBColor.ConvertToColor(world_hue, world_sat * 0.2f, world_bright + 0.7f);
		            G_shadow_floor = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 0.6f, world_shadow * 0.7f);
		            G_shadow_wall = HSBColor.ConvertToColor(world_hue, world_sat, world_bright, world_shadow * 0.5f);
		            G_shadow_room = HSBColor.ConvertToColor(world_hue, world_sat, world_bright * 1.2f, world_shadow);
					G_totem0 = HSBColor.ConvertToColor(0.08f, 0.37f, 0.48f);
					G_totem1 = HSBColor.ConvertToColor(0.08f, 0.35f, 0.60f);
					G_totem2 = HSBColor.ConvertToColor(0.08f, 0.33f, 0.72f);
					G_bg = HSBColor.ConvertToColor(0, 0, 0);
		            G_overlay_brightness = 1.05f;
		            break;
		    }

		    // Must follow the switch, because the UI shades are computed from the G_bg just
		    // assigned.
		    SetUIColors();

		    // color_blend is set back to 1.0 after every palette rebuild.
		    color_blend = 1.0f;
		}
		/// <summary>
		/// Builds four UI shades around G_bg and a fifth halfway to C_white. Multiplying a Unity
		/// Color by a float also scales alpha, which is why alpha is forced back to 1 on each
		/// scaled shade.
		/// </summary>
		public void SetUIColors()
		{
		    G_ui0 = G_bg * 0.8f;   G_ui0.a = 1;
		    // G_ui1 is G_bg unchanged, including its alpha. With the black G_bg that every world
		    // case sets, G_ui0 to G_ui3 all come out black.
		    G_ui1 = G_bg      ;
		    G_ui2 = G_bg * 1.15f;  G_ui2.a = 1;
		    G_ui3 = G_bg * 1.3f;   G_ui3.a = 1;
			// This is the per-channel average of G_ui3 and C_white, so it is lighter than G_ui3
			// whatever the background.
			G_ui4 = (G_ui3 + C_white) * .5f;  G_ui4.a = 1;
		}

        /// <summary>
        /// Requests a track. With instant false, or when a different track is still audible
        /// (music_fade &gt; 0), it only schedules a fade-out; UpdateMusicTrack later starts
        /// music_track_next. Otherwise it starts the track at once at full fade.
        /// </summary>
        public void PlayMusicTrack(int track, bool instant = false)
        {            
            // The immediate path needs instant true, plus either the same track or a silent
            // current track (music_fade already 0).
            if ((music_track_playing != track && music_fade > 0.0f) || instant == false)
            {
                music_track_next = track;
                music_fade_out = true;
                // A fade speed of 2 with music_fade at 1 reaches silence once FRAMETIME_ACTUAL has
                // added up to 0.5.
                music_fade_speed = 2.0f;            
            }
            else
            {	
                music_track_playing = track;
                // -1 marks that no track is waiting to be started.
                music_track_next = -1;

                music_fade = 1.0f;
                music_fade_out = false;

                audio.PlayMusic(track, false);
            }
        }

        /// <summary>
        /// Per-frame step of the music state machine. While music_track_next differs from
        /// music_track_playing, it fades out and then switches. Once they match, it ramps
        /// music_fade and music_volume back toward 1. The product of the two is sent to the audio
        /// layer on every call.
        /// </summary>
        public void UpdateMusicTrack()
        {
            if (music_track_next != music_track_playing)
            {			                            
                // Clamped at 0 so the product below cannot go negative.
                music_fade = Mathf.Max(0.0f, music_fade - RGame.FRAMETIME_ACTUAL * music_fade_speed);
	
                // if done fading out
                if (music_fade * music_volume <= 0.0f)
                {
                    // After MusicFadeOut, music_track_next is -1. It then stays unequal to the
                    // playing track, so the music stays silent at fade 0 until another track is
                    // requested.
                    if (music_track_next != -1)
                    {
                        audio.PlayMusic(music_track_next, false);
                        // The new track starts at full fade with no fade-in.
                        music_fade = 1.0f;
                        music_track_playing = music_track_next;
                    }
                }
            }
			else
			{			
				// Both values climb by 2 per accumulated unit of FRAMETIME_ACTUAL and stop at 1.0.
				// From 0 they are back to full after 0.5.
				music_fade = Mathf.Min(1.0f, music_fade + RGame.FRAMETIME_ACTUAL * 2.0f);	
				music_volume = Mathf.Min(1.0f, music_volume + RGame.FRAMETIME_ACTUAL * 2.0f);	
			}	
            audio.AdjustMusicVolume(music_fade * music_volume);
        }

        /// <summary>
        /// Fades the current music to silence at fade_spd without queuing a follow-up track. The
        /// fade itself happens in UpdateMusicTrack.
        /// </summary>
        public void MusicFadeOut(float fade_spd = 0.5f)
        {
            music_fade_speed = fade_spd;
            music_fade_out = true;
            music_track_next = -1;
        }

        /// <summary>
        /// Zeroes the per-type sound counters kept in RGame's fields.
        /// </summary>
        public void ResetSoundCounts()
        {
            sound_spawn = 0;
            sound_hit = 0;
            sound_destroy_sm = 0;
            sound_destroy_lg = 0;
            sound_shield = 0;
        }

        /// <summary>
        /// Reports achievement id to GameServices first, then shows the text s as a popup. If
        /// CreateUIElement returns -1, the achievement is still reported, but no popup appears and
        /// achieve_timer does not advance.
        /// </summary>
        public void NewAchievement(string s, int id)
        {
            GameServices.SetAchievementComplete(id);

			// Given InitUISizes, the popup's y equals UI_BOTTOM - 45.
			int ui = ui_pause.CreateUIElement(RGame.SCREEN_CENTER + Vector2.up * (TOP_OFFSET - 45), 8100, UIElementType.ACHIEVEMENT_POPUP, s);
		
			if (ui > -1)
			{
				ui_pause.ui_element[ui].death_timer = 4.0f;
				// Each popup takes the current achieve_timer as its start offset, and the timer
				// then grows by 4. Three popups in a row get 0, 4 and 8, which matches each one's
				// 4-second lifetime.
				ui_pause.ui_element[ui].anim_state3 = achieve_timer;
				
				achieve_timer += 4.0f;
			}
        }

        /// <summary>
        /// Sets defaults first, so LoadFromDevice overrides only what it loads. ResetSound runs
        /// afterwards so the audio layer uses the loaded volumes, not the defaults.
        /// </summary>
        public void InitializeGlobals()
        {
            achievements = new Achievements(this);

            option_sfx = true;

            // Holds one Stats entry per difficulty level, indexed by difficulty.
            high_scores = new Stats[NUM_DIFFICULTIES];
            for (int d = 0; d < NUM_DIFFICULTIES; d++)
            {
                high_scores[d] = new Stats();
            }

            option_volume_music = 3;
            option_volume_sfx = 3;


            option_brightness = 1;

            // Must stay after the defaults above and before ResetSound.
            LoadFromDevice();

            ResetSound();

            // Cheats are on in the Unity editor or when ss_mode is set, and off otherwise.
            if (ss_mode || UnityEngine.Application.isEditor)
                cheats = true;
            else
                cheats = false;

            pause_hide = false;
        }
	    /// <summary>
	    /// Pushes the option levels (0 to 4) into the audio layer. Level 0 turns effects volume to
	    /// 0 or disables music. Other levels scale the modifiers linearly: sfx 3 gives 0.36 and
	    /// music 3 gives 0.99, while music 4 gives 1.32.
	    /// </summary>
	    public void ResetSound()
	    {
	        game_manager.audio_layer_script.volume_fx = option_volume_sfx > 0 ? 1.0f : 0.0f;
            game_manager.audio_layer_script.music_enabled = option_volume_music > 0;

			UnityAudioLayer.SOUND_VOLUME_MODIFIER = option_volume_sfx * 0.12f;
			UnityAudioLayer.MUSIC_VOLUME_MODIFIER = option_volume_music * 0.33f;

            // These run after the modifiers are set.
            audio.InitVolumeLevels();
            audio.InitMusicVolume();
        }

        /// <summary>
        /// The following getters turn stored option indices into menu labels and return "?" for any
        /// index outside their table. The tables differ: particles start at MEDIUM, and auto-fire 0
        /// means ON.
        /// </summary>
        public string GetSFXVolume()
        {
            switch (option_volume_sfx)
            {
                case 0: return "OFF"; break;
                case 1: return "LOW"; break;
                case 2: return "MEDIUM"; break;
                case 3: return "HIGH"; break;
                case 4: return "MAX"; break;
                default: return "?"; break;
            }
        }
        public string GetMusicVolume()
        {
            switch (option_volume_music)
            {
                case 0: return "OFF"; break;
                case 1: return "LOW"; break;
                case 2: return "MEDIUM"; break;
                case 3: return "HIGH"; break;
                case 4: return "MAX"; break;
                default: return "?"; break;
            }
        }

        /// <summary>
        /// Level 0 is labelled MIN rather than OFF, unlike the volume options.
        /// </summary>
        public string GetBGBrightness()
        {
            switch (option_brightness)
            {
                case 0: return "MIN"; break;
                case 1: return "LOW"; break;
                case 2: return "MEDIUM"; break;
                case 3: return "HIGH"; break;
                case 4: return "MAX"; break;
                default: return "?"; break;
            }
        }

        /// <summary>
        /// Reads the static UnityManager settings, not RGame fields.
        /// </summary>
        public string GetGameTextures()
        {
            switch (UnityManager.itexture)
            {
                case 0: return "LOW"; break;
                case 1: return "HIGH"; break;
                default: return "?"; break;
            }
        }

        public string GetUITextures()
        {
            switch (UnityManager.itexture_ui)
            {
                case 0: return "LOW"; break;
                case 1: return "HIGH"; break;
                default: return "?"; break;
            }
        }

        public string GetParticles()
        {
            switch (UnityManager.iparticles)
            {
                case 0: return "MEDIUM"; break;
                case 1: return "HIGH"; break;
                case 2: return "MAX"; break;
                default: return "?"; break;
            }
        }
		
        public string GetStickRange()
        {
            switch (opt_vc_size)
            {
                case 0: return "SMALL"; break;
                case 1: return "MEDIUM"; break;
                case 2: return "LARGE"; break;
                case 3: return "MAX"; break;
                default: return "?"; break;
            }
        }

        public string GetAutoFire()
        {
            switch (opt_auto_aim)
            {
                case 0: return "ON"; break;
                case 1: return "MOVEMENT"; break;
                case 2: return "NONE"; break;
                default: return "?"; break;
            }
        }
        public string GetFloatingStick()
        {
            switch (opt_floating_stick)
            {
                case 0: return "OFF"; break;
                case 1: return "FLOATING"; break;
                case 2: return "FAST FLOATING"; break;

                default: return "?"; break;
            }
        }
		public string GetShipAcceleration()
        {
            switch (opt_ship_accel)
            {
                case 0: return "SMOOTH"; break;
                case 1: return "NORMAL"; break;
                case 2: return "QUICK"; break;
                default: return "?"; break;
            }
        }
        /// <summary>
        /// The two boolean options map directly to a pair of labels.
        /// </summary>
        public string GetFlipSticks()
        {
            if (opt_vc_flip == false)
            {
                return "NORMAL";
            }
            else
            {
                return "FLIPPED";
            }
        }
		
        public string GetAbilityButton()
        {
            if (opt_button_left == false)
            {
                return "FIRE SIDE";
            }
            else
            {
                return "MOVE SIDE";
            }
        }
		
		/// <summary>
		/// A negative wave means the current wave. Wave 0 of each WAVES_PER_CHAPTER block is the bonus wave,
		/// named by block number. The others get a running number that adds 10 per block, so
		/// numbering stays continuous only when each block holds ten regular waves (WAVES_PER_CHAPTER of 11).
		/// </summary>
		public string GetWaveName(int wave = -1)
		{
			if (wave < 0)
				wave = this.wave_num;
		
			// With a WAVES_PER_CHAPTER of 11, wave 11 gives mod 0 and div 1, so "BONUS 1". Wave 12
			// gives mod 1 and div 1, so "WAVE 11". Wave 0 gives "BONUS 0".
			int wave_mod = wave % WAVES_PER_CHAPTER;
			int wave_div = (wave / WAVES_PER_CHAPTER);
						
			if (wave_mod == 0)
				return "BONUS " + wave_div.ToString();
			
			return "WAVE " + (wave_mod + (wave_div * 10)).ToString();
		}

		/// <summary>
		/// Short form of GetWaveName with the same numbering: "B" plus the block number for bonus
		/// waves, otherwise the bare number. Wave 23 with 11 per block yields "21".
		/// </summary>
		public string GetWaveNameNum(int wave = -1)
		{
			if (wave < 0)
				wave = this.wave_num;
		
			int wave_mod = wave % WAVES_PER_CHAPTER;
			int wave_div = (wave / WAVES_PER_CHAPTER);
						
			if (wave_mod == 0)
				return "B" + wave_div.ToString();
			
			return (wave_mod + (wave_div * 10)).ToString();
		
		}
		
		/// <summary>
		/// Returns the first wave after the bonus wave of the block containing wave. With 11 per
		/// block, waves 0 to 10 give 1, and waves 11 to 21 give 12, including bonus wave 11 itself.
		/// </summary>
		public int GetCheckpointWave(int wave = -1)
		{
			if (wave < 0)
				wave = wave_num;

			return (wave / WAVES_PER_CHAPTER) * WAVES_PER_CHAPTER + 1;
		}


		/// <summary>
		/// Uses the current wave_num, since GetCheckpointWave is called with its default -1.
		/// </summary>
		public string GetCheckpointWaveName()
		{
			return GetWaveName(GetCheckpointWave());
		}

		public bool IsBonusWave()
		{
			// Wave 0 and every multiple of WAVES_PER_CHAPTER count as bonus waves.
			return(wave_num % WAVES_PER_CHAPTER == 0);
		}

        /// <summary>
        /// Wave 32 ends the game only on difficulty 0, while wave 54 ends it on every difficulty.
        /// With 11 waves per block these display as "WAVE 30" and "WAVE 50".
        /// </summary>
        public bool IsFinalWave()
        { 
            if(difficulty == 0 && wave_num == 32)
            {
                return true;
            }

            if(wave_num == 54)
            {
                return true;
            }
                
            return false;        
        }
		
		/// <summary>
		/// The ability lookups below share one switch shape and use "ERROR" (or icon 151) for any
		/// Ability not listed.
		/// </summary>
		public string GetAbilityName(Ability a)
		{
		    switch (a)
		    {
		        case Ability.BOMB:          return "ANNIHILATOR";   break;
		        case Ability.DRONE:         return "COLLABORATOR";  break;
		        case Ability.WARP:          return "TRANSLOCATOR";  break;
		        case Ability.SLOW_MO:       return "DECELERATOR";   break;
		        default:                    return "ERROR";   	   break;
		    }
		}
		public string GetAbilityDesc(Ability a)
		{
		    switch (a)
		    {
		        case Ability.BOMB:          return "DESTROY ALL NEARBY ENEMIES"; 	break;
		        case Ability.DRONE:         return "SPAWN A DRONE FOR 20 SECONDS";  break;
		        case Ability.WARP:          return "WARP TO A SAFE LOCATION";   				break;
		        case Ability.SLOW_MO:       return "SLOW DOWN THE ACTION FOR 15 SECONDS";   	break;		        
		        default:                    return "ERROR";   							   	break;
		    }
		}
		/// <summary>
		/// Second description line. BOMB and SLOW_MO return an empty string, which is different
		/// from the "ERROR" returned for unlisted abilities.
		/// </summary>
		public string GetAbilityDesc2(Ability a)
		{
		    switch (a)
		    {
		        case Ability.BOMB:          return "";					break;
		        case Ability.DRONE:         return "[2 USES PER FULL BAR]";   		break;
		        case Ability.WARP:          return "[2 USES PER FULL BAR]"; 			break;
		        case Ability.SLOW_MO:       return "";   	break;		        
		        default:                    return "ERROR";   							   	break;
		    }
		}
		public string GetAbilityUnlock(Ability a)
		{
		    switch (a)
		    {
		        case Ability.BOMB:          return "";					break;
		        case Ability.DRONE:         return "1 ACHIEVEMENT TO UNLOCK";   		break;
		        case Ability.WARP:          return "2 ACHIEVEMENTS TO UNLOCK";  		break;
		        case Ability.SLOW_MO:       return "3 ACHIEVEMENTS TO UNLOCK";   	break;		        
		        default:                    return "ERROR";   							   	break;
		    }
		}
		public int GetAbilityIcon(Ability a)
		{
		    switch (a)
		    {
		        case Ability.BOMB:          return 102;     break;
		        case Ability.DRONE:         return 103;     break;
		        case Ability.WARP:          return 104;     break;
		        case Ability.SLOW_MO:       return 105;     break;		        
		        default:                    return 151;     break;
		    }
		}
		/// <summary>
		/// Unlisted powerups get icon 10 here and an empty name in GetPowerupName.
		/// </summary>
		public int GetPowerupIcon(Powerup p)
		{
		    switch (p)
		    {
		        case Powerup.DAMAGE:        return 88;     break;
		        case Powerup.RAPID:         return 89;     break;
		        case Powerup.REFLEX:        return 87;     break;
		        case Powerup.WIDE:          return 90;     break;
		        default:                    return 10;     break;
		    }
		}
		public string GetPowerupName(Powerup p)
		{
		    switch (p)
		    {
		        case Powerup.DAMAGE:        return "DOUBLE DAMAGE";     break;
		        case Powerup.RAPID:         return "RAPID FIRE";     break;
		        case Powerup.REFLEX:        return "REFLECTOR";     break;
		        case Powerup.WIDE:          return "WIDE BLAST";     break;
		        default:                    return "";     break;
		    }
		}
		
        /// <summary>
        /// Only darkens. A brightness below 1 scales r, g and b, so (0.8, 0.4, 0.2) at 0.5 becomes
        /// (0.4, 0.2, 0.1). Values of 1 or more return the colour unchanged, and alpha is never
        /// touched.
        /// </summary>
        public Color AdjustBrightness(Color color, float brightness)
        {
            Color fade_color = color;
            if (brightness < 1.0f)
            {
                fade_color.r = fade_color.r * brightness;
                fade_color.g = fade_color.g * brightness;
                fade_color.b = fade_color.b * brightness;
            }
            return fade_color;
        }

        /// <summary>
        /// Linear remap, taking the maximum before the minimum for each range. Value 5 in [0, 10]
        /// maps to [100, 200] as 0.5 * 100 + 100 = 150. Nothing is clamped, so inputs outside
        /// range_1 extrapolate. Equal range_1 bounds make the float division give infinity or NaN
        /// rather than throw.
        /// </summary>
        public float MapRange(float range_1_max, float range_1_min, float value_1, float range_2_max, float range_2_min)
        {
            float range_1 = range_1_max - range_1_min;
            float mapped = (value_1 - range_1_min) / (range_1);
            float value_2 = mapped * (range_2_max - range_2_min) + range_2_min;

            return value_2;
        }

        /// <summary>
        /// b_weight 0 returns a and 1 returns b. With a = 0, b = 8 and weight 0.25 it returns 2.
        /// </summary>
        public float WeightedAverage(float a, float b, float b_weight)
        {
            return a * (1.0f - b_weight) + b * b_weight;
        }

        /// <summary>
        /// The bytes widen to int, so Unity's integer Random.Range is used with max exclusive. min
        /// 0 and max 5 give 0 to 4, and equal bounds return min.
        /// </summary>
        public byte RandomByteRange(byte min, byte max)
        {
            return (byte)UnityEngine.Random.Range(min, max);
        }

        public bool RandomBool()
        {
            // The float Random.Range includes both ends. The value 0.5 itself returns false.
            float f = UnityEngine.Random.Range(0.0f, 1.0f);
            return f < 0.5f ? true : false;
        }

        public Vector2 RandomUnitVector()
        {
            // Mathf.Sin and Mathf.Cos take radians, so this draws from a full turn only if
            // DEGREES_360 holds 2π.
            float angle = UnityEngine.Random.Range(0.0f, RGame.DEGREES_360);
            return AngleToVector(angle);
        }

        /// <summary>
        /// Angle 0 points along -y and increases toward +x: 0 gives (0, -1) and a quarter turn
        /// gives (1, 0).
        /// </summary>
        public Vector2 AngleToVector(float angle)
        {
            Vector2 vec = Vector2.zero;

            vec.x = Mathf.Sin(angle);
            vec.y = -Mathf.Cos(angle);

            return vec;
        }

        public float VectorToAngle(Vector2 vec)
        {
            // Inverse of AngleToVector: (0, -1) gives Atan2(0, 1) = 0, and (1, 0) gives a quarter
            // turn.
            return Mathf.Atan2(vec.x, -vec.y);
        }
        
        /// <summary>
        /// Euclidean distance between the two points. The argument order does not matter.
        /// </summary>
        public float PointDistance(Vector2 vec1, Vector2 vec2)
        {
            Vector2 vec3 = Vector2.zero;

            vec3.x = vec1.x - vec2.x;
            vec3.y = vec1.y - vec2.y;

            return vec3.magnitude;
        }

        /// <summary>
        /// Angle of vec1 as seen from vec2, measured from +x with y negated. This is a different
        /// zero and direction from AngleToVector: vec1 = (1, 0) and vec2 = (0, 0) give 0 here, but
        /// a quarter turn from VectorToAngle.
        /// </summary>
        public float PointDirection(Vector2 vec1, Vector2 vec2)
        {
            Vector2 vec3;

            vec3.x = vec1.x - vec2.x;
            vec3.y = vec1.y - vec2.y;

            return Mathf.Atan2(-vec3.y, vec3.x);
        }

        /// <summary>
        /// C#'s % keeps the sign of a1, so the remainder lies strictly within ±DEGREES_360, and one
        /// correction folds it into [-DEGREES_180, DEGREES_180]. In degree terms, 270 becomes -90,
        /// -270 becomes 90, and exactly ±180 is left as is.
        /// </summary>
        public float ClampAngle(float a1)
        {
            float new_angle = a1 % DEGREES_360;
            if (new_angle > DEGREES_180)
            {
                new_angle -= DEGREES_360;
            }
            else if (new_angle < -DEGREES_180)
            {
                new_angle += DEGREES_360;
            }
            return new_angle;
        }
        /// <summary>
        /// Signed shortest turn from a1 to a2. In degree terms, a1 = 170 and a2 = -170 give a raw
        /// difference of -340. angle_1 then becomes -190, so the result is +20.
        /// </summary>
        public float AngleDiff(float a1, float a2)
        {
            float angle_1 = ClampAngle(a1);
            float angle_2 = ClampAngle(a2);

            float adiff = angle_2 - angle_1;

            // Differences already under half a turn need no wrapping.
            if (Mathf.Abs(adiff) < DEGREES_180) return adiff;

            if (angle_1 > angle_2)
            {
                angle_1 -= DEGREES_360;
            }
            else
            {
                angle_1 += DEGREES_360;
            }


            adiff = angle_2 - angle_1;

            return adiff;
        }

		/// <summary>
		/// Uses the current difficulty. Any index other than 1 or 2 falls back to the first name.
		/// </summary>
		public string GetDifficultyName()
		{
			return GetDifficultyName(difficulty);
		}
		
        public string GetDifficultyName(int diff)
        {
			switch(diff)
			{
				case 0: return difficulty_string[0]; break;
				case 1: return difficulty_string[1]; break;
				case 2: return difficulty_string[2]; break;
				default: return difficulty_string[0]; break;
			}
        }

        /// <summary>
        /// Adds comma thousands separators: 1234567 becomes "1", "234" and "567", giving
        /// "1,234,567". Values below 1000, including all negatives, use plain ToString. The top
        /// group is never split further, so 1234567890123 becomes "1234,567,890,123".
        /// </summary>
        public string ConvertToScore2(long i)
        {
            string s = "";

            if (i >= 1000000000)
            {
                s += ((i - (i % 1000000000)) / 1000000000).ToString();
                s += ",";
                // Each inner group is isolated by subtracting remainders, then zero-padded so that
                // 1002003 reads "1,002,003".
                s += PadThousandString((((i % 1000000000) - (i % 1000000)) / 1000000));
                s += ",";
                s += PadThousandString((((i % 1000000) - (i % 1000)) / 1000));
                s += ",";
                s += PadThousandString(i % 1000);
                return s;
            }
            else if (i >= 1000000)
            {
                s += ((i - (i % 1000000)) / 1000000).ToString();
                s += ",";
                s += PadThousandString((((i % 1000000) - (i % 1000)) / 1000));
                s += ",";
                s += PadThousandString(i % 1000);
                return s;
            }
            else if (i >= 1000)
            {
                s += ((i - (i % 1000)) / 1000).ToString();
                s += ",";
                s += PadThousandString((i % 1000));
                return s;
            }
            return i.ToString();
        }
        /// <summary>
        /// Pads a group of 0 to 999 to three digits: 7 becomes "007" and 45 becomes "045".
        /// </summary>
        public string PadThousandString(long i)
        {
            if (i >= 100)
                return i.ToString();
            else if (i >= 10)
                return "0" + i.ToString();
            else
                return "00" + i.ToString();
        }


        /// <summary>
        /// Reads enemy stats from a line-per-value text resource into enemy_manager.enemy_data. A
        /// header containing Map.ENEMY_ID is followed by two integer lines, the second a record
        /// count, and then fixed-order records. Returns false on a missing asset or header.
        /// Malformed numbers, unknown enum names or a file that ends early throw out of the Parse
        /// calls, leaving earlier records already written.
        /// </summary>
        public bool LoadEnemyData()
        {
            string name = "Maps" + DIR_SEP + "Devastator_Enemy_Data";

            TextAsset asset = (TextAsset)Resources.Load(name, typeof(TextAsset));
            if (asset == null)
            {
                UnityEngine.Debug.Log("ENEMY DATA NOT FOUND");
                return false;
            }

            StringReader tr = new StringReader(asset.text);
            if (tr == null)
            {
                UnityEngine.Debug.Log("ENEMY NOT READABLE");
                return false;
            }

            string s = tr.ReadLine(); //Enemy Data
            if (s.Contains(Map.ENEMY_ID) == false)
            {
                UnityEngine.Debug.Log("ENEMY ID NOT PRESENT");
                return false;
            }
            int v = int.Parse(tr.ReadLine());

            // The second integer line is the number of records that follow.
            int num = int.Parse(tr.ReadLine());

            //in order to account for future enemy types not yet defined
            //limit number of enemy types read to number of enemies we have
            if (num > (int)EnemyType.NUM)
            {
                UnityEngine.Debug.Log("Enemy list contains more enemies than there are types");
                num = (int)EnemyType.NUM;
            }

            for (int q = 0; q < num; q++)
            {
                Enemy enemy;

                string str_etype = tr.ReadLine();
                // Enum.Parse requires the line to name an EnumType member, or it throws. Each
                // record starts with a type name and a fallback index.
                int int_etype = (int)System.Enum.Parse(typeof(EnemyType), str_etype);

                int index = int.Parse(tr.ReadLine());

                // Only parsed values 1 to NUM-1 select a slot by type. Value 0, or anything else,
                // uses the index line instead.
                if (int_etype > 0 && int_etype < (int)EnemyType.NUM)
                {
                    enemy = enemy_manager.enemy_data[int_etype];
                }
                else // if an enemy type doesn't exist in this build, use index to assign it to a generic enemy
                {
                    enemy = enemy_manager.enemy_data[index];   
                }

                // The lines from here to the end of the record must appear exactly in this order,
                // as each ReadLine consumes the next field. Floats use the invariant culture, so
                // the file needs '.' decimals whatever the device locale.
                enemy.toughness = int.Parse(tr.ReadLine());

                enemy.points = int.Parse(tr.ReadLine());
                enemy.insane_hp = int.Parse(tr.ReadLine());
                enemy.min_head_turn_speed = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.max_head_turn_speed = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.insane_move_mod = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.max_init_refire = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
				enemy.explosion_directions = int.Parse(tr.ReadLine());
                enemy.avoid_enemy = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.proj_push = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.damage_stun = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.min_move_speed = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.max_move_speed = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.min_turn_speed = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.max_turn_speed = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.move_goal_size = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);



                // A second type name and index pair selects gen_type with the same rule as the
                // slot above.
                str_etype = tr.ReadLine();
                int_etype = (int)System.Enum.Parse(typeof(EnemyType), str_etype);

                index = int.Parse(tr.ReadLine());

                if (int_etype > 0 && int_etype < (int)EnemyType.NUM)
                {
                    enemy.gen_type = (EnemyType)int_etype;
                }
                else // if an enemy type doesn't exist in this build, use index to assign it to a generic enemy
                {
                    enemy.gen_type = (EnemyType)index;
                }


                enemy.gen_rate = int.Parse(tr.ReadLine());
                enemy.hp = int.Parse(tr.ReadLine());
                enemy._deceleration = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy._size_world = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy._size_entity = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.scale_head = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);

                // Each texture field is two lines, a name and an index, so both lines are read to
                // keep the reader aligned.
                str_etype = tr.ReadLine();
                index = int.Parse(tr.ReadLine());
                enemy.tex_head1 = ConvertTexture0(str_etype, index);

                str_etype = tr.ReadLine();
                index = int.Parse(tr.ReadLine());
                enemy.tex_head2 = ConvertTexture0(str_etype, index);

                str_etype = tr.ReadLine();
                index = int.Parse(tr.ReadLine());
                enemy.tex_eyes = ConvertTexture0(str_etype, index);

                enemy.scale_shadow = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);

                str_etype = tr.ReadLine();
                index = int.Parse(tr.ReadLine());
                enemy.tex_shadow = ConvertTexture0(str_etype, index);

                enemy.scale_body = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.scale_body2 = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);

                str_etype = tr.ReadLine();
                index = int.Parse(tr.ReadLine());
                enemy.tex_body1 = ConvertTexture0(str_etype, index);

                str_etype = tr.ReadLine();
                index = int.Parse(tr.ReadLine());
                enemy.tex_body2 = ConvertTexture0(str_etype, index);

                str_etype = tr.ReadLine();
                index = int.Parse(tr.ReadLine());
                enemy.tex_body3 = ConvertTexture0(str_etype, index);

                enemy.head_offset_dist = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);

                enemy.body_rotate_const = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.body_rotate_speed = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.anim_turn_amt = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.anim_turn_const = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);

                str_etype = tr.ReadLine();
                // Motion styles are stored by enum member name.
                enemy.head_motion = (HeadMotion)System.Enum.Parse(typeof(HeadMotion), str_etype);

                str_etype = tr.ReadLine();
                enemy.body_motion = (BodyMotion)System.Enum.Parse(typeof(BodyMotion), str_etype);

                // Three colours follow, each as hue, saturation and brightness lines.
                enemy.c1_hue = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.c1_sat = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.c1_bri = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.c2_hue = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.c2_sat = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.c2_bri = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.c3_hue = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.c3_sat = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
                enemy.c3_bri = float.Parse(tr.ReadLine(), CultureInfo.InvariantCulture);
            }

            UnityEngine.Debug.Log("Finished loading enemies");

            return true;
        }
		
        /// <summary>
        /// Parses temp_name as an AtlasIndex0 member name and returns its integer value. A name
        /// that is not a member throws.
        /// </summary>
        public int ConvertTexture0(string temp_name, int temp_idx)
        {
            return (int)System.Enum.Parse(typeof(AtlasIndex0), temp_name);
        }
		

		
        /// <summary>
        /// Half-extents come from the camera's orthographic size, which is half the view height,
        /// widened by the screen ratio. With ortho size 192 and ratio 1.5, SIDE_OFFSET is 288 and
        /// the UI bounds span 576 by 384 around SCREEN_CENTER.
        /// </summary>
        public void InitUISizes()
        {
            TOP_OFFSET = UnityCamera.ortho_size;
            SIDE_OFFSET = TOP_OFFSET * UnityManager.ratio;
			
			
			// VIEW_WIDTH and VIEW_HEIGHT use a fixed 384 height, separate from the camera size.
			VIEW_WIDTH = 384.0f * UnityManager.ratio;
			VIEW_HEIGHT = 384.0f;
			
            // UI_TOP is SCREEN_CENTER.y minus TOP_OFFSET, so y grows toward UI_BOTTOM in these
            // coordinates.
            UI_TOP = SCREEN_CENTER.y - TOP_OFFSET;
            UI_BOTTOM = SCREEN_CENTER.y + TOP_OFFSET;
            UI_LEFT = SCREEN_CENTER.x - SIDE_OFFSET;
            UI_RIGHT = SCREEN_CENTER.x + SIDE_OFFSET;
        }
		



        /// <summary>
        /// Start-up sequence. It sets the state machine to GS_INIT, then prepares the camera,
        /// palette and platform values before the control UI reads colours. It ends by requesting
        /// the first music track.
        /// </summary>
        public void Initialize()
        {

			game_state = next_game_state = GameState.GS_INIT;
            state_timer = 0;
            sub_state = 0;
			
			// Passed to InitializeCamera together with a movement box of ±BORDER_X by ±BORDER_Y.
			Vector2 border = new Vector2(140, 80);
			
			Vector2 cam_min = new Vector2(-BORDER_X, -BORDER_Y);
            Vector2 cam_max = new Vector2(BORDER_X, BORDER_Y );
			
            camera.InitializeCamera(Vector2.zero, border, cam_min, cam_max, Vector2.zero, 0.9f);
            camera.Update();
			camera.ResetFocus();
            SetWorldColors();

            // The palette is set first, and these repeated BlendColors passes run before
            // SetControlConfigUI reads the C_ colours below.
            for (int i = 0; i < 200; i++)
            {
                BlendColors();
            }

            difficulty = 0;

			// PlatformDifferences runs before SetControlConfigUI here.
			PlatformDifferences();
            controls.SetControlConfigUI(C_floor2, C_wall2, C_wall1, C_wall3, C_wall4, TILE_SZH, SCREEN_CENTER, SCREEN_CENTER, 9);

            MoreGames.DownloadGameList(11);

			StartGameServices();
			
			// instant defaults to false, so this only queues track 0 behind a fade-out.
			// UpdateMusicTrack starts it once music_fade * music_volume reaches 0.
			PlayMusicTrack(0);
        }
		
		/// <summary>
		/// Tablets get a 5-unit touch margin, and other devices use TILE_SZH. UI_SELECT_BUFFER is
		/// 10 on both.
		/// </summary>
		public void PlatformDifferences()
		{
		    if (UnityManager.tablet)
			{
				UI_TOUCH_BUFFER = 5.0f;
				UI_SELECT_BUFFER = 10;
			}
			else
			{
				UI_TOUCH_BUFFER = TILE_SZH;
				UI_SELECT_BUFFER = 10;
			}

		}
    }

}

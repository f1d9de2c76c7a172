/*
 * Plays sound effects through a fixed pool of 30 AudioSources on spawned GameObjects, and one
 * looping music track through an AudioSource and low-pass filter on this object. InitAudio must
 * run first: it loads each effect clip from Resources, fills the per-effect volume and pitch
 * tables, creates the pool and adds the music components. Each frame UpdateAudio counts down
 * per-effect cooldowns and caches the first idle pool slot in a_open, which PlaySound uses and
 * then refreshes. Play calls return the pool index they used, or -1 when every source is busy, and
 * StopSound takes that index back.
 */
using System;
using UnityEngine;
using Ralvelia;

/// <summary>
/// Values index the per-effect arrays, slot for slot with SoundManagerEffect, which names each slot's
/// clip under Resources/SoundFX; COUNT must stay last since it sizes those arrays.
/// </summary>
public enum SoundEffect {

	UI_BACK,
	UI_MOVE,
	UI_SELECT,
	UI_ACCEPT,

	BALL_JUMP,
	BALL_HIT_GROUND,
	BALL_HIT_WALL,
	BALL_TINK,
	BALL_TINK_ALT,

	BALL_SHOOT,
	BALL_BOUNCE,
	BALL_SHOOT_BIG,
	BALL_SHOOT_DONE,
	BALL_SHOOT_ERROR,
	BALL_BOUNCE_BIG,

	BALL_WOOSH_WARNING,
	BALL_PLAYER_WARNING_HALF,
	BALL_PLAYER_WARNING_DONE,
	BALL_PLAYER_WARNING_FORCE,
	BALL_PHYSICS_MOVE_SNAPBACK,
	BALL_PHYSICS_MOVE_SNAP,

	BALL_LIGHT_BREAK_REP,
	BALL_LIGHT_BREAK_TIME,

	BALL_PORTAL_ENTER,

	BALL_DEATH_NORMAL,
	BALL_DEATH_SPECIAL,

	BALL_ELECTRIC_ZAP,
	BALL_ELECTRIC_ZAP_ALT,

	LEVEL_SUCCESS_START,
	LEVEL_SUCCESS_END,

	LEVEL_FAIL_START,
	LEVEL_FAIL_RESTART,

	TELEPORT_OLD,
	TELEPORT_NEW,

	FIRE_EN_TRAP_HEAT,

	STAR_COLLECT_BEGIN,
	STAR_COLLECT_COLLECT,
	STAR_COLLECT_COLLECT_END,
	STAR_COLLECT_POST_DELAY,

	STAR_COLLECT_PENDING,

	UI_SLIDE_IN,
	TELEPORT_ACTIVATED,
	UI_SLIDE_IN_SECONDARY,

	SWITCH_DOUBLE_COLLECT,
	FIRE_HV_TRAP_HEAT,
	BALL_PORTAL_ENTER_ALT,
	
	COUNT
}

public class UnityAudioLayer : MonoBehaviour
{
	public bool			debug_sounds = false;

	/// <summary>
	/// World position given to each pool object when it starts playing; its x also sets stereo pan
	/// in PlayCuePos, and its y is stored negated by UpdateCamera.
	/// </summary>
	public Vector3		camera_pos;

	/// <summary>
	/// Multiplies every effect's volume at play time, on top of the per-effect table value.
	/// </summary>
	public float		volume_fx = 1f;

	/// <summary>
	/// Applied once at the end of InitVolumeLevels, so a later change has no effect until the
	/// tables are rebuilt.
	/// </summary>
	public static float	SOUND_VOLUME_MODIFIER = 1f;
	public static float	MUSIC_VOLUME_MODIFIER = 0.85f;

	public bool			music_enabled = true;

	public RGame		game;

	const int 			MAX_SOURCES = 30;
    AudioSource[] 		a_source			= new AudioSource[MAX_SOURCES];
	GameObject[] 		a_object			= new GameObject[MAX_SOURCES];
    /// <summary>
    /// Index of a cached idle pool slot, or -1 when the last scan found all 30 sources playing.
    /// </summary>
    int               	a_open				= 0;

    AudioClip[] 		sound_effects		= new AudioClip[(int)SoundEffect.COUNT];
    string[] 			sound_effect_names	= new string[(int)SoundEffect.COUNT];
    float[] 			sound_effects_volume= new float[(int)SoundEffect.COUNT];
    float[] 			sound_effects_pitch_amt= new float[(int)SoundEffect.COUNT];	
    /// <summary>
    /// Remaining cooldown per effect, reduced by RGame.FRAMETIME_ACTUAL in each UpdateAudio; at or
    /// below zero, CanPlaySoundWithCooldown lets the effect through.
    /// </summary>
    float[] 			sound_effects_cooldown= new float[(int)SoundEffect.COUNT];	
    int[] 				sound_effects_variants= new int[(int)SoundEffect.COUNT];	

	/// <summary>
	/// Indexed by the track number passed to PlayMusic and stored in current_track.
	/// </summary>
	public AudioClip[] 	music_clips			= new AudioClip[(int)MusicClip.NUM_MUSIC_CLIPS];
    float[] 			music_clips_volume	= new float[(int)MusicClip.NUM_MUSIC_CLIPS];

    AudioSource 		music_source;
    AudioLowPassFilter  music_filter;
    public int          prev_track;
	public int			current_track;
	/// <summary>
	/// Current low-pass amount, eased toward a target by AdjustMusicFilter; 0 leaves the music
	/// unfiltered.
	/// </summary>
	public float		current_filter		= 0.0f;

	/// <summary>
	/// Called by InitVolumeLevels after the defaults are set and before SOUND_VOLUME_MODIFIER is
	/// applied, so these volumes are scaled once afterwards. The optional third value is a pitch
	/// offset added to 1f at play time, so LEVEL_SUCCESS_START plays at pitch 2 before any per-call
	/// offset. Any effect not listed keeps volume 1f and pitch offset 0.
	/// </summary>
	public void InitSoundFX ()
	{
		InitSFX( (int)SoundEffect.UI_BACK, 1f );
		InitSFX( (int)SoundEffect.UI_MOVE, 1f );
		InitSFX( (int)SoundEffect.UI_SELECT, 1f );
		InitSFX( (int)SoundEffect.UI_ACCEPT, 1f );

		InitSFX( (int)SoundEffect.BALL_JUMP, 0.6f );
		InitSFX( (int)SoundEffect.BALL_HIT_GROUND, 1f );
		InitSFX( (int)SoundEffect.BALL_HIT_WALL, 0.6f );
		InitSFX( (int)SoundEffect.BALL_TINK, 0.5f ); 
		InitSFX( (int)SoundEffect.BALL_TINK_ALT, 0.5f ); 

		InitSFX( (int)SoundEffect.BALL_SHOOT, 0.7f );
		InitSFX( (int)SoundEffect.BALL_BOUNCE, 0.5f );
		InitSFX( (int)SoundEffect.BALL_SHOOT_BIG, 0.3f );
		InitSFX( (int)SoundEffect.BALL_BOUNCE_BIG, 0.4f );

		InitSFX( (int)SoundEffect.BALL_SHOOT_DONE, 0.5f );
		InitSFX( (int)SoundEffect.BALL_SHOOT_ERROR, 0.5f );
		InitSFX( (int)SoundEffect.BALL_WOOSH_WARNING, 1f );

		InitSFX( (int)SoundEffect.BALL_PLAYER_WARNING_HALF, 1f );
		InitSFX( (int)SoundEffect.BALL_PLAYER_WARNING_DONE, 1f );
		InitSFX( (int)SoundEffect.BALL_PLAYER_WARNING_FORCE, 1f );

		InitSFX( (int)SoundEffect.BALL_PHYSICS_MOVE_SNAPBACK, 1f );
		InitSFX( (int)SoundEffect.BALL_PHYSICS_MOVE_SNAP, 1f );

		InitSFX( (int)SoundEffect.BALL_LIGHT_BREAK_REP, 0.15f );
		InitSFX( (int)SoundEffect.BALL_LIGHT_BREAK_TIME, 0.17f );

		InitSFX( (int)SoundEffect.BALL_PORTAL_ENTER, 0.2f );

		InitSFX( (int)SoundEffect.BALL_DEATH_NORMAL, 0.8f );
		InitSFX( (int)SoundEffect.BALL_DEATH_SPECIAL, 0.8f );

		InitSFX( (int)SoundEffect.BALL_ELECTRIC_ZAP, 0.6f );
		InitSFX( (int)SoundEffect.BALL_ELECTRIC_ZAP_ALT, 0.5f );

		InitSFX( (int)SoundEffect.LEVEL_SUCCESS_START, 0.8f, 1f );
		InitSFX( (int)SoundEffect.LEVEL_SUCCESS_END, 0.8f );

		InitSFX( (int)SoundEffect.LEVEL_FAIL_START, 1.1f );
		InitSFX( (int)SoundEffect.LEVEL_FAIL_RESTART, 0.6f );

		InitSFX( (int)SoundEffect.FIRE_EN_TRAP_HEAT, 0.8f );

		InitSFX( (int)SoundEffect.TELEPORT_OLD, 1f );
		InitSFX( (int)SoundEffect.TELEPORT_NEW, 1f );

		InitSFX( (int)SoundEffect.STAR_COLLECT_BEGIN, 0.9f );
		InitSFX( (int)SoundEffect.STAR_COLLECT_COLLECT, 0.9f );
		InitSFX( (int)SoundEffect.STAR_COLLECT_COLLECT_END, 0.9f );
		InitSFX( (int)SoundEffect.STAR_COLLECT_POST_DELAY, 1f );

		InitSFX( (int)SoundEffect.STAR_COLLECT_PENDING, 0.9f );

		InitSFX( (int)SoundEffect.UI_SLIDE_IN, 0.9f );
		InitSFX( (int)SoundEffect.TELEPORT_ACTIVATED, 1f );
		InitSFX( (int)SoundEffect.UI_SLIDE_IN_SECONDARY, 0.9f );

		InitSFX( (int)SoundEffect.SWITCH_DOUBLE_COLLECT, 1f );
		InitSFX( (int)SoundEffect.FIRE_HV_TRAP_HEAT, 1f );

	}

	public AudioClip GetClip(int idx)
	{
		return sound_effects[idx];
	}

	/// <summary>
	/// The volume tables are filled before the pool is created, and the music components are added
	/// last. a_open starts at 0, which is valid because a fresh source is idle.
	/// </summary>
	public 
	void InitAudio ()
	{
		InitVolumeLevels();
        for(int i = 0; i < MAX_SOURCES; i++)
        {
            a_object[i] = new GameObject("ZZ_AUDIO" + i.ToString());
            a_source[i] = a_object[i].AddComponent<AudioSource>();
        }
        InitMusic();
        UpdateCamera(Vector2.zero);
	}

	/// <summary>
	/// Stores v with y negated, the same flip UnityCamera applies to game positions. Returns
	/// without change while camera_pos already holds a NaN x or y.
	/// </summary>
	public void UpdateCamera (Vector2 v)
	{
		if (float.IsNaN(camera_pos.x) || float.IsNaN(camera_pos.y))
		{
			return;
		}
		
		camera_pos.x = v.x;
		camera_pos.y = -v.y;
	}

	public
	void InitVolumeLevels ()
	{
        for( int i = 0; i < (int)SoundEffect.COUNT; i++ )
        {
            // The clip name comes from the SoundManagerEffect value with the same integer, so the
            // two enums must stay slot for slot. Resources.Load returns null when no asset matches
            // the name.
            sound_effect_names[i] = ((SoundManagerEffect)i).ToString();
            sound_effects[i] = (AudioClip)Resources.Load( "SoundFX/" + sound_effect_names[i] );
            sound_effects_volume[i] = 1f;
            sound_effects_pitch_amt[i] = 0f;
            
            sound_effects_cooldown[i] = 0f;
            sound_effects_variants[i] = 0;
        }

        InitSoundFX();

        // Runs after InitSoundFX so each table volume is scaled exactly once, e.g. BALL_JUMP 0.6 *
        // 1 = 0.6.
        for( int i = 0; i < (int)SoundEffect.COUNT; i++ )
        {
            sound_effects_volume[i] *= SOUND_VOLUME_MODIFIER;
        }

	}

	public void InitSFX( int idx, float vol = 1f, float pitch = 0f )
	{
		sound_effects_volume[idx] = vol;
		sound_effects_pitch_amt[idx] = pitch;

        sound_effects_variants[idx] = 0;
	}

    /// <summary>
    /// Meant to be called once per frame; a cooldown can end up below zero by up to one frame's
    /// time. The rescan at the end picks up sources that finished since the last play.
    /// </summary>
    public 
    void UpdateAudio () {
    	for( int i = 0; i < (int)SoundEffect.COUNT; i++ )
    	{
    		if( sound_effects_cooldown[i] > 0f )
    		{
    			sound_effects_cooldown[i] -= RGame.FRAMETIME_ACTUAL;
    		}
    	}
    	FindNextOpenAudioSlot();
    }

    /// <summary>
    /// Picks the lowest-index idle source, so slots are reused from the front.
    /// </summary>
    public void FindNextOpenAudioSlot ()
    {
    	a_open = -1;
        for(int i = 0; i < MAX_SOURCES; i++)
        {
	        if (a_source[i].isPlaying == false) {
	        	a_open = i;
	        	break;
	        }
        }
    }

    /// <summary>
    /// Check and arm in one step: if the cooldown has run out it restarts it and returns true,
    /// otherwise it returns false and leaves it alone. For example, two calls for the same effect
    /// in one frame with cooldown 0.5 give true, then false. It does not play the sound itself.
    /// </summary>
    public bool CanPlaySoundWithCooldown (int effect, float cooldown)
    {
    	if (sound_effects_cooldown[effect] <= 0f)
    	{
    		sound_effects_cooldown[effect] = cooldown;
    		return true;
    	}
    	return false;
    }

	/// <summary>
	/// Stops only the pooled effect sources; music is left playing.
	/// </summary>
	public void KillAllSounds()
	{
        for(int i = 0; i < MAX_SOURCES; i++)
        {
	        if (a_source[i].isPlaying == true) {
				a_source[i].Stop();
	        }
        }
	}
	
	public void StopSound(int idx)
	{
		if(idx > -1 && a_source[idx].isPlaying == true)
		{
			a_source[idx].Stop();
		}
	}

	/// <summary>
	/// If the cached slot is gone it rescans once, and gives up with -1 if all sources are busy.
	/// pitch is an offset, so 0 plays at normal speed. The chosen slot is now playing, so it
	/// rescans afterwards to cache the next idle one.
	/// </summary>
	int PlaySound(int effect, float pan, float vol, float pitch)
	{
		if (a_open < 0) {
			FindNextOpenAudioSlot();
			if (a_open < 0) {
				return -1;
			}
		}
        int i = a_open;

        a_object[i].transform.position = camera_pos;
        a_source[i].clip = sound_effects[effect];
        a_source[i].volume = vol;
        a_source[i].loop = false;
		a_source[i].pitch = 1f+pitch;
        a_source[i].panStereo = pan;
        a_source[i].Play();
        
		FindNextOpenAudioSlot();
        return i;
	}
	
	public
	int PlayCuePos( int effect, Vector2 pos, float vol = 1f, float pitch = 0f )
	{
		// Pan grows with horizontal distance from the camera: 250 units to the right gives 1.0,
		// and 125 to the left gives -0.5.
		float pan = (pos.x - camera_pos.x)*0.004f;

		vol *= this.game.pause_volume_sfx;

		pitch += sound_effects_pitch_amt[effect];
		// Final volume is the table value times the call's volume times volume_fx, e.g. BALL_JUMP
		// 0.6 * 0.5 * 1 = 0.3.
		return PlaySound(effect, pan, sound_effects_volume[effect]*vol*this.volume_fx, pitch);
	}

	public
	int PlayCue( int effect, float vol = 1f, float pitch = 0f )
	{
		pitch += sound_effects_pitch_amt[effect];
		return PlaySound(effect, 0.0f, sound_effects_volume[effect]*vol*this.volume_fx, pitch);
	}
	
	public
	int PlayCuePitchedVolume( int effect, float pitch, float volume )
	{
		// The arguments are reordered to match PlayCue's (volume, pitch).
		return (PlayCue( effect, volume, pitch  ));
	}
	
	public
	void InitMusic ()
	{
		// Music uses its own source on this object, so the effect pool never takes it.
		music_source = this.gameObject.AddComponent<AudioSource>();
        music_filter = this.gameObject.AddComponent<AudioLowPassFilter>();
        music_source.priority = 0;

        InitMusicVolume();
        // -1 means no track has been chosen; AdjustMusicVolume checks for it.
        current_track = -1;
	}

	public
	void InitMusicVolume()
	{
        // Base volumes are set by track index, so the array needs at least five slots; any further
        // slots stay 0 before the modifier.
        music_clips_volume[0] = 0.4f;
        music_clips_volume[1] = 0.4f;

        music_clips_volume[2] = 0.4f;

        music_clips_volume[3] = 0.55f;
        music_clips_volume[4] = 0.5f;

		for (int i = 0; i < (int)MusicClip.NUM_MUSIC_CLIPS; i++)
		{
			music_clips_volume[i] *= MUSIC_VOLUME_MODIFIER;
		}
	}

	/// <summary>
	/// Always restarts the clip from sample 0, even when the same clip was playing. With music
	/// disabled it only stops playback.
	/// </summary>
	public 
	void PlayCurrentTrack ()
	{
        if (music_enabled == true)
		{
	        if(music_source.isPlaying)
	        {
	            music_source.Stop();
	        }
	        music_source.clip = music_clips[current_track];
	        music_source.volume = music_clips_volume[current_track];
	        music_source.timeSamples = 0;
	        music_source.loop = true;
	        music_source.priority = 0;
	        music_source.Play();
	        // Passing current_filter as the target leaves the filter amount unchanged and
	        // reapplies its cutoff, resonance and pitch to the new playback, with no bonus pitch.
	        AdjustMusicFilter(current_filter);
        }
        else
        {
	        if (music_source.isPlaying)
	        {
	            music_source.Stop();
	        }
        }
    }

    public void StopMusic()
    {
        if(music_source.isPlaying)
        {
            music_source.Stop();        
        }
    }

    public void AdjustMusicVolume(float volume)
    {
    	if (current_track > -1 && music_source != null)
    	{
    		// volume multiplies the track's base volume and does not replace it.
    		music_source.volume = music_clips_volume[current_track] * volume;
    	}
    }

    /// <summary>
    /// Moves current_filter toward the target each call: down by 0.05 and up by 0.1 per
    /// FRAMETIME_RATIO, so it is meant to be called every frame. From 0 to a target of 1 at ratio 1
    /// takes 10 calls.
    /// </summary>
    public void AdjustMusicFilter(float filter, float bonus_pitch = 0f)
    {
    	if (music_source== null)
    	{
    		return;
    	}
		if (filter < current_filter)
		{
			current_filter = Mathf.Max(current_filter - 0.05f * RGame.FRAMETIME_RATIO, filter);
			current_filter = Mathf.Max(0f, current_filter);
		}
		else
		{
			current_filter = Mathf.Min(current_filter + 0.1f * RGame.FRAMETIME_RATIO, filter);
		}
        // Cutoff eases from 21000 Hz at amount 0 to 1000 Hz at amount 1; resonance runs from 1 to
        // 2 and pitch from 1 down to 0.5, plus bonus_pitch.
        music_filter.cutoffFrequency = 21000 - Mathfx.Sinerp(0f, 1f, Mathf.Clamp01(current_filter)) * 20000;
        music_filter.lowpassResonanceQ = 1f + current_filter * 1f;
        music_source.pitch = 1f - current_filter * 0.5f + bonus_pitch;
    }

    public void PauseMusic()
    {
		if (music_source != null)
		{
        	music_source.Pause();
        }
    }

    public void UnPauseMusic()
    {
		// Play is called only when the source is not playing, so a track that is already playing
		// is not restarted.
		if (music_source != null && music_source.isPlaying == false)
		{
        	music_source.Play();
        }
    }

    public
    void PlayMusic(int track, bool force = false)
    {
    	// Asking again for the current track does nothing unless force is set, so calling this
    	// every frame is cheap; prev_track is -1 after the first change.
    	if( (track != current_track) || force == true )
    	{
            prev_track = current_track;
            current_track = track;
            PlayCurrentTrack();
        }
    }
}

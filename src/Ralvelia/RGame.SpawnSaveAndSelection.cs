/*
 * Supports several game systems. FontInfo turns per-character glyph metrics into atlas UVs and
 * scaled sizes. Stats keeps a ten-rank score table in descending order. TouchButton hit-tests
 * round on-screen buttons and reports stick deflection. The RGame part spawns pickups and
 * destroyer enemies and marks tiles where nothing may spawn. It also stores achievements, high
 * scores and options through PreviewLabs.PlayerPrefs, drives gamepad menu navigation over a
 * selection list that AddToSelectionList fills and MoveSelection and ValidateSelection search, and
 * runs the control-configuration screen as a timed state machine.
 */
using UnityEngine;

using InControl;

namespace Ralvelia
{
public class FontInfo
{
	/// <summary>
	/// One entry per character code 0–255; every per-character array below is indexed by that code.
	/// </summary>
	public const int NUM_TEXT_CHARS		= 256;
	
	public CharacterInfo[] char_infos		= new CharacterInfo[NUM_TEXT_CHARS];
	
	public int char_res_w;
	public int char_res_h;
	
	/// <summary>
	/// char_base is the divisor for every size InitTextUVs computes, so a zero value gives infinite
	/// or NaN sizes.
	/// </summary>
	public int char_height;
	public int char_base;

	/// <summary>
	/// These arrays stay null until InitTextUVs runs.
	/// </summary>
	public Vector2[] text_left_top			= null;
	public Vector2[] text_right_bottom		= null;
	public Vector2[] text_width_height		= null;
	public Vector2[] text_offset			= null;
	
	public float[] text_advance				= null;
	
	/// <summary>
	/// Needs all 256 char_infos filled first. Glyph pixel rectangles are local to the atlas
	/// sub-texture at tex_index, so its left/top is added before dividing by the whole atlas size.
	/// Example: atlas width 1024, tex_left 512, glyph x 10, width 20 gives u from 522/1024 ≈ 0.510
	/// to 542/1024 ≈ 0.529.
	/// </summary>
	public void InitTextUVs(GameAtlas atl, int tex_index)
	{
		text_left_top		= new Vector2[NUM_TEXT_CHARS];
		text_right_bottom	= new Vector2[NUM_TEXT_CHARS];
		
		text_width_height	= new Vector2[NUM_TEXT_CHARS];
		text_offset			= new Vector2[NUM_TEXT_CHARS];
		
		text_advance		= new float[NUM_TEXT_CHARS];
		
		int tex_left	= atl.coordinates[tex_index].left;
		int tex_top		= atl.coordinates[tex_index].top;
		
		for(int i=0;i<NUM_TEXT_CHARS;++i)
		{
			text_left_top[i].x			= (float)(tex_left+char_infos[i].x) / (float)atl.width;
			// Pixel y grows downward but v grows upward, so the normalized y is subtracted from 1;
			// tex_top 0 and glyph y 0 give v = 1.
			text_left_top[i].y			= 1.0f - (float)(tex_top+char_infos[i].y) / (float)atl.height;
			
			text_right_bottom[i].x		= (float)(tex_left+char_infos[i].x+char_infos[i].width) / (float)atl.width;
			text_right_bottom[i].y		= 1.0f - (float)(tex_top+char_infos[i].y+char_infos[i].height) / (float)atl.height;
			
			// Sizes are scaled so a length equal to char_base measures 2 units; with char_base 32,
			// a 16-pixel-wide glyph gives 1.0.
			text_width_height[i].x		= 2.0f * char_infos[i].width / char_base;
			text_width_height[i].y		= 2.0f * char_infos[i].height / char_base;
			
			text_offset[i].x			= 2.0f * char_infos[i].xoffset / char_base;
			text_offset[i].y			= 2.0f * char_infos[i].yoffset / char_base;
			
			text_advance[i]				= 2.0f * char_infos[i].xadvance / char_base;
		}
	}
}

/// <summary>
/// Parallel arrays indexed by rank, with rank 0 holding the highest score.
/// </summary>
public class Stats
{
	public const int NUM_SCORES		= 10;
	
	/// <summary>
	/// Raised only through AddHighChapter, never lowered.
	/// </summary>
	public int high_chapter;
	
	public Ability[] ability;
	public int[] score;
	public int[] wave_start;
	public int[] wave_end;
	public int[] sec_tenths;
	
	public Stats()
	{
		// A fresh table has ten zero scores, all with BOMB ability.
		ability			= new Ability[NUM_SCORES];
		score			= new int[NUM_SCORES];
		wave_start		= new int[NUM_SCORES];
		wave_end		= new int[NUM_SCORES];
		sec_tenths		= new int[NUM_SCORES];
		
		for(int i=0;i<NUM_SCORES;++i)
		{
			ability[i]		= Ability.BOMB;
			score[i]		= 0;
			wave_start[i]	= 0;
			wave_end[i]		= 0;
			sec_tenths[i]	= 0;
		}
	}
	
	//Returns true when the new score is the best one
	public bool AddNewStats(int scr, int w_start, int w_end, int tnths, Ability ab)
	{
		// Inserts at the first rank whose score is strictly lower, so a tie goes below the
		// existing equal score. A score not above any of the ten is dropped. Example: scores 500,
		// 300, 0…, new 300 lands at rank 2 and returns false.
		for(int i=0;i<NUM_SCORES;++i)
		{
			if(scr > score[i])
			{
				InsertScore(i,scr,w_start,w_end,tnths,ab);
				return(i == 0);
			}
		}
		
		return(false);
	}
	
	/// <summary>
	/// Walks from the last rank down to index so each slot i-1 is read before it is overwritten.
	/// The old last entry is discarded. Example index 2: ranks 9..3 take ranks 8..2, then rank 2
	/// gets the new entry.
	/// </summary>
	private void InsertScore(int index, int scr, int w_start, int w_end, int tnths, Ability ab)
	{
		for(int i=NUM_SCORES-1;i>index-1;--i)
		{
			if(i != index)
			{
				score[i]		= score[i-1];
				wave_start[i]	= wave_start[i-1];
				wave_end[i]		= wave_end[i-1];
				ability[i]		= ability[i-1];
				sec_tenths[i]	= sec_tenths[i-1];
			}
			else
			{
				score[i]		= scr;
				wave_start[i]	= w_start;
				wave_end[i]		= w_end;
				ability[i]		= ab;
				sec_tenths[i]	= tnths;
			}
		}
	}
	
	public void AddHighChapter(int c)
	{
		high_chapter	= Mathf.Max(high_chapter,c);
	}
	
	/// <summary>
	/// Copies element by element into this object's own arrays, so later changes to s do not reach
	/// this table.
	/// </summary>
	public void Copy(Stats s)
	{
		high_chapter	= s.high_chapter;
		for(int i=0;i<NUM_SCORES;++i)
		{
			score[i]		= s.score[i];
			wave_start[i]	= s.wave_start[i];
			wave_end[i]		= s.wave_end[i];
			ability[i]		= s.ability[i];
			sec_tenths[i]	= s.sec_tenths[i];
		}
	}
}

/// <summary>
/// A round button centered on pos with radius size.
/// </summary>
public class TouchButton
{
	public bool left_side;
	
	public Vector2 pos						= Vector2.zero;
	public Vector2 start_pos				= Vector2.zero;
	public float size						= 100.0f;
	
	public int tex_index;

	public bool limited_range;
	/// <summary>
	/// A positive y_clip also limits hits to a band of that half-height around pos.y; -1 disables
	/// the band.
	/// </summary>
	public float y_clip						= -1.0f;

	public Vector2 down_pos					= Vector2.zero;
	/// <summary>
	/// GetX and GetY measure deflection from last_pos.
	/// </summary>
	public Vector2 last_pos					= Vector2.zero;
	
	public float flash;
	
	public int frames;
	
	public TouchButton()
	{
		tex_index				= 39;
	}
	
	/// <summary>
	/// Compares squared distances to avoid a square root; the radius is size widened by
	/// RInput.BUTTON_BUFFER.
	/// </summary>
	public bool Contains(Vector2 v)
	{
		float diff				= (v-pos).SqrMagnitude();
		
		if(diff <= (size + (RInput.BUTTON_BUFFER)) * (size + (RInput.BUTTON_BUFFER)))
		{
			if(y_clip > 0.0f)
			{
				if(Mathf.Abs(v.y - pos.y) <= y_clip)
					return true;
				else
					return false;
			}				
			
			return(true);
		}
		
		return(false);
	}
	
	/// <summary>
	/// Same test as Contains with a fixed 50 margin. Example: size 100 gives radius 150, squared
	/// 22500; a point 120 to the right (14400) hits unless y_clip excludes it.
	/// </summary>
	public bool ContainsLimited(Vector2 v)
	{
		float diff				= (v-pos).SqrMagnitude();
		
		if(diff <= (size + 50.0f) * (size + 50.0f))
		{
			if(y_clip > 0.0f)
			{
				if(Mathf.Abs(v.y - pos.y) <= y_clip)
					return true;
				else
					return false;
			}				
			
			return(true);
		}
		
		return(false);
	}
	
	/// <summary>
	/// Deflection in radii, scaled by scl. Example: size 100 with last_pos 50 right of pos gives
	/// 0.5. Not clamped, so a point past the rim gives more than 1.
	/// </summary>
	public float GetX(float scl=1)
	{
		return scl * (last_pos.x - pos.x)/size;
	}
	
	public float GetY(float scl=1)
	{
		return scl * (last_pos.y - pos.y)/size;
	}
}

public partial class RGame
{
	public static float ARC_SEGMENT			= DEGREES_ARC360;
	
	public static float VIEW_WIDTH		=	1280.0f;
	public static float VIEW_HEIGHT		=	720.0f;
	
	public static float FRAMETIME_IDEAL		= 1.0f/60.0f; //60HZ
	public static float FRAMETIME_MINIMUM	= 1.0f/30.0f; //30HZ

	public static float FRAMETIME_TOO_SLOW	= 1.0f/45.0f; //45HZ
	public static float FRAMETIME_RATIO		= 1.0f;
	/// <summary>
	/// ControlConfigMenu and DrawCC advance their timers by this amount on each call.
	/// </summary>
	public static float FRAMETIME_ACTUAL	= 1.0f/60.0f; //60HZ
	
	/// <summary>
	/// Half of VIEW_WIDTH and VIEW_HEIGHT as separate literals, so a change to the view size must
	/// update both.
	/// </summary>
	public static Vector2 SCREEN_CENTER = new Vector2(640.0f,360.0f);
	
	public static string DIR_SEP			= "/";
	
	public static WorldColor world_color = WorldColor.WORLD1;

	/// <summary>
	/// Picks a type 0–4 and maps it in the switch: 0 shield, 1–4 the four power types.
	/// </summary>
	public void SpawnContainerContents( Vector2 pos)
	{
		// RANDOMLY SELECT UPGRADE

		int ut			= UnityEngine.Random.Range(0,5); // randomly select one of the types of shields + upgrades

		// MAKE SURE THAT THERE IS NO CONTAINER OF THE SAME TYPE SINCE LAST CONTAINER

		if(ut == prev_contents)
		{
			// Adding 1–4 modulo 5 always yields a different type. Example: a previous 3 and a roll
			// of 3 plus 4 gives 7 % 5 = 2.
			ut		= (ut + UnityEngine.Random.Range(1,5) ) % 5;
		}

		// Recorded before the shield adjustments below, so the created item can differ from
		// prev_contents.
		prev_contents	= ut;

		// IF THE SHIELD IS ACTIVE, NO SHIELD CONTAINER

		if(player.shielded)
		{
			// The reroll covers types 1–4 only and may repeat the previous type.
			if(ut==0)
				ut	= UnityEngine.Random.Range(1,5);
		}

		// A SMALL CHANCE TO GET A SHIELD IF THE SHIELD IS NOT ACTIVE

		else
		{
			// While unshielded, RGlobal.RandomBool(0.25f) can override the pick with a shield.
			if(RGlobal.RandomBool(0.25f))
				ut = 0;
		}
		
		switch(ut)
		{
		case 0:
			item_manager.CreateItem(pos,ItemType.SHIELD,-1);
			break;
		case 1:
			item_manager.CreateItem(pos,ItemType.POWER_DAMAGE,-1);
			break;
		case 2:
			item_manager.CreateItem(pos,ItemType.POWER_RAPID,-1);
			break;
		case 3:
			item_manager.CreateItem(pos,ItemType.POWER_REFLEX,-1);
			break;
		case 4:
			item_manager.CreateItem(pos,ItemType.POWER_WIDE,-1);
			break;		
		}
 	}
	
	/// <summary>
	/// Marks a (2w+1)×(2h+1) block centered on base_tile in the row-major grid, where index = x +
	/// y*Room.WIDTH. Example: w=1, h=1 covers offsets -WIDTH-1 through +WIDTH+1. Indices rejected
	/// by rm.RelatedTileIsValid are skipped, and only FLOOR tiles change.
	/// </summary>
	public void MarkTilesNoSpawn(int base_tile, int w, int h)
	{
		// MARK THE TILES BASED ON THE WIDTH AND HEIGHT OF THE OBJECT

		int nt;

		Room rm			= cur_map.cur_room;
		
		for(int i=-w;i<w+1;++i)
		{
			for(int j=-h;j<h+1;++j)
			{
				nt	= base_tile + i + j*Room.WIDTH;

				if(rm.RelatedTileIsValid(base_tile,nt))
				{
					if(rm.tiles[nt].type == TileType.FLOOR)
						rm.tiles[nt].type	= TileType.FLOOR_NO_SPAWN;
				}
			}
		}
	}
	
	/// <summary>
	/// Retries with the range shrunk 5% each time a random floor tile lies too close to the player,
	/// for example 100, then 95, then 90.25. The loop ends once a far enough tile comes up or the
	/// range drops below any distance.
	/// </summary>
	public void SpawnDestroyer(float range=100)
	{
		int base_tile		= cur_map.cur_room.RandomFloorNoEnemyTile(true);
		Vector2 spawn_pos	= Room.TileToPosition(base_tile);
		float dist			= (player.position - spawn_pos).magnitude;

		if(dist >= range)
		{
			enemy_manager.CreateEnemy(spawn_pos, EnemyType.DESTROYER);
		}
		else
		{
			SpawnDestroyer(range*0.95f);
			// Returning after the recursive call lets only the successful call play the sparks and
			// sound; otherwise every outer call would repeat them.
			return;
		}
		
		pm_add.RadialSparksOffset(50,spawn_pos,60,0.2f,0.7f,0.004f,0.5f,0.6f,0.002f,C_enemy3,C_enemy5,1,0.5f,0.9f,6,true);
		pm_add.RadialSparks(50,spawn_pos,60,0.6f,1.6f,0.004f,0.5f,0.6f,0.003f,C_enemy3,C_enemy5,1,0.6f,1.2f,true);
		
		pm_ring.FullRingFlash(11,spawn_pos,6,0.0f,5.0f,1.0f,1.5f,-0.05f,C_enemy3,1.0f,C_enemy6,1.0f,0.0f);
		
		audio.PlayCuePos(29,spawn_pos);
	}
	
	public void SpawnEnemyDrop(Vector2 pos, int level)
	{
	}
	
	/// <summary>
	/// Only an index difference of 1 (same row) or Room.WIDTH (same column) can count, so diagonals
	/// never do. A difference of 1 across a row end is left to Room.IsAdjacentTileValid.
	/// </summary>
	public bool AreTilesAdjacent(int idx1, int idx2)
	{
		int diff	= Mathf.Abs(idx1-idx2);
		
		if(diff == 1 || diff == Room.WIDTH)
		{
			return(Room.IsAdjacentTileValid(idx1,idx2));
		}
		
		return(false);
	}
	
	/// <summary>
	/// True when the player is strictly inside the square of half-size TILE_SZH around the tile
	/// center.
	/// </summary>
	public bool PlayerWithinTile(int idx)
	{
		Vector2 v	= Room.TileToPosition(idx);
		Vector2 diff	= v - player.position;
		
		if(Mathf.Abs(diff.x) < TILE_SZH && Mathf.Abs(diff.y) < TILE_SZH)
			return(true);
		
		return(false);
	}
	
	/// <summary>
	/// Each field is read with its current value as the default, so missing keys leave fields
	/// unchanged. Every key must match SaveToDevice exactly.
	/// </summary>
	public void LoadFromDevice()
	{
		save_version						= LocalGetInt("SV",save_version);

		// ACHIEVEMENTS
		//

		for(int i=0;i<(int)AchieveType.NUM_ACHIEVEMENTS;++i)
		{
			achievements.achieve_value[i]		= LocalGetLong("AV"+i.ToString(), achievements.achieve_value[i]);
			achievements.achieve_complete[i]	= LocalGetBool("AC"+i.ToString(), achievements.achieve_complete[i]);
		}

		// STATS

		for(int i=0;i<NUM_DIFFICULTIES;++i)
		{
			// Keys combine difficulty and rank; difficulty 1, rank 3 stores its score under
			// "D1S3".
			high_scores[i].high_chapter		= LocalGetInt("D"+i.ToString()+"HC",high_scores[i].high_chapter);

			for(int j=0;j<Stats.NUM_SCORES;++j)
			{
				high_scores[i].score[j]			= LocalGetInt("D"+i.ToString()+"S"+j.ToString(),high_scores[i].score[j]);
				high_scores[i].sec_tenths[j]	= LocalGetInt("D"+i.ToString()+"TNT"+j.ToString(),high_scores[i].sec_tenths[j]);
				high_scores[i].wave_start[j]	= LocalGetInt("D"+i.ToString()+"WS"+j.ToString(),high_scores[i].wave_start[j]);
				high_scores[i].wave_end[j]		= LocalGetInt("D"+i.ToString()+"WE"+j.ToString(),high_scores[i].wave_end[j]);
				// Ability is stored as its int value and cast back.
				high_scores[i].ability[j]		= (Ability)LocalGetInt("D"+i.ToString()+"A"+j.ToString(),(int)high_scores[i].ability[j]);
			}
		}

		insane_unlocked					= LocalGetBool("IUNL",insane_unlocked);

		option_volume_music				= LocalGetInt("O_VMUS",option_volume_music);
		option_volume_sfx              	= LocalGetInt("O_VSFX",option_volume_sfx);
		
		opt_auto_aim					= LocalGetInt("O_AA",opt_auto_aim);
		opt_floating_stick				= LocalGetInt("O_FS",opt_floating_stick);
		
		opt_ship_accel					= LocalGetInt("O_SA",opt_ship_accel);

		opt_vc_size						= LocalGetInt("O_VCS",opt_vc_size);
		opt_button_left					= LocalGetBool("O_BL",opt_button_left);
		opt_vc_flip						= LocalGetBool("O_VCF",opt_vc_flip);
		
		// The bound of 5 must match SaveToDevice, and opt_vc_offset needs at least 5 entries.
		for(int i=0;i<5;++i)
		{
			opt_vc_offset[i].x				= LocalGetFloat("O_VCOX"+i.ToString(),opt_vc_offset[i].x);
			opt_vc_offset[i].y				= LocalGetFloat("O_VCOY"+i.ToString(),opt_vc_offset[i].y);
		}

		showed_tutorial					= LocalGetBool("O_ST",showed_tutorial);

		UnityManager.itexture			= LocalGetInt("ITEX",UnityManager.itexture);
		UnityManager.itexture_ui		= LocalGetInt("ITEXUI",UnityManager.itexture_ui);
		UnityManager.iparticles			= LocalGetInt("IPART",UnityManager.iparticles);
	}
	
	/// <summary>
	/// Writes the same keys LoadFromDevice reads, shows a short "SAVING..." label, then flushes.
	/// </summary>
	public void SaveToDevice()
	{
		LocalSetInt("SV",save_version);

		// ACHIEVEMENTS

		for(int i=0;i<(int)AchieveType.NUM_ACHIEVEMENTS;++i)
		{
			LocalSetLong("AV"+i.ToString(), achievements.achieve_value[i]);
			LocalSetBool("AC"+i.ToString(), achievements.achieve_complete[i]);
		}

		// STATS

		for(int i=0;i<NUM_DIFFICULTIES;++i)
		{
			LocalSetInt("D"+i.ToString()+"HC",high_scores[i].high_chapter);

			for(int j=0;j<Stats.NUM_SCORES;++j)
			{
				LocalSetInt("D"+i.ToString()+"S"+j.ToString(),high_scores[i].score[j]);
				LocalSetInt("D"+i.ToString()+"TNT"+j.ToString(),high_scores[i].sec_tenths[j]);
				LocalSetInt("D"+i.ToString()+"WS"+j.ToString(),high_scores[i].wave_start[j]);
				LocalSetInt("D"+i.ToString()+"WE"+j.ToString(),high_scores[i].wave_end[j]);
				LocalSetInt("D"+i.ToString()+"A"+j.ToString(),(int)high_scores[i].ability[j]);
			}
		}

		LocalSetBool("IUNL",insane_unlocked);

		LocalSetInt("O_VMUS",option_volume_music);
		LocalSetInt("O_VSFX",option_volume_sfx);
		
		LocalSetInt("O_AA",opt_auto_aim);
		LocalSetInt("O_FS",opt_floating_stick);
		
		LocalSetInt("O_SA",opt_ship_accel);

		LocalSetInt("O_VCS",opt_vc_size);
		LocalSetBool("O_BL",opt_button_left);
		LocalSetBool("O_VCF",opt_vc_flip);
		
		for(int i=0;i<5;++i)
		{
			LocalSetFloat("O_VCOX"+i.ToString(),opt_vc_offset[i].x);
			LocalSetFloat("O_VCOY"+i.ToString(),opt_vc_offset[i].y);
		}

		LocalSetBool("O_ST",showed_tutorial);

		LocalSetInt("ITEX",UnityManager.itexture);
		LocalSetInt("ITEXUI",UnityManager.itexture_ui);
		LocalSetInt("IPART",UnityManager.iparticles);

		// CreateUIElement returns -1 when no element was made, which the check below guards.
		int id					= ui_front.CreateUIElement(Vector2.up * (UI_BOTTOM-TILE_SZ) + Vector2.right * SCREEN_CENTER.x, 7500, UIElementType.BASIC_TEXT, "SAVING...");

		
		if(id > -1)
		{
			ui_front.ui_element[id].alpha		= 1.0f;
			ui_front.ui_element[id].death_timer	= 2.5f;
		}

		// Runs after every Set call so the flush includes all of them.
		LocalFlush();
	}
	
	public void LocalFlush()
	{
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public long LocalGetLong(string s, long default_value)
	{
		// The HasKey check makes a missing key return the caller's default.
		if(PreviewLabs.PlayerPrefs.HasKey(s))
			return PreviewLabs.PlayerPrefs.GetLong(s);
		return default_value;
	}
	
	public int LocalGetInt(string s, int default_value)
	{
		if(PreviewLabs.PlayerPrefs.HasKey(s))
			return PreviewLabs.PlayerPrefs.GetInt(s);
		return default_value;
	}
	
	public float LocalGetFloat(string s, float default_value)
	{
		if(PreviewLabs.PlayerPrefs.HasKey(s))
			return PreviewLabs.PlayerPrefs.GetFloat(s);
		return default_value;
	}
	
	public string LocalGetString(string s, string default_value)
	{
		// Unlike the other getters, the default goes straight to the library's GetString.
		return PreviewLabs.PlayerPrefs.GetString(s, default_value);
	}
	
	public bool LocalGetBool(string s, bool default_value)
	{
		if(PreviewLabs.PlayerPrefs.HasKey(s))
			return PreviewLabs.PlayerPrefs.GetBool(s);
		return default_value;
	}
	
	public void LocalSetLong(string s, long new_value)
	{
		PreviewLabs.PlayerPrefs.SetLong(s, new_value);
	}
	
	public void LocalSetInt(string s, int new_value)
	{
		PreviewLabs.PlayerPrefs.SetInt(s, new_value);
	}
	
	public void LocalSetFloat(string s, float new_value)
	{
		PreviewLabs.PlayerPrefs.SetFloat(s, new_value);
	}
	
	public void LocalSetString(string s, string new_value)
	{
		PreviewLabs.PlayerPrefs.SetString(s, new_value);
	}
	
	public void LocalSetBool(string s, bool new_value)
	{
		PreviewLabs.PlayerPrefs.SetBool(s, new_value);
	}
	
	/// <summary>
	/// Arrays hold MAX_SL entries; sl_num counts the ones in use.
	/// </summary>
	public void InitSelectionList()
	{
		sl_num					= 0;
		sl_pos					= new Vector2[MAX_SL];
		sl_menu_select			= new int[MAX_SL];
	}
	
	public void ResetSelectionList()
	{
		sl_num					= 0;
	}
	
	/// <summary>
	/// At most MAX_SL entries fit between resets.
	/// </summary>
	public void AddToSelectionList(Vector2 pos, int sel)
	{
		sl_pos[sl_num]			= pos;
		sl_menu_select[sl_num]	= sel;
		++sl_num;			
	}
	
	/// <summary>
	/// If menu_selection matches no listed entry, the search restarts from (0,-1000) moving up.
	/// That start point takes effect only while sl_prev_valid is true; otherwise MoveSelection
	/// re-anchors it.
	/// </summary>
	public void ValidateSelection()
	{
		bool valid				= false;
		
		for(int i=0;i<sl_num;++i)
		{
			if(sl_menu_select[i] == menu_selection)
			{
				valid			= true;
			}
		}
		
		if(!valid)
		{
			sl_prev_pos			= -Vector2.up * 1000.0f;
			MoveSelection(Vector2.up);
		}
	}
	
	/// <summary>
	/// Among entries whose normalized offset has a dot product above 0.3 with dir, picks the lowest
	/// squared distance divided by a direction bonus. Example: from the previous spot, an entry at
	/// (200,0) moving right gives v=(70,0), ss 4900/8 = 612.5. An entry at (0,100) moving up gives
	/// 10000/8 = 1250.
	/// </summary>
	public void MoveSelection(Vector2 dir)
	{
		float best_dist		= 999999.0f;
		int best_index		= -1;
		
		float ss;
		Vector2 v;
		float d;
		
		// After MenuSelectDefault clears sl_prev_valid, the search anchors on the entry matching
		// menu_selection. A negative selection becomes 0 and the call returns without moving.
		if(!sl_prev_valid)
		{
			bool valid		= false;
			
			if(menu_selection < 0)
			{
				menu_selection			= 0;
				valid			= true;
				
				sl_prev_valid	= true;
			}
			
			
			// The position stays zero when no entry matches.
			sl_prev_pos			= Vector2.zero;

			for(int i=0;i<sl_num;++i)
			{
				if(sl_menu_select[i] == menu_selection)
				{
					sl_prev_pos		= sl_pos[i];
				}
			}

			if(valid)
				return;
		}
		
		for(int i=0;i<sl_num;++i)
		{
			v			= sl_pos[i] - sl_prev_pos;
			
			//Weight towards vertical motion
			
			v.x			*= 0.35f;

			// Horizontal offset counts at 35%, capped at ±80, so vertical neighbours win over far
			// horizontal ones.
			v.x			= Mathf.Clamp(v.x,-80.0f,80.0f);

			ss			= v.sqrMagnitude;
			
			v.Normalize();
			
			d			= Vector2.Dot(v,dir);
			
			if(d > 0.3f)
			{
				ss = ss / (1 + d*d*d*7.0f);
				
				if(ss < best_dist)
				{
					best_dist	= ss;
					best_index	= i;
				}
			}
		}
		
		// With no candidate in that direction, the selection stays unchanged.
		if(best_index > -1)
		{
			sl_prev_pos			= sl_pos[best_index];
			menu_selection		= sl_menu_select[best_index];
			
			sl_prev_valid		= true;
		}
	}
	
	/// <summary>
	/// Moves only when stick_menu_frames is 1, once per stick push; otherwise gamepad mode
	/// revalidates on each call. The move sound plays only for stick moves, not validation
	/// corrections.
	/// </summary>
	public void ControllerMenu()
	{
		int prev_selection		= menu_selection;
		bool did_validate		= false;

		if(input.stick_menu_frames == 1)
		{
			MoveSelection(input.stick_menu.normalized);
		}
		else
		{
			if(input.use_gamepad)
			{
				ValidateSelection();
				did_validate	= true;
			}
		}
		
		if(menu_selection != prev_selection)
		{
			if(!did_validate)
				audio.PlayCue(34,0.5f,0.25f);
		}
	}

	/// <summary>
	/// Clearing sl_prev_valid makes the next MoveSelection re-anchor. Mouse mode returns -1 so
	/// nothing is highlighted.
	/// </summary>
	public int MenuSelectDefault(int def = -1)
	{
		input.select_up			= false;
		sl_prev_valid			= false;
		
		if(menu_use_mouse)
			return(-1);
		else
			return(def);
	}
	
	public void PlayMenuSelect()
	{
		AudioPlayMinorSelect();
	}

	/// <summary>
	/// pause_state 0 waits 0.25 s and shows the screen, 1 is interactive, and 2 waits 0.25 s then
	/// leaves and saves. Within state 1, controls.select_state 0 is the menu, 1 awaits an axis and
	/// 2 a button or key. Menu ids: 0–3 axis slots, 100–103 invert axes 0–3, 4–5 buttons, 8 reset,
	/// 9 exit, 10 cancel while waiting.
	/// </summary>
	public void ControlConfigMenu()
	{
		InControl.InputControlType select;

		MouseSelectUpdate();

		pause_timer		+= FRAMETIME_ACTUAL;

		switch(pause_state)
		{
		case 0:
			if(pause_timer > 0.25f)
			{
				cc_on			= true;
				
				pause_state		= 1;
				
				controls.select_state	= 0;
				menu_selection			= MenuSelectDefault(0);
			}
			break;
		case 1:
			switch(controls.select_state)
			{
			case 0:
				ControllerMenu(); 
				
				if(input.PushedSelect(9))
				{
					switch(menu_selection)
					{
					case 0:
					case 1:
					case 2:
					case 3:
						controls.select_state	= 1;
						selected_control		= menu_selection;
						
						// -1 leaves no item highlighted while input is awaited.
						menu_selection			= -1;
						PlayMenuSelect();
						break;
					case 100:
					case 101:
					case 102:
					case 103:
						if(menu_selection == 100)
						{
							controls.input_invert[0]		= !controls.input_invert[0];
						}
						else if(menu_selection == 101)
						{
							controls.input_invert[1]		= !controls.input_invert[1];
						}
						else if(menu_selection == 102)
						{
							controls.input_invert[2]		= !controls.input_invert[2];
						}
						else if(menu_selection == 103)
						{
							controls.input_invert[3]		= !controls.input_invert[3];
						}
						
						PlayMenuSelect();
						break;
					case 4:
					case 5:
						selected_control		= menu_selection;
						controls.select_state	= 2;
						
						menu_selection			= -1;
						
						PlayMenuSelect();
						break;
					case 8:
						controls.ResetControls();
						controls.UpdateCachedInputControls();
						PlayMenuSelect();
						break;
					case 9:
						audio.PlayCue(32,1);
						
						pause_state		= 2;
						pause_timer		= 0;

						cc_on			= false;
						break;
					}
				}
				break;
			case 1: //WAIT FOR AXIS CHANGE
				select = controls.DetectAxisType();
				// InputControlType.Count means nothing was detected this call.
				if(select != InputControlType.Count)
				{
					controls.SetAxis(selected_control,select);
					PlayMenuSelect();
					
					// Puts the highlight back on the slot just edited when not using the mouse.
					menu_selection			= MenuSelectDefault(selected_control);

					controls.select_state	= 0;
				}
				else if(input.PushedSelect(10))
				{
					switch(menu_selection)
					{
					case 10:
						PlayMenuSelect();
						menu_selection			= MenuSelectDefault(selected_control);
						controls.select_state	= 0;
						break;
					}
				}
				break;
			case 2: //WAIT FOR BUTTON CHANGE
				select = controls.DetectButtonType();
				if(select != InputControlType.Count)
				{
					controls.SetButton(selected_control,select);
					PlayMenuSelect();
					
					menu_selection			= MenuSelectDefault(selected_control);

					controls.select_state	= 0;
				}
				else if(controls.DetectKBType())
				{
					controls.SetKBButton(selected_control,controls.captured_input);
					PlayMenuSelect();
					menu_selection			= MenuSelectDefault(selected_control);
					controls.select_state	= 0;
				}
				else if(input.PushedSelect(10))
				{
					switch(menu_selection)
					{
					case 10:
						PlayMenuSelect();
						menu_selection			= MenuSelectDefault(selected_control);
						controls.select_state	= 0;
						break;
					}
				}
				break;
			}
			break;
		case 2:
			if(pause_timer > 0.25f)
			{
				if(options_ingame)
					pause_version	= 1;
				else
					next_game_state = GameState.GS_OPTIONS;
				
				pause_state		= 0;
				pause_timer		= 0;
				
				// Control data is saved only on leaving, after the exit delay.
				controls.SaveControlData();
			}
			break;
		}

		// The in-game pause UI or the menu system updates on every call whatever the state.
		if(options_ingame)
		{
			ui_pause.Update();
		}
		else
		{
			MenuUpdate();
		}
	}

	/// <summary>
	/// Fades cc_fade at 4 per second of FRAMETIME_ACTUAL, which takes 0.25 s or 15 calls at 60 Hz,
	/// and skips drawing below 0.01.
	/// </summary>
	public void DrawCC()
	{
		if(cc_on)
		{
			cc_fade				= Mathf.Min(cc_fade + FRAMETIME_ACTUAL * 4.0f,1.0f);
		}
		else
		{
			cc_fade				= Mathf.Max(cc_fade - FRAMETIME_ACTUAL * 4.0f,0.0f);
		}
		
		if(cc_fade > 0.01f)
		{
			controls.DrawControlConfig(cc_fade);
		}
	}

	/// <summary>
	/// Amazon gets no achievement names and the iOS leaderboard names. Any other platform value
	/// initializes nothing.
	/// </summary>
	public void StartGameServices()
	{
		switch(GameServices.platform)
		{
			case GamePlatform.IOS:
				GameServices.InitAchievements(ios_ach_names);
				GameServices.InitLeaderboards(ios_lb_names);
				GameServices.InitGameServices();
				break;
			case GamePlatform.GOOGLE:
				GameServices.InitAchievements(google_ach_names);
				GameServices.InitLeaderboards(google_lb_names);
				GameServices.InitGameServices();
				break;
			case GamePlatform.AMAZON:
				GameServices.InitAchievements(null);
				GameServices.InitLeaderboards(ios_lb_names);
				GameServices.InitGameServices();
				break;
		}
	}
	
	/// <summary>
	/// Reports each locally completed achievement by its AchieveType index, so the platform name
	/// arrays must follow that order.
	/// </summary>
	public void ForcePreviousAchievements()
	{
		for(int i=0;i<(int)AchieveType.NUM_ACHIEVEMENTS;++i)
		{
			if(achievements.achieve_complete[i])
			{
				GameServices.SetAchievementComplete(i);
			}
		}
	}
	
	//UI Display and Touch Info
	public static float UI_TOUCH_BUFFER			= 10.0f;
	public static float UI_SELECT_BUFFER		= 10f;

	public static string[] ios_ach_names		= {"IOS_ACHIEVEMENT_ID_1","IOS_ACHIEVEMENT_ID_2","IOS_ACHIEVEMENT_ID_3","IOS_ACHIEVEMENT_ID_4","IOS_ACHIEVEMENT_ID_5","IOS_ACHIEVEMENT_ID_6","IOS_ACHIEVEMENT_ID_7","IOS_ACHIEVEMENT_ID_8","IOS_ACHIEVEMENT_ID_9","IOS_ACHIEVEMENT_ID_10","IOS_ACHIEVEMENT_ID_11","IOS_ACHIEVEMENT_ID_12"};
	/// <summary>
	/// Four leaderboard ids, the same set Amazon receives.
	/// </summary>
	public static string[] ios_lb_names			= {"HARDCORE_SCORE_DV", "HARDCORE_TIME_DV", "ELITE_SCORE_DV", "ELITE_TIME_DV"};
	
	public static string[] google_ach_names		= {"GOOGLE_ACHIEVEMENT_ID_1","GOOGLE_ACHIEVEMENT_ID_2","GOOGLE_ACHIEVEMENT_ID_3","GOOGLE_ACHIEVEMENT_ID_4",
		"GOOGLE_ACHIEVEMENT_ID_5","GOOGLE_ACHIEVEMENT_ID_6","GOOGLE_ACHIEVEMENT_ID_7","GOOGLE_ACHIEVEMENT_ID_8","GOOGLE_ACHIEVEMENT_ID_9","GOOGLE_ACHIEVEMENT_ID_10",
		"GOOGLE_ACHIEVEMENT_ID_11","GOOGLE_ACHIEVEMENT_ID_12"};
	public static string[] google_lb_names		= {"GOOGLE_LEADERBOARD_ID_1", "GOOGLE_LEADERBOARD_ID_2", "GOOGLE_LEADERBOARD_ID_3", "GOOGLE_LEADERBOARD_ID_4"};
}

}

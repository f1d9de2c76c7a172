/*
 * Item is a collectible pickup entity. Create sets its type, sprite indices, sizes and colors, and
 * puts it in a live state. Each frame, Update re-randomizes its colors and plays idle effects for
 * its type: timed ring flashes, a wandering pod, or a super pod that teleports. CollideWithPlayer
 * checks for overlap with the player, applies the reward for the type, then calls Destroy. Destroy
 * decrements the item manager's count and spawns a burst of particles, sound and camera shake. The
 * fields set in Create (flash_timer, tile_fade and the colors) are read again by Update and
 * Destroy, so Create must run before either of them.
 */
using UnityEngine;

namespace Ralvelia
{
/// <summary>
/// Per-use state is set up by Create, which resets alive, the timers and the visuals, so the same
/// instance can be set up again after Destroy or DestroySimple.
/// </summary>
public class Item : EntityBase
{
	public int item_num;
	/// <summary>
	/// Selects the branch taken in Create, Update, UpdateColor, CollideWithPlayer and Destroy; a
	/// type with no case in a given switch simply gets nothing from that method.
	/// </summary>
	public ItemType type;
	
	/// <summary>
	/// Three sprite sizes, set per type in Create and passed to the particle calls in Update,
	/// Sparkle and Destroy.
	/// </summary>
	public Vector2 scale0;
	public Vector2 scale1;
	public Vector2 scale2;
	/// <summary>
	/// Sprite indices chosen per type in Create; Destroy's Single2 bursts reuse tex_index2 for the
	/// shield, power and upgrade types.
	/// </summary>
	public int tex_index0;
	public int tex_index1;
	public int tex_index2;
	public int tex_index3;
	/// <summary>
	/// Effect colors. Create sets defaults, then UpdateColor rewrites all three on every Update for
	/// each type it lists, so they flicker within a hue band.
	/// </summary>
	public Color c0;
	public Color c1;
	public Color c2;
	
	/// <summary>
	/// While true, Update returns at once, so there are no color changes, flashes, movement or
	/// teleports.
	/// </summary>
	public bool hidden;
	/// <summary>
	/// Countdown in seconds to the next idle flash; POD_SUPER uses it as the countdown to its next
	/// teleport.
	/// </summary>
	public float flash_timer;
	/// <summary>
	/// State of the Move4Way machine: 0 means start, 1 means moving, 2 means waiting and 3 means
	/// pick a target.
	/// </summary>
	public int item_state;
	public float item_timer;
	/// <summary>
	/// Cached from game.GetTileFade whenever an idle flash fires, and used to scale the alpha of
	/// that flash and of the energy bursts in Destroy.
	/// </summary>
	float tile_fade;
	
	// moving around
	public Vector2 move_dir;
	/// <summary>
	/// Move4Way moves the item along move_dir until moved_dist reaches desired_dist.
	/// </summary>
	public float desired_dist;
	public float moved_dist;
	public float move_speed;
	
	/// <summary>
	/// Streak parameters; Destroy passes v_streak0 and v_streak1_g to DirectionalStreaks2.
	/// </summary>
	public Vector2 v_streak0 = new Vector2(1.1f, 8);
	public Vector2 v_streak1 = new Vector2(1.2f, 7);
	public Vector2 v_streak2 = new Vector2(0.4f, 3);
	
	public Vector2 v_streak0_g = new Vector2(-0.01f, -0.01f);
	public Vector2 v_streak1_g = new Vector2(-0.02f, -0.15f);
	public Vector2 v_streak2_g = new Vector2(-0.03f, -0.01f);
	
	/// <summary>
	/// Only stores the game and the collision class; everything else waits for Create.
	/// </summary>
	public Item (RGame g)
	{
		game = g;
		collide_type = EntityCollide.ITEM;
	}
	
	/// <summary>
	/// Marks the item dead, releases its entity slot, then spawns the death effects for its type; a
	/// type with no case here, such as BONUS_XP, vanishes without effects.
	/// </summary>
	public void Destroy ()
	{
		alive = false;
		// Keeps the manager's live-item count in step with alive; Create does not increment it, so
		// the caller that creates the item must.
		game.item_manager.num_items--;
		game.SetEntityUsed(entity_id);
		
		// The shield and power branches fire DirectionalStreaks2 at 45°, 135°, 225° and 315° (π/4
		// steps of 2π/4), giving an X-shaped burst; the upgrade branch fires only at 90° and 270°.
		switch (type)
		{
		case ItemType.SHIELD:
			game.pm_ring.FullRingFlash( 11, position, 4, Mathf.PI * 0.25f, 7.5f, 0.5f, 1.5f, -0.05f, c1, 1, c1 * 1.1f, 1, 0);
			game.pm_ring.FullRingFlash( 11, position, 4, Mathf.PI * 0.25f, 6.5f, 0.25f, 2.5f, -0.1f, c1, 1, c2, 1, 0);
			
			game.pm_front.Single2(tex_index2, position, Vector2.zero, 0, 0, 0, 0, scale1, Vector2.one*0.01f, c1, c2, 0.8f, 1, false);
			game.pm_front.RandomBoxRangeDiamond(50, position, 15, 0.1f, 1, 5, 5, 0.6f, 0.8f, 0.01f, c0, c1*1.2f, 1, 0.8f, 1.2f, true);
			game.pm_front.DirectionalStreaks2(33, position, 10+UnityManager.iparticles*3, 5, 5, Mathf.PI*0.25f, v_streak0, v_streak1_g, 0.5f, 3f, 0.005f, c1, c2, 1, 0.6f, 0.8f, true);
			game.pm_front.DirectionalStreaks2(33, position, 10+UnityManager.iparticles*3, 5, 5, Mathf.PI*0.75f, v_streak0, v_streak1_g, 0.5f, 3f, 0.005f, c1, c2, 1, 0.6f, 0.8f, true);
			game.pm_front.DirectionalStreaks2(33, position, 10+UnityManager.iparticles*3, 5, 5, Mathf.PI*1.25f, v_streak0, v_streak1_g, 0.5f, 3f, 0.005f, c1, c2, 1, 0.6f, 0.8f, true);
			game.pm_front.DirectionalStreaks2(33, position, 10+UnityManager.iparticles*3, 5, 5, Mathf.PI*1.75f, v_streak0, v_streak1_g, 0.5f, 3f, 0.005f, c1, c2, 1, 0.6f, 0.8f, true);
			
			game.bg_flash_blue = 0.4f;
			game.camera.PlayShake(CameraShakeType.BLOCK_DIE, 0.5f);
			break;
			
		case ItemType.UPGRADE_SHOTS:
		case ItemType.UPGRADE_SPEED:
			game.pm_ring.FullRingFlash( 11, position, 8, Mathf.PI * 0.25f/2, 9f, 2.5f, 1.5f, -0.03f, c1, 1, c2, 1, 0);
			game.pm_ring.FullRingFlash( 11, position, 8, Mathf.PI * 0.25f/2, 8f, 0.1f, 3.5f, -0.1f, c1, 1, c2, 1, 0);
			
			game.pm_front.Single2(tex_index2, position, Vector2.zero, 0, 0, 0, 0, scale2, Vector2.one*0.01f, c1, c2, 0.8f, 1, false);
			game.pm_front.DirectionalStreaks2(33, position, 10+UnityManager.iparticles*3, 5, 5, Mathf.PI*0.50f, v_streak0, v_streak1_g, 1.5f, 4.5f, 0.004f, c1, c2, 1, 0.6f, 0.8f, true);
			game.pm_front.DirectionalStreaks2(33, position, 10+UnityManager.iparticles*3, 5, 5, Mathf.PI*1.50f, v_streak0, v_streak1_g, 1.5f, 4.5f, 0.004f, c1, c2, 1, 0.6f, 0.8f, true);
			
			game.pm_front.RadialDebrisRegular(35, position, 8, 10, 0, 0.2f, 1.5f, 0.005f, 8f, 10, 1, -0.015f, -0.025f, c1, c2, 1, 7, true);
			game.pm_add.RadialDebrisRegular(35, position, 8, 6, 0, 0.8f, 2.5f, 0.004f, 6f, 8, 0.7f, -0.011f, -0.015f, c1, c2, 1, 4, true);
			
			game.bg_flash_blue = 0.8f;
			game.camera.PlayShake(CameraShakeType.BLOCK_DIE, 0.5f);
			break;
			
		case ItemType.POWER_REFLEX:
		case ItemType.POWER_DAMAGE:
		case ItemType.POWER_RAPID:
		case ItemType.POWER_WIDE:
			game.pm_ring.FullRingFlash( 11, position, 4, 0, 8f, 0.6f, 1.5f, -0.05f, c0, 1, c1, 1, 0);
			game.pm_ring.FullRingFlash( 11, position, 4, 0, 7f, 0.2f, 2.5f, -0.1f, c1, 1, c2, 1, 0);
			
			game.pm_front.Single2(tex_index2, position, Vector2.zero, 0, 0, 0, 0, scale2, Vector2.one*0.01f, c1, c2, 0.8f, 1.5f, false);
			game.pm_front.RandomBoxRangeDiamond(50, position, 15, 0.1f, 1, 5, 5, 0.6f, 0.8f, 0.01f, c0, c1*1.2f, 1, 0.8f, 1.2f, true);
			game.pm_front.DirectionalStreaks2(33, position, 10+UnityManager.iparticles*3, 5, 5, Mathf.PI*0.25f, v_streak0, v_streak1_g, 0.5f, 3f, 0.005f, c1, c2, 1, 0.6f, 0.8f, true);
			game.pm_front.DirectionalStreaks2(33, position, 10+UnityManager.iparticles*3, 5, 5, Mathf.PI*0.75f, v_streak0, v_streak1_g, 0.5f, 3f, 0.005f, c1, c2, 1, 0.6f, 0.8f, true);
			game.pm_front.DirectionalStreaks2(33, position, 10+UnityManager.iparticles*3, 5, 5, Mathf.PI*1.25f, v_streak0, v_streak1_g, 0.5f, 3f, 0.005f, c1, c2, 1, 0.6f, 0.8f, true);
			game.pm_front.DirectionalStreaks2(33, position, 10+UnityManager.iparticles*3, 5, 5, Mathf.PI*1.75f, v_streak0, v_streak1_g, 0.5f, 3f, 0.005f, c1, c2, 1, 0.6f, 0.8f, true);
			
			game.bg_flash_blue = 0.4f;
			game.camera.PlayShake(CameraShakeType.BLOCK_DIE, 0.5f);
			break;
			
		// Energy bursts use the tile_fade cached at the last idle flash in Update, not a freshly
		// queried value.
		case ItemType.ENERGY_MINOR:
			game.audio.PlayCuePos(Cue.EXP_U, position, 0.5f);
			game.audio.PlayCuePos(Cue.EXP_F, position, 0.7f, 0.2f);
			
			game.pm_ring.FullRingFlash( 11, position, 6, Mathf.PI/6f, 4f, 0.1f, 2f, -0.05f, c1, tile_fade, c2, tile_fade, 0);
			
			game.pm_front.Single2(72, position, Vector2.zero, 0, 0, 0, 0, scale1, Vector2.one*-0.2f, c2, c1, 1, 3, true);
			
			game.pm_front.RadialDebrisRegular(35, position, 6, 3, 0, 0.2f, 0.5f, 0.005f, 4f, 6, 1, -0.015f, -0.025f, c1, c2, 1, 4, true);
			game.pm_add.RadialDebrisRegular(35, position, 6, 6, 0, 0.4f, 1.5f, 0.005f, 3f, 4, 0.8f, -0.015f, -0.02f, c1, c2, 1, 4, true);
			
			game.pm_add.Single2(15, position, Vector2.zero, 0, 0, 0, 0, scale1*2, Vector2.one*0.5f, c1, c2, 0.5f, 3, true);
			break;
			
		case ItemType.ENERGY_MAJOR:
			game.audio.PlayCuePos(Cue.EXP_F, position, 1, 0.5f);
			game.audio.PlayCuePos(Cue.EXP_F, position, 1, 0);
			game.audio.PlayCuePos(Cue.EXP_F, position, 1, -0.25f);
			
			game.pm_ring.FullRingFlash( 11, position, 6, Mathf.PI/6f, 7f, 2f, 1f, -0.03f, c1, tile_fade, c2, tile_fade, 0);
			game.pm_ring.FullRingFlash( 11, position, 6, Mathf.PI/6f, 6f, 0.1f, 3f, -0.07f, c1, tile_fade, c2, tile_fade, 0);
			
			game.pm_front.Single2(72, position, Vector2.zero, 0, 0, 0, 0, scale1, Vector2.one*-0.1f, c2, c1, 1, 2, true);
			game.pm_front.RadialDebrisRegular(35, position, 6, 6, 0, 0.2f, 0.6f, 0.005f, 6, 9, 1, -0.02f, -0.025f, c1, c2, 1, 6, true);
			game.pm_front.RadialDebrisRegular(35, position, 6, 6, 0, 0.5f, 1.5f, 0.005f, 3f, 4, 1, -0.015f, -0.02f, c1, c2, 1, 7, true);
			game.pm_add.RadialDebrisRegular(35, position, 6, 5, 0, 2.2f, 4, 0.002f, 3f, 4, 0.8f, -0.015f, -0.02f, c1, c2, 1, 8, true);
			
			game.pm_add.Single2(15, position, Vector2.zero, 0, 0, 0, 0, scale1*2, Vector2.one*0.5f, c1, c2, 0.5f, 2.5f, true);
			
			game.camera.PlayShake(CameraShakeType.BLOCK_DIE, 0.3f);
			break;
			
		case ItemType.POD:
			game.audio.PlayCuePos(Cue.EXP_UNIT, position, 0.9f, 0.2f);
			game.audio.PlayCuePos(Cue.POD_OPEN, position, 0.9f, 0.2f);
			
			game.pm_front.Single2(94, position, Vector2.zero, 0, 0, rotation, 0, scale1, Vector2.one*0.2f*0.1f, c1, c2, 1, 1.5f, false);
			game.pm_front.Single2(95, position, Vector2.zero, 0, 0, -rotation+Mathf.PI, 0, scale1*0.9f, Vector2.one*0.01f, c1, c2, 1, 1.2f, true);
			
			game.pm_front.RadialDebrisRegular(35, position, 3, 6, rotation, 0.3f, 2f, 0.005f, 5, 6, 0.6f, -0.01f, -0.012f, c1, c2, 1, 6, true);
			game.pm_add.RadialDebrisRegular(35, position, 3, 7+UnityManager.iparticles*3, rotation, 0.6f, 4f, 0.003f, 3f, 4, 0.6f, -0.01f, -0.012f, c1, c2, 1, 5, true);
			
			game.camera.PlayShake(CameraShakeType.EXPLODE_BOMB, 0.2f);
			game.bg_flash_blue = 0.25f;
			break;
			
		case ItemType.POD_SUPER:
			game.audio.PlayCuePos(Cue.EXP_UNIT, position, 1);
			game.audio.PlayCuePos(Cue.POD_OPEN, position, 1);
			
			game.pm_front.Single2(94, position, Vector2.zero, 0, 0, rotation, 0, scale0, Vector2.one*0.2f*0.1f, c1, c2, 1, 1.5f, false);
			game.pm_front.Single2(96, position, Vector2.zero, 0, 0, rotation, 0, scale1, Vector2.one*0.01f, c1, c2, 1, 1.2f, true);
			
			game.pm_front.RadialDebrisRegular(35, position, 3, 6, rotation, 0.3f, 2f, 0.005f, 5, 6, 0.6f, -0.01f, -0.012f, c1, c2, 1, 6, true);
			game.pm_add.RadialDebrisRegular(35, position, 3, 10, rotation, 0.6f, 4f, 0.003f, 3f, 4, 0.6f, -0.01f, -0.012f, c1, c2, 1, 5, true);
			
			game.pm_front.RadialDebrisRegular(35, position, 3, 5, rotation+Mathf.PI/3f, 0.4f, 1.5f, 0.005f, 4f, 5, 0.7f, -0.01f, -0.012f, c1, c2, 1, 6, true);
			game.pm_add.RadialDebrisRegular(35, position, 3, 8, rotation+Mathf.PI/3f, 0.7f, 3.5f, 0.005f, 2f, 3, 0.6f, -0.012f, -0.015f, c1, c2, 1, 6, true);
			
			game.camera.PlayShake(CameraShakeType.EXPLODE_BOMB, 0.3f);
			game.bg_flash_blue = 0.25f;
			break;
		}
	}
	
	/// <summary>
	/// Silent removal: it clears alive and fading_away and decrements the count, but spawns no
	/// effects and does not call SetEntityUsed as Destroy does.
	/// </summary>
	public void DestroySimple ()
	{
		alive = false;
		fading_away = false;
		game.item_manager.num_items--;
	}
	
	/// <summary>
	/// Computes tile_idx from pos before anything else, because Move4Way and Sparkle index room
	/// data with it.
	/// </summary>
	public void Create (Vector2 pos, int num, ItemType it, int e_id)
	{
		position = pos;
		entity_num = num;
		entity_id = e_id;
		
		fading_away = false;
		// Must run after position is assigned, since it derives the tile from the new position.
		UpdateTileIndex();
		
		size_world = 0;
		size_entity = 5;
		type = it;
		
		alive = true;
		item_state = 0;
		item_timer = 0;
		hidden = false;
		
		rotation = 0;
		
		// Defaults that the type switch overrides; only the default branch sets c0, and the types
		// listed in UpdateColor get c0 from there.
		scale0 = Vector2.one * 6;
		scale1 = Vector2.one * 4;
		scale2 = Vector2.one * 3;
		
		tex_index0 = -1;
		tex_index1 = 10;
		tex_index2 = 7;
		tex_index3 = -1;
	
		// These defaults hold for at most the first frame: UpdateColor at the end of Create
		// rewrites them for every type it handles.
		c1 = HSBColor.ConvertToColor(0.5f, 0.9f, 0.8f);
		c2 = HSBColor.ConvertToColor(0.5f, 0.9f, 0.5f);
		
		switch (type)
		{
		case ItemType.SHIELD:
			tex_index0 = 52;
			tex_index1 = 91;
			tex_index2 = 92;
			size_entity = 9;
			scale0.x = scale0.y = 15;
			scale1.x = scale1.y = 8.5f;
			scale2.x = scale2.y = 6.5f;
			break;
		
		case ItemType.POWER_REFLEX:
		case ItemType.POWER_DAMAGE:
		case ItemType.POWER_RAPID:
		case ItemType.POWER_WIDE:
			tex_index0 = 52;
			tex_index1 = 86;
			// Offsets the sprite index by the enum's underlying value, so a power type whose value
			// is 3 gets 88, 4 gets 89, and so on.
			tex_index2 = 88+(int)type-3;
			size_entity = 9;
			scale0.x = scale0.y = 15;
			scale1.x = scale1.y = 8.5f;
			scale2.x = scale2.y = 6.5f;
			break;
		
		// Catches every type not listed, for example BONUS_XP; its colors set here stay, because
		// UpdateColor has no case for it.
		default:
			tex_index0 = 16;
			tex_index1 = 86;
			tex_index2 = 87;
			size_entity = 7;
			scale0.x = scale0.y = 9;
			scale1.x = scale1.y = 6;
			scale2.x = scale2.y = 6;
			c0 = HSBColor.ConvertToColor(0.54f, 0.9f, 0.8f, 0.5f);
			c1 = HSBColor.ConvertToColor(0.53f, 0.8f, 0.95f);
			c2 = HSBColor.ConvertToColor(0.52f, 0.7f, 1);
			break;
			
		case ItemType.UPGRADE_SHOTS:
		case ItemType.UPGRADE_SPEED:
			tex_index0 = 62;
			tex_index1 = 101;
			if (type == ItemType.UPGRADE_SHOTS)	tex_index2 = 99;
			else								tex_index2 = 100;
			size_entity = 8;
			scale0.x = scale0.y = 13;
			scale1.x = scale1.y = 8.5f;
			scale2.x = scale2.y = 6.6f;
			break;
			
		case ItemType.ENERGY_MINOR:
			tex_index0 = 15;
			tex_index1 = 72;
			tex_index2 = 72;
			size_entity = 5;
			scale0.x = scale0.y = 5.5f;
			scale1.x = 3.5f;
			scale2.x = 2.5f;
			// Vertical scale is 0.892 of horizontal, so 3.5 gives 3.122 and 2.5 gives 2.23.
			scale1.y = scale1.x * 0.892f;
			scale2.y = scale2.x * 0.892f;
			break;
			
		case ItemType.ENERGY_MAJOR:
			tex_index0 = 15;
			tex_index1 = 72;
			tex_index2 = 73;
			size_entity = 6;
			scale0.x = scale0.y = 9;
			scale1.x = 6f;
			scale2.x = 5;
			scale1.y = scale1.x * 0.892f;
			scale2.y = scale2.x * 0.892f;
			break;
			
		case ItemType.POD:
			// Records the pod type on the game when a pod is spawned.
			game.pod_type = type;
			tex_index0 = -1;
			tex_index1 = 96;
			tex_index2 = 95;
			size_entity = 7;
			scale0.x = scale0.y = 7;
			scale1.x = scale1.y = 6;
			scale2.x = scale2.y = 6;
			break;
		
		case ItemType.POD_SUPER:
			game.pod_type = type;
			tex_index0 = 94;
			tex_index1 = 96;
			tex_index2 = 95;
			size_entity = 8;
			scale0.x = scale0.y = 10;
			scale1.x = scale1.y = 7;
			scale2.x = scale2.y = 7;
			// Only POD_SUPER resets flash_timer here, so its first teleport comes 2–3 seconds
			// after creation; other types keep whatever value the field held before.
			flash_timer = Random.Range(2f, 3f);
			break;
		}
		
		// Runs last so the listed types replace the fixed c1 and c2 above with randomized colors
		// before the first draw.
		UpdateColor();
	}
	
	/// <summary>
	/// Emits two mirrored sprites only while the current tile's fade is strictly between 0 and 1.
	/// </summary>
	public void Sparkle ()
	{
		if (game.cur_map.cur_room.fade[tile_idx] > 0 &&
			game.cur_map.cur_room.fade[tile_idx] < 1)
		{
			float f_fade = game.cur_map.cur_room.fade[tile_idx];
			
			// With fade f the two sprites sit at rotation+π∓(π/3)f and are scaled by 3−2f; at
			// f=0.5 that is ±π/6 and twice scale2, shrinking toward scale2 as f approaches 1.
			game.pm_add.Single2(94, position, Vector2.zero, 0, 0, rotation+Mathf.PI - (Mathf.PI/3*f_fade), 0, (scale2) * (3f-f_fade*2f), Vector2.one*0.03f, c2, c2, 1.0f*f_fade, 2f, false);
			game.pm_add.Single2(94, position, Vector2.zero, 0, 0, rotation+Mathf.PI + (Mathf.PI/3*f_fade), 0, (scale2) * (3f-f_fade*2f), Vector2.one*0.03f, c2, c2, 1.0f*f_fade, 2f, false);
		}
	}
	
	/// <summary>
	/// Call once per frame after Create; the timer-driven effects count down by the fixed
	/// RGame.FRAMETIME_ACTUAL rather than by measured time.
	/// </summary>
	public void Update ()
	{
		if (hidden)
		{
			return;
		}
		
		// Re-randomizes the colors every frame, so every effect spawned below uses this frame's
		// colors.
		UpdateColor ();
		
		switch (type)
		{
		case ItemType.POWER_REFLEX:
		case ItemType.POWER_DAMAGE:
		case ItemType.POWER_RAPID:
		case ItemType.POWER_WIDE:
			// The timer fires, then rearms to 1–1.2 s; while fading_away is set no flash fires but
			// the timer keeps running down below zero, so a flash comes on the first frame after
			// fading_away clears.
			if (flash_timer <= 0 && !fading_away)
			{
				flash_timer = Random.Range(1, 1.2f);
				// Refreshes the cached fade only when a flash fires; Destroy reads this cached
				// value for the energy types.
				tile_fade = game.GetTileFade(tile_idx, fading_away);
				game.pm_ring.FullRingFlash( 11, position, 4, 0, 8f, 0.2f, 1.5f, -0.03f, c1, tile_fade, c2, tile_fade, 0);
			}
			else
			{
				flash_timer -= RGame.FRAMETIME_ACTUAL;
			}
			break;
			
		case ItemType.UPGRADE_SHOTS:
		case ItemType.UPGRADE_SPEED:
			if (flash_timer <= 0 && !fading_away)
			{
				flash_timer = Random.Range(1, 1.2f);
				tile_fade = game.GetTileFade(tile_idx, fading_away);
				game.pm_ring.FullRingFlash( 11, position, 8, Mathf.PI*0.25f/2, 8f, 0.2f, 1.5f, -0.03f, c1, tile_fade, c2, tile_fade, 0);
			}
			else
			{
				flash_timer -= RGame.FRAMETIME_ACTUAL;
			}
			break;
		
		case ItemType.SHIELD:
			if (flash_timer <= 0 && !fading_away)
			{
				flash_timer = Random.Range(1, 1.2f);
				tile_fade = game.GetTileFade(tile_idx, fading_away);
				game.pm_ring.FullRingFlash( 11, position, 4, 0, 8f, 0.2f, 1.5f, -0.03f, c1, tile_fade, c2, tile_fade, 0);
			}
			else
			{
				flash_timer -= RGame.FRAMETIME_ACTUAL;
			}
			break;
		
		case ItemType.ENERGY_MINOR:
		case ItemType.ENERGY_MAJOR:
			if (flash_timer <= 0 && !fading_away)
			{
				flash_timer = Random.Range(0.8f, 1f);
				tile_fade = game.GetTileFade(tile_idx, fading_away);
				
				// Both energy types get the sprite pulse; only ENERGY_MAJOR also adds a ring
				// flash.
				if (type == ItemType.ENERGY_MAJOR)
					game.pm_ring.FullRingFlash( 11, position, 6, Mathf.PI/6f, 5.5f, 0.1f, 1f, -0.03f, c1, tile_fade, c2, tile_fade, 0);
				game.pm_front.Single2(72, position, Vector2.zero, 0, 0, 0, 0, scale2*0.8f, Vector2.zero, c2, c1, 0.5f*tile_fade, 0.5f, false);
			}
			else
			{
				flash_timer -= RGame.FRAMETIME_ACTUAL;
			}
			break;
		
		case ItemType.POD:
			// Pods wander across tiles and spin at 2 rad/s, wrapped to [0, 2π).
			Move4Way();
			rotation = (rotation + RGame.FRAMETIME_ACTUAL*2)%(2*Mathf.PI);
			
			// Emits the trail only when the counter equals entity_num % 2, so pods of different
			// parity draw their trails on different frames.
			if (game.frame_counter_2 == entity_num%2)
				game.pm_back.Single2(94, position, Vector2.zero, 0, 0, rotation, 0, scale1, Vector2.one*0.01f, game.C_floor1, game.C_floor1, 0.8f, 2.5f, false);
			break;
		
		// The timer counts down regardless of fading_away; when it runs out, the super pod bursts,
		// teleports and bursts again at its new spot.
		case ItemType.POD_SUPER:
			flash_timer -= RGame.FRAMETIME_ACTUAL;
			
			if (flash_timer <= 0)
			{
				game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0, scale1*2, Vector2.one*0.5f, c1, c2, 0.8f, 3.5f, false);
				game.pm_front.RadialDebrisRegular(35, position, 3, 10, rotation+(Mathf.PI/3.0f), 0.3f, 1.5f, 0.004f, 4f, 5, 0.6f, -0.015f, -0.017f, c1, c2, 1, 4, true);
				game.pm_front.Single2(94, position, Vector2.zero, 0, 0, rotation, 0, scale0, Vector2.one*0.25f, c1, c2, 0.8f, 1.5f, false);
				game.pm_front.Single2(96, position, Vector2.zero, 0, 0, rotation, 0, scale1, Vector2.one*0.15f, c1, c2, 0.6f, 1.5f, false);
				game.audio.PlayCuePos(Cue.POD_SUPER, position, 1);
				
				// Effects spawned before this call appear at the old position, those after it at
				// the new one.
				Teleport(100);
				game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0, scale1*2, Vector2.one*0.5f, c1, c2, 0.8f, 3.5f, false);
				game.pm_front.RadialDebrisRegular(35, position, 3, 10, rotation+(Mathf.PI/3.0f), 0.3f, 1.5f, 0.004f, 4f, 5, 0.6f, -0.015f, -0.017f, c1, c2, 1, 4, true);
				game.pm_back.Single2(94, position, Vector2.zero, 0, 0, rotation, 0, scale0, Vector2.one*0.25f, c1, c2, 0.8f, 1.5f, false);
				
				// After the first teleport the interval grows to 4–6 s.
				flash_timer = Random.Range(4f, 6f);
			}
			
			// Pulls debris inward on one frame in three, staggered by entity_num % 3.
			if (game.frame_counter_3 == entity_num%3)
			{
				game.pm_front.RadialDebrisRegularInvert(35, position, 3, 1, rotation+(Mathf.PI/3.0f), 0.2f, 0.22f, 0.005f, 3f, 3.5f, 0.6f, -0.015f, -0.017f, c1, c2, 0, -2, Random.Range(11f, 13f), true);
			}
			break;
		}
	}
	
	/// <summary>
	/// Picks a random enemy-free floor tile and moves there only if it is more than range away from
	/// both the item and the player. Otherwise it retries with range shrunk by 2%, so successive
	/// limits run 100, 98, 96.04, and so on.
	/// </summary>
	public void Teleport (float range = 100)
	{
		int i_tile = game.cur_map.cur_room.RandomFloorNoEnemyTile();
		Vector2 pos = Room.TileToPosition(i_tile);
		float dist = (pos - position).magnitude;
		
		// Both distance checks must pass; a tile near either the item or the player falls through
		// to the retry.
		if (dist > range)
		{
			dist = (pos - game.player.position).magnitude;
			if (dist > range)
			{
				position = pos;
				return;
			}
		}
		
		// Each retry draws a new random tile as well as using a smaller range.
		Teleport(range*0.98f);
	}
	
	/// <summary>
	/// Draws a random hue within a band for each type, then builds c0 as a translucent tint, c1 as
	/// a saturated color and c2 as a paler, brighter color. Types not listed keep their current
	/// colors.
	/// </summary>
	public void UpdateColor ()
	{
		float _hue;
		
		switch (type)
		{
		case ItemType.POWER_REFLEX:
		case ItemType.POWER_DAMAGE:
		case ItemType.POWER_RAPID:
		case ItemType.POWER_WIDE:
			_hue = Random.Range(0.45f, 0.55f);
			
			c0 = HSBColor.ConvertToColor(_hue + 0.02f, 0.95f, 0.8f, Random.Range(0.4f, 0.6f));
			c1 = HSBColor.ConvertToColor(_hue, Random.Range(0.8f, 0.9f), Random.Range(0.95f, 1f));
			c2 = HSBColor.ConvertToColor(_hue, Random.Range(0.3f, 0.45f), 1);
			break;
			
		case ItemType.UPGRADE_SHOTS:
		case ItemType.UPGRADE_SPEED:
			_hue = Random.Range(0.55f, 0.65f);
			c0 = HSBColor.ConvertToColor(_hue + 0.02f, 0.95f, 0.8f, Random.Range(0.4f, 0.6f));
			c1 = HSBColor.ConvertToColor(_hue, Random.Range(0.8f, 0.9f), Random.Range(0.95f, 1f));
			c2 = HSBColor.ConvertToColor(_hue, Random.Range(0.3f, 0.45f), 1);
			break;
			
		case ItemType.SHIELD:
			_hue = Random.Range(0.6f, 0.8f);
			
			c0 = HSBColor.ConvertToColor(_hue + 0.02f, 0.95f, 0.8f, Random.Range(0.4f, 0.6f));
			// For the shield and pod types c1 and c2 are swapped relative to the other types, so
			// c1 is the paler color and c2 the deeper one.
			c2 = HSBColor.ConvertToColor(_hue, Random.Range(0.8f, 0.9f), Random.Range(0.95f, 1f));
			c1 = HSBColor.ConvertToColor(_hue, Random.Range(0.3f, 0.45f), 1);
			break;
			
		case ItemType.ENERGY_MINOR:
		case ItemType.ENERGY_MAJOR:
			_hue = Random.Range(0.64f, 0.74f);
			
			c0 = HSBColor.ConvertToColor(_hue, 0.8f, 1, Random.Range(0.3f, 0.6f));
			c1 = HSBColor.ConvertToColor(_hue, 0.9f, Random.Range(0.8f, 0.9f));
			c2 = HSBColor.ConvertToColor(_hue, Random.Range(0.4f, 0.5f), 1);
			
			break;
			
		case ItemType.POD:
		case ItemType.POD_SUPER:
			_hue = Random.Range(0.52f, 0.62f);
			
			c0 = HSBColor.ConvertToColor(_hue, 0.8f, 1, Random.Range(0.3f, 0.5f));
			c2 = HSBColor.ConvertToColor(_hue, 0.9f, Random.Range(0.4f, 0.6f));
			c1 = HSBColor.ConvertToColor(_hue, Random.Range(0.55f, 0.8f), 1);
			break;
		}
	}
	
	public void MaybeCollideWithEnemies ()
	{
	}
	
	/************ MOVEMENT ************/
	
	public void Move4Way ()
	{
		// The timer decrements on every call, but only state 2 reads it.
		item_timer -= RGame.FRAMETIME_ACTUAL;
		
		switch (item_state)
		{
		// Initial entry: choose a speed once, then wait 0.25–0.5 s before the first move.
		case 0:
			item_state = 2;
			item_timer = Random.Range(0.25f, 0.5f);
			
			move_speed = Random.Range(0.6f, 0.9f);
			break;
			
		case 1:
			// Moves by speed × FRAMETIME_RATIO per frame; with a speed of 0.75 and a ratio of 1, a
			// 16-unit hop takes 22 frames, since 21 × 0.75 = 15.75 falls short.
			float _mag = RGame.FRAMETIME_RATIO * move_speed;
			position += move_dir * _mag;
			moved_dist += _mag;
			
			UpdateTileIndex();
			
			// Overshoot is absorbed by snapping to the center of whichever tile the item now
			// occupies, then waiting again.
			if (moved_dist >= desired_dist)
			{
				position = Room.TileToPosition(tile_idx);
				item_state = 2;
				item_timer = Random.Range(0.25f, 0.5f);
			}
			break;
		
		case 2:
			if (item_timer <= 0)
				item_state = 3;
			break;
			
		case 3:
			// Random.Range with integer bounds excludes the maximum, so the hop is 1–4 tiles long,
			// tried first in a random direction.
			int idx = FindOpenTileAnyDirection(tile_idx, RGlobal.RandomTileDirection(TileDirection.NUM), Random.Range(1, 5));
			
			// If no direction is open, idx is the current tile. The item is already centered
			// there, so the distance is 0, and state 1 finishes on its next frame and waits again.
			Vector2 _dif = Room.TileToPosition(idx) - position;
			desired_dist = _dif.magnitude;
			move_dir = _dif.normalized;
			
			item_state = 1;
			moved_dist = 0;
			break;
		}
	}
	
	//returns start_idx if at a dead end or pushing against a wall...
	public int FindOpenTile (int start_idx, TileDirection td, int count)
	{
		// Walks up to count steps in one direction, so count 3 with the second step blocked
		// returns the first tile reached.
		if (count == 0)
			return start_idx;
		
		// Tiles are stored row by row; see DirectionToOffset.
		int idx_new = start_idx + DirectionToOffset(td);
		
		// A step is taken only if the adjacent tile is valid and its collision flags do not
		// include ENEMY; otherwise the walk stops at the last tile that was reached.
		if (Room.IsAdjacentTileValid(start_idx, idx_new)
			&& !Room.CollideWithEntityType(game.cur_map.cur_room.tiles[idx_new].collide, EntityCollide.ENEMY))
		{
			return FindOpenTile(idx_new, td, count-1);
		}

		return start_idx;
	}
	
	/// <summary>
	/// Converts a direction into an index step on the row-major tile array, where one row is
	/// Room.WIDTH tiles.
	/// </summary>
	public int DirectionToOffset (TileDirection td)
	{
		switch (td)
		{
		case TileDirection.UP:		return -Room.WIDTH;
		case TileDirection.RIGHT:	return 1;
		case TileDirection.DOWN:	return Room.WIDTH;
		case TileDirection.LEFT:	return -1;
		}
		
		// Any other value, such as NUM, gives an offset of 0.
		return 0;
	}
	
	/// <summary>
	/// Tries the preferred direction, then the next three values in order, wrapping modulo
	/// TileDirection.NUM. It returns the first walk that moves at all, or start_idx if none does.
	/// </summary>
	public int FindOpenTileAnyDirection (int start_idx, TileDirection preferred_td, int count)
	{
		int idx = FindOpenTile(start_idx, preferred_td, count);
		if (idx != start_idx)
			return idx;
		
		// The modulo wraps past the last direction; if NUM is 4 and the preferred value is 2, the
		// order is 2, 3, 0, 1.
		idx = FindOpenTile(start_idx, (TileDirection)(((int)preferred_td+1)%(int)TileDirection.NUM), count);
		if (idx != start_idx)
			return idx;
		
		idx = FindOpenTile(start_idx, (TileDirection)(((int)preferred_td+2)%(int)TileDirection.NUM), count);
		if (idx != start_idx)
			return idx;
		
		idx = FindOpenTile(start_idx, (TileDirection)(((int)preferred_td+3)%(int)TileDirection.NUM), count);
		if (idx != start_idx)
			return idx;
		
		return start_idx;
	}
	
	/// <summary>
	/// Called on live items; a hit applies the type's reward and then destroys the item.
	/// </summary>
	public void CollideWithPlayer ()
	{
		Vector2 dif_pos = game.player.position-position;
		float dist_sqr = dif_pos.sqrMagnitude;
		
		// Compares squared distance with the squared sum of the two sizes, a circle-overlap test
		// without a square root; with sizes 4 and 5 it hits when the squared distance is below 81.
		if (dist_sqr < (game.player.size_entity+size_entity)*(game.player.size_entity+size_entity))
		{
			switch (type)
			{
			case ItemType.BONUS_XP:
				game.PlayerAddXP(10, 100);
				break;
			case ItemType.ENERGY_MINOR:
				game.PlayerAddEnergy(10);
				game.AddScore(200);
				break;
				
			case ItemType.ENERGY_MAJOR:
				game.PlayerAddEnergy(30);
				game.AddScore(250);
				break;
				
			case ItemType.POD:
				game.achievements.AchieveAdd((int)AchieveType.COLLECT_PODS);
				// Difficulty 0 grants 10 energy; any other difficulty grants 5.
				game.PlayerAddEnergy(game.difficulty == 0 ? 10 : 5);
				game.AddScore(1000);
				break;
				
			case ItemType.POD_SUPER:
				game.achievements.AchieveAdd((int)AchieveType.COLLECT_PODS);
				game.PlayerAddEnergy(game.difficulty == 0 ? 10 : 5);
				game.AddScore(1000);
				break;
				
			case ItemType.SHIELD:
				game.PlayerAddShield();
				break;
				
			case ItemType.POWER_REFLEX:
				game.achievements.AchieveAdd((int)AchieveType.COLLECT_POWERUPS);
				game.PlayerAddPowerup(Powerup.REFLEX);
				break;
			case ItemType.POWER_DAMAGE:
				game.achievements.AchieveAdd((int)AchieveType.COLLECT_POWERUPS);
				game.PlayerAddPowerup(Powerup.DAMAGE);
				break;
			case ItemType.POWER_RAPID:
				game.achievements.AchieveAdd((int)AchieveType.COLLECT_POWERUPS);
				game.PlayerAddPowerup(Powerup.RAPID);
				break;
			case ItemType.POWER_WIDE:
				game.achievements.AchieveAdd((int)AchieveType.COLLECT_POWERUPS);
				game.PlayerAddPowerup(Powerup.WIDE);
				break;
				
			case ItemType.UPGRADE_SHOTS:
				game.PlayerAddShots();
				break;
			case ItemType.UPGRADE_SPEED:
				game.PlayerAddSpeed();
				break;
			}
			
			// Runs for every overlapping type, including ones with no reward case, so touching the
			// player always removes the item.
			Destroy();
		}
	}
}
}

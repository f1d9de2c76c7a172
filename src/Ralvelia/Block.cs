using UnityEngine;
using Ralvelia;

namespace Ralvelia
{
/// <summary>
/// A room tile object. Breakable kinds (BREAKABLE_WEAK, CONTAINER, POISONED_WEAK) make their tile
/// solid, take hits from the player's shots and break, freeing the tile and spawning what their
/// kind holds; POISONED and POISONED_TURRET are solid and cannot be broken; WARP and BOOSTER are
/// pads the player steps on.
/// </summary>
public class Block : EntityBase
{
	public BlockType type;
	/// <summary>
	/// The entity's props; warps with the same sub_type are linked.
	/// </summary>
	public int sub_type;
	/// <summary>
	/// Quarter turns.
	/// </summary>
	public int rot;
	public int hp;
	/// <summary>
	/// Breakables: 1 on a hit, fading to 0. Warps and boosters: 1 after use (pulses hidden),
	/// held while the player stands on the pad, then fading to 0 when it can be used again.
	/// </summary>
	public float flash;
	public int tex_index1;

	public const float HIT_FLASH_SPEED = 4f;
	public const float PAD_RECHARGE_SPEED = 1f;
	public const float BOOST_TIME = 0.5f;

	public Block (RGame g)
	{
		game = g;
		collide_type = EntityCollide.NONE;
	}

	/// <summary>
	/// Places the block on its tile; blocks are reused from a pool, so every field is reset here.
	/// </summary>
	public void Create (int t_idx, BlockType bt, int props, int r, int num, int e_id)
	{
		tile_idx = t_idx;
		position = Room.TileToPosition(tile_idx);
		type = bt;
		sub_type = props;
		rot = r;
		entity_num = num;
		entity_id = e_id;

		alive = true;
		fading_away = false;
		flash = 0;
		size_world = TILE_SZH;
		size_entity = TILE_SZH;
		rotation = rot * RGlobal.DEGREES_90;

		switch (type)
		{
		case BlockType.BREAKABLE_WEAK:
			hp = 3;
			tex_index1 = (int)AtlasIndex0.BREAKABLE1;
			break;
		case BlockType.CONTAINER:
			hp = 5;
			tex_index1 = (int)AtlasIndex0.BLOCK_CONTAINER1;
			break;
		case BlockType.POISONED_WEAK:
			hp = 3;
			tex_index1 = (int)AtlasIndex0.BLOCK_POISON1;
			break;
		case BlockType.POISONED:
		case BlockType.POISONED_TURRET:
			hp = 0;
			tex_index1 = (int)AtlasIndex0.BLOCK_POISON2;
			break;
		default:
			hp = 0;
			tex_index1 = (int)AtlasIndex0.BOX_OUTLINE1;
			break;
		}
	}

	bool IsBreakable ()
	{
		return (type == BlockType.BREAKABLE_WEAK || type == BlockType.CONTAINER || type == BlockType.POISONED_WEAK);
	}

	public void Update ()
	{
		switch (type)
		{
		case BlockType.WARP:
		case BlockType.BOOSTER:
			UpdatePad();
			break;
		default:
			flash = Mathf.Max(0f, flash - RGame.FRAMETIME_ACTUAL * HIT_FLASH_SPEED);
			break;
		}
	}

	/// <summary>
	/// A pad fires when the player steps on it while recharged, and only recharges once the
	/// player has stepped off.
	/// </summary>
	void UpdatePad ()
	{
		Player p = game.player;
		bool on_pad = p.alive && p.tile_idx == tile_idx;

		if (!on_pad)
		{
			flash = Mathf.Max(0f, flash - RGame.FRAMETIME_ACTUAL * PAD_RECHARGE_SPEED);
			return;
		}

		if (flash > 0f)
		{
			flash = 1f;
			return;
		}

		if (type == BlockType.WARP)
		{
			Block other = game.block_manager.FindOtherWarp(tile_idx, sub_type);
			if (other != null)
			{
				Warp(other);
			}
		}
		else
		{
			Boost();
		}
	}

	/// <summary>
	/// Moves the player onto the linked warp; the camera slides over from the old spot.
	/// </summary>
	void Warp (Block other)
	{
		Player p = game.player;

		game.pm_add.Single2(16, p.position, Vector2.zero, 0, 0, p.rotation, 0f, Vector2.one*20f, Vector2.one*2f, game.C_player2, game.C_player4, 0.6f, 2.5f, false);
		game.pm_add.RadialSparksOffset(50, p.position, 40 + UnityManager.iparticles * 10, 0.1f, 0.5f, 0.004f, 0.4f, 0.55f, 0.01f, game.C_player2, game.C_player4, 1f, 0.9f, 1.3f, 6f, true);

		game.camera_offset = p.position - other.position;
		game.camera_offset_fade = 1f;
		p.position = other.position;
		p.UpdateTileIndex();

		game.pm_add.Single2(16, p.position, Vector2.zero, 0, 0, p.rotation, 0f, Vector2.one*20f, Vector2.one*2f, game.C_player2, game.C_player4, 0.6f, 2.5f, false);
		game.pm_add.RadialSparksOffset(50, p.position, 40 + UnityManager.iparticles * 10, 0.1f, 0.4f, 0.004f, 0.4f, 0.55f, 0.01f, game.C_player2, game.C_player4, 1f, 0.9f, 1.3f, 7f, true);
		game.audio.PlayCuePos(3, p.position, 0.8f, 0.5f);

		flash = 1f;
		other.flash = 1f;
	}

	/// <summary>
	/// Sends the player along the pad's direction (rot quarter turns clockwise, 0 pointing up,
	/// to row 0) for BOOST_TIME.
	/// </summary>
	void Boost ()
	{
		Player p = game.player;
		Vector2 dir = RGlobal.AngleToVector(rotation);

		p.boost_dir = dir;
		p.boost_timer = BOOST_TIME;
		p.AddMotion(dir * p.max_speed);
		p.BoostFlash(1f);

		game.pm_add.RadialSparksOffset(50, position, 20 + UnityManager.iparticles * 5, 0.1f, 0.5f, 0.004f, 0.4f, 0.55f, 0.01f, game.C_player2, game.C_player4, 1f, 0.9f, 1.3f, 6f, true);

		flash = 1f;
	}

	/// <summary>
	/// Called when an entity runs into this block's tile. Only the player's shots do damage, and
	/// only to breakable kinds.
	/// </summary>
	public void CollisionAlert (EntityBase eb)
	{
		if (!IsBreakable())
		{
			return;
		}
		if (eb.collide_type != EntityCollide.PROJECTILE_PLAYER)
		{
			return;
		}

		hp -= ((Projectile)eb).damage;
		flash = 1f;

		Color c1;
		Color c2;
		BlockColors(out c1, out c2);
		game.pm_add.RadialSparks(50, eb.position, 8 + UnityManager.iparticles * 3, 0.3f, 0.6f, 0.004f, 0.3f, 0.4f, 0.01f, c1, c2, 1, 1.2f, 2, true);
		if (game.sound_hit < 1)
		{
			game.audio.PlayCuePos(10, position, 0.6f, 0.3f);
			game.sound_hit++;
		}

		if (hp <= 0)
		{
			Break();
		}
	}

	/// <summary>
	/// A bomb breaks a breakable block outright; other kinds are untouched.
	/// </summary>
	public void MaybeExplode ()
	{
		if (IsBreakable())
		{
			Break();
		}
	}

	void BlockColors (out Color c1, out Color c2)
	{
		if (type == BlockType.POISONED_WEAK)
		{
			c1 = game.C_poison1;
			c2 = game.C_poison3;
		}
		else
		{
			c1 = game.C_wall1;
			c2 = game.C_wall4;
		}
	}

	/// <summary>
	/// Frees the tile (its collision goes back to the tile's own, items under it are shown),
	/// marks the room entity used, bursts and spawns what the block held.
	/// </summary>
	void Break ()
	{
		alive = false;
		game.block_manager.num_blocks--;

		Room r = game.cur_map.cur_room;
		r.tiles[tile_idx].SetDefaultCollide();
		r.tiles[tile_idx].block_num = -1;
		game.SetEntityUsed(entity_id);
		game.item_manager.UnveilHiddenItems(r);

		Color c1;
		Color c2;
		BlockColors(out c1, out c2);
		game.pm_front.Single2(41, position, Vector2.zero, 0, 0, 0, 0, Vector2.one*TILE_SZH, Vector2.one*0.1f, c1, c2, 1f, 2f, false);
		game.pm_front.RadialDebris(35, position, 20 + UnityManager.iparticles * 6, 0.4f, 1.6f, 0.004f, 3f, 5f, 1f, -0.015f, -0.025f, c1, c2, 1f, 10f, true);
		game.pm_add.RadialSparks(50, position, 15 + UnityManager.iparticles * 5, 0.4f, 1.2f, 0.004f, 0.3f, 0.4f, 0.01f, c1, c2, 1, 1.2f, 2, true);
		game.camera.PlayShake(CameraShakeType.BLOCK_DIE, 0.4f);
		if (game.sound_destroy_sm < 1)
		{
			game.audio.PlayCuePos(6, position, 0.7f, 0.2f);
			game.audio.PlayCuePos(7, position, 0.8f, 0.2f);
			game.sound_destroy_sm++;
		}

		switch (type)
		{
		case BlockType.BREAKABLE_WEAK:
			game.SpawnBreakableContents(position);
			break;
		case BlockType.CONTAINER:
			game.SpawnContainerContents(position);
			break;
		case BlockType.POISONED_WEAK:
			game.SpawnPoisonContents(position);
			break;
		}
	}
}
}

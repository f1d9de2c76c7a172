/*
 * Runs one pooled enemy. Per-type tuning is copied from a template Enemy held in
 * game.enemy_manager.enemy_data, Create re-arms the slot, and Update runs each frame: it ticks the
 * timers, fires through MaybeFire, steers through MaybeMove and refreshes the drawn pose in
 * UpdateAnimation. Movement comes from per-type state machines that share ai_state, ai_timer,
 * desired_rot, desired_tile, desired_pos and ai_alternate, and that push the entity through the
 * inherited AddMotionSmooth before the inherited motion and world collision run. MaybeFire reads
 * the same ai_state, so for several shooters a leg named MOVE fires and a leg named MOVE_NO_FIRE
 * does not. Damage, stuns, enemy pushes and collision reactions change these fields from outside
 * Update. Destroy turns a death into score, particles, camera shake and throttled sound.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// One enemy slot. The same class also serves as the per-type template: LoadTypeData reads its
	/// tuning fields from an Enemy stored in enemy_data, and Copy fills a template from another
	/// one.
	/// </summary>
	public class Enemy : EntityBase
	{
        /// <summary>
        /// Indexes enemy_data in LoadTypeData and selects the branch in MaybeFire, MaybeMove,
        /// OnCollide, MaybeReactToDamage and Destroy, so it must be set before LoadTypeData runs.
        /// </summary>
        public EnemyType type;

        /// <summary>
        /// Copied from the template by LoadTypeData and Copy.
        /// </summary>
        public int toughness = 1;
        /// <summary>
        /// Added to the score by Destroy unless spawned is set. Create overwrites the template
        /// value when the entity id is -1.
        /// </summary>
        public int points = 100;
        /// <summary>
        /// When true, Destroy skips both the room's destroyed count and the score. Create clears it
        /// on every reuse of the slot.
        /// </summary>
        public bool spawned = false;

        /// <summary>
        /// Body angle in radians. DirectionToRotation maps UP to 0, RIGHT to PI/2, DOWN to PI and
        /// LEFT to 1.5 PI, and the cardinal helpers use the same mapping.
        /// </summary>
        public float body_rotation = 0;
        /// <summary>
        /// Second body angle, derived from body_rotation only in the SPIN and SPIN2 body motions.
        /// </summary>
        public float body_rotation2 = 0;
        /// <summary>
        /// Recomputed in UpdateAnimation as position plus head_offset_dist along body_rotation. It
        /// is the muzzle for BLADE, TANK and SPRAYER shots, and Destroy places the head remnant
        /// there.
        /// </summary>
        public Vector2 head_pos = Vector2.zero;

        // For animation
        public float foot_slide = 0;
        public float body_wiggle = 0;
        public float body_wiggle_amt = 0;
        public float anim_speed = 0; // how fast does the body move: speed + rot_to_anim_speed

        /// <summary>
        /// Set in TURN states to the angle turned this frame times anim_turn_amt plus
        /// anim_turn_const. With the defaults, a 0.1 rad step gives 0.1*0.1+0.02 = 0.03. MOVE and
        /// WAIT states reset it to 0.
        /// </summary>
        public float rot_to_anim_speed = 0; // when AI must turn, it replaces momentum temporarily with something else

        // When they're allowed to move, they move at rate:
        public float move_speed = 0;
        /// <summary>
        /// Radians per frame-ratio unit for body or head turning. LoadTypeData rolls it between
        /// min_turn_speed and max_turn_speed.
        /// </summary>
        public float turn_speed = 0;
        /// <summary>
        /// Rolled between min_head_turn_speed and max_head_turn_speed by LoadTypeData. It drives
        /// the BODY, TURRET and CONSTANT head motions and the spinning heads of Move8Way and
        /// StepTowardsPlayer.
        /// </summary>
        public float head_turn_speed = 0;

        /// <summary>
        /// FightPlayer2 multiplies move_speed by it on each leg. Create resets it to 1 so a reused
        /// slot does not keep a slowed value.
        /// </summary>
        public float ai_modifier = 1; // used when move_speed needs to be adjusted on-the-fly

        /// <summary>
        /// Set by LoadTypeData when the template hp is negative. In ApplyDamage it selects the
        /// branch that only pushes, stuns and plays the shield cue, so hp never drops.
        /// </summary>
        public bool invuln = false;

        /// <summary>
        /// hp at creation, after any insane override. Destroy and AddSparkle use it to scale
        /// particle counts and camera shake through Mathf.Min caps.
        /// </summary>
        public int max_hp = 0;
        /// <summary>
        /// Replaces hp on difficulty 2 when non-zero. Zero means the normal hp is kept.
        /// </summary>
        public int insane_hp;

        /// <summary>
        /// Seconds until MaybeFire's next shot. It only counts down while stun_timer is not
        /// positive, and it may go well below zero while a type waits for the right ai_state.
        /// </summary>
        public float refire_timer = 0;
        /// <summary>
        /// While positive, MaybeFire and the AI branch of MaybeMove are skipped. Motion integration
        /// and world collision still run, so knockback still moves a stunned enemy.
        /// </summary>
        public float stun_timer = 0;
        /// <summary>
        /// ApplyStun does nothing while this is positive. Update counts it down every frame and
        /// Create resets it to 0.
        /// </summary>
        public float invuln_timer = 0;

        /// <summary>
        /// Shared by every movement routine and by MaybeFire. Each routine gives the states its own
        /// meaning, so a maintainer changing one routine's states must check the matching MaybeFire
        /// case.
        /// </summary>
        public AIState ai_state;

        /// <summary>
        /// Seconds of hit flash, counted down by Update and allowed to go negative. AddSparkle
        /// writes fade minus 0.95 into it, which stays negative until the fade passes 0.95.
        /// </summary>
        public float damage_flash = 0;
        /// <summary>
        /// BLADE uses it as the gap between burst shots and shrinks it by 1% per finished burst.
        /// DESTROYER scales its step pauses by it and shrinks it by 1% per step.
        /// </summary>
        public float refire_rate = 0;
        /// <summary>
        /// Latch so AddSparkle bursts its spawn sparks once. Create clears it.
        /// </summary>
        public bool first_spark = false;
        /// <summary>
        /// MoveHardDiagonal seeds it with 3 to 6 and MoveRandom4Way with 4 to 9, since int
        /// Random.Range excludes its upper bound.
        /// </summary>
        public int fire_burst = 0; // for enemies that fire multiple projectiles in a row before resetting

        /// <summary>
        /// Multiplies move_speed only on difficulty 2 in LoadTypeData.
        /// </summary>
        public float insane_move_mod = 1;

        /// <summary>
        /// Target tile index picked by the tile-walking routines through FindOpenTile. It equals
        /// tile_idx when no step was possible, which the callers test to retry.
        /// </summary>
        public int desired_tile = 0;
        /// <summary>
        /// Heading the current AI leg steers or pushes along. BLADE also aims its shots with it,
        /// and the collision helpers bend it.
        /// </summary>
        public float desired_rot;
        /// <summary>
        /// World centre of desired_tile. Arrival checks compare the distance to it against
        /// size_entity * move_goal_size.
        /// </summary>
        public Vector2 desired_pos;
        /// <summary>
        /// Seconds left in the current AI state. Routines decrement it by FRAMETIME_ACTUAL, and
        /// some states test &lt; 0 while others test &lt;= 0.
        /// </summary>
        public float ai_timer;
        /// <summary>
        /// A per-routine flag. It picks the strafe side in the fight routines and the reversal side
        /// in ZipAround, it doubles speed and enables a trail for CHARGER in MoveRight4Way, and it
        /// selects the axis in CardinalRotationTowardsPlayerAlternating.
        /// </summary>
        public bool ai_alternate;
        /// <summary>
        /// Last cardinal direction walked, fed back into RGlobal.RandomTileDirection so the next
        /// pick can depend on it.
        /// </summary>
        public TileDirection last_td;

        public const int ENEMY_DATA_VERSION = 1;

        /// <summary>
        /// Width used by ScaleBody2. Its height still comes from scale_body and the tex_body2
        /// aspect.
        /// </summary>
        public float scale_body2;
        public float head_offset_dist = 0; // for things where movement rotation is independent to head rotation
        /// <summary>
        /// Added to body_rotation every frame in SPIN and SPIN2 even at zero speed, so the body
        /// keeps turning while still.
        /// </summary>
        public float body_rotate_const = 0;

        /// <summary>
        /// The fields from here through the colours are per-type tuning. LoadTypeData copies them
        /// from the template, and the min/max pairs are ranges for the random rolls it makes.
        /// </summary>
        public float min_head_turn_speed = 0.09f;
        public float max_head_turn_speed = 0.11f;
        public float max_init_refire = 0.75f;
        public int explosion_directions = 1;
        /// <summary>
        /// Baseline push factor. avoid_enemy_fade is halved by each enemy push and eased back
        /// toward this value, and MoveMultiplier divides by it, so it must not be zero.
        /// </summary>
        public float avoid_enemy = 0.3f;
        /// <summary>
        /// Scales the knockback in ApplyDamage, in both the damaged and the invulnerable branch.
        /// </summary>
        public float proj_push = 1;
        /// <summary>
        /// Scales the stun from a hit and caps it: stun is at most damage_stun seconds.
        /// </summary>
        public float damage_stun = 1;
        public float min_move_speed = 0.2f;
        public float max_move_speed = 0.3f;
        public float min_turn_speed = 0.15f;
        public float max_turn_speed = 0.2f;
        /// <summary>
        /// Arrival radius as a fraction of size_entity. With size_entity 4 and 0.5, a leg ends
        /// within 2 units of desired_pos, and ZipAround's MOVE uses five times that.
        /// </summary>
        public float move_goal_size = 0.5f;
        public int hp = 8;
        /// <summary>
        /// The underscored template values go into the inherited deceleration, size_world and
        /// size_entity in LoadTypeData. Copy copies only the underscored fields.
        /// </summary>
        public float _deceleration = 0.3f;
        public float _size_world = 5;
        public float _size_entity = 4;
        public float scale_head = 3;
        /// <summary>
        /// Sprite indices into game.atlas[0].sprite_size. Destroy draws the head remnant only when
        /// tex_head2 is above 9, and AddSparkle picks the body ghost only when tex_body1 is above
        /// 9.
        /// </summary>
        public int tex_head1 = 60;
        public int tex_head2 = 59;
        public int tex_eyes = 61;
        public float scale_shadow = 7;
        public int tex_shadow = 17;
        public float scale_body = 5;
        public int tex_body1 = 58;
        public int tex_body2 = 57;
        public int tex_body3 = 79;
        /// <summary>
        /// In SPIN modes the per-frame body turn is body_rotate_speed * speed * FRAMETIME_RATIO +
        /// body_rotate_const.
        /// </summary>
        public float body_rotate_speed = 0.2f;
        public float anim_turn_amt = 0.1f;
        public float anim_turn_const = 0.02f;

        /// <summary>
        /// Drawing colours built from the HSB triplets below. LoadTypeData, CopyColors and Copy
        /// rebuild them whenever the triplets change.
        /// </summary>
        public Color c1 = HSBColor.ConvertToColor(0.8f, 0.3f, 0.5f);
        public Color c2 = HSBColor.ConvertToColor(0.8f, 0.3f, 0.8f);
        /// <summary>
        /// UpdateAnimation overwrites this every call with a jittered colour, so the value built
        /// here lasts only until the first update.
        /// </summary>
        public Color c3 = HSBColor.ConvertToColor(0.8f, 0.2f, 1.0f);

        public float c1_hue = 0.8f;
        public float c1_sat = 0.3f;
        public float c1_bri = 0.5f;

        public float c2_hue = 0.8f;
        public float c2_sat = 0.3f;
        public float c2_bri = 0.8f;

        public float c3_hue = 0.8f;
        public float c3_sat = 0.5f;
        public float c3_bri = 1.0f;

        public BodyMotion body_motion;
        /// <summary>
        /// The default head motion. MoveRandom4WayWaitTurret switches it to AI while parked and
        /// back to BODY when it turns again.
        /// </summary>
        public HeadMotion head_motion = HeadMotion.BODY;
        
        /// <summary>
        /// In FightPlayer, the threat point sits this far ahead of the player along the player's
        /// rotation, and the enemy is pushed away when it is within this distance of that point.
        /// </summary>
        public const float FIGHT_SHOT_AVOID = 80;
        
        public const float FADE_COLLIDE_TOL = 0.9f;

        public Vector2 v_streak0 = new Vector2(1.2f, 5);
        public Vector2 v_streak1 = new Vector2(0.8f, 4);
        public Vector2 v_streak2 = new Vector2(0.4f, 3);

        public Vector2 v_streak0_g = new Vector2(-0.01f, -0.01f);
        public Vector2 v_streak1_g = new Vector2(-0.02f, -0.01f);
        public Vector2 v_streak2_g = new Vector2(-0.03f, -0.01f);

        /// <summary>
        /// Counted down each Update and reset by Create.
        /// </summary>
        public float drill_damage_timer = 0;
        /// <summary>
        /// Preferred fighting range. FightPlayer rerolls it to 100–120 and FightPlayer2 to 100–125
        /// on INIT, and FightPlayer2 also uses twice this value as its far band.
        /// </summary>
        public float FIGHT_DIST = 110;

        /// <summary>
        /// Current push factor. PushFromEnemy halves it, Update eases it back toward avoid_enemy,
        /// and MoveMultiplier slows arrival in proportion to the ratio between the two.
        /// </summary>
        public float avoid_enemy_fade;

        /// <summary>
        /// Reset every Update, so MaybeReactToDamage reacts only to the first hit in a frame.
        /// </summary>
        public int react_count = 0;

		/// <summary>
		/// Starts the slot dead. Create must run before the slot is updated or drawn.
		/// </summary>
		public Enemy(RGame g)
        {
            collide_type = EntityCollide.ENEMY;

            game = g;
            alive = false;
        }

		/// <summary>
		/// Copies the template picked by type and rolls this enemy's own head, move and turn
		/// speeds. hp is settled before max_hp and invuln are derived from it, and colours are
		/// rebuilt from their HSB values.
		/// </summary>
		public void LoadTypeData()
        {
            Enemy ed = game.enemy_manager.enemy_data[(int)type];

            toughness = ed.toughness;
            points = ed.points;
            insane_hp = ed.insane_hp;

            min_head_turn_speed = ed.min_head_turn_speed;
            max_head_turn_speed = ed.max_head_turn_speed;

            // Each enemy gets its own speed within the template range, so a group of the same type
            // does not move in lockstep.
            head_turn_speed = UnityEngine.Random.Range(min_head_turn_speed, max_head_turn_speed);

            insane_move_mod = ed.insane_move_mod;

            max_init_refire = ed.max_init_refire;
            explosion_directions = ed.explosion_directions;

            avoid_enemy = ed.avoid_enemy;
            // Starting the fade at full strength makes MoveMultiplier's ratio 1 until the first
            // push.
            avoid_enemy_fade = avoid_enemy;

            proj_push = ed.proj_push;

            damage_stun = ed.damage_stun;

            min_move_speed = ed.min_move_speed;
            max_move_speed = ed.max_move_speed;

            min_turn_speed = ed.min_turn_speed;
            max_turn_speed = ed.max_turn_speed;

            // Only the move speed gets the insane factor. For example, a range of 0.2–0.3 with a
            // mod of 1.5 gives 0.3–0.45 on difficulty 2, while turning is unchanged.
            move_speed = UnityEngine.Random.Range(min_move_speed, max_move_speed) * (game.difficulty == 2 ? insane_move_mod : 1.0f);
            turn_speed = UnityEngine.Random.Range(min_turn_speed, max_turn_speed);

            move_goal_size = ed.move_goal_size;
            gen_type = ed.gen_type;
            gen_rate = ed.gen_rate;

            hp = ed.hp;

            if (game.difficulty == 2)
            {
                // An insane_hp of 0 keeps the normal hp, so only types with an explicit value get
                // tougher.
                hp = insane_hp != 0 ? insane_hp : hp;
            }

            max_hp = hp;
            // A negative template hp marks the enemy invulnerable. Because ApplyDamage never
            // subtracts hp in that case, Destroy can't be reached through damage.
            invuln = hp < 0;

            // Template fields go into the inherited entity properties used by motion and
            // collision.
            deceleration = ed._deceleration;
            size_world = ed._size_world;
            size_entity = ed._size_entity;

            scale_head = ed.scale_head;

            tex_head1 = ed.tex_head1;
            tex_head2 = ed.tex_head2;
            tex_eyes = ed.tex_eyes;

            scale_shadow = ed.scale_shadow;
            tex_shadow = ed.tex_shadow;

            scale_body = ed.scale_body;

            scale_body2 = ed.scale_body2;

            tex_body1 = ed.tex_body1;
            tex_body2 = ed.tex_body2;
            tex_body3 = ed.tex_body3;

            head_offset_dist = ed.head_offset_dist;
            body_rotate_const = ed.body_rotate_const;
            body_rotate_speed = ed.body_rotate_speed;
            anim_turn_amt = ed.anim_turn_amt;
            anim_turn_const = ed.anim_turn_const;
            head_motion = ed.head_motion;
            body_motion = ed.body_motion;

            c1_hue = ed.c1_hue;
            c1_sat = ed.c1_sat;
            c1_bri = ed.c1_bri;
            // Color values are rebuilt after the HSB fields so the two stay in step.
            c1 = HSBColor.ConvertToColor(c1_hue, c1_sat, c1_bri);

            c2_hue = ed.c2_hue;
            c2_sat = ed.c2_sat;
            c2_bri = ed.c2_bri;
            c2 = HSBColor.ConvertToColor(c2_hue, c2_sat, c2_bri);

            c3_hue = ed.c3_hue;
            c3_sat = ed.c3_sat;
            c3_bri = ed.c3_bri;
            c3 = HSBColor.ConvertToColor(c3_hue, c3_sat, c3_bri);
        }

		/// <summary>
		/// Re-arms a pooled slot. The order matters: position and tile index are set first so the
		/// AI's INIT and AddSparkle read a valid tile, timers and state are cleared, the type data
		/// is loaded, the points override is applied after it, and the first refire and pose are
		/// derived last.
		/// </summary>
		public void Create(Vector2 pos, int num, EnemyType et, int st, int e_id)
        {
            entity_num = num;

            type = et;
            entity_id = e_id;

            position = pos;
            // tile_idx must match the new position before anything indexes the room's tile or fade
            // arrays.
            UpdateTileIndex();

            collide_type = EntityCollide.ENEMY;

            spawned = false;
            alive = true;
            first_spark = false; // This is for the flickery spawn animation

            fading_away = false;

            // Misc Timers
            stun_timer = 0;
            invuln_timer = 0;
            drill_damage_timer = 0;

            damage_flash = 0;

            // Every movement routine handles INIT on its first call to pick its starting heading,
            // so resetting this restarts the AI for a reused slot.
            ai_state = AIState.INIT;
            ai_modifier = 1;

            rotation = 0;
            body_rotation = 0;
            body_rotation2 = 0;

            // Loading here, after type is set, also overwrites anything a previous occupant of the
            // slot left in the tuning fields.
            LoadTypeData();

            // Entity id -1 overrides the template points: 50 for SPLITTER and 100 for any other
            // type. This must come after LoadTypeData, which sets points itself.
            if (e_id == -1)
            {
                if (type == EnemyType.SPLITTER)
                {
                    points = 50;
                }
                else
                {
                    points = 100;
                }
            }

            // The first shot comes after 50–100% of max_init_refire. With 0.75 that is 0.375–0.75
            // s, which spreads out the opening volleys.
            refire_timer = max_init_refire * UnityEngine.Random.Range(0.5f,1.0f);
            // Computes head_pos and the jittered colour before the first frame is drawn.
            UpdateAnimation();
        }

        /// <summary>
        /// ONE returns init_pos unchanged. Every other pattern gathers valid floor tiles
        /// and picks one at random. The fixed indices are specific tiles in the room's flat tile
        /// array.
        /// </summary>
        public Vector2 FindSpawnPosition(SpawnType st, Vector2 init_pos)
        {
            if (st == SpawnType.ONE)
            {
                return init_pos;
            }

            // Overlapping boxes, for example MIRROR_X with the centre on the mirror axis, add the
            // same tile twice, which doubles its chance of being picked.
            List<int> tile_list = new List<int>();
            int center_tile = Room.PositionToTile(init_pos);

            switch(st)
            {
                case SpawnType.BOX_5:
                // w and h are half-extents, so 2,2 scans a 5 by 5 block of up to 25 tiles and 4,4
                // scans 9 by 9.
                AddSpawnBoxToTileList(tile_list, 2, 2, center_tile);
                break;

                case SpawnType.BOX_9:
                AddSpawnBoxToTileList(tile_list, 4, 4, center_tile);
                break;

                case SpawnType.LR_7:
                // These centres are fixed tile indices rather than init_pos. A 3,7 half-extent
                // covers a 7 wide by 15 tall block around each.
                AddSpawnBoxToTileList(tile_list, 3, 7, 203);
                AddSpawnBoxToTileList(tile_list, 3, 7, 221);
                break;

                case SpawnType.MIRROR_X:
                AddSpawnBoxToTileList(tile_list, 1, 1, center_tile);
                // MirrorTileX negates world x, mirroring about x = 0, the same point
                // AngleTowardsRoomCenter45 treats as the room centre.
                AddSpawnBoxToTileList(tile_list, 1, 1, MirrorTileX(center_tile));
                break;

                case SpawnType.MIRROR_Y:
                AddSpawnBoxToTileList(tile_list, 1, 1, center_tile);
                AddSpawnBoxToTileList(tile_list, 1, 1, MirrorTileY(center_tile));
                break;

                case SpawnType.OUTER_3:
                // 1,7 boxes are 3 by 15 strips and 9,1 boxes are 19 by 3 strips, so OUTER_3
                // gathers four bands around the fixed centres.
                AddSpawnBoxToTileList(tile_list, 1, 7, 201);
                AddSpawnBoxToTileList(tile_list, 1, 7, 223);
                AddSpawnBoxToTileList(tile_list, 9, 1, 37);
                AddSpawnBoxToTileList(tile_list, 9, 1, 337);
                break;

                case SpawnType.OUTER_5:
                AddSpawnBoxToTileList(tile_list, 2, 7, 202);
                AddSpawnBoxToTileList(tile_list, 2, 7, 222);
                AddSpawnBoxToTileList(tile_list, 7, 1, 62);
                AddSpawnBoxToTileList(tile_list, 7, 1, 312);
                break;

                case SpawnType.RECT_TALL:
                AddSpawnBoxToTileList(tile_list, 1, 5, center_tile);
                break;

                case SpawnType.RECT_WIDE:
                AddSpawnBoxToTileList(tile_list, 5, 1, center_tile);
                break;
            }

            // The int Random.Range excludes its upper bound, so every gathered entry can be
            // picked. With no valid tile the list is empty, index 0 is out of range and List
            // throws, so callers need at least one valid tile.
            int chosen_idx = UnityEngine.Random.Range(0,tile_list.Count);
            return Room.TileToPosition(tile_list[chosen_idx]);
        }

        public int MirrorTileX(int idx)
        {
            // Goes through world space so the mirror follows the room layout rather than index
            // arithmetic.
            Vector2 v = Room.TileToPosition(idx);
            v.x *= -1;
            return Room.PositionToTile(v);
        }

        public int MirrorTileY(int idx)
        {
            Vector2 v = Room.TileToPosition(idx);
            v.y *= -1;
            return Room.PositionToTile(v);
        }

        /// <summary>
        /// The index is formed as centre + i + j * Room.WIDTH, one row per j step. Whether that
        /// offset really is a neighbour of the centre is left to CanSpawnOnTile, which receives
        /// both indices.
        /// </summary>
        public void AddSpawnBoxToTileList(List<int> tl, int w, int h, int center_tile)
        {
            for (int i=-w;i<w+1;i++)
            {
                for (int j=-h;j<h+1;j++)
                {
                    if(CanSpawnOnTile(center_tile + i + j * Room.WIDTH, center_tile))
                    {
                        tl.Add(center_tile + i + j * Room.WIDTH);
                    }
                }
            }
        }

        /// <summary>
        /// A tile qualifies when the room accepts its relation to the centre, its type is FLOOR or
        /// POISON, and the room's EnemyCanSpawnOnTile agrees. tiles[idx] is read only after the
        /// first check has passed.
        /// </summary>
        public bool CanSpawnOnTile(int idx, int center_tile)
        {
            Room r = game.cur_map.cur_room;
			if (r.RelatedTileIsValid(center_tile,idx))
            {
				if (r.tiles[idx].type == TileType.FLOOR || r.tiles[idx].type == TileType.POISON)
                {
                    if (r.EnemyCanSpawnOnTile(idx))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Width is scale_body and height keeps the tex_body2 sprite's aspect ratio. For example, a
        /// 16 by 32 sprite at scale 5 gives (5, 10).
        /// </summary>
        public Vector2 ScaleBody()
        {
            return (Vector2.right * scale_body) + (Vector2.up * (scale_body * ((game.atlas[0].sprite_size[tex_body2].y / game.atlas[0].sprite_size[tex_body2].x))));
        }

        public Vector2 ScaleBody2()
        {
            // Only the width uses scale_body2. The height is computed exactly as in ScaleBody,
            // from scale_body and the tex_body2 aspect.
            return (Vector2.right * scale_body2) + (Vector2.up * (scale_body * ((game.atlas[0].sprite_size[tex_body2].y / game.atlas[0].sprite_size[tex_body2].x))));
        }

        public Vector2 ScaleHead()
        {
            return (Vector2.right * scale_head) + (Vector2.up * (scale_head * ((game.atlas[0].sprite_size[tex_head2].y / game.atlas[0].sprite_size[tex_head2].x))));
        }

        /// <summary>
        /// Guarded by alive, so a second call does nothing and num_enemies is decremented once per
        /// death. Score and the room's destroyed count apply only to enemies without spawned set,
        /// while the effects and sound play for every death.
        /// </summary>
        public void Destroy()
        {
            if (alive)
            {
                alive = false;
                game.enemy_manager.num_enemies--;

                // Add score, add destruction, increase combo or something
                if (!spawned)
                {
                    game.cur_map.cur_room.enemies_destroyed++;
                    game.AddScore(points);
                }
                

                // A copy of the body sprite is left where the enemy died, starting from the
                // current body rotation and size.
                game.pm_add.Single2(tex_body2, position, Vector2.zero, 0, 0, body_rotation, 0, ScaleBody(), Vector2.one * 0.01f, game.C_enemy4, game.C_enemy5, 1, 1.1f);
                // Only head sprites with an index above 9 get a remnant.
                if (tex_head2 > 9)
                {
                    game.pm_add.Single2(tex_head2, head_pos, Vector2.zero, 0, 0, rotation, 0, ScaleHead(), Vector2.one * 0.01f, game.C_enemy4, game.C_enemy5, 1, 1.2f);
                }

                game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0, Vector2.one * size_entity * 3, Vector2.one * 0.5f, game.C_enemy3, game.C_enemy6, 0.8f, 2.5f);

                // Circular flashlike thing
                game.pm_add.Single2(15, position, Vector2.zero, 0, 0, 0, 0, new Vector2(size_entity * 12, size_entity*0.3f), Vector2.one * -0.01f, game.C_enemy4, game.C_enemy5,1,4);

                // The streak count grows with hp but is capped. For example, max_hp 8 with
                // iparticles 0 gives 10+8 = 18 streaks one way and 6+8 = 14 the other, while
                // max_hp 40 stops at 25 and 21.
                game.pm_front.DirectionalStreaks2(33, position, 10 + Mathf.Min(max_hp, 15) + UnityManager.iparticles*4, size_entity*0.5f, size_entity*0.2f, Mathf.PI * 0.5f, v_streak1, v_streak1_g, 0.5f, 2.5f, 0.004f, game.C_enemy2, game.C_enemy6, 1, 0.5f, 0.8f);
                game.pm_front.DirectionalStreaks2(33, position, 6 + Mathf.Min(max_hp, 15) + UnityManager.iparticles*4, size_entity*0.5f, size_entity*0.2f, Mathf.PI * 1.5f, v_streak1, v_streak1_g, 0.5f, 2.5f, 0.004f, game.C_enemy2, game.C_enemy6, 1, 0.5f, 0.8f);
                    
                // Tougher enemies, with max_hp above 2, get a second, wider pair of streak bursts
                // on the additive layer.
                if (max_hp>2)
                {
					game.pm_add.DirectionalStreaks2(33, position, 6 + Mathf.Min(max_hp, 15) + UnityManager.iparticles * 4, size_entity * 0.8f, size_entity * 0.1f, Mathf.PI * 0.5f, v_streak1, v_streak1_g * 0.8f, 0.5f, 4.5f, 0.004f, game.C_enemy2, game.C_enemy6, 1, 0.4f, 0.6f);
					game.pm_add.DirectionalStreaks2(33, position, 6 + Mathf.Min(max_hp, 15) + UnityManager.iparticles * 4, size_entity * 0.8f, size_entity * 0.1f, Mathf.PI * 1.5f, v_streak1, v_streak1_g * 0.8f, 0.5f, 4.5f, 0.004f, game.C_enemy2, game.C_enemy6, 1, 0.4f, 0.6f);
				}

                // The spark count is 15 + min(2 * max_hp, 20) + 4 * iparticles. For example,
                // max_hp 8 gives 31 before the iparticles bonus.
                game.pm_front.RadialSparksOffset(50, position, 15 + Mathf.Min(max_hp * 2, 20) + UnityManager.iparticles * 4, 0.2f, 0.7f, 0.004f, 0.6f, 0.8f, 0.005f, game.C_enemy2, game.C_enemy7, 1, 0.6f, 1.1f, size_entity);
                game.pm_front.RadialSparks(50, position, 15 + Mathf.Min(max_hp * 2, 20) + UnityManager.iparticles * 4, 0.5f, 1.5f, 0.004f, 0.5f, 0.7f, 0.005f, game.C_enemy2, game.C_enemy7, 1, 0.7f, 1.5f);
                // explosion_directions from the template sets how many directions the regular
                // debris spreads in, aligned to body_rotation.
                game.pm_front.RadialDebrisRegular(35, position, explosion_directions, 4 + UnityManager.iparticles * 2, body_rotation, 0.3f, 2, 0.005f, 6, 8, 0.6f, -0.01f, -0.012f, game.C_enemy5, game.C_enemy7, 1, size_entity);

                game.pm_add.RadialDebrisRegular(35, position, explosion_directions, 5 + UnityManager.iparticles * 3, body_rotation, 0.55f, 4, 0.003f, 4f, 6, 0.6f, -0.01f, -0.012f, game.C_enemy4, game.C_enemy7, 1, size_entity * 0.8f);

                game.achievements.AchieveAdd((int)AchieveType.COUNT_KILLS);

                // C# matches case labels regardless of their order, so the listed heavy types
                // reach their own cases even though default is written first. Every type not
                // listed uses default.
                switch (type)
                {
                    case EnemyType.SPLITTER:
                    game.camera.PlayShake(CameraShakeType.ENEMY_DIE, 0.1f);
                    // game.sound_destroy_sm caps this cue: it plays only while the counter is
                    // below 1, so many small deaths in one burst do not stack sounds.
                    if (game.sound_destroy_sm < 1)
                    {
                        game.audio.PlayCuePos(6, position, UnityEngine.Random.Range(0.4f, 0.5f), UnityEngine.Random.Range(0.1f, 0.3f));
                        game.audio.PlayCuePos(7, position, UnityEngine.Random.Range(0.8f, 0.9f), UnityEngine.Random.Range(0.1f, 0.3f));
                        game.sound_destroy_sm += 1;
                    }
                    break;

                    default:
                    game.camera.PlayShake(CameraShakeType.ENEMY_DIE, 0.15f);
                    if (game.sound_destroy_sm < 1)
                    {
                        game.audio.PlayCuePos(6, position, UnityEngine.Random.Range(0.7f, 0.8f), UnityEngine.Random.Range(-0.1f, 0.1f));
                        game.audio.PlayCuePos(7, position, UnityEngine.Random.Range(0.9f, 1f), UnityEngine.Random.Range(-0.1f, 0.1f));
                        game.sound_destroy_sm += 1;
                    }
                    break;

                    case EnemyType.CHARGER:
                    case EnemyType.SPRAYER:
                    case EnemyType.TANK:
                    case EnemyType.BLASTER:
                    case EnemyType.ZIPPER:
                    // The shake grows with hp up to a cap. A TANK with max_hp 30 shakes 0.125 +
                    // min(0.3, 0.2) = 0.325.
                    game.camera.PlayShake(CameraShakeType.ENEMY_DIE, 0.125f + Mathf.Min(max_hp * 0.01f, 0.2f));
                    if (game.sound_destroy_lg < 1)
                    {
                        game.audio.PlayCuePos(8, position, UnityEngine.Random.Range(0.9f, 1f), UnityEngine.Random.Range(-0.1f, 0.1f));
                        game.audio.PlayCuePos(9, position, UnityEngine.Random.Range(0.7f, 0.8f), UnityEngine.Random.Range(-0.1f, 0.1f));
                        game.sound_destroy_lg += 1;
                    }
                    break;

                    case EnemyType.GENERATOR:
                    case EnemyType.FIGHTER:
                    // The largest types start at 0.25 before the same hp bonus, capped at 0.45 in
                    // total.
                    game.camera.PlayShake(CameraShakeType.ENEMY_DIE, 0.25f + Mathf.Min(max_hp * 0.01f, 0.2f));
                    if (game.sound_destroy_lg < 1)
                    {
                        game.audio.PlayCuePos(8, position, UnityEngine.Random.Range(0.9f, 1f), UnityEngine.Random.Range(-0.1f, 0.1f));
                        game.audio.PlayCuePos(9, position, UnityEngine.Random.Range(0.9f, 1f), UnityEngine.Random.Range(-0.1f, 0.1f));
                        game.audio.PlayCuePos(9, position, UnityEngine.Random.Range(0.7f, 0.8f), UnityEngine.Random.Range(-0.4f, -0.3f));
                        game.sound_destroy_lg += 1;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Runs the spawn-in effect from the room's fade value at this enemy's tile. Nothing
        /// happens while the fade is 0 or below, there is a one-time spark burst, and then an
        /// expanding ghost sprite is drawn until the fade reaches 1.
        /// </summary>
        public void AddSparkle()
        {
            if (game.cur_map.cur_room.fade[tile_idx] > 0)
            {
                // first_spark latches after the first positive fade, so the burst plays once per
                // Create.
                if (!first_spark)
                {
                    game.pm_add.RadialSparksOffset(50, position, 20 + Mathf.Min(max_hp * 2, 30) + UnityManager.iparticles * 5, 0.2f, 0.7f, 0.004f, 0.5f, 0.6f, 0.002f, game.C_enemy3, game.C_enemy5, 1, 0.5f, 0.9f, size_entity);
                    game.pm_add.RadialSparks(50, position, 20 + Mathf.Min(max_hp * 2, 30) + UnityManager.iparticles * 5, 0.6f, 1.6f, 0.004f, 0.5f, 0.6f, 0.003f, game.C_enemy3, game.C_enemy5, 1, 0.6f, 1.2f);
                }
                first_spark = true;

                // A fade of 1 or more means the tile has fully appeared and no ghost is drawn.
                if (game.cur_map.cur_room.fade[tile_idx] < 1)
                {
                    float f = game.cur_map.cur_room.fade[tile_idx];

                    // This stays negative until the fade passes 0.95, so the hit flash lights only
                    // at the end of the fade-in.
                    damage_flash = f - 0.95f;

                    if (tex_body1 > 9)
                    {
                        // The ghost shrinks as the fade rises. With f 0.5 and scale_body 5 it is 1
                        // + 0.5*18/5 = 2.8 times the body size, reaching 1 at f = 1.
                        float scale_factor = 1 + (1 - f) * 18 / scale_body;
                        game.pm_add.Single2(tex_body2, position, Vector2.zero, 0, 0, body_rotation, 0, ScaleBody() * scale_factor, Vector2.one * 0.03f, game.C_enemy4, game.C_enemy5, 1 * f, 2);
                    }
                    else
                    {
                        // Types whose tex_body1 is 9 or below use the head sprite and head scale
                        // for the ghost instead.
                        float scale_factor = 1 + (1 - f) * 18 / scale_head;
                        game.pm_add.Single2(tex_head2, head_pos, Vector2.zero, 0, 0, rotation, 0, ScaleHead() * scale_factor, Vector2.one * 0.03f, game.C_enemy4, game.C_enemy5, 0.5f * f, 2.5f);
                    }
                    
                }                
            }
        }

        /// <summary>
        /// Removes the enemy with no score or effects. Unlike Destroy it does not check alive, so
        /// callers must only use it on a live enemy or num_enemies drops twice.
        /// </summary>
        public void DestroySimple()
        {
            alive = false;
            fading_away = false;
            game.enemy_manager.num_enemies--;
        }

		/// <summary>
		/// The per-frame order: counters and timers tick first, then firing, then movement and
		/// collision, then the push fade recovers and the pose is rebuilt. MaybeFire therefore sees
		/// the ai_state and head_pos left by the previous frame.
		/// </summary>
		public void Update()
        {
            // Reset before anything else so the first hit this frame can trigger
            // MaybeReactToDamage.
            react_count = 0;

            // These timers subtract FRAMETIME_ACTUAL (seconds) and are not clamped, so they sit
            // below zero when idle and comparisons use <= 0.
            stun_timer -= RGame.FRAMETIME_ACTUAL;
            invuln_timer -= RGame.FRAMETIME_ACTUAL;
            drill_damage_timer -= RGame.FRAMETIME_ACTUAL;



            damage_flash -= RGame.FRAMETIME_ACTUAL;

            // Fire runs before move, so a state change made while moving affects shooting from the
            // next frame on.
            MaybeFire();
            MaybeMove();

            // The push fade recovers 25% of the gap each frame. With avoid_enemy 0.3 and the fade
            // at 0.15, the next frame gives 0.15 + 0.25*0.15 = 0.1875.
            avoid_enemy_fade = Mathf.Lerp(avoid_enemy_fade, avoid_enemy, 0.25f);

            // The animation speed is the inherited speed plus the extra from turning in place, so
            // turning enemies still animate.
            anim_speed = speed + rot_to_anim_speed;

            UpdateAnimation();
        }

        /// <summary>
        /// Sets the body angle from body_motion, places the head from the body angle, turns the
        /// head by head_motion, and re-jitters c3. The AI values for body and head motion leave
        /// those angles to the movement routines.
        /// </summary>
        public void UpdateAnimation()
        {
            switch(body_motion)
            {
                case BodyMotion.AI:
                break;

                case BodyMotion.SPIN:
                    // The spin advances only when game.sub_state is 2.
                    if (game.sub_state == 2)
                    {
                        // The spin grows with speed plus a constant. C# % keeps the sign of the
                        // left operand, so a negative total stays in (-2 PI, 0] rather than
                        // wrapping to positive.
                        body_rotation = (body_rotation + body_rotate_speed * speed * RGame.FRAMETIME_RATIO + body_rotate_const) % (Mathf.PI * 2);
                        // SPIN mirrors the second body angle and offsets it by a quarter turn.
                        // SPIN2 instead doubles the angle.
                        body_rotation2 = -body_rotation + Mathf.PI * 0.5f;
                    }
                break;

                case BodyMotion.SPIN2:
                    if (game.sub_state == 2)
                    {
                        body_rotation = (body_rotation + body_rotate_speed * speed * RGame.FRAMETIME_RATIO + body_rotate_const) % (Mathf.PI * 2);
                        body_rotation2 = body_rotation * 2;
                    }

                    
                break;

                case BodyMotion.HEAD:
                    // HEAD makes the body chase the head at 0.1 rad per frame-ratio unit.
                    body_rotation = RGlobal.RotateTowards(body_rotation, rotation, 0.1f * RGame.FRAMETIME_RATIO);
                break;
            }

            // With head_offset_dist 0 the head sits at the centre, and a positive value pushes it
            // ahead along body_rotation.
            head_pos = position + RGlobal.AngleToVector(body_rotation) * head_offset_dist;

            switch(head_motion)
            {
                case HeadMotion.BODY:
                // BODY makes the head chase body_rotation at head_turn_speed.
                rotation = RGlobal.RotateTowards(rotation, body_rotation, head_turn_speed * RGame.FRAMETIME_RATIO);
                break;

                case HeadMotion.TURRET:
                LookAtPlayer(head_turn_speed);
                break;

                case HeadMotion.CONSTANT:
                // CONSTANT adds head_turn_speed on each call and wraps at a full turn.
                rotation = (rotation + head_turn_speed) % (Mathf.PI * 2);
                break;

                case HeadMotion.AI:
                break;
            }

            // Hue varies ±0.02, while saturation and brightness only drop, by up to 0.05. A hue of
            // 0.8 gives 0.78–0.82 each frame, a flicker on the c3 colour.
            c3 = HSBColor.ConvertToColor(
                UnityEngine.Random.Range(c3_hue-0.02f,c3_hue+0.02f),
                UnityEngine.Random.Range(c3_sat-0.05f,c3_sat),
                UnityEngine.Random.Range(c3_bri-0.05f,c3_bri)
            );
        }


        /// <summary>
        /// Turns the head at most look_spd * FRAMETIME_RATIO toward the player per call.
        /// Normalizing does not change the angle and only feeds VectorToAngle a unit vector.
        /// </summary>
        public void LookAtPlayer(float look_spd)
        {
            Vector2 from_to = game.player.position - position;
            from_to.Normalize();
            rotation = RGlobal.RotateTowards(rotation, RGlobal.VectorToAngle(from_to), look_spd * RGame.FRAMETIME_RATIO);
        }

        /// <summary>
        /// Snaps the head to face the player. The optional flag also snaps the body, which the
        /// fight routines use on INIT.
        /// </summary>
        public void LookAtPlayerInstant(bool body_also=false)
        {
            Vector2 from_to = game.player.position - position;
            from_to.Normalize();
            rotation = RGlobal.VectorToAngle(from_to);

            if (body_also)
            {
                body_rotation = rotation;
            }
        }



        /// <summary>
        /// Lengthens or shortens generator spawn delays by 0.5% per live enemy. With 20 enemies the
        /// factor is 0.9 and with 100 it is 0.5.
        /// </summary>
        public float GeneratorAdjust()
        {
            return 1 - (game.enemy_manager.num_enemies)*0.005f;
        }

        /// <summary>
        /// Shoots when refire_timer runs out, per type. For BLASTER, GENERATOR and FIGHTER the
        /// timer is reset only inside MOVE, so it stays expired outside MOVE and they fire on the
        /// first frame MOVE resumes. DESTROYER, HARVESTER, SPRAYER and unlisted types fire nothing
        /// here.
        /// </summary>
        public void MaybeFire()
        {
            if (stun_timer <= 0)
            {
                refire_timer -= RGame.FRAMETIME_ACTUAL;
                if (refire_timer <= 0)
                {
                    switch (type)
                    {
                        case EnemyType.DESTROYER:
                        break;

                        case EnemyType.BLASTER:
                        if (ai_state == AIState.MOVE)
                        {
                            // BLASTER shoots from 3 units ahead along body_rotation with ±0.2 rad
                            // spread, every 0.4–0.5 s while moving.
                            game.proj_manager.CreateEnemyProjectile(position + RGlobal.AngleToVector(body_rotation) * 3, body_rotation + UnityEngine.Random.Range(-0.2f, 0.2f), ProjectileType.ENEMY_NORMAL1, 0.06f, UnityEngine.Random.Range(0.75f, 0.85f));
                            refire_timer = UnityEngine.Random.Range(0.4f, 0.5f);
                        }
                        break;

                        case EnemyType.GENERATOR:
                        if (ai_state == AIState.MOVE)
                        {
                            // Generation stops at 100 live enemies. The refire delay below is
                            // still reset, so the generator retries after a normal interval.
                            if (game.enemy_manager.num_enemies < 100)
                            {
                                // EnemyType.NUM is the default gen_type and means this generator
                                // has nothing to spawn.
                                if (gen_type != EnemyType.NUM)
                                {
                                    // The child appears 4 units away in a random cardinal
                                    // direction.
                                    Vector2 c_spawn_pos = position + RGlobal.RandomCardinalVector() * 4;
                                    game.enemy_manager.CreateEnemy(c_spawn_pos, gen_type, -1, -1);

                                    game.pm_add.RadialSparksOffset(50, c_spawn_pos, 20, 0.2f, 0.6f, 0.004f, 0.5f, 0.6f, 0.002f, game.C_enemy3, game.C_enemy5, 1, 0.5f, 1.5f, size_entity);
                                    game.pm_add.RadialSparks(50, c_spawn_pos, 20, 0.4f, 1.4f, 0.004f, 0.5f, 0.6f, 0.003f, game.C_enemy3, game.C_enemy5, 1, 0.6f, 2f);
                                    game.pm_ring.FullRingFlash(11, c_spawn_pos, 8, Mathf.PI * 0.125f, 6, 0.6f, 1.5f, -0.05f, game.C_enemy3, 1, game.C_enemy6, 1, 0);

                                    // game.sound_spawn caps the spawn cue: it plays only while the
                                    // counter is below 1.
                                    if (game.sound_spawn < 1)
                                    {
                                        game.audio.PlayCuePos(28, position, 0.6f, UnityEngine.Random.Range(0f, 0.5f));
                                        game.sound_spawn++;
                                    }
                                }
                            }
                            // The delay is 0.8–1.2 times gen_rate times GeneratorAdjust. With
                            // gen_rate 5 and 20 enemies that is 3.6–5.4 s.
                            refire_timer = UnityEngine.Random.Range(0.8f, 1.2f) * gen_rate * GeneratorAdjust();
                        }
                        break;

                        case EnemyType.HARVESTER:
                        break;

                        case EnemyType.BLADE:
                        // BLADE fires regardless of ai_state, from head_pos along desired_rot with
                        // ±0.6 rad spread.
                        game.proj_manager.CreateEnemyProjectile(head_pos, desired_rot + UnityEngine.Random.Range(-0.6f, 0.6f), ProjectileType.ENEMY_NORMAL1, 0.06f, UnityEngine.Random.Range(0.75f, 0.85f));

                        // One shot is used up. When the burst runs out, a new one of 4–7 shots is
                        // drawn, there is a 1.5–2.5 s pause, and the in-burst gap shrinks by 1%,
                        // from 0.5 to 0.495 after the first burst.
                        fire_burst--;

                        if (fire_burst <= 0)
                        {
                            fire_burst = UnityEngine.Random.Range(4,8);
                            refire_timer = UnityEngine.Random.Range(1.5f, 2.5f);
                            refire_rate *= 0.99f;
                        }
                        else
                        {
                            refire_timer = refire_rate;
                        }
                        break;

                        case EnemyType.SPRAYER:
                        break;

                        case EnemyType.TANK:
                        // TANK holds fire only while turning. When fire_burst is at most 0 the
                        // long 2.5–3 s pause is taken and a new count drawn, otherwise shots come
                        // 0.5–0.6 s apart.
                        if (ai_state != AIState.TURN)
                        {
                            game.proj_manager.CreateEnemyProjectile(head_pos + RGlobal.AngleToVector(rotation) * 3, rotation + UnityEngine.Random.Range(-0.1f, 0.1f), ProjectileType.ENEMY_NORMAL1, 0.06f, UnityEngine.Random.Range(0.8f, 0.9f));

                            if (fire_burst <= 0)
                            {
                                fire_burst = UnityEngine.Random.Range(4,8);
                                refire_timer = UnityEngine.Random.Range(2.5f, 3f);
                            }
                            else
                            {
                                refire_timer = UnityEngine.Random.Range(0.5f, 0.6f);
                            }
                        }

                        break;

                        case EnemyType.FIGHTER:
                        if (ai_state == AIState.MOVE)
                        {
                            // FIGHTER fires along its head rotation, which the fight routines keep
                            // on the player, only in MOVE, so its MOVE_NO_FIRE legs are silent.
                            game.proj_manager.CreateEnemyProjectile(position, rotation + UnityEngine.Random.Range(-0.1f, 0.1f), ProjectileType.ENEMY_NORMAL1, 0.06f, UnityEngine.Random.Range(1.0f, 1.2f));
                            refire_timer = UnityEngine.Random.Range(1.0f, 1.2f);
                        }

                        break;

                        case EnemyType.ZIPPER:
                        // ZIPPER aims at the player with ±0.3 rad spread. Outside MOVE it rechecks
                        // every 0.2–0.3 s, and ZipAround also fires each time a long dash ends.
                        float aim = RGlobal.VectorToAngle(game.player.position - position);

                        if (ai_state == AIState.MOVE)
                        {
                            game.proj_manager.CreateEnemyProjectile(position, aim + UnityEngine.Random.Range(-0.3f, 0.3f), ProjectileType.ENEMY_SLOW1, 0.06f, UnityEngine.Random.Range(1.0f, 1.1f));
                            refire_timer = UnityEngine.Random.Range(1.0f, 1.2f);
                        }
                        else
                        {
                            refire_timer = UnityEngine.Random.Range(0.2f, 0.3f);
                        }
                        break;
                    }
                }
            }
        }





        /// <summary>
        /// Runs the per-type AI only when not stunned, then always integrates motion, refreshes the
        /// tile index and resolves world and border collisions. Those collisions call OnCollide
        /// with soft false, which is what makes several types bounce or turn.
        /// </summary>
        public void MaybeMove()
        {
            if (stun_timer <= 0)
            {
                switch (type)
                {

                    case EnemyType.SEEKER:
                    // SEEKER's head angle is derived from its body angle rather than turned on its
                    // own.
                    rotation = -body_rotation + Mathf.PI * 0.5f;
                    MoveJankyTowardsPlayer();
                    break;

                    case EnemyType.HARVESTER:
                    MoveTowardsPlayer4Way(0, 0.2f);
                    break;

                    case EnemyType.BLADE:
                    rotation = body_rotation * 0.5f + Mathf.PI * 0.5f;
                    MoveHardDiagonal();
                    break;

                    case EnemyType.CHARGER:
                    // CHARGER walks 3 to 8 tiles per leg, or 9 to 17 when the player is lined up
                    // ahead.
                    MoveRight4Way(3, 9);

                    if (game.sub_state == 2)
                    {
                        if (ai_state == AIState.MOVE)
                        {
                            if (ai_alternate)
                            {
                                // Only enemies whose slot parity matches frame_counter_2's parity
                                // emit this frame, which halves the trail rate and spreads the
                                // work across alternate frames.
                                if (game.frame_counter_2 % 2 == entity_num % 2)
                                {
                                    game.pm_add.Single2(tex_body2, position, Vector2.zero, 0, 0, body_rotation, 0, ScaleBody(), Vector2.one * -0.01f, game.C_enemy2, game.C_enemy2, 0.5f, 3f, false);
                                }
                            }
                        }
                    }
                    break;

                    case EnemyType.SPLITTER:
                    Skitter8WayAndSplit();
                    break;

                    case EnemyType.TANK:
                    MoveRandom4Way();
                    break;

                    case EnemyType.SPRAYER:
                    Move8Way();
                    break;

                    case EnemyType.BLASTER:
                    Move8WayLong();
                    if (game.sub_state == 2)
                    {
                        if (ai_state == AIState.MOVE)
                        {
                            if (game.frame_counter_2 % 2 == entity_num % 2)
                            {
                                game.pm_back.RandomBoxRangeDir(50, position, direction, 2, 0.15f, 0.25f, 3, 3, 0.4f, 0.6f, 0.01f, game.C_enemy3, game.C_enemy6, 0.9f, 1.5f, 2f, true);
                            }
                        }
                    }

                    break;

                    case EnemyType.GENERATOR:
                    Move8WayAvoidPlayer();

                    if (game.sub_state == 2)
                    {
                        if (game.frame_counter_2 % 2 == entity_num % 2)
                        {
                            // The generator's back-layer glow is drawn with ScaleBody2, every
                            // other frame according to the slot's parity.
                            game.pm_back.Single2(147, position, Vector2.zero, 0, 0, body_rotation, 0, ScaleBody2(), Vector2.one * -0.01f, game.C_enemy3, game.C_enemy3, 0.3f, 1f, false);
                        }
                    }

                    break;

                    case EnemyType.DESTROYER:
                    StepTowardsPlayer();
                    break;

                    case EnemyType.ZIPPER:
                    ZipAround();

                    if (game.sub_state == 2)
                    {
                        if (ai_state == AIState.MOVE)
                        {
                            if (game.frame_counter_2 % 2 == entity_num % 2)
                            {
                                game.pm_back.RadialDebrisRegular(35, position, 1, 1, desired_rot, 0.11f, 0.2f, 0.003f, 4, 5, 0.8f, -0.025f, -0.025f, game.C_enemy1, game.C_enemy2, 0.6f, 0, true);
                            }
                        }
                    }
                    break;

                    case EnemyType.FIGHTER:
                    FightPlayer2();
                    break;
                }
            }

            // tile_idx is updated after the move so the collision checks and the next AI step see
            // the tile the enemy is now on.
            UpdateMotionComplex();
            UpdateTileIndex();

            if (CollideWithWorldAdvanced())
            {
                OnCollide();
            }

            if (CollideWithBorderPush())
            {
                OnCollide();
            }
        }

        /// <summary>
        /// Cycles WAIT, then a MOVE or MOVE_NO_FIRE leg, then WAIT again, always facing the player
        /// while the push direction is fixed for each leg. Only MOVE legs let MaybeFire shoot. INIT
        /// leaves ai_timer and desired_rot as they are, so the first MOVE leg runs on whatever
        /// values the slot already holds.
        /// </summary>
        public void FightPlayer2()
        {
            switch (ai_state)
            {
                case AIState.INIT:
                ai_state = AIState.MOVE;
                refire_timer = UnityEngine.Random.Range(0.5f, 2f);
                LookAtPlayerInstant(true);
                // Each fighter gets its own range, so a group does not hold one ring.
                FIGHT_DIST = UnityEngine.Random.Range(100f, 125f);
                break;

                case AIState.WAIT:
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                LookAtPlayer(turn_speed);
                body_rotation = rotation;

                Vector2 from_to_p = game.player.position - position;
                float dist = from_to_p.magnitude;
                if (ai_timer <= 0)
                {
                    // Three bands by distance. Closer than FIGHT_DIST it strafes sideways. Beyond
                    // twice FIGHT_DIST it approaches 15 degrees off the player line. In between it
                    // takes a non-firing 45 degree leg. With FIGHT_DIST 110, a distance of 150
                    // falls in the middle band.
                    if (dist < FIGHT_DIST)
                    {
                        // perpendicular to player
                        desired_rot = body_rotation + ((ai_alternate ? 1 : -1) * Mathf.PI * 0.5f) + UnityEngine.Random.Range(-0.2f, 0.2f);

                        // The strafe legs are short (0.4–0.6 s) at 80–100% speed.
                        ai_timer = UnityEngine.Random.Range(0.4f, 0.6f);
                        ai_state = AIState.MOVE;
                        ai_modifier = UnityEngine.Random.Range(0.8f, 1.0f);
                    }
                    else if (dist > FIGHT_DIST * 2)
                    {
                        // slightly off from towards player (towards a little slower)
                        desired_rot = body_rotation + ((ai_alternate ? 1 : -1) * Mathf.PI / 12) + UnityEngine.Random.Range(-0.2f, 0.2f);

                        // The float range has equal bounds, so the approach leg always lasts 0.8
                        // s, at 40–60% speed.
                        ai_timer = UnityEngine.Random.Range(0.8f, 0.8f);
                        ai_state = AIState.MOVE;
                        ai_modifier = UnityEngine.Random.Range(0.4f, 0.6f);
                    }
                    else
                    {
                        // reversal
                        desired_rot = body_rotation + ((ai_alternate ? 1 : -1) * Mathf.PI * 0.25f) + UnityEngine.Random.Range(-0.2f, 0.2f);

                        // The middle band is the only one that returns MOVE_NO_FIRE, at 60–80%
                        // speed.
                        ai_timer = UnityEngine.Random.Range(0.5f, 0.7f);
                        ai_state = AIState.MOVE_NO_FIRE;
                        ai_modifier = UnityEngine.Random.Range(0.6f, 0.8f);
                    }
                }
                break;

                case AIState.MOVE:
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                LookAtPlayer(turn_speed);
                body_rotation = rotation;
                // desired_rot stays fixed for the leg while the body follows the head toward the
                // player, so the fighter slides sideways while facing the player.
                AddMotionSmooth(RGlobal.AngleToVector(desired_rot) * move_speed * ai_modifier);

                if (ai_timer <= 0)
                {
                    ai_timer = UnityEngine.Random.Range(0.1f, 0.3f);
                    ai_state = AIState.WAIT;

                    // A 10% chance per finished MOVE leg flips the strafe side (5% after a
                    // MOVE_NO_FIRE leg), so the circling direction changes now and then.
                    if (RGlobal.RandomBool(0.1f))
                    {
                        ai_alternate = !ai_alternate;
                    }
                }
                
                break;

                case AIState.MOVE_NO_FIRE:
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                LookAtPlayer(turn_speed);
                body_rotation = rotation;
                AddMotionSmooth(RGlobal.AngleToVector(desired_rot) * move_speed * ai_modifier);

                if (ai_timer <= 0)
                {
                    ai_timer = UnityEngine.Random.Range(0.1f, 0.4f);
                    ai_state = AIState.WAIT;

                    if (RGlobal.RandomBool(0.05f))
                    {
                        ai_alternate = !ai_alternate;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Continuous-force fight routine: in MOVE it adds several pushes every frame instead of
        /// switching legs. It strafes and backs off inside FIGHT_DIST, dodges the player's aim
        /// line, and closes in while circling when farther out.
        /// </summary>
        public void FightPlayer()
        {
            
            switch (ai_state)
            {
                case AIState.INIT:
                ai_state = AIState.MOVE;
                refire_timer = UnityEngine.Random.Range(0.5f, 2f);
                LookAtPlayerInstant(true);
                FIGHT_DIST = UnityEngine.Random.Range(100f, 120f);
                break;

                case AIState.MOVE:

                Vector2 from_to_p = game.player.position - position;
                float dist = from_to_p.magnitude;

                // Inside range the strafe is 1.2 times move_speed to the side given by
                // ai_alternate.
                if (dist < FIGHT_DIST)
                {
                    // Strafe around while keeping an eye on the player
                    AddMotionSmooth(game.AngleToVector(body_rotation + (ai_alternate ? 1 : -1) * Mathf.PI * 0.5f) * move_speed * 1.2f);

                    // Back up a little if I"m too close
                    float dist_norm = -(FIGHT_DIST - dist) / FIGHT_DIST;
                    // dist_norm lies between -1 and 0, so this pushes away from the player, harder
                    // when closer. With FIGHT_DIST 110 and a distance of 55 it is -0.5, half of
                    // move_speed backwards.
                    AddMotionSmooth(from_to_p.normalized * move_speed * 1f * dist_norm);

                    // Evade the player's bullets
                    from_to_p = game.player.position + RGlobal.AngleToVector(game.player.rotation) * FIGHT_SHOT_AVOID - position;
                    dist = from_to_p.magnitude;
                    // The target is the threat point ahead of the player. Within FIGHT_SHOT_AVOID
                    // of it, the same negative scaling pushes the enemy away from that point at up
                    // to 0.35 times move_speed.
                    if (dist < FIGHT_SHOT_AVOID)
                    {
                        dist_norm = -(FIGHT_SHOT_AVOID - dist) / FIGHT_SHOT_AVOID;
                        AddMotionSmooth(from_to_p.normalized * move_speed * 0.35f * dist_norm);
                    }
                }

                else
                {
                    // Out of range it closes at half speed while still circling at 0.6 times
                    // move_speed.
                    AddMotionSmooth(from_to_p.normalized * move_speed * 0.5f);
                    AddMotionSmooth(game.AngleToVector(body_rotation + (ai_alternate ? 1 : -1) *  Mathf.PI * 0.5f) * move_speed * 0.6f);
                }

                // Facing updates after the pushes, and the body copies the head so the next
                // frame's strafe is sideways to the player.
                LookAtPlayer(turn_speed);
                body_rotation = rotation;

                break;
            }
        }

        /// <summary>
        /// Alternates short hops and long dashes. TURN picks a 1–3 tile hop, then the enemy settles
        /// on its tile centre and hops without firing. TURN_NO_FIRE picks a 20–24 tile dash, then
        /// there is another brief settle and a double-speed MOVE that fires at the player as it
        /// nears the end and loops back to TURN.
        /// </summary>
        public void ZipAround()
        {
            switch (ai_state)
            {
                case AIState.INIT:
                ai_alternate = RGlobal.RandomBool(0.5f);
                // The int Range returns 0 or 1, so the starting heading is 0 or PI.
                desired_rot = UnityEngine.Random.Range(0,2)*Mathf.PI;
                desired_pos = Room.TileToPosition(tile_idx);
                body_rotation = 0;
                rotation = 0;
                ai_state = AIState.TURN;
                break;


                case AIState.TURN:
                // Each leg turns a quarter either way from the last heading.
                desired_rot += RGlobal.RandomBool(0.5f) ? Mathf.PI*0.5f : -Mathf.PI*0.5f;
                desired_tile = FindOpenTile(tile_idx, RGlobal.ClosestTileDirection(desired_rot), UnityEngine.Random.Range(1, 4));
                desired_pos = Room.TileToPosition(desired_tile);
                // If the chosen way is blocked the heading is reversed. If that is blocked too,
                // desired_tile stays the current tile and the next move leg ends almost at once.
                if (desired_tile == tile_idx)
                {
                    desired_rot += Mathf.PI;
                    desired_tile = FindOpenTile(tile_idx, RGlobal.ClosestTileDirection(desired_rot), UnityEngine.Random.Range(1, 4));
                    desired_pos = Room.TileToPosition(desired_tile);
                }

                ai_state = AIState.WAIT_NO_FIRE;
                ai_timer = 0.15f;
                break;

                case AIState.WAIT_NO_FIRE:
                Vector2 from_to = Room.TileToPosition(tile_idx) - position;
                float dist = from_to.magnitude;
                // The pull toward the tile centre is 0.05 times the distance, so it fades as the
                // enemy settles.
                AddMotionSmooth(from_to.normalized*0.05f*dist);

                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer <= 0)
                {
                    ai_state = AIState.MOVE_NO_FIRE;
                }
                break;

                case AIState.MOVE_NO_FIRE:
                from_to = desired_pos - position;
                dist = from_to.magnitude;
                AddMotionSmooth(from_to.normalized * move_speed * MoveMultiplier(dist));
                // The hop ends inside the normal arrival radius.
                if (dist < size_entity * move_goal_size)
                {
                    ai_state = AIState.TURN_NO_FIRE;
                }
                break;

                case AIState.TURN_NO_FIRE:
                desired_rot += RGlobal.RandomBool(0.5f) ? Mathf.PI*0.5f : -Mathf.PI*0.5f;
                // FindOpenTile stops before the first blocked tile, so the dash may be far shorter
                // than the 20–24 tiles drawn.
                desired_tile = FindOpenTile(tile_idx, RGlobal.ClosestTileDirection(desired_rot), UnityEngine.Random.Range(20, 25));
                desired_pos = Room.TileToPosition(desired_tile);
                if (desired_tile == tile_idx)
                {
                    desired_rot += Mathf.PI;
                    desired_tile = FindOpenTile(tile_idx, RGlobal.ClosestTileDirection(desired_rot), UnityEngine.Random.Range(20, 25));
                    desired_pos = Room.TileToPosition(desired_tile);
                }

                ai_state = AIState.WAIT;
                ai_timer = 0.05f;
                break;

                case AIState.WAIT:
                from_to = Room.TileToPosition(tile_idx) - position;
                dist = from_to.magnitude;
                AddMotionSmooth(from_to.normalized * 0.05f * dist);

                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer <= 0)
                {
                    ai_state = AIState.MOVE;
                }
                break;

                case AIState.MOVE:
                from_to = desired_pos - position;
                dist = from_to.magnitude;
                AddMotionSmooth(from_to.normalized * move_speed * 2 * MoveMultiplier(dist));
            
                // The dash ends five arrival radii early. With size_entity 4 and goal 0.5 that is
                // 10 units, so it turns and fires while still sliding.
                if (dist < size_entity * move_goal_size * 5)
                {
                    ai_state = AIState.TURN;

                    float turret_r = RGlobal.VectorToAngle(game.player.position - position);

                    game.proj_manager.CreateEnemyProjectile(position, turret_r + UnityEngine.Random.Range(-0.3f, 0.3f), ProjectileType.ENEMY_SLOW1, 0.06f, UnityEngine.Random.Range(1.0f, 1.1f));
                }
                break;
            }
        }

        /// <summary>
        /// Wanders on eight headings. In MOVE it nudges the heading by -45, 0 or +45 degrees every
        /// 0.25–0.5 s and then steers away from the player. MOVE_NO_FIRE is the short leg OnCollide
        /// starts after a wall bounce, which returns to MOVE.
        /// </summary>
        public void Move8WayAvoidPlayer()
        {
            switch (ai_state)
            {
                case AIState.INIT:
                ai_state = AIState.MOVE;
                ai_timer = UnityEngine.Random.Range(0.25f, 0.5f);
                // The int Range gives 0–7, one of the eight 45 degree headings.
                desired_rot = UnityEngine.Random.Range(0,8)*Mathf.PI*0.25f;
                body_rotation = desired_rot;
                break;

                case AIState.MOVE:
                AddMotionSmooth(RGlobal.AngleToVector(desired_rot) * move_speed);

                ai_timer -= RGame.FRAMETIME_ACTUAL;

                if (ai_timer <= 0)
                {
                    desired_rot += UnityEngine.Random.Range(-1,2)*Mathf.PI*0.25f;
                    // The avoidance check runs after the random nudge so it has the final say on
                    // the heading.
                    AvoidPlayer();
                    ai_timer = UnityEngine.Random.Range(0.25f, 0.5f);
                }

                break;

                case AIState.MOVE_NO_FIRE:
                AddMotionSmooth(RGlobal.AngleToVector(desired_rot) * move_speed);

                ai_timer -= RGame.FRAMETIME_ACTUAL;

                if (ai_timer <= 0)
                {
                    ai_state = AIState.MOVE;
                    ai_timer = UnityEngine.Random.Range(0.25f, 0.5f);
                }
                break;
            }

        }

        /// <summary>
        /// If the heading is within 45 degrees of the direction to the player it is bent a further
        /// 45 degrees away, to the side given by the sign of the difference. A heading exactly at
        /// the player gives a difference of 0 and takes the subtracting branch.
        /// </summary>
        public void AvoidPlayer()
        {
            float player_angle = RGlobal.VectorToAngle(game.player.position - position);
            float angle_diff = RGlobal.AngleDiff(player_angle, desired_rot);
            if (Mathf.Abs(angle_diff) < Mathf.PI*0.25f)
            {
                if (angle_diff > 0)
                {
                    desired_rot += Mathf.PI * 0.25f;
                }
                else
                {
                    desired_rot -= Mathf.PI * 0.25f;
                }
            }
        }

        /// <summary>
        /// Heads along one of the four diagonals, turning the body gradually toward desired_rot.
        /// Every 0.5–1.25 s the heading steps 45 degrees toward the player if it is off by more
        /// than 22.5 degrees. MOVE_NO_FIRE is the post-bounce leg from OnCollide.
        /// </summary>
        public void Move8Way()
        {
            switch (ai_state)
            {
                case AIState.INIT:
                ai_state = AIState.MOVE;
                ai_timer = UnityEngine.Random.Range(0.25f, 0.5f);
                // PI/4 plus 0–3 quarter turns gives only diagonal headings.
                desired_rot = Mathf.PI*0.25f + UnityEngine.Random.Range(0,4)*Mathf.PI*0.5f;
                body_rotation = desired_rot;
                rotation = body_rotation;
                break;

                case AIState.MOVE:
                body_rotation = RGlobal.RotateTowards(body_rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);

                AddMotionSmooth(RGlobal.AngleToVector(body_rotation) * move_speed);

                ai_timer -= RGame.FRAMETIME_ACTUAL;

                if (ai_timer <= 0)
                {
                    desired_rot = RotateTowardsPlayer45(desired_rot);
                    ai_timer = UnityEngine.Random.Range(0.5f, 1.25f);
                }
                break;
                
                case AIState.MOVE_NO_FIRE:
                body_rotation = RGlobal.RotateTowards(body_rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);

                AddMotionSmooth(RGlobal.AngleToVector(body_rotation) * move_speed);

                ai_timer -= RGame.FRAMETIME_ACTUAL;

                if (ai_timer <= 0)
                {
                    ai_state = AIState.MOVE;
                    ai_timer = UnityEngine.Random.Range(0.25f, 0.5f);
                }
                break;
            }

            // The head spins on its own at head_turn_speed per frame-ratio unit, in every state.
            rotation = (rotation + head_turn_speed * RGame.FRAMETIME_RATIO) % (Mathf.PI*2);
        }

        /// <summary>
        /// DESTROYER alternates pauses and steps toward the player. Each step ends with a slow shot
        /// along the step direction, the next pause gets 1% shorter through refire_rate, and
        /// move_speed grows by 0.002, so it speeds up the longer it lives. After 10 steps
        /// refire_rate is 0.99^10, about 0.904.
        /// </summary>
        public void StepTowardsPlayer()
        {
            switch (ai_state)
            {
                case AIState.INIT:
                // On a fresh slot desired_rot holds whatever the previous occupant left, since
                // Create does not reset it.
                body_rotation = desired_rot;
                ai_state = AIState.WAIT;
                ai_timer = UnityEngine.Random.Range(0.2f,0.4f);
                refire_rate = 1.0f;
                break;

                case AIState.MOVE:
                AddMotionSmooth(RGlobal.AngleToVector(desired_rot) * move_speed);

                ai_timer -= RGame.FRAMETIME_ACTUAL;

                if (ai_timer <= 0)
                {
                    // DESTROYER's shots come from here, not from MaybeFire, whose DESTROYER case
                    // is empty.
                    game.proj_manager.CreateEnemyProjectile(position, desired_rot + UnityEngine.Random.Range(-0.3f, 0.3f), ProjectileType.ENEMY_SLOW1, 0.04f, UnityEngine.Random.Range(1.3f, 1.5f));

                    ai_state = AIState.WAIT;
                    ai_timer = UnityEngine.Random.Range(0.2f,0.4f) * refire_rate;

                    refire_rate *= 0.99f;
                    move_speed += 0.002f;
                }
                break;

                case AIState.WAIT:
                ai_timer -= RGame.FRAMETIME_ACTUAL;

                if (ai_timer <= 0)
                {
                    ai_timer = UnityEngine.Random.Range(0.3f,0.5f);
                    // The step heading aims at the player with ±0.15 rad noise, snapped to 5
                    // degrees.
                    desired_rot = AngleTowardsPlayer5(0.15f);
                    ai_state = AIState.MOVE;
                }
                break;
            }

            rotation = (rotation + head_turn_speed*RGame.FRAMETIME_RATIO) % (Mathf.PI*2);
        }

        /// <summary>
        /// BLASTER runs long straight legs: first toward the room centre, then toward the player.
        /// Each leg slows near its end, then the enemy turns in place for 0.3–0.5 s. It fires only
        /// in MOVE, so turns and post-bounce legs are silent.
        /// </summary>
        public void Move8WayLong()
        {
            switch (ai_state)
            {
                case AIState.INIT:
                ai_state = AIState.MOVE;
                ai_timer = UnityEngine.Random.Range(3f,5f);
                // The first heading points at the world origin, snapped to the nearest 45 degrees.
                desired_rot = AngleTowardsRoomCenter45();
                body_rotation = desired_rot;
                rotation = desired_rot;
                break;

                case AIState.MOVE:
                case AIState.MOVE_NO_FIRE:
                body_rotation = RGlobal.RotateTowards(body_rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);

                // The speed factor is ai_timer + 0.5 clamped to 0.5–1.5 in MOVE, or to 0.5–1.0
                // after a bounce. With 3 s left it is 1.5, with 0.2 s left 0.7, so the last second
                // eases down to half speed.
                AddMotionSmooth(RGlobal.AngleToVector(body_rotation) * move_speed * ((ai_state == AIState.MOVE) ? Mathf.Clamp(ai_timer+0.5f,0.5f,1.5f) : Mathf.Clamp(ai_timer+0.5f,0.5f,1.0f)));

                ai_timer -= RGame.FRAMETIME_ACTUAL;

                if (ai_timer <= 0)
                {
                    desired_rot = AngleTowardsPlayer5(0.2f);
                    // No push is added while turning, so the inherited deceleration slows the
                    // enemy during the turn.
                    ai_state = AIState.TURN;
                    ai_timer = UnityEngine.Random.Range(0.3f,0.5f);
                }
                break;


                case AIState.TURN:
                body_rotation = RGlobal.RotateTowards(body_rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);

                ai_timer -= RGame.FRAMETIME_ACTUAL;

                if (ai_timer <= 0)
                {
                    ai_state = AIState.MOVE;
                    ai_timer = UnityEngine.Random.Range(2f,4f);
                }
                break;
            }
        }

        /// <summary>
        /// Adds ±rand_range of noise to the angle to the player, then rounds to a multiple of PI/36
        /// (5 degrees). An angle of 0.30 rad divides to 3.44, rounds to 3 and becomes about 0.262.
        /// </summary>
        public float AngleTowardsPlayer5(float rand_range)
        {
            float p_angle = RGlobal.VectorToAngle(game.player.position - position) + UnityEngine.Random.Range(-rand_range,rand_range);
            return Mathf.Round(p_angle / (Mathf.PI/36))*Mathf.PI/36;
        }

        /// <summary>
        /// Keeps cur_rot when the player lies within 22.5 degrees of it. Otherwise it steps 45
        /// degrees toward the player, by the sign of AngleDiff, so repeated calls home in one 45
        /// degree step at a time.
        /// </summary>
        public float RotateTowardsPlayer45(float cur_rot)
        {
            float p_angle = RGlobal.VectorToAngle(game.player.position - position);
            float angle_diff = RGlobal.AngleDiff(cur_rot, p_angle);

            if (Mathf.Abs(angle_diff) < Mathf.PI*0.125f)
            {
                return cur_rot;
            }

            if (angle_diff > 0)
            {
                return cur_rot + Mathf.PI*0.25f;
            }
            else
            {
                return cur_rot - Mathf.PI*0.25f;
            }
        }

        /// <summary>
        /// Moves the enemy to a random enemy-free floor tile at least player_dist from the player,
        /// shrinking that distance on failed draws.
        /// </summary>
        public void RedistributeSimple(float player_dist = 60.0f)
        {
            Redistribute(game.cur_map.cur_room, game.player.position, player_dist);
        }

        public void RedistributeSimpleWater(float player_dist = 60.0f)
        {
            RedistributeWater(game.cur_map.cur_room, game.player.position, player_dist);
        }

        /// <summary>
        /// SEEKER runs bursts of 0.5–1.2 s toward the player with up to ±1 rad of noise. WAIT lasts
        /// a single frame and re-aims. move_speed creeps up by 0–0.007 per burst with no cap.
        /// </summary>
        public void MoveJankyTowardsPlayer()
        {
            switch (ai_state)
            {
                case AIState.INIT:
                ai_state = AIState.WAIT;
                // This random starting heading is replaced on the next frame when WAIT aims at the
                // player.
                desired_rot = UnityEngine.Random.Range(0,8)*Mathf.PI*0.25f;
                break;

                case AIState.WAIT:

                move_speed += UnityEngine.Random.Range(0, 0.007f);

                desired_rot = RGlobal.VectorToAngle(game.player.position-position);

                // add some randomness to the ideal direction
                desired_rot += UnityEngine.Random.Range(-1f,1f);
                // The first push of a burst is applied on the same frame the heading is picked.
                AddMotionSmooth(RGlobal.AngleToVector(desired_rot) * move_speed);
                ai_state = AIState.MOVE;

                ai_timer = UnityEngine.Random.Range(0.5f,1.2f);
                break;

                case AIState.MOVE:
                AddMotionSmooth(RGlobal.AngleToVector(desired_rot) * move_speed);

                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer <= 0)
                {
                    ai_state = AIState.WAIT;
                }

                break;
            }
        }

        /// <summary>
        /// BLADE slides on one of the four diagonals. Its heading changes come from OnCollide,
        /// which turns it a right angle away from the wall on a hard hit, while MaybeMove derives
        /// its head angle from the body.
        /// </summary>
        public void MoveHardDiagonal()
        {
            switch (ai_state)
            {
                case AIState.INIT:
                refire_rate = 0.5f;
                // int Random.Range excludes the top, so the first burst has 3 to 6 shots.
                fire_burst = UnityEngine.Random.Range(3,7);

                rotation = UnityEngine.Random.Range(0, Mathf.PI * 2);
                ai_state = AIState.MOVE;

                desired_rot = Mathf.PI*0.25f + UnityEngine.Random.Range(0,4)*Mathf.PI*0.5f;
                ai_timer = UnityEngine.Random.Range(5f, 10f);

                break;

                case AIState.WAIT:
                AddMotionSmooth(RGlobal.AngleToVector(desired_rot) * move_speed);
                ai_state = AIState.MOVE;
                break;

                case AIState.MOVE:
                AddMotionSmooth(RGlobal.AngleToVector(desired_rot) * move_speed);

                if (ai_timer <= 0)
                {
                    // Range(-1, 2) gives -1, 0 or 1, a right-angle turn either way or none.
                    desired_rot += UnityEngine.Random.Range(-1,2) * Mathf.PI * 0.5f;
                    ai_timer = UnityEngine.Random.Range(10f, 15f);
                }
                break;
            }
        }

        /// <summary>
        /// SPLITTER skitters on headings within 90 degrees of the player's main axis and sometimes
        /// divides into a copy of its own type. The SPLIT branch runs only after the 0.25 s stun
        /// set on entry has expired, because MaybeMove skips the AI while stunned.
        /// </summary>
        public void Skitter8WayAndSplit()
        {
			switch (ai_state)
            {
                case AIState.INIT:
                ai_state = AIState.WAIT;

				// Flashes on appearing.
				damage_flash = 0.25f;

				body_rotation = UnityEngine.Random.Range(0, 4)* Mathf.PI*0.5f;
                break;

                case AIState.WAIT:
                {
					// The int Range gives -2 to 2 eighth-turns around the cardinal direction
					// toward the player.
					desired_rot = CardinalRotationTowardsPlayerTrue() + UnityEngine.Random.Range(-2, 3)*Mathf.PI*0.25f;
					ai_state = AIState.MOVE;
					ai_timer = UnityEngine.Random.Range(0.6f, 0.8f);
				}
                break;

                case AIState.MOVE:
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                AddMotionSmooth(RGlobal.AngleToVector(desired_rot) * move_speed);


                if (ai_timer <= 0)
                {
                    // The chance to keep skittering is 0.8 plus 0.004 per live enemy. With 10
                    // enemies a split happens 16% of the time, and from 50 enemies on the chance
                    // is at least 1, so splitting stops.
                    if (UnityEngine.Random.Range(0f,1f) < (0.8f + (game.enemy_manager.num_enemies)*0.02f*0.2f))
                    {
                        ai_state = AIState.WAIT;
                    }
                    else
                    {
                        ai_state = AIState.SPLIT;
                        // The stun pauses the enemy and delays the split, and the flash marks it.
                        stun_timer = 0.25f;
                        damage_flash = 0.35f;
                    }
                }
                break;

                case AIState.SPLIT:

                // At the 100 enemy cap the split is skipped and the enemy returns to WAIT.
                if (game.enemy_manager.num_enemies < 100)
                {
                    Vector2 c_spawn_pos = position + RGlobal.RandomCardinalVector() * 4;
                    // The child is created as the same type. The particle and ring effects mark
                    // where it appears.
                    game.enemy_manager.CreateEnemy(c_spawn_pos, type, 0, -1);

                    game.pm_add.RadialSparksOffset(50, c_spawn_pos, 20, 0.2f, 0.6f, 0.004f, 0.5f, 0.6f, 0.002f, game.C_enemy3, game.C_enemy5, 1, 0.5f, 1.5f, size_entity);
                    game.pm_add.RadialSparks(50, c_spawn_pos, 20, 0.4f, 1.4f, 0.004f, 0.5f, 0.6f, 0.003f, game.C_enemy3, game.C_enemy5, 1, 0.6f, 2f);
                    game.pm_ring.FullRingFlash(11, c_spawn_pos, 8, Mathf.PI * 0.125f, 5, 0.5f, 1.5f, -0.06f, game.C_enemy3, 1, game.C_enemy6, 1, 0);

                    if (game.sound_spawn < 1)
                    {
                        game.audio.PlayCuePos(28, position, 0.4f, UnityEngine.Random.Range(0.5f, 1.5f));
                        game.sound_spawn++;
                    }
                }
                ai_state = AIState.WAIT;
                break;
            }
        }

        /// <summary>
        /// Walks random cardinal legs of min_range to max_range-1 tiles. WAIT retries every frame
        /// until a walk that leaves the current tile is found, and the body turns toward the target
        /// while moving.
        /// </summary>
        public void MoveBody4WayConstant(int min_range=1, int max_range=6)
        {
            switch (ai_state)
            {
                case AIState.INIT:
                desired_rot = CardinalRotationTowardsPlayerTrue();
                body_rotation = desired_rot;
                rotation = body_rotation;
                ai_state = AIState.WAIT;
                break;

                case AIState.WAIT:
                // The next direction is drawn by RGlobal.RandomTileDirection, which is also given
                // the last one.
                last_td = RGlobal.RandomTileDirection(last_td);

                desired_tile = FindOpenTile(tile_idx, last_td, UnityEngine.Random.Range(min_range,max_range));
                desired_pos = Room.TileToPosition(desired_tile);
                if (desired_tile != tile_idx)
                {
                    ai_state = AIState.MOVE;
                }
                break;

                case AIState.MOVE:
                LookTowardsPositionBody(desired_pos, turn_speed);
                Vector2 from_to = desired_pos - position;
                float dist = from_to.magnitude;
                AddMotionSmooth(from_to.normalized * move_speed * MoveMultiplier(dist));
                if (dist < size_entity * move_goal_size)
                {
                    ai_state = AIState.WAIT;
                }
                break;
            }
        }

        /// <summary>
        /// Polls every 0.1 s until the player is within 15 units of its row or column, then dashes
        /// 5 to 9 tiles toward the player. On arrival it pauses 0.5–0.7 s and sets refire to
        /// 0.4–0.6 s.
        /// </summary>
        public void SkitterTowardsPlayerWhenAligned()
        {
            switch (ai_state)
            {
                case AIState.INIT:
                body_rotation = 0;
                rotation = body_rotation;
                ai_state = AIState.WAIT;
                ai_timer = 0.1f;
                break;

                case AIState.WAIT:
                ai_timer -= RGame.FRAMETIME_ACTUAL;

                if (ai_timer <= 0)
                {
                    if (PlayerAligned())
                    {
                        last_td = DirectionTowardsPlayer();
                        desired_tile = FindOpenTile(tile_idx, last_td, UnityEngine.Random.Range(5, 10));
                        desired_pos = Room.TileToPosition(desired_tile);
                        if (desired_tile != tile_idx)
                        {
                            ai_state = AIState.MOVE;
                        }
                        else
                        {
                            ai_timer = 0.1f;
                        }
                    }
                    else
                    {
                        ai_timer = 0.1f;
                    }
                }
                break;

                case AIState.MOVE:
                float dist = (position - desired_pos).magnitude;
                Vector2 from_to = (desired_pos - position).normalized;
                AddMotionSmooth(from_to * move_speed * MoveMultiplier(dist));
                if (dist < size_entity * move_goal_size)
                {
                    ai_state = AIState.WAIT;
                    ai_timer = UnityEngine.Random.Range(0.5f,0.7f);
                    refire_timer = UnityEngine.Random.Range(0.4f,0.6f);
                }
                break;
            }
        }

        /// <summary>
        /// Also stores the cardinal angle in desired_rot as a side effect, before converting it to
        /// a tile direction.
        /// </summary>
        public TileDirection DirectionTowardsPlayer()
        {
            desired_rot = CardinalRotationTowardsPlayerTrue();
            return RGlobal.ClosestTileDirection(desired_rot);
        }

        /// <summary>
        /// A rot of -1 skips the facing test. Otherwise the player must lie within 30 degrees of
        /// rot. Then the player counts as aligned when the x or y offset is within tol. For
        /// example, tol 30 and an offset of (20, 200) passes through the x test.
        /// </summary>
        public bool PlayerAligned(float tol = 15.0f, float rot = -1.0f)
        {
            Vector2 p = game.player.position-position;
            float angle_diff = RGlobal.AngleDiff(RGlobal.VectorToAngle(p),rot);
            // The AngleDiff above is computed even with the -1 sentinel but not used then. Passing
            // exactly -1 as a real angle also turns the facing test off.
            if (rot == -1 || Mathf.Abs(angle_diff) < Mathf.PI/6)
            {
                if (Mathf.Abs(p.x) <= tol || Mathf.Abs(p.y) <= tol)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Turns the head toward the player with ±0.5 rad of noise, pushes along it for 1–3 s,
        /// pauses 0.1–0.3 s and re-aims with ±0.2 rad.
        /// </summary>
        public void MoveTowardsPlayerKinda()
        {
            switch (ai_state)
            {
                case AIState.INIT:
                desired_rot = RGlobal.VectorToAngle(game.player.position-position) + UnityEngine.Random.Range(-0.5f,0.5f);
                body_rotation = desired_rot;
                rotation = body_rotation;
                ai_state = AIState.TURN;
                break;

                case AIState.TURN:
				rotation = RGlobal.RotateTowards(rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);
                // Within 0.02 rad the angle snaps exactly onto the target so the leg heads
                // straight.
                if (Mathf.Abs(RGlobal.AngleDiff(rotation, desired_rot)) < 0.02f)
                {
                    rotation = desired_rot;
                    ai_state = AIState.MOVE;
                    ai_timer = UnityEngine.Random.Range(1f,3f);
                }
                break;


                case AIState.MOVE:
                AddMotionSmooth(RGlobal.AngleToVector(rotation) * move_speed);
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer < 0)
                {
                    ai_timer = UnityEngine.Random.Range(0.1f,0.3f);
                    ai_state = AIState.WAIT;
                }
                break;

                case AIState.WAIT:
                rot_to_anim_speed = 0;
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer < 0)
                {
                    ai_alternate = !ai_alternate;

                    desired_rot = RGlobal.VectorToAngle(game.player.position - position);
                    desired_rot += UnityEngine.Random.Range(-0.2f,0.2f);
                    ai_state = AIState.TURN;
                }
                break;
            }
        }

		/// <summary>
		/// HARVESTER turns its head to the cardinal direction toward the player, then walks 2 to
		/// max_range-1 tiles that way. It pauses, speeds up by 0.001 and repeats, and a blocked way
		/// turns it a quarter either way to retry.
		/// </summary>
		public void MoveTowardsPlayer4Way(float min_pause=0, float max_pause=0.2f, int max_range=8)
        {
			switch (ai_state)
            {
                case AIState.INIT:
				ai_alternate = RGlobal.RandomBool(0.5f);
                desired_rot = CardinalRotationTowardsPlayerTrue();
                body_rotation = desired_rot;
                rotation = body_rotation;
                ai_state = AIState.TURN;
                break;

                case AIState.TURN:
                float old_rot = rotation;
				rotation = RGlobal.RotateTowards(rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);
                // Turning animates the body. With the default amounts, a 0.15 rad turn step gives
                // 0.15*0.1 + 0.02 = 0.035 extra animation speed.
                rot_to_anim_speed = Mathf.Abs(RGlobal.AngleDiff(old_rot,rotation)) * anim_turn_amt + anim_turn_const;

				if (Mathf.Abs(RGlobal.AngleDiff(rotation, desired_rot)) < 0.02f)
                {
                    rotation = desired_rot;
                    desired_tile = FindOpenTile(tile_idx, RGlobal.ClosestTileDirection(rotation), UnityEngine.Random.Range(2,max_range));
                    desired_pos = Room.TileToPosition(desired_tile);
                    ai_state = AIState.MOVE;
                    // A blocked way leaves desired_tile on the current tile, so the state goes
                    // back to TURN with a quarter-turned target.
                    if (desired_tile == tile_idx)
                    {
                        desired_rot += RGlobal.RandomBool(0.5f) ? Mathf.PI*0.5f : -Mathf.PI*0.5f;
                        ai_state = AIState.TURN;
                    }
                }
                break;


				case AIState.MOVE:
                rot_to_anim_speed = 0;
                LookTowardsPositionHead(desired_pos, turn_speed);
                float dist = (position - desired_pos).magnitude;
                // The push follows the head angle, which is steered toward desired_pos, so small
                // drift is corrected on the way.
                AddMotionSmooth(RGlobal.AngleToVector(rotation) * move_speed * MoveMultiplier(dist));
                if (dist < size_entity * move_goal_size)
                {
                    ai_timer = UnityEngine.Random.Range(min_pause, max_pause);
					ai_state = AIState.WAIT;
				}
                break;

                case AIState.WAIT:
                rot_to_anim_speed = 0;
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer < 0)
                {
                    // Every pause makes the enemy slightly faster, with no cap.
                    move_speed += 0.001f;
                    desired_rot = CardinalRotationTowardsPlayerTrue();
                    ai_state = AIState.TURN;
                }
                break;
            }
        }

        /// <summary>
        /// Like MoveTowardsPlayer4Way but it turns and pushes along the body, and it speeds up when
        /// the leg points at the player. When blocked it picks a random cardinal heading and sets
        /// ai_alternate when that heading's vector has a y component under 0.5 in size.
        /// </summary>
        public void MoveTowardsPlayer4WayCharge(float min_pause = 0, float max_pause = 0.2f, int max_range = 6)
        {
            switch (ai_state)
            {
                case AIState.INIT:
                ai_alternate = RGlobal.RandomBool(0.5f);
                desired_rot = CardinalRotationTowardsPlayerTrue();
                body_rotation = desired_rot;
                rotation = body_rotation;
                ai_state = AIState.TURN;
                break;

                case AIState.TURN:
                body_rotation = RGlobal.RotateTowards(body_rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);

                if (Mathf.Abs(RGlobal.AngleDiff(body_rotation, desired_rot)) < 0.02f)
                {
                    body_rotation = desired_rot;
                    desired_tile = FindOpenTile(tile_idx, RGlobal.ClosestTileDirection(body_rotation), UnityEngine.Random.Range(2, max_range));
                    desired_pos = Room.TileToPosition(desired_tile);
                    ai_state = AIState.MOVE;
                    if (desired_tile == tile_idx)
                    {
                        desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                        ai_state = AIState.TURN;

                        ai_alternate = Mathf.Abs(RGlobal.AngleToVector(desired_rot).y) < 0.5f;
                    }
                }
                break;

                case AIState.MOVE:
                rot_to_anim_speed = 0;
                LookTowardsPositionBody(desired_pos, turn_speed);

                Vector2 desired_move = desired_pos - position;
                float dist = desired_move.magnitude;

                // The dot of the leg direction with the direction to the player.
                float dot = DotTowardsPlayer(desired_move.normalized);

                // The boost is max(1, 0.5d + d squared), which exceeds 1 only for d above about
                // 0.78. A leg straight at the player gets 1.5 times speed, and legs sideways or
                // away get 1.
                AddMotionSmooth(RGlobal.AngleToVector(body_rotation) * move_speed * Mathf.Max(1f, dot * 0.5f + dot*dot ) * MoveMultiplier(dist));
                if (dist < size_entity * move_goal_size)
                {
                    ai_timer = UnityEngine.Random.Range(min_pause, max_pause);
                    ai_state = AIState.WAIT;
                }
                break;

                case AIState.WAIT:
                rot_to_anim_speed = 0;
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer < 0)
                {
                    // alternate so they don't charge the same way twice
                    ai_alternate = !ai_alternate;

                    desired_rot = CardinalRotationTowardsPlayerTrue();
                    ai_state = AIState.TURN;
                }
                break;
            }
        }

        /// <summary>
        /// The cosine of the angle between dir and the direction to the player, when dir is a unit
        /// vector.
        /// </summary>
        public float DotTowardsPlayer(Vector2 dir)
        {
            Vector2 from_to = game.player.position - position;
            return Vector2.Dot(dir, from_to.normalized);
        }

        /// <summary>
        /// For each quadrant of the player offset, ai_alternate chooses between the two cardinal
        /// angles that lead toward it. Under DirectionToRotation's mapping, a player at
        /// non-negative x and y gives RIGHT (PI/2) or DOWN (PI).
        /// </summary>
        public float CardinalRotationTowardsPlayerAlternating()
        {
            Vector2 to = game.player.position - position;

            if (to.x >= 0 && to.y >= 0)
            {
                return ai_alternate ? Mathf.PI * 0.5f : Mathf.PI;
            }
            if (to.x >= 0 && to.y < 0)
            {
                return ai_alternate ? Mathf.PI * 0.5f : 0;
            }
            if (to.x < 0 && to.y >= 0)
            {
                return ai_alternate ? Mathf.PI * 1.5f : Mathf.PI;
            }
            return ai_alternate ? Mathf.PI * 1.5f : 0;
        }

        /// <summary>
        /// Picks the cardinal angle along the larger axis of the offset to the player. An offset of
        /// (10, 3) gives PI/2. Ties, including a zero offset, pick the y-axis option, so (0, 0)
        /// gives PI.
        /// </summary>
        public float CardinalRotationTowardsPlayerTrue()
        {
            Vector2 to = game.player.position - position;

            if (to.x >= 0 && to.y >= 0)
            {
                return Mathf.Abs(to.x) > Mathf.Abs(to.y) ? Mathf.PI * 0.5f : Mathf.PI;
            }
            if (to.x >= 0 && to.y < 0)
            {
                return Mathf.Abs(to.x) > Mathf.Abs(to.y) ? Mathf.PI * 0.5f : 0;
            }
            if (to.x < 0 && to.y >= 0)
            {
                return Mathf.Abs(to.x) > Mathf.Abs(to.y) ? Mathf.PI * 1.5f : Mathf.PI;
            }
            return Mathf.Abs(to.x) > Mathf.Abs(to.y) ? Mathf.PI * 1.5f : 0;
        }

        
        /// <summary>
        /// Turns the head, not the body, to random cardinal directions and walks min_range to
        /// max_range-1 tiles each time. A blocked way draws a new random direction, and desired_pos
        /// is still set to the current tile in that case.
        /// </summary>
        public void MoveRandom4WayHead(float min_pause=0, float max_pause=0.5f, int min_range=1, int max_range=5)
        {
			switch (ai_state)
            {
                case AIState.INIT:
                rotation = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                body_rotation = rotation;
                ai_state = AIState.TURN;
                break;


                case AIState.TURN:
                float old_rot = body_rotation;
				rotation = RGlobal.RotateTowards(rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);
				rot_to_anim_speed = Mathf.Abs(RGlobal.AngleDiff(old_rot,rotation)) * anim_turn_amt + anim_turn_const;
				if (Mathf.Abs(RGlobal.AngleDiff(rotation, desired_rot)) < 0.02f)
                {
                    rotation = desired_rot;
                    ai_state = AIState.MOVE;
					desired_tile = FindOpenTile(tile_idx, RGlobal.ClosestTileDirection(rotation), UnityEngine.Random.Range(min_range,max_range));
                    if (desired_tile == tile_idx)
                    {
                        desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                        ai_state = AIState.TURN;
                    }
                    desired_pos = Room.TileToPosition(desired_tile);
				}
                break;


				case AIState.MOVE:
                rot_to_anim_speed = 0;
                LookTowardsPositionHead(desired_pos, turn_speed);
                float dist = (position - desired_pos).magnitude;
                AddMotionSmooth(RGlobal.AngleToVector(rotation) * move_speed * MoveMultiplier(dist));
                if (dist < size_entity * move_goal_size)
                {
                    desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                    ai_timer = UnityEngine.Random.Range(min_pause,max_pause);
					ai_state = AIState.WAIT;
				}
                break;

                case AIState.WAIT:
                rot_to_anim_speed = 0;
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer < 0)
                {
                    desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                    ai_state = AIState.TURN;
                }
                break;
            }
        }

		/// <summary>
		/// CHARGER turns its body to a random cardinal and walks. If the player is lined up within
		/// 30 units ahead, the leg runs max_range to twice max_range minus 1 tiles, otherwise
		/// min_range to max_range-1. WAIT then re-aims along the player's main axis.
		/// </summary>
		public void MoveRight4Way(int min_range=1, int max_range=5)
        {
			switch (ai_state)
            {
                case AIState.INIT:
				body_rotation = CardinalRotationTowardsPlayerTrue();
				rotation = body_rotation;
                desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                ai_state = AIState.TURN;
                break;


                case AIState.TURN:
				body_rotation = RGlobal.RotateTowards(body_rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);

                if (Mathf.Abs(RGlobal.AngleDiff(body_rotation, desired_rot)) < 0.02f)
                {
                    body_rotation = desired_rot;
                    ai_state = AIState.MOVE;

                    int d_range;
                    // ai_alternate is cleared for every new leg. A hit reaction sets it again,
                    // doubling the speed and enabling the trail until the next leg.
                    if (PlayerAligned(30,desired_rot))
                    {
                        d_range = UnityEngine.Random.Range(max_range, max_range*2);
                        ai_alternate = false;
                    }
                    else
                    {
                        d_range = UnityEngine.Random.Range(min_range, max_range);
                        ai_alternate = false;
                    }
                    
					desired_tile = FindOpenTile(tile_idx, RGlobal.ClosestTileDirection(body_rotation), d_range);
                    
                    if (desired_tile == tile_idx)
                    {
                        desired_rot += RGlobal.RandomBool(0.5f) ? -Mathf.PI*0.5f : Mathf.PI*0.5f;
                        ai_state = AIState.TURN;
                    }
                    desired_pos = Room.TileToPosition(desired_tile);
				}
                break;


				case AIState.MOVE:
                // The body steers toward the target at 1.5 times turn speed to correct drift.
                LookTowardsPositionBody(desired_pos, turn_speed * 1.5f);

                float dist = (position - desired_pos).magnitude;
                AddMotionSmooth(RGlobal.AngleToVector(body_rotation) * move_speed * (ai_alternate ? 2 : 1) * MoveMultiplier(dist));
                if (dist < size_entity * move_goal_size)
                {
                    // The pause is exactly 0, so WAIT ends on its next frame once the timer goes
                    // negative.
                    ai_timer = UnityEngine.Random.Range(0f,0f);
					ai_state = AIState.WAIT;
				}
                break;


                case AIState.WAIT:
                rot_to_anim_speed = 0;
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer < 0)
                {
                    desired_rot = CardinalRotationTowardsPlayerTrue();
					ai_state = AIState.TURN;
                }
                break;
            }
        }

		/// <summary>
		/// TANK turns its body to random cardinal directions and walks 1 to 6 tiles. A blocked way
		/// adds a quarter turn, which under DirectionToRotation's mapping goes UP to RIGHT to DOWN
		/// to LEFT, and retries on the next turn.
		/// </summary>
		public void MoveRandom4Way(float min_pause=0.1f, float max_pause=0.3f)
        {
			switch (ai_state)
            {
                case AIState.INIT:
				body_rotation = CardinalRotationTowardsPlayerTrue();
                desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
				rotation = body_rotation;
                ai_state = AIState.TURN;

                // The first burst size for MaybeFire's TANK case is 4 to 9 shots.
                fire_burst = UnityEngine.Random.Range(4,10);
                break;


                case AIState.TURN:
                float old_rot = body_rotation;
				body_rotation = RGlobal.RotateTowards(body_rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);
				rot_to_anim_speed = Mathf.Abs(RGlobal.AngleDiff(old_rot, body_rotation)) * anim_turn_amt + anim_turn_const;

                if (Mathf.Abs(RGlobal.AngleDiff(body_rotation, desired_rot)) < 0.02f)
                {
                    body_rotation = desired_rot;
                    ai_state = AIState.MOVE;

                    desired_tile = FindOpenTile(tile_idx, RGlobal.ClosestTileDirection(body_rotation), UnityEngine.Random.Range(1,7));

                    if (desired_tile == tile_idx)
                    {
                        desired_rot += Mathf.PI*0.5f;
                        ai_state = AIState.TURN;
                    }
                    desired_pos = Room.TileToPosition(desired_tile);
				}
                break;


				case AIState.MOVE:
                rot_to_anim_speed = 0;
                LookTowardsPositionBody(desired_pos, turn_speed * 1.5f);
                float dist = (position - desired_pos).magnitude;
                AddMotionSmooth(RGlobal.AngleToVector(body_rotation) * move_speed * MoveMultiplier(dist));
                if (dist < size_entity * move_goal_size)
                {
                    desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                    ai_timer = UnityEngine.Random.Range(min_pause,max_pause);
					ai_state = AIState.WAIT;
				}
                break;


                case AIState.WAIT:
                rot_to_anim_speed = 0;
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer < 0)
                {
                    desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                    ai_state = AIState.TURN;
                }
                break;
            }
        }

		/// <summary>
		/// Walks 2 to 6 tiles to a random cardinal, then parks and tracks the player with its head.
		/// head_motion is switched to AI so UpdateAnimation leaves the head to LookAtPlayer here,
		/// and back to BODY when it turns again.
		/// </summary>
		public void MoveRandom4WayWaitTurret(float min_pause=2.0f, float max_pause=3.0f)
        {
			switch (ai_state)
            {
				case AIState.INIT:
				body_rotation = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
				desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
				rotation = body_rotation;
				ai_state = AIState.TURN;
				break;


				case AIState.TURN:
                float old_rot = body_rotation;
				body_rotation = RGlobal.RotateTowards(body_rotation, desired_rot, turn_speed * RGame.FRAMETIME_RATIO);
				rot_to_anim_speed = Mathf.Abs(RGlobal.AngleDiff(old_rot,body_rotation)) * anim_turn_amt + anim_turn_const;

				if (Mathf.Abs(RGlobal.AngleDiff(body_rotation, desired_rot)) < 0.02f)
                {
                    body_rotation = desired_rot;
                    ai_state = AIState.MOVE;
					desired_tile = FindOpenTile(tile_idx, RGlobal.ClosestTileDirection(body_rotation), UnityEngine.Random.Range(2,7));
					if (desired_tile == tile_idx)
                    {
                        desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                        ai_state = AIState.TURN;
                    }
                    desired_pos = Room.TileToPosition(desired_tile);
				}
                break;


				case AIState.MOVE:
                
				rot_to_anim_speed = 0;
                LookTowardsPositionBody(desired_pos, turn_speed * 1.5f);
                float dist = (position - desired_pos).magnitude;
                AddMotionSmooth(RGlobal.AngleToVector(body_rotation) * move_speed * MoveMultiplier(dist));
                if (dist < size_entity * move_goal_size)
                {
                    desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                    ai_timer = UnityEngine.Random.Range(0.3f,0.4f);
					// The first 0.3–0.4 s of the park is a no-fire wait, then min_pause to
					// max_pause of WAIT.
					ai_state = AIState.WAIT_NO_FIRE;

					head_motion = HeadMotion.AI;
				}
                break;

				case AIState.WAIT_NO_FIRE:
                rot_to_anim_speed = 0;
                LookAtPlayer(head_turn_speed);
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer < 0)
                {
                    desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                    ai_timer = UnityEngine.Random.Range(min_pause,max_pause);
                    ai_state = AIState.WAIT;
                }
                break;

				case AIState.WAIT:
                rot_to_anim_speed = 0;
                LookAtPlayer(head_turn_speed);
                ai_timer -= RGame.FRAMETIME_ACTUAL;
                if (ai_timer < 0)
                {
                    desired_rot = RGlobal.VectorToAngle(RGlobal.RandomCardinalVector());
                    ai_state = AIState.TURN;

                    head_motion = HeadMotion.BODY;
				}
                break;
            }
        }

        /// <summary>
        /// avoid_mult is 1 when unpushed and falls towards 0 while being pushed. The result is the
        /// distance times avoid_mult divided by (2 * size_entity), capped at 1. With size_entity 4
        /// and no push, full speed holds until 8 units from the goal, then falls off linearly. A
        /// freshly halved fade doubles that slow-down radius to 16. avoid_enemy must not be zero or
        /// the ratio divides by zero.
        /// </summary>
        public float MoveMultiplier(float dist)
        {
            // changes based on how hard enemy is avoiding push from enemies
            float avoid_mult = avoid_enemy_fade / avoid_enemy;

            // When avoid_mult is 0 the result is 0, so a fully pushed enemy stops short of its goal.
            return Mathf.Min(dist*avoid_mult/(size_entity*2), 1.0f);
        }

		/// <summary>
		/// Steers body_rotation toward desired_pos at up to look_spd per frame-ratio unit. Every
		/// shown caller passes desired_pos itself.
		/// </summary>
		public void LookTowardsPositionBody(Vector2 pos, float look_spd)
        {
            Vector2 from_to = desired_pos - position;
            from_to.Normalize();
            body_rotation = RGlobal.RotateTowards(body_rotation, RGlobal.VectorToAngle(from_to), look_spd * RGame.FRAMETIME_RATIO);
        }

        /// <summary>
        /// The head-turning counterpart: it aims rotation at desired_pos.
        /// </summary>
        public void LookTowardsPositionHead(Vector2 pos, float look_spd)
        {
            Vector2 from_to = desired_pos - position;
            from_to.Normalize();
            rotation = RGlobal.RotateTowards(rotation, RGlobal.VectorToAngle(from_to), look_spd * RGame.FRAMETIME_RATIO);
        }

        /// <summary>
        /// Negating the position gives the direction to the world origin, which is then snapped to
        /// 45 degrees. For example, 100 degrees divides to 2.22, rounds to 2 and gives 90 degrees.
        /// </summary>
        public float AngleTowardsRoomCenter45()
        {
            Vector2 to = -position;
            to.Normalize();
            float a = RGlobal.VectorToAngle(to);
            a = Mathf.Round(a / (Mathf.PI*0.25f))*Mathf.PI*0.25f;
            return a;
        }
        
        /// <summary>
        /// The same as AngleTowardsRoomCenter45 but snapped to 22.5 degrees.
        /// </summary>
        public float AngleTowardsRoomCenter22_5()
        {
            Vector2 to = -position;
            to.Normalize();
            float a = RGlobal.VectorToAngle(to);
            a = Mathf.Round(a / (Mathf.PI*0.125f))*Mathf.PI*0.125f;
            return a;
        }

		/// <summary>
		/// Walks up to count tiles in one direction and returns the last tile reached. It stops
		/// before the first tile that is not a valid neighbour or that blocks enemies, so callers
		/// detect a fully blocked direction by getting start_idx back. Recursion depth equals
		/// count.
		/// </summary>
		public int FindOpenTile(int start_idx, TileDirection td, int count)
        {
            if (count == 0)
            {
                return start_idx;
            }
            int new_idx = start_idx + DirectionToOffset(td);

            // The && evaluates the adjacency check first, so tiles[new_idx] is read only for an
            // index the room accepted as a neighbour.
            if (Room.IsAdjacentTileValid(start_idx, new_idx) && !Room.CollideWithEntityType(game.cur_map.cur_room.tiles[new_idx].collide,EntityCollide.ENEMY))
            {
                return FindOpenTile(new_idx, td, count-1);
            }
            return start_idx;
        }

        /// <summary>
        /// Tries the preferred direction, then the next three enum values modulo NUM. The last
        /// attempt is returned even if it is start_idx too.
        /// </summary>
        public int FindOpenTileAnyDirection(int start_idx, TileDirection preferred_td, int count)
        {
            int new_idx = FindOpenTile(start_idx, preferred_td, count);
            if (new_idx != start_idx)
            {
                return new_idx;
            }

            new_idx = FindOpenTile(start_idx, (TileDirection)(((int)preferred_td + 1) % (int)TileDirection.NUM), count);
            if (new_idx != start_idx)
            {
                return new_idx;
            }

            new_idx = FindOpenTile(start_idx, (TileDirection)(((int)preferred_td + 2) % (int)TileDirection.NUM), count);
            if (new_idx != start_idx)
            {
                return new_idx;
            }

            new_idx = FindOpenTile(start_idx, (TileDirection)(((int)preferred_td + 3) % (int)TileDirection.NUM), count);

            return new_idx;
        }

        public void FaceDesiredPosInstant()
        {
            Vector2 from_to = (desired_pos - position);
            from_to.Normalize();
            body_rotation = RGlobal.VectorToAngle(from_to);
        }

        /// <summary>
        /// Tiles are stored row-major with Room.WIDTH per row, so UP subtracts a whole row.
        /// Unknown values give offset 0, which FindOpenTile then sees as the same tile.
        /// </summary>
        public int DirectionToOffset(TileDirection td)
        {
            switch (td)
            {
                case TileDirection.UP:
                return -1 * Room.WIDTH;

                case TileDirection.RIGHT:
                return 1;

                case TileDirection.DOWN:
                return Room.WIDTH;

                case TileDirection.LEFT:
                return -1;
            }
            return 0;
        }

        public float DirectionToRotation(TileDirection td)
        {
            switch (td)
            {
                case TileDirection.UP:
                return 0;

                case TileDirection.RIGHT:
                return Mathf.PI * 0.5f;

                case TileDirection.DOWN:
                return Mathf.PI;

                case TileDirection.LEFT:
                return Mathf.PI * 1.5f;
            }
            return 0;
        }

        /// <summary>
        /// soft is true for contacts from CollideWithEnemyOrPlayer and false for world and border
        /// hits from MaybeMove. Every type listed here changes course only on hard hits, and the
        /// other types ignore collisions.
        /// </summary>
        public void OnCollide(bool soft = false)
        {
            switch (type)
            {
                case EnemyType.BLADE:
                if (!soft)
                {
                    // BLADE keeps a right-angle course, choosing the perpendicular that points
                    // away from the wall.
                    desired_rot = Turn90FromCollide();
                }
                break;

                case EnemyType.SPRAYER:
                if (!soft)
                {
                    ai_alternate = !ai_alternate;
                    // SPRAYER heads out along the wall normal, bent by at most one 45 degree step
                    // toward the player, on a short non-firing leg.
                    desired_rot = RGlobal.VectorToAngle(collide_normal);
                    desired_rot = RotateTowardsPlayer45(desired_rot);
                    ai_state = AIState.MOVE_NO_FIRE;
                    ai_timer = UnityEngine.Random.Range(0.3f,0.5f);
                }
                break;

                case EnemyType.BLASTER:
                if (!soft)
                {
                    // BLASTER bounces off the wall and snaps its body to the new heading at once.
                    desired_rot = ReflectFromCollide();
                    body_rotation = desired_rot;
                    ai_state = AIState.MOVE_NO_FIRE;
					ai_timer = UnityEngine.Random.Range(0.2f,0.5f);
				}
                break;

                case EnemyType.GENERATOR:
                if (!soft)
                {
                    desired_rot = ReflectFromCollide();

                    // A GENERATOR bounce has a 20% chance of an extra -45, 0 or +45 degree jitter.
                    if (RGlobal.RandomBool(0.2f))
                    {
                        desired_rot += UnityEngine.Random.Range(-1,2)*Mathf.PI*0.25f;
                    }

                    ai_state = AIState.MOVE_NO_FIRE;
                    ai_timer = UnityEngine.Random.Range(0.1f,0.2f);
				}
                break;

                case EnemyType.FIGHTER:
                if (!soft)
                {
                    // FIGHTER has a 10% chance per hard hit of flipping its strafe side and
                    // re-planning after 0.05 s. A fighter already in WAIT is left alone.
                    if (RGlobal.RandomBool(0.1f) && ai_state != AIState.WAIT)
                    {
                        ai_alternate = !ai_alternate;
                        ai_state = AIState.WAIT;
                        ai_timer = 0.05f;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Returns the wall normal turned 90 degrees either way, so the enemy runs along the wall.
        /// The side comes from the sign of the difference between the reversed heading and the
        /// normal.
        /// </summary>
        public float SlideFromCollide()
        {
            float c_normal_angle = RGlobal.VectorToAngle(collide_normal);
            float angle_d = RGlobal.AngleDiff(desired_rot+Mathf.PI, c_normal_angle);
            if (angle_d > 0)
            {
                return c_normal_angle + Mathf.PI * 0.5f;
            }
            return c_normal_angle - Mathf.PI * 0.5f;
        }

        /// <summary>
        /// Offsets the normal by the difference between the reversed heading and the normal. A
        /// heading straight into the wall gives a difference of 0, so the result is the normal
        /// itself: a straight bounce back.
        /// </summary>
        public float ReflectFromCollide()
        {
            float angle_diff = RGlobal.AngleDiff(desired_rot+Mathf.PI, RGlobal.VectorToAngle(collide_normal));
            return RGlobal.VectorToAngle(collide_normal) + angle_diff;
        }

        /// <summary>
        /// Tries a quarter turn one way and keeps it if it lies within 90 degrees of the wall
        /// normal. Otherwise it adds PI, which is the quarter turn the other way.
        /// </summary>
        public float Turn90FromCollide()
        {
            float new_angle = desired_rot + Mathf.PI * 0.5f;
            if (Mathf.Abs(RGlobal.AngleDiff(new_angle, RGlobal.VectorToAngle(collide_normal))) < Mathf.PI * 0.5f)
            {
                return new_angle;
            }
            return new_angle + Mathf.PI;
        }

        /// <summary>
        /// Checks this enemy against every live enemy in a higher slot, so each pair is handled
        /// once, and then against the player. Overlapping pairs push apart equally with a little
        /// random jitter, which also separates enemies stacked on the same point. Touching the
        /// player damages the player.
        /// </summary>
        public void CollideWithEnemyOrPlayer()
        {
            bool we_collide = false;

            for (int i = entity_num + 1; i < EnemyManager.MAX_ENEMIES; i++)
            {
                if (game.enemy_manager.enemy[i].alive)
                {
                    Enemy e = game.enemy_manager.enemy[i];
                    Vector2 diff = position - e.position;
                    float dist = diff.sqrMagnitude;

                    // Overlap means the squared distance is below r1 squared plus r2 squared. Two
                    // size-4 enemies therefore collide within about 5.66 units, not 8.
                    if (dist < size_entity * size_entity + e.size_entity * e.size_entity)
                    {
                        we_collide = true;
                        diff.Normalize();
                        diff += RGlobal.RandomUnitVector()*0.1f;

                        PushFromEnemy(diff);
                        // The other enemy gets the opposite push and a soft collision. This enemy
                        // takes its own soft collision once after the loop.
                        e.PushFromEnemy(diff*-1);
                        e.OnCollide(true);
                    }
                }
            }

            Vector2 diff_p = game.player.position - position;
            float dist_p = diff_p.sqrMagnitude;

            if (dist_p < size_entity * size_entity + game.player.size_entity * game.player.size_entity)
            {
                we_collide = true;

                // The player is hit in the direction from this enemy toward the player.
                game.player.ApplyDamage(diff_p.normalized);
            }

            if (we_collide)
            {
                OnCollide(true);
            }
        }

        /// <summary>
        /// The push is scaled by the current fade, which then halves. Three pushes in one frame
        /// with avoid_enemy 0.3 are scaled 0.3, 0.15 and 0.075, and MoveMultiplier slows movement
        /// while the fade is low.
        /// </summary>
        public void PushFromEnemy(Vector2 push)
        {
            AddMotion(push * avoid_enemy_fade);
            avoid_enemy_fade *= 0.5f;
        }

        /// <summary>
        /// Returns true whenever the enemy is vulnerable, even if the hit kills it, and false when
        /// it is invulnerable. Both paths add knockback for a non-zero dir and extend the stun, and
        /// only the vulnerable path reduces hp, flashes, can destroy and can react.
        /// </summary>
        public bool ApplyDamage(int damage, Vector2 dir)
        {
            if (!invuln)
            {
                hp -= damage;

                damage_flash = 0.35f;

                // The stun is (0.125 + 0.125 * damage) * damage_stun, capped at damage_stun, and
                // never shortens a current stun. With damage 3 and damage_stun 1 it is 0.5 s, and
                // from damage 7 on it is the full 1 s.
                stun_timer = Mathf.Max(stun_timer, Mathf.Min(1 * damage_stun, (0.125f + damage*0.125f) * damage_stun));

                if (dir != Vector2.zero)
                {
                    // Knockback is proj_push times 0.25 + 0.25 * damage, capped at 2. Damage 3
                    // gives 1.0, and the cap is reached at damage 7.
                    float dmg = proj_push * Mathf.Min(0.25f + damage*0.25f,2.0f);

                    AddMotion(dir * dmg);
                }

                if (hp <= 0)
                {
                    // Destroy runs after the stun and knockback were applied, which only matters
                    // for the slot's leftover state.
                    Destroy();
                }
                else
                {
                    MaybeReactToDamage();

                    // game.sound_hit caps the hit cue: it plays only while the counter is below 1.
                    if (game.sound_hit < 1)
                    {
                        game.audio.PlayCuePos(10,position,1,0);
                        game.sound_hit++;
                    }
                }

                return true;
            }
            else
            {
                if (dir != Vector2.zero)
                {
                    float dmg = proj_push * Mathf.Min(0.25f + damage*0.25f,2.0f);

                    AddMotion(dir * dmg);
                }

                if (game.sound_shield < 1)
                {
                    game.audio.PlayCuePos(11,position,1,0);
                    game.sound_shield++;
                }

                stun_timer = Mathf.Max(stun_timer, Mathf.Min(1 * damage_stun, (0.125f + damage*0.125f) * damage_stun));
            }

            return false;
        }

        /// <summary>
        /// Reacts only to the first hit in a frame, though react_count counts every hit. SPRAYER
        /// fires one shot forward and one backward along its head. CHARGER gets the speed boost
        /// flag. FIGHTER may cut its current leg and brings its next shot 0.03 s closer.
        /// </summary>
        public void MaybeReactToDamage()
        {
            if (react_count<1)
            {
                switch(type)
                {
                    case EnemyType.SPRAYER:
                    {
                        game.proj_manager.CreateEnemyProjectile(head_pos, rotation, ProjectileType.ENEMY_NORMAL1, 0.06f, UnityEngine.Random.Range(0.4f, 0.5f));
                        game.proj_manager.CreateEnemyProjectile(head_pos, rotation + Mathf.PI, ProjectileType.ENEMY_NORMAL1, 0.06f, UnityEngine.Random.Range(0.4f, 0.5f));
                    }
                    break;

                    case EnemyType.CHARGER:
                    ai_alternate = true;
                    break;

                    case EnemyType.FIGHTER:
                    if (RGlobal.RandomBool(0.2f))
                    {
                        ai_alternate = !ai_alternate;
                        ai_state = AIState.WAIT;
                        // A timer of 0 makes FightPlayer2's WAIT choose a new leg on the next AI
                        // frame.
                        ai_timer = 0f;
                    }

                    refire_timer -= 0.03f;
                    break;
                }
            }
            
            react_count++;
        }

        /// <summary>
        /// Extends the stun to at least stun_time and flashes for 0.1 s less than the stun. Nothing
        /// happens while invuln_timer is positive.
        /// </summary>
        public void ApplyStun(float stun_time)
        {
            if (invuln_timer <= 0)
            {
                stun_timer = Mathf.Max(stun_timer, stun_time);
                damage_flash = stun_timer - 0.1f;
            }
        }

        public void ShockWave(float amt)
        {
            // A shockwave stuns for 1.0 to 1.25 times amt.
            ApplyStun(amt * UnityEngine.Random.Range(1f,1.25f));
        }

        /// <summary>
        /// Draws a random enemy-free floor tile and accepts it only when it lies farther than
        /// player_dist from the player. Each failed draw retries with the distance cut by 5%, so 60
        /// falls to about 21.5 after 20 failures. Only position and tile_idx change.
        /// </summary>
        public void Redistribute(Room r, Vector2 player_pos, float player_dist = 60.0f)
        {
            int new_idx = r.RandomFloorNoEnemyTile(true);
            Vector2 new_pos = Room.TileToPosition(new_idx);

            // If the enemy is too close to the player, re-roll their spawn
            // Should try to avoid spawning INSIDE the player
            if ((player_pos - new_pos).sqrMagnitude > player_dist * player_dist)
            {
                // tile_idx is set to match the new position, since no other tile update runs here.
                position = new_pos;

                tile_idx = new_idx;
            }
            else
            {
                Redistribute(r, player_pos, player_dist * 0.95f);
            }
        }

        public void RedistributeWater(Room r, Vector2 player_pos, float player_dist = 60.0f)
        {
            // The same reroll scheme as Redistribute, but drawing from the room's water tiles.
            int new_idx = r.RandomWaterTile();
            Vector2 new_pos = Room.TileToPosition(new_idx);

            // If the enemy is too close to the player, re-roll their spawn
            // Should try to avoid spawning INSIDE the player
            if ((player_pos - new_pos).sqrMagnitude > player_dist * player_dist)
            {
                position = new_pos;

                tile_idx = new_idx;
            }
            else
            {
                RedistributeWater(r, player_pos, player_dist * 0.95f);
            }
        }

        /// <summary>
        /// Copies the HSB values and rebuilds all three colours from them.
        /// </summary>
        public void CopyColors(Enemy src)
        {
            c1_hue = src.c1_hue;
            c1_sat = src.c1_sat;
            c1_bri = src.c1_bri;
            c1 = HSBColor.ConvertToColor(c1_hue, c1_sat, c1_bri);

            c2_hue = src.c2_hue;
            c2_sat = src.c2_sat;
            c2_bri = src.c2_bri;
            c2 = HSBColor.ConvertToColor(c2_hue, c2_sat, c2_bri);

            c3_hue = src.c3_hue;
            c3_sat = src.c3_sat;
            c3_bri = src.c3_bri;
            c3 = HSBColor.ConvertToColor(c3_hue, c3_sat, c3_bri);
        }

        /// <summary>
        /// Copies only sprite indices. Scales and colours are left unchanged.
        /// </summary>
        public void CopyTextures(Enemy src)
        {
            tex_head1 = src.tex_head1;
            tex_head2 = src.tex_head2;
            tex_eyes = src.tex_eyes;

            tex_shadow = src.tex_shadow;

            tex_body1 = src.tex_body1;
            tex_body2 = src.tex_body2;
            tex_body3 = src.tex_body3;
        }

        /// <summary>
        /// The template value that scales GENERATOR spawn delays: each delay is 0.8–1.2 times
        /// gen_rate times GeneratorAdjust.
        /// </summary>
        public float gen_rate = 5;

        /// <summary>
        /// The type a GENERATOR spawns. NUM means none.
        /// </summary>
        public EnemyType gen_type = EnemyType.NUM;

        /// <summary>
        /// Fills a template from another template. It copies the underscored size and deceleration
        /// fields rather than the inherited ones, and it rolls no speeds and sets no max_hp or
        /// invuln, which LoadTypeData does when an enemy is created from the template.
        /// </summary>
        public void Copy(Enemy src)
        {
            toughness = src.toughness;
            points = src.points;
            insane_hp = src.insane_hp;

            min_head_turn_speed = src.min_head_turn_speed;
            max_head_turn_speed = src.max_head_turn_speed;

            insane_move_mod = src.insane_move_mod;

            max_init_refire = src.max_init_refire;
            explosion_directions = src.explosion_directions;

            avoid_enemy = src.avoid_enemy;

            proj_push = src.proj_push;

            damage_stun = src.damage_stun;

            min_move_speed = src.min_move_speed;
            max_move_speed = src.max_move_speed;

            min_turn_speed = src.min_turn_speed;
            max_turn_speed = src.max_turn_speed;


            move_goal_size = src.move_goal_size;
            gen_type = src.gen_type;
            gen_rate = src.gen_rate;


            hp = src.hp;

            _deceleration = src._deceleration;
            _size_world = src._size_world;
            _size_entity = src._size_entity;

            scale_head = src.scale_head;

            tex_head1 = src.tex_head1;
            tex_head2 = src.tex_head2;
            tex_eyes = src.tex_eyes;

            scale_shadow = src.scale_shadow;
            tex_shadow = src.tex_shadow;

            scale_body = src.scale_body;

            scale_body2 = src.scale_body2;

            tex_body1 = src.tex_body1;
            tex_body2 = src.tex_body2;
            tex_body3 = src.tex_body3;

            head_offset_dist = src.head_offset_dist;
            body_rotate_const = src.body_rotate_const;
            body_rotate_speed = src.body_rotate_speed;
            anim_turn_amt = src.anim_turn_amt;
            anim_turn_const = src.anim_turn_const;
            head_motion = src.head_motion;
            body_motion = src.body_motion;

            c1_hue = src.c1_hue;
            c1_sat = src.c1_sat;
            c1_bri = src.c1_bri;
            c1 = HSBColor.ConvertToColor(c1_hue, c1_sat, c1_bri);

            c2_hue = src.c2_hue;
            c2_sat = src.c2_sat;
            c2_bri = src.c2_bri;
            c2 = HSBColor.ConvertToColor(c2_hue, c2_sat, c2_bri);

            c3_hue = src.c3_hue;
            c3_sat = src.c3_sat;
            c3_bri = src.c3_bri;
            c3 = HSBColor.ConvertToColor(c3_hue, c3_sat, c3_bri);
        }
    }
}

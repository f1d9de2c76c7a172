/*
 * Runs the player's ship each frame. Update counts down its timers, then ControlsAndMovement reads
 * the sticks and picks an aim from the stick, auto-aim or the facing. It then sets velocity
 * through SetMoveSpeed, moves and collides the ship, animates it, fires through MaybeFireDefault
 * and triggers abilities through MaybeUseAbility. Hits go through ApplyDamage: the first one
 * breaks the shield through EndShieldFX, and a later one outside invulnerability calls Destroy.
 * The float timers for stun, invulnerability, power-ups, slow-mo and boost are shared: hits and
 * abilities set them, Update lowers them, and movement and firing read them.
 */
using UnityEngine;

namespace Ralvelia
{
public class Player : EntityBase
{
	/// <summary>
	/// Absorbs one hit: ApplyDamage clears it instead of destroying the ship, and ResetForNewGame
	/// sets it again.
	/// </summary>
	public bool shielded;
	public int shot_upgrade = 0;
	public int speed_upgrade = 0;
	/// <summary>
	/// One countdown in seconds per Powerup entry; a slot is active while above zero.
	/// MaybeFireDefault reads slots 0 to 3.
	/// </summary>
	public float[] power_timer = new float[(int)Powerup.NUM];
	public float slowmo_timer = 0;
	/// <summary>
	/// Ability.NUM means no ability is equipped, and CanUseAbility then refuses every use.
	/// </summary>
	public Ability cur_ability = Ability.NUM;
	public Ability sec_ability = Ability.NUM;
	/// <summary>
	/// Spent by MaybeUseAbility: 100 for bomb and slow-mo, 50 for drone and warp.
	/// </summary>
	public int energy = 100;
	public float refire_time = 0.0f;
	public float stun_timer = 0.0f;
	public float invuln_timer = 0.0f;
	public float boost_flash = 0.0f;
	/// <summary>
	/// While boost_timer is above zero, SetMoveSpeed ignores stick input and drives the ship along
	/// boost_dir at max_speed.
	/// </summary>
	public float boost_timer = 0.0f;
	public Vector2 boost_dir = Vector2.zero;

	public const float ACCEL_SPEED = 0.4f;
	public const float REFIRE_RATE = 0.2f;

	public float body_rotation = 0.0f;
	public Vector2 head_pos;
	public Vector2[] foot_pos = new Vector2[4];
	public float[] foot_step = new float[4];
	public Color c1;
	public Color c2;
	public Color c3;
	public AnimState anim_state;
	public float charge_time = 0.0f;
	public int charge_damage = 0;

	/// <summary>
	/// Blend weights for easing velocity toward the stick goal. SetMoveSpeed recomputes both from
	/// game.opt_ship_accel every frame, so these initial values are replaced.
	/// </summary>
	public float quick_in = 0.2f;
	public float quick_in2 = 0.35f;
	/// <summary>
	/// Base top speeds: firing moves a little slower (4.2) than not firing (4.5). not_firing is
	/// updated by ControlsAndMovement after movement, so it takes effect on the next frame.
	/// </summary>
	public float normal_speed = 4.2f;
	public float not_firing_speed = 4.5f;
	public bool not_firing = true;
	public float goal_rotation = 0.0f;

	/// <summary>
	/// Limb distances that PlayerAnimation eases toward a per-state target each frame.
	/// </summary>
	public float head_dist = 4f;
	public float foot_dist = 4.5f;
	public float foot_slide = 0;
	public float foot_slide_amt = 0.45f;
	public float foot_slide_dist = 1f;

	public Vector2 drill_dir;
	public Vector2 drill_start_pos;

	// particle streaks
	public Vector2 v_streak0 = new Vector2(1.2f, 5f);
	public Vector2 v_streak1 = new Vector2(0.8f, 5f);
	public Vector2 v_streak2 = new Vector2(0.4f, 3f);
	public Vector2 v_streak0_g = new Vector2(-0.01f, -0.01f);
	public Vector2 v_streak1_g = new Vector2(-0.025f, -0.0f);
	public Vector2 v_streak2_g = new Vector2(-0.03f, -0.01f);

	/// <summary>
	/// Sets collision type and size, then resets game state. It reads the two body colours from the
	/// game passed in, so g must already hold them.
	/// </summary>
	public Player(RGame g)
	{
		collide_type = EntityCollide.PLAYER;
		game = g;
		position = Vector2.zero;
		alive = true;
		deceleration = 0.3f;
		max_speed = 3.0f;
		size_world = 6f;
		size_entity = 5f;
		body_rotation = 0.0f;
		cur_ability = Ability.NUM;
		
		ResetForNewGame();
		
		c1 = game.C_player1;
		c2 = game.C_player2;
	}
	
	/// <summary>
	/// Restores start-of-game state: shield on, no upgrades, every timer cleared and walking
	/// animation. Energy, abilities and boost state are left unchanged.
	/// </summary>
	public void ResetForNewGame()
	{
		shielded = true;
		shot_upgrade = 0;
		speed_upgrade = 0;
		for (int i = 0; i < (int)Powerup.NUM; ++i)
			power_timer[i] = 0f;
		slowmo_timer = 0f;
		stun_timer = 0f;
		invuln_timer = 0f;
		refire_time = 0f;
		anim_state = AnimState.WALKING;
	}
	
	/// <summary>
	/// Stops the ship and points it up for the new wave. It then sets upgrades from the wave
	/// number, so they depend on the wave and not on what the player had before.
	/// </summary>
	public void ResetForWave()
	{
		speed = 0f;
		movement = Vector2.zero;
		direction = Vector2.up;
		rotation = 0f;
		body_rotation = 0f;
		// Tiers of eleven waves. Waves 1–11 give shot 1 and speed 0, 12–22 give 1/1, 23–33 give
		// 2/1, 34–44 give 2/2, and 45 onward gives 3/2.
		if (game.wave_num <= 11)
		{
			shot_upgrade  = 1;
			speed_upgrade = 0;
		}
		else if (game.wave_num <= 22)
		{
			shot_upgrade  = 1;
			speed_upgrade = 1;
		}
		else if (game.wave_num <= 33)
		{
			shot_upgrade  = 2;
			speed_upgrade = 1;
		}
		else if (game.wave_num <= 44)
		{
			shot_upgrade  = 2;
			speed_upgrade = 2;
		}
		else
		{
			shot_upgrade  = 3;
			speed_upgrade = 2;
		}
		
		stun_timer = 0f;
		invuln_timer = 0f;
		slowmo_timer = 0f;
	}
	
	/// <summary>
	/// Plays the shield sparkle effect. o grows as time_to_start falls, so effect intensity and
	/// lifetime rise toward the end of the sparkle.
	/// </summary>
	public void Sparkle(float time_to_start)
	{
		float o = 2f - time_to_start;
		// shield FX
		// Gives brief invulnerability once the sparkle is far enough along, e.g. time_to_start 0
		// gives o 2 and 0.4 s; early calls give a negative value, which Update clamps to zero.
		invuln_timer = (o - 1.2f)*0.5f;

		game.pm_add.RadialDebrisRegular(35, position, 4, 2, body_rotation + RGlobal.DEGREES_90 * Random.Range(-0.5f,0.5f), o * 0.1f + 0.1f, o * 0.3f + 0.3f, 0.007f, 4f, 5f, 0.8f, -0.015f, -0.02f, game.C_player0, game.C_player1, o*0.5f, Random.Range(5f,6f), true);
		game.pm_add.Single2(93, position, Vector2.zero, 0, 0, body_rotation + RGlobal.DEGREES_45, 0f, Vector2.one*Random.Range(9f,11f), Vector2.one*0.2f, game.C_player0, game.C_player1, o, 6f, false);
	}
	
	public void TEMPGivePlayerStuff()
	{
		cur_ability = Ability.BOMB;
	}
	
	/// <summary>
	/// Does nothing once Destroy has cleared alive, so a dead ship neither moves nor takes poison
	/// damage.
	/// </summary>
	public void Update()
	{
		if (alive)
		{
			// Timers fall by real frame time and are clamped at zero. Other code can therefore
			// test them with > 0 or <= 0 without negative drift.
			stun_timer = Mathf.Max(0f, stun_timer - RGame.FRAMETIME_ACTUAL);
			invuln_timer = Mathf.Max(0f, invuln_timer - RGame.FRAMETIME_ACTUAL);
			for (int i = 0; i < (int)Powerup.NUM; ++i)
				power_timer[i] = Mathf.Max(0f, power_timer[i] - RGame.FRAMETIME_ACTUAL);
			// boost_flash fades twice as fast as the other timers, so a flash of 1 lasts half a
			// second.
			boost_flash = Mathf.Max(0f, boost_flash - RGame.FRAMETIME_ACTUAL * 2f);
			slowmo_timer = Mathf.Max(0f, slowmo_timer - RGame.FRAMETIME_ACTUAL);
			boost_timer = Mathf.Max(0f, boost_timer - RGame.FRAMETIME_ACTUAL);
		
			ControlsAndMovement();
			// Check poison
			if (game.cur_map.cur_room.tiles[tile_idx].type == TileType.POISON)
			{
				// Poison hurts every frame the ship stands on it. The push direction comes from
				// TileDiffCardinal, so during invulnerability the ship is nudged off the tile
				// along one axis.
				ApplyDamage(TileDiffCardinal());
			}
			
			// The shadow's parameter grows with speed: 0.1 at rest, 0.7 at speed 1, and capped at
			// 1 from speed 1.5 up.
			float amt = Mathf.Min(0.6f * speed + 0.1f, 1.0f);
			// shadow
			game.pm_back.Single2(79, position, Vector2.zero, 0, 0, body_rotation + RGlobal.DEGREES_45, 0.01f, Vector2.one*5.9f, Vector2.one*0.01f, game.C_wall2, game.C_wall2, amt, 2f, false);
			// frame_counter_2 switches this trail between two angles a quarter-turn apart on
			// alternate frames.
			if (slowmo_timer > 0)
				game.pm_back.RadialDebrisRegular(35, position, 2, 1, body_rotation + (game.frame_counter_2 == 0 ? 0 : RGlobal.DEGREES_90), 0.3f, 0.35f, 0.006f, 3f, 6f, 1f, -0.015f, -0.025f, game.C_player0, game.C_player1, 1f, 5f, true);
		}
	}
	
	/// <summary>
	/// Returns a unit vector from the current tile's centre toward the ship, snapped to the
	/// dominant axis. An offset of (3, -1) gives (1, 0). On a tie the x part is dropped, and an
	/// offset of zero stays zero.
	/// </summary>
	public Vector2 TileDiffCardinal()
	{
		Vector2 v = position - Room.TileToPosition(tile_idx);
		if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
			v.y = 0;
		else
			v.x = 0;
		v.Normalize();
		return v;
	}
	
	/// <summary>
	/// Shows the shield breaking and clears shielded. It sets stun to 0.1 and invulnerability to 1,
	/// which replaces the 0.25 and 1.5 that ApplyDamage sets just before calling it.
	/// </summary>
	public void EndShieldFX()
	{
		game.camera.PlayShake(CameraShakeType.DASH, 2f, true);
		game.bg_flash_blue = 0.6f;
		shielded = false;
		Color c = HSBColor.ConvertToColor(0.6f, Random.Range(0.5f,0.9f), 1f);
		Color c2 = HSBColor.ConvertToColor(0.8f, Random.Range(0.5f,0.9f), 1f);
		game.pm_front.RadialDebris(35, position, 60 + UnityManager.iparticles * 15, 0.6f, 2f, 0.004f, 4f, 6f, 1f, -0.017f, -0.025f, c, c2, 1f, 8f, true);
		game.pm_front.RadialDebris(35, position, 60 + UnityManager.iparticles * 15, 0.4f, 0.8f, 0.005f, 5f, 7f, 1f, -0.015f, -0.025f, c, c2, 1f, 8f, true);
		game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0f, Vector2.one*10f, Vector2.one*2f, game.C_player4, game.C_player5, 0.7f, 2.5f, false);
		game.pm_add.Single2(93, position, Vector2.zero, 0, 0, body_rotation + RGlobal.DEGREES_45, 0f, Vector2.one*10f, Vector2.one*0.1f, c, c2, 2f, 4f, false);
		game.pm_back.Single2(79, position, Vector2.zero, 0, 0, body_rotation + RGlobal.DEGREES_45, 0f, Vector2.one*7f, Vector2.one*0.02f, c, c2, 2f, 3f, false);
	
		stun_timer = 0.1f;
		invuln_timer = 1f;
	}

	/// <summary>
	/// Eases velocity toward move times max_speed. Example: firing with speed_upgrade 1 on
	/// difficulty 0 gives a goal speed of 4.2 × 1.075 = 4.515. PlayerAnimation later sets max_speed
	/// to 2, so it has to be recomputed here before each use.
	/// </summary>
	public void SetMoveSpeed(Vector2 move)
	{
		max_speed = not_firing ? not_firing_speed : normal_speed;
		max_speed = max_speed * (0.95f + speed_upgrade * 0.125f + (game.difficulty == 2 ? 0.1f : 0));
		Vector2 goal = move * max_speed;

		// Higher opt_ship_accel makes the ship reach its goal faster. At setting 0 and a frame
		// ratio of 1, each frame closes 20% of the gap to the goal velocity.
		quick_in = 0.2f + game.opt_ship_accel*0.015f;
		quick_in2 = 0.35f + game.opt_ship_accel*0.025f;
		float quick_out = 1f - quick_in;
		float quick_out2 = 1f - quick_in2;
		// t is 0 at a frame ratio of 1 and 1 at a ratio of 2 or more. Long frames therefore use
		// the stronger quick_in2 and make up for the missed steps. Since i + o = 1, the blend
		// always stays between the old and goal velocity.
		float t = Mathf.Clamp01(RGame.FRAMETIME_RATIO-1);
		float i = Mathf.Lerp(quick_in, quick_in2, t);
		float o = Mathf.Lerp(quick_out, quick_out2, t);
		// A booster carries the ship along its direction at full speed for the boost time.
		movement = boost_timer > 0 ? boost_dir * max_speed : movement * o + goal * i;
		// direction is only updated when the ship moves, which keeps the last heading at rest and
		// avoids dividing by zero.
		speed = movement.magnitude;
		if (speed > 0)
		{
			direction.x = movement.x / speed;
			direction.y = movement.y / speed;
		}
	}
	
	/// <summary>
	/// Order matters: aim is chosen before speed so firing can slow the ship. Speed is set before
	/// UpdateMotionComplex moves the ship, and the tile index is refreshed before collision uses
	/// it. Animation runs after the final position is known, and firing comes last.
	/// </summary>
	public void ControlsAndMovement()
	{
		// Holding either Control key skips world collision for this frame.
		bool cheat_flying = false;
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
		{
			cheat_flying = true;
		}
		
		// aim
		Vector2 vec_aim = game.input.stick_fire;
		// Dead zone: aim input under about 0.32 of full tilt (squared length 0.1) counts as no
		// aim.
		if (vec_aim.sqrMagnitude > 0.1f)
		{
			vec_aim.Normalize();
			rotation = RGlobal.VectorToAngle(vec_aim);
		}
		else
			vec_aim = Vector2.zero;
		
		// movement
		Vector2 vec_move = game.input.stick_move;
		// Only over-long input is normalized, so a partial tilt still gives a proportionally
		// slower move.
		if (vec_move.sqrMagnitude > 1)
			vec_move.Normalize();
		// Stun slows movement more while it is fresh. Stun 0.25 leaves 0.4 of the input, and 0.525
		// or more leaves the 0.125 floor. Aiming with the stick leaves 0.9.
		if (stun_timer > 0)
			vec_move *= Mathf.Max(0.125f, 0.65f-stun_timer);
		else if (vec_aim != Vector2.zero)
			vec_move *= 0.9f;
		else
			vec_move *= 1f;
		
		// auto aim
		if (vec_aim == Vector2.zero)
		{
			// Only option 0 auto-aims. Option 2 also skips the fallback to the facing direction
			// below, so without stick aim the ship does not fire.
			switch (game.opt_auto_aim)
			{
			case 0:
				// Search range 250. The turn rate drops with difficulty, from 0.095 on difficulty
				// 0 to 0.075 on difficulty 2.
				vec_aim = AimAtClosestEnemy(250f, 0.095f - game.difficulty*0.01f);
				break;
			case 1:
				break;
			case 2:
				break;
			}
			
			// if we didn't have an aim vector from the stick or auto aim, turn the character towards the movement direction.
			if (vec_aim == Vector2.zero && vec_move != Vector2.zero)
			{
				rotation = RGlobal.RotateTowards(rotation, RGlobal.VectorToAngle(vec_move), 0.2f);
			}
			
			// if we don't have an aim vector, aim along our current facing direction
			if (vec_aim == Vector2.zero && game.opt_auto_aim < 2)
				vec_aim = RGlobal.AngleToVector(rotation);
		}
		
		// adjust move speed based on firing state
		SetMoveSpeed(vec_move);
		
		// The body spins in proportion to speed (0.04 per unit of speed per frame, scaled by frame
		// ratio). PlayerAnimation uses this spin to place the head and feet.
		body_rotation += speed * 0.04f * RGame.FRAMETIME_RATIO;
		
		// Update player motion.
		UpdateMotionComplex();

		// Must run after the move so CollideWithWorldAdvanced and next frame's poison check see
		// the tile the ship is now on.
		UpdateTileIndex();
		
		if (!cheat_flying)
			CollideWithWorldAdvanced();
		
		PlayerAnimation();

		// Stun blocks firing and abilities, and it also pauses the refire countdown.
		if (stun_timer <= 0)
		{
			refire_time -= RGame.FRAMETIME_ACTUAL;
			
			// Any aim vector left after the fallbacks triggers a shot. MaybeFireDefault enforces
			// the rate through refire_time.
			if (vec_aim != Vector2.zero)
			{
				MaybeFireDefault();
				not_firing = false;
			}
			else not_firing = true;

			// use current ability
			if (game.input.button_ability == 1)
			{
				// button_ability == 1 is the value tested to trigger an ability; CanUseAbility
				// inside decides whether energy allows it.
				MaybeUseAbility();
			}
		}
		else not_firing = true;
		
		// pause
		if ((game.input.use_gamepad && game.input.button_pause == 1) || (!game.input.use_gamepad && game.input.button_pause == -1) || Input.GetKeyDown(KeyCode.Escape))
		{
			// Gamepad and keyboard modes test different button_pause values, and Escape always
			// pauses.
			game.MakeGamePause();
		}
		
		// Debug keys, active only when game.cheats is set.
		if (game.cheats)
		{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			game.wave_num++;
			game.StartNextWave();
		}
		if (Input.GetKeyDown(KeyCode.BackQuote))
		{
			game.wave_num += 9;
			game.StartNextWave();
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			// Cycles shot_upgrade through 0–4, the range MaybeFireDefault has patterns for.
			shot_upgrade = (shot_upgrade + 1) % 5;
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			speed_upgrade = (speed_upgrade + 1) % 5;
		}
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			power_timer[0] = 15;
		}
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			power_timer[1] = 15;
		}
		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			power_timer[2] = 15;
		}
		if (Input.GetKeyDown(KeyCode.Alpha7))
		{
			power_timer[3] = 15;
		}
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			energy = 100;
			// Cycling includes Ability.NUM, which leaves no ability equipped. Energy is refilled
			// so the new ability can be tried at once.
			cur_ability = (Ability)(((int)cur_ability + 1) % (int)Ability.NUM);
			Debug.Log("Set ability to: " + cur_ability.ToString());
		}
		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			energy = 100;
			Debug.Log("Refilled energy");
		}
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			game.AddScore(100000);
		}
		}
	}
	
	/// <summary>
	/// Turns the facing toward the nearest unshielded enemy in range, at most turn_speed per frame.
	/// It returns the new facing, not the exact direction to the enemy. A returned zero position
	/// means no target, and the caller then falls back to other aiming.
	/// </summary>
	public Vector2 AimAtClosestEnemy(float range, float turn_speed)
	{
		Vector2 pos = game.enemy_manager.ClosestUnShieldedEnemyPos(position, range);
		if (pos != Vector2.zero)
		{
			float target_angle = RGlobal.VectorToAngle((pos - position).normalized);
			rotation = RGlobal.RotateTowards(rotation, target_angle, turn_speed * RGame.FRAMETIME_RATIO);
			return RGlobal.AngleToVector(rotation);
		}
		return Vector2.zero;
	}
	
	/// <summary>
	/// Each state eases limb distances with x = x·k + c, which settles at c/(1−k). Walking settles
	/// the head at 0.225/0.05 = 4.5 and the feet at 4.5. Idle settles both at 4.
	/// </summary>
	public void PlayerAnimation()
	{
		// c3 is re-randomised every frame to flicker within a narrow hue range; recoil uses a
		// brighter range below.
		c3 = HSBColor.ConvertToColor(Random.Range(0.05f,0.12f), 0.8f, Random.Range(0.9f,0.95f));
		
		// This overwrites the speed cap that SetMoveSpeed set; SetMoveSpeed sets it again before
		// the next movement step.
		max_speed = 2;
		switch (anim_state)
		{
		case AnimState.WALKING:
			head_dist  = head_dist * 0.95f + 0.225f;
			foot_dist  = foot_dist * 0.95f + 0.225f;
			foot_slide_amt = foot_slide_amt * 0.9f + 0.045f;
			foot_slide_dist = foot_slide_dist * 0.9f + 0.1f;
			break;
		case AnimState.FLOATING:
			head_dist  = head_dist * 0.95f + 0.2f;
			foot_dist  = foot_dist * 0.95f + 0.225f;
			foot_slide_amt = foot_slide_amt * 0.9f + 0.09f;
			foot_slide_dist = foot_slide_dist * 0.9f + 0.1f;
			break;
		case AnimState.IDLE:
			head_dist  = head_dist * 0.95f + 0.2f;
			foot_dist  = foot_dist * 0.95f + 0.2f;
			foot_slide_amt = foot_slide_amt * 0.9f + 0.045f;
			foot_slide_dist = foot_slide_dist * 0.9f + 0.05f;
			break;
		case AnimState.PUSHING:
			head_dist  = head_dist * 0.95f + 0.2f;
			foot_dist  = foot_dist * 0.95f + 0.225f;
			foot_slide_amt = foot_slide_amt * 0.9f + 0.035f;
			foot_slide_dist = foot_slide_dist * 0.9f + 0.125f;
			break;
		case AnimState.RECOIL:
			c3 = HSBColor.ConvertToColor(Random.Range(0.08f,0.12f), 0.8f, Random.Range(0.95f,1f));
			// Recoil pulls the head in toward 3.75 and pushes the feet out toward 0.525/0.1 =
			// 5.25. It leaves foot_slide_dist unchanged.
			head_dist  = head_dist * 0.95f + 0.1875f;
			foot_dist  = foot_dist * 0.9f + 0.525f;
			foot_slide_amt = foot_slide_amt * 0.9f + 0.05f;
			break;
		default: break;
		}
		
		head_pos = position + RGlobal.AngleToVector(body_rotation) * head_dist;
		// The four feet sit a quarter-turn apart on the diagonals, at 45°, 135°, 225° and 315°
		// from body_rotation.
		foot_pos[0] = position + RGlobal.AngleToVector(body_rotation + 0.78539816f) * foot_dist;
		foot_pos[1] = position + RGlobal.AngleToVector(body_rotation + 2.35619449f) * foot_dist;
		foot_pos[2] = position + RGlobal.AngleToVector(body_rotation + 3.9269908f) * foot_dist;
		foot_pos[3] = position + RGlobal.AngleToVector(body_rotation + 5.49778714f) * foot_dist;
		// foot_slide is a phase that advances with speed. Feet 0 and 2 step half a cycle out of
		// phase with feet 1 and 3, giving an alternating gait.
		foot_slide += speed * 0.45f;
		foot_step[0] = foot_step[2] = Mathf.Sin(foot_slide) * foot_slide_dist;
		foot_step[1] = foot_step[3] = Mathf.Sin(foot_slide + RGlobal.DEGREES_180) * foot_slide_dist;
	}
	
	/// <summary>
	/// Knocks the ship away from push_pos with strength push_str.
	/// </summary>
	public void StunPlayer(float amt, Vector2 push_pos, float push_str)
	{
		// Stun is only ever extended here: a shorter stun never cuts short a longer one already
		// running.
		stun_timer = Mathf.Max(amt, stun_timer);
		// If push_pos equals the ship's position, the direction normalizes to zero and there is no
		// push.
		Vector2 dir = (position - push_pos).normalized;
		
		// add motion
		AddMotion(dir * push_str);
	}
	
	/// <summary>
	/// The switch spends energy and plays the ability. The flash, achievement count and on-screen
	/// name after it run for every successful use. When CanUseAbility is false, nothing happens at
	/// all.
	/// </summary>
	public void MaybeUseAbility()
	{
		if (CanUseAbility())
		{
		switch (cur_ability)
		{
		case Ability.BOMB:
			// rad is used both for the explosion radius and to size the outer ring and spark
			// effects, so they match.
			float rad = 110f;
			game.BombExplosion(position, rad, 30);
			game.camera.PlayShake(CameraShakeType.SONIC_BOOM, 0.2f, false);
			game.camera.PlayShake(CameraShakeType.EXPLODE_BOMB, 0.8f, false);
			game.bg_flash_blue = 0.5f;
			game.pm_ring.FullRingFlash(11, position, 12, rotation, 5f, 2.5f, 1.5f, -0.05f, game.C_player2, 1f, game.C_player5, 1f, 0f);
			
			// more sparks
			game.pm_add.RadialStreaksOffset(56, position, 120 + UnityManager.iparticles * 20, 1f, 3f, 0.004f, v_streak2, v_streak1_g, game.C_player1, game.C_player3, 1f, 1.2f, 1.5f, 78f);
			game.pm_add.RadialSparksOffset(50, position, 100 + UnityManager.iparticles * 15, 0.3f, 1.5f, 0.004f, 0.3f, 0.5f, 0.01f, game.C_player2, game.C_player4, 1f, 1f, 1.5f, 5f, true);
			game.pm_add.RadialStreaks2(56, position, 100 + UnityManager.iparticles * 15, 1f, 2f, 0.005f, v_streak1, v_streak1_g, game.C_player1, game.C_player3, 1f, 1.2f, 1.5f, true);
			game.pm_ring.FullRingFlash(11, position, 12, rotation, rad, 0.1f, 2f, -0.1f, game.C_player1, 1f, game.C_player3, 1f, 0f);
			game.pm_front.RadialStreaksOffset(56, position, 140 + UnityManager.iparticles * 40, 0.8f, 2f, 0.004f, v_streak1, v_streak1_g, game.C_player2, game.C_player4, 1f, 1.2f, 1.5f, rad);
			game.pm_add.RadialSparksOffset(50, position, 140 + UnityManager.iparticles * 40, 0.2f, 0.6f, 0.005f, 0.4f, 0.55f, 0.01f, game.C_player2, game.C_player4, 1f, 1f, 1.2f, rad - 1f, true);
			game.pm_add.RadialSparksOffset(50, position, 140 + UnityManager.iparticles * 40, 0.6f, 1f, 0.004f, 0.3f, 0.4f, 0.01f, game.C_player2, game.C_player4, 1f, 1f, 1.5f, rad, true);
			
			//center start flare
			game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0f, Vector2.one*20f, Vector2.one*2.5f, game.C_player2, game.C_player4, 0.6f, 2.5f, false);
			
			energy -= 100;
			
			// sound fx
			game.audio.PlayCuePos(0, position, 1f, 0.5f);
			game.audio.PlayCuePos(0, position, 1f, 0f);
			game.audio.PlayCuePos(0, position, 1.2f, -0.25f);
			break;
		case Ability.DRONE:
			// The drone spawns 7 units behind the facing direction.
			Vector2 spawn_pos = position + RGlobal.AngleToVector(rotation) * -7f;
			game.proj_manager.CreatePlayerProjectile(spawn_pos, rotation, ProjectileType.PLAYER_DRONE);
			game.bg_flash_blue = 0.2f;
			game.camera.PlayShake(CameraShakeType.EXPLODE_BOMB, 0.5f, false);
			energy -= 50;
			game.audio.PlayCuePos(1, position, 1f, 1f);
			game.audio.PlayCuePos(1, position, 0.9f, 0.5f);
			game.audio.PlayCuePos(1, position, 0.8f, 0f);
			break;
		// Warp fires a ring of shots at the old position, then teleports. The effects and small
		// explosion after JumpToSafeLocation happen at the new position. The ship then stops and
		// gets 2 s of invulnerability.
		case Ability.WARP:
			//center start flare
			game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0f, Vector2.one*20f, Vector2.one*2f, game.C_player2, game.C_player4, 0.6f, 2.5f, false);
			for (int i = 0; i < 10; ++i)
			{
				game.pm_add.Single2(79, position, Vector2.zero, 0, 0, body_rotation + RGlobal.DEGREES_45, (10 - i)*0.0015f, Vector2.one*(4.5f+i*0.4f), Vector2.one*((10 - i)*-0.012f), game.C_player2, game.C_player3, 0.5f + i*0.1f, 2f, false);
			}
			// more sparks and updraft
			game.pm_add.RadialSparksOffset(50, position, 70 + UnityManager.iparticles * 20, 0.1f, 0.5f, 0.004f, 0.4f, 0.55f, 0.01f, game.C_player2, game.C_player4, 1f, 0.9f, 1.3f, 6f, true);
			game.pm_add.RadialSparksOffset(50, position, 90 + UnityManager.iparticles * 20, 0.2f, 2f, 0.004f, 0.3f, 0.5f, 0.01f, game.C_player2, game.C_player4, 1f, 1f, 1.5f, 7f, true);
			
			// sound fx
			game.audio.PlayCuePos(3, position, 1f, 0.5f);
			game.audio.PlayCuePos(3, position, 1f, 0f);
			
			// Runs before the jump, so the burst comes from the spot being left.
			FireProjBurst(position);
			JumpToSafeLocation();
			
			// more flare
			game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0f, Vector2.one*20f, Vector2.one*2f, game.C_player2, game.C_player4, 0.6f, 2.5f, false);
			game.pm_add.RadialSparksOffset(50, position, 70 + UnityManager.iparticles * 20, 0.1f, 0.4f, 0.004f, 0.4f, 0.55f, 0.01f, game.C_player2, game.C_player4, 1f, 0.9f, 1.3f, 7f, true);
			
			// shadow
			for (int j = 0; j < 16; ++j)
			{
				game.pm_back.Single2(79, position, Vector2.zero, 0, 0, body_rotation + RGlobal.DEGREES_45, (10 - j)*0.002f, Vector2.one*6.5f, Vector2.one*(-0.05f + j*0.005f), game.C_player0, game.C_player0, 0.8f + j*0.05f, 1.2f, false);
			}
			
			// end flare
			game.pm_add.RadialDebris(35, position, 40 + UnityManager.iparticles * 10, 0.5f, 0.6f, 0.005f, 6f, 8f, 1f, -0.02f, -0.025f, game.C_player2, game.C_player4, 1f, 5f, true);
			game.pm_add.RadialDebris(35, position, 40 + UnityManager.iparticles * 10, 0.8f, 1.6f, 0.005f, 6f, 8f, 1f, -0.02f, -0.025f, game.C_player2, game.C_player4, 1f, 5f, true);
				
			game.BombExplosion(position, 50f, 1);
			game.bg_flash_blue = 0.3f;
			game.camera.PlayShake(CameraShakeType.EXPLODE_BOMB, 1.5f, false);
			// Clears momentum so the ship does not keep sliding from its old motion after
			// arriving.
			speed = 0;
			movement = Vector2.zero;
			invuln_timer = 2f;
			stun_timer = 0.2f;
			energy -= 50;
			break;
		case Ability.SLOW_MO:
			// Slow-mo lasts 15 s of real time. Update draws its trail for that long, and Destroy
			// cancels it.
			slowmo_timer = 15f;
			game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0f, Vector2.one*20f, Vector2.one*2f, game.C_player2, game.C_player4, 0.6f, 2.5f, false);
			game.pm_back.RadialDebris(35, position, 40 + UnityManager.iparticles * 10, 0.2f, 0.5f, 0.005f, 6f, 10f, 1f, -0.015f, -0.025f, game.C_player2, game.C_player4, 1f, 4f, true);
			
			for (int i = 0; i < 18; ++i)
			{
				float amt = Random.Range(0.4f, 0.6f) + i*0.1f;
				game.pm_back.RadialDebrisRegular(35, position, 4, 1, body_rotation + RGlobal.DEGREES_5 * i, amt*0.8f, amt, 0.005f, 7f, 10f, 1f, -0.015f, -0.02f, game.C_player2, game.C_player4, 1f, 5f, true);
				game.pm_front.RadialDebrisRegular(35, position, 4, 1, body_rotation + RGlobal.DEGREES_5 * i, amt*1.2f, amt*1.5f, 0.004f, 5f, 7f, 1f, -0.015f, -0.022f, game.C_player3, game.C_player5, 1f, 6f, true);
			}
			
			game.pm_back.RadialDebris(35, position, 45 + UnityManager.iparticles * 10, 3.5f, 4f, 0.0035f, 6f, 9f, 0.8f, -0.015f, -0.02f, game.C_player3, game.C_player5, 1f, 7f, true);
			
			game.camera.PlayShake(CameraShakeType.EXPLODE_BOMB, 0.5f, false);
			game.bg_flash_blue = 0.3f;
			invuln_timer = 1f;
			energy -= 100;
			
			// Also stuns every enemy for 1 s as the slow-mo starts.
			game.StunAllEnemies(1f);
			
			game.audio.PlayCuePos(2, position, 1f, 0.5f);
			game.audio.PlayCuePos(2, position, 1f, 0f);
			game.audio.PlayCuePos(2, position, 1f, -0.25f);
			break;
		}
		
		BoostFlash(1f);
		game.achievements.AchieveAdd((int)AchieveType.USE_X_ABILITIES);
		game.ui_front.CreateUIElement(Vector2.up*(RGame.UI_TOP+105f) + Vector2.right*RGame.SCREEN_CENTER.x, 7500, UIElementType.ABILITY_POPUP, game.GetAbilityName(cur_ability) + "!", string.Empty, 1f);
		} // end can use ability
	}
	
	/// <summary>
	/// Picks a random enemy-free floor tile. It accepts the tile only if the nearest enemy is
	/// beyond close_enemy_range and the jump covers more than min_new_range. Otherwise it retries
	/// with the enemy range cut by 10%, e.g. 120, then 108, then 97.2, while the jump distance
	/// stays at 120.
	/// </summary>
	public void JumpToSafeLocation(float close_enemy_range = 120f, float min_new_range = 120f)
	{
		// This local tile_idx hides the entity's field of the same name, so the field is not
		// changed here.
		int tile_idx = game.cur_map.cur_room.RandomFloorNoEnemyTile();
		Vector2 new_pos = Room.TileToPosition(tile_idx);
		float tele_distance = (position - new_pos).magnitude;
		float enemy_dist = game.enemy_manager.ClosestEnemyDist(new_pos);
		if (enemy_dist > close_enemy_range && tele_distance > min_new_range)
		{
			// The camera offset holds the jump vector with a fade of 1, so the view can ease
			// across to the new spot instead of snapping.
			game.camera_offset = position - new_pos;
			game.camera_offset_fade = 1f;
			position = new_pos;
		}
		else
		{
			JumpToSafeLocation(close_enemy_range * 0.9f, 120f);
		}
	}
	
	/// <summary>
	/// Keeps the stronger of the current and requested flash, so a weak flash never cuts a strong
	/// one short.
	/// </summary>
	public void BoostFlash(float bf)
	{
		boost_flash = Mathf.Max(bf, boost_flash);
	}
	
	public bool CanUseAbility()
	{
		// Warp and drone need 50 energy, what they cost, and bomb and slow-mo 100; with no
		// ability picked there is nothing to use.
		return cur_ability != Ability.NUM && (energy >= 100 || (energy >= 50 && (cur_ability == Ability.WARP || cur_ability == Ability.DRONE)));
	}

	/// <summary>
	/// Spawns 72 slow shots around the ship's position. Each step adds 0.087257735 to the angle, so
	/// 72 steps cover about 6.283 radians, one full turn.
	/// </summary>
	public void FireProjBurst(Vector2 pos)
	{
		float dir = 0f;
		for (int i = 0; i < 72; ++i)
		{
			game.proj_manager.CreatePlayerProjectile(position, dir, ProjectileType.PLAYER_BLAST_SLOW);
			dir += 0.087257735f;
		}
	}

	/// <summary>
	/// Fires only after the refire countdown has run out. Each shot_upgrade from 0 to 4 fires 2, 3,
	/// 4, 5 or 6 bolts, fanned evenly either side of the facing. Level 4 spawns further forward.
	/// </summary>
	public void MaybeFireDefault()
	{
		if (refire_time <= 0)
		{
			// vec points forward and vec_left sideways. Each bolt's offset along vec_left pairs
			// with a small matching angle offset, so the fan widens with distance.
			Vector2 vec = RGlobal.AngleToVector(rotation);
			Vector2 vec_left = RGlobal.AngleToVector(rotation + RGlobal.DEGREES_90);
			switch (shot_upgrade)
			{
			case 0:
				game.proj_manager.CreatePlayerProjectile(position + vec*2.5f + vec_left*1f, rotation + 0.02f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*2.5f + vec_left*-1f, rotation - 0.02f, ProjectileType.PLAYER_BLAST);
				// While power slot 3 is active, each level adds two more bolts at a much wider
				// angle, about ±0.22 to ±0.3.
				if (power_timer[3] > 0)
				{
					game.proj_manager.CreatePlayerProjectile(position + vec*2.4f + vec_left*2f, rotation + 0.22f, ProjectileType.PLAYER_BLAST);
					game.proj_manager.CreatePlayerProjectile(position + vec*2.4f + vec_left*-2f, rotation - 0.22f, ProjectileType.PLAYER_BLAST);
				}
				break;
			case 1:
				game.proj_manager.CreatePlayerProjectile(position + vec*2.45f + vec_left*1.6f, rotation + 0.04f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*2.55f + vec_left*0f, rotation + 0f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*2.45f + vec_left*-1.6f, rotation - 0.04f, ProjectileType.PLAYER_BLAST);
				if (power_timer[3] > 0)
				{
					game.proj_manager.CreatePlayerProjectile(position + vec*2.38f + vec_left*2.4f, rotation + 0.24f, ProjectileType.PLAYER_BLAST);
					game.proj_manager.CreatePlayerProjectile(position + vec*2.38f + vec_left*-2.4f, rotation - 0.24f, ProjectileType.PLAYER_BLAST);
				}
				break;
			case 2:
				game.proj_manager.CreatePlayerProjectile(position + vec*2.44f + vec_left*2.1f, rotation + 0.06f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*2.56f + vec_left*0.7f, rotation + 0.02f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*2.56f + vec_left*-0.7f, rotation - 0.02f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*2.44f + vec_left*-2.1f, rotation - 0.06f, ProjectileType.PLAYER_BLAST);
				if (power_timer[3] > 0)
				{
					game.proj_manager.CreatePlayerProjectile(position + vec*2.37f + vec_left*2.8f, rotation + 0.26f, ProjectileType.PLAYER_BLAST);
					game.proj_manager.CreatePlayerProjectile(position + vec*2.37f + vec_left*-2.8f, rotation - 0.26f, ProjectileType.PLAYER_BLAST);
				}
				break;
			case 3:
				game.proj_manager.CreatePlayerProjectile(position + vec*2.41f + vec_left*2.6f, rotation + 0.08f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*2.5f + vec_left*1.3f, rotation + 0.04f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*2.58f + vec_left*0f, rotation + 0f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*2.5f + vec_left*-1.3f, rotation - 0.04f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*2.41f + vec_left*-2.6f, rotation - 0.08f, ProjectileType.PLAYER_BLAST);
				if (power_timer[3] > 0)
				{
					game.proj_manager.CreatePlayerProjectile(position + vec*2.36f + vec_left*3.25f, rotation + 0.28f, ProjectileType.PLAYER_BLAST);
					game.proj_manager.CreatePlayerProjectile(position + vec*2.36f + vec_left*-3.25f, rotation - 0.28f, ProjectileType.PLAYER_BLAST);
				}
				break;
			case 4:
				game.proj_manager.CreatePlayerProjectile(position + vec*4.4f + vec_left*3f, rotation + 0.1f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*4.5f + vec_left*1.8f, rotation + 0.06f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*4.6f + vec_left*0.6f, rotation + 0.02f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*4.6f + vec_left*-0.6f, rotation - 0.02f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*4.5f + vec_left*-1.8f, rotation - 0.06f, ProjectileType.PLAYER_BLAST);
				game.proj_manager.CreatePlayerProjectile(position + vec*4.4f + vec_left*-3f, rotation - 0.1f, ProjectileType.PLAYER_BLAST);
				if (power_timer[3] > 0)
				{
					game.proj_manager.CreatePlayerProjectile(position + vec*4.35f + vec_left*3.6f, rotation + 0.3f, ProjectileType.PLAYER_BLAST);
					game.proj_manager.CreatePlayerProjectile(position + vec*4.35f + vec_left*-3.6f, rotation - 0.3f, ProjectileType.PLAYER_BLAST);
				}
				break;
			}
			
			// An active power slot 0, 1 or 3 switches the fire sound cue. Slot 2 changes the cue's
			// two numeric arguments.
			if (power_timer[1] > 0 || power_timer[0] > 0 || power_timer[3] > 0)
				game.audio.PlayCuePos(23, position, power_timer[2] > 0 ? 0.8f : 1.0f, power_timer[2] > 0 ? 0.1f : 0f);
			else
				game.audio.PlayCuePos(21, position, power_timer[2] > 0 ? 0.8f : 1.0f, power_timer[2] > 0 ? 0.1f : 0f);

			// Power slot 2 shortens the delay from 0.12 s to 0.08 s, about 8 to 12.5 shots per
			// second. The value is assigned, not added, so any time spent below zero is dropped.
			refire_time = power_timer[2] > 0 ? 0.08f : 0.12f;
		}
	}

	/// <summary>
	/// A hit outside invulnerability stuns the ship and grants invulnerability. It then either
	/// breaks the shield or, if there is none, destroys the ship. A hit during invulnerability only
	/// pushes the ship by half of dir.
	/// </summary>
	public void ApplyDamage(Vector2 dir)
	{
		if (invuln_timer <= 0)
		{
			stun_timer = 0.25f;
			invuln_timer = 1.5f;
			
			// Destroy sets its own stun and invulnerability, replacing the 0.25 and 1.5 set just
			// above.
			if (!shielded)
			{
				Destroy();
				game.audio.PlayCuePos(20, position, 1f, 0f);
			}
			else
			{
				shielded = false;
				EndShieldFX();
				game.audio.PlayCuePos(19, position, 1f, 0f);
				game.audio.PlayCuePos(19, position, 0.6f, -0.333f);
				return;
			}
		}
		else
		{
			AddMotion(dir * 0.5f);
		}
	}
	
	/// <summary>
	/// Clearing alive stops Update, so the ship no longer moves, fires or takes poison damage.
	/// Stun, invulnerability and slow-mo are then reset for whatever revives it.
	/// </summary>
	public void Destroy()
	{
		alive = false;
		game.camera.PlayShake(CameraShakeType.DASH, 2f, true);
		game.camera.PlayShake(CameraShakeType.SONIC_BOOM, 0.2f, true);
		game.bg_flash_blue = 3f;
		
		game.pm_add.RadialDebrisRegular(35, position, 4, 20 + UnityManager.iparticles * 5, body_rotation, 1.6f, 3f, 0.004f, 6f, 12f, 1f, -0.015f, -0.025f, game.C_player2, game.C_player4, 1f, 2f, true);
		game.pm_front.RadialDebrisRegular(35, position, 4, 20 + UnityManager.iparticles * 5, body_rotation, 0.4f, 2.2f, 0.005f, 15f, 25f, 1.2f, -0.015f, -0.025f, game.C_player2, game.C_player4, 1f, 2f, true);
		game.pm_front.RadialDebris(35, position, 100 + UnityManager.iparticles * 15, 0.6f, 2.5f, 0.004f, 4f, 6f, 1f, -0.017f, -0.025f, game.C_player2, game.C_player4, 1f, 8f, true);
		game.pm_front.RadialDebris(35, position, 60 + UnityManager.iparticles * 15, 0.4f, 0.8f, 0.005f, 5f, 7f, 1f, -0.015f, -0.025f, game.C_player2, game.C_player4, 1f, 8f, true);
		game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0f, Vector2.one*10f, Vector2.one*2f, game.C_player4, game.C_player5, 0.7f, 2.5f, false);
		game.pm_add.Single2(93, position, Vector2.zero, 0, 0, body_rotation + RGlobal.DEGREES_45, 0f, Vector2.one*10f, Vector2.one*0.1f, game.C_player2, game.C_player4, 2f, 4f, false);
		game.pm_back.Single2(79, position, Vector2.zero, 0, 0, body_rotation + RGlobal.DEGREES_45, 0f, Vector2.one*7f, Vector2.one*0.02f, game.C_player2, game.C_player4, 2f, 3f, false);
		game.pm_add.RadialSparksOffset(50, position, 80 + UnityManager.iparticles * 15, 0.1f, 0.5f, 0.004f, 0.4f, 0.55f, 0.01f, game.C_player2, game.C_player4, 1f, 0.9f, 1.3f, 6f, true);
		game.pm_add.RadialSparksOffset(50, position, 100 + UnityManager.iparticles * 25, 0.2f, 2f, 0.004f, 0.3f, 0.5f, 0.01f, game.C_player2, game.C_player4, 1f, 1f, 1.5f, 7f, true);
		stun_timer = 0.1f;
		invuln_timer = 1;
		slowmo_timer = 0;
		// Difficulty 0 adds a life on death; every other difficulty removes one.
		if (game.difficulty == 0)
			game.lives++;
		else
			game.lives--;
	}
}
}

/*
 * Runs one shot, player or enemy, from spawn to removal. CreateEnemyProj or CreatePlayerProj
 * reinitialise the instance and set its speed, size, damage, sprite and bounce count from the
 * ProjectileType and the player's power timers. Update then runs each frame: it moves the shot,
 * tests hits against enemies or the player, counts down its lifetime, bounces it off walls or
 * stops it there, and re-rolls its colours. A player drone instead follows the player, keeps clear
 * of other drones, turns toward the nearest enemy and spawns blasts through the projectile
 * manager. Destroy ends the shot, lowers the manager's live count and emits particles, sounds and
 * camera shake chosen by type and outcome.
 */
using UnityEngine;
using AUDIO = Cue;

namespace Ralvelia
{
	public class Projectile : EntityBase
	{
	public float rot_spd;
	/// <summary>
	/// Hits dealt to whatever the shot strikes. A player blast carries 1, or 2 while power_timer[1]
	/// runs, and drops to 1 after finishing an enemy that had one hit point left.
	/// </summary>
	public int damage;
	/// <summary>
	/// Remaining life in seconds. Each Update lowers it by RGame.FRAMETIME_ACTUAL, and reaching
	/// zero calls Destroy with did_damage false.
	/// </summary>
	public float lifetime;
	/// <summary>
	/// Wall bounces still allowed. While this is above zero, Update reflects the shot off tiles
	/// instead of ending it there.
	/// </summary>
	public int bounces_left;
	public Vector2 v_streak0 = new Vector2(1.2f, 5);
	/// <summary>
	/// v_streak1 and v_streak2 are vector arguments for the RadialStreaks2 bursts in Destroy, and
	/// both are paired with v_streak1_g.
	/// </summary>
	public Vector2 v_streak1 = new Vector2(0.8f, 5);
	public Vector2 v_streak2 = new Vector2(0.4f, 3);
	public Vector2 v_streak0_g = new Vector2(-0.01f, -0.01f);
	public Vector2 v_streak1_g = new Vector2(-0.025f, 0);
	public Vector2 v_streak2_g = new Vector2(-0.03f, -0.01f);
	public Vector2 w_streak0 = new Vector2(3, 1.5f);

	public Color C_streak1 = HSBColor.ConvertToColor(0.05f, 0.7f, 1);

	public ProjectileType type;
	public TeamType team;
	/// <summary>
	/// Sprite index, scale and colour for two layers. For enemy shots, scale1 also sizes the ring
	/// flash and sprite that Destroy emits.
	/// </summary>
	public int tex_index1, tex_index2;
	public Color c1, c2, c3;
	public Vector2 scale1, scale2;

	public float sz_multi;

	public bool full_power;

	/// <summary>
	/// Base hue of an enemy shot. UpdateColor jitters it by up to 0.05 on every call.
	/// </summary>
	public float e_hue;

	//drone only
	public float old_rotation;
	public float tail_fade;
	public float old_lifetime;
	/// <summary>
	/// Seconds left before the drone may fire again. Update counts it down and MaybeFire resets it.
	/// </summary>
	public float turret_timer;

	public Projectile(RGame g) {
		game = g;
	}

	/// <summary>
	/// Ends the shot with no effects. Neither this method nor Destroy checks alive, so each call
	/// lowers num_projectiles by one.
	/// </summary>
	public void DestroySimple() {
		alive = false;
		game.proj_manager.num_projectiles--;
	}

	/// <summary>
	/// For blasts, did_damage false gives only a small ring and sparks: lifetime ran out, a border
	/// was hit, or the struck enemy survived. True with damage 2 gives the largest streak burst. A
	/// drone explodes the same way whatever the flag.
	/// </summary>
	public void Destroy(bool did_damage = true) {
		alive = false;
		game.proj_manager.num_projectiles--;

		switch (type) {
		case ProjectileType.PLAYER_DRONE:
			game.pm_add.RadialSparksOffset(50, position, 40 + UnityManager.iparticles*10, 0.1f, 0.5f, 0.002f, 0.35f, 0.45f, 0.01f, game.C_player2, game.C_player4, 1, 1.2f, 1.5f, 4, true);
			game.pm_ring.FullRingFlash(11, position, 6, rotation + Mathf.PI/6, 4, 0.5f, 2, -0.15f, game.C_player5, 1, game.C_player4, 1, 0);
			game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0, Vector2.one*7, Vector2.one*1, game.C_player2, game.C_player4, 0.5f, 3, false);

			game.pm_front.RadialDebrisRegular(35, position, 6, 2 + UnityManager.iparticles*2, rotation, 0.3f, 1, 0.005f, 4, 5, 0.8f, -0.01f, -0.012f, c1, c2, 1, 4, true);

			game.audio.PlayCuePos(AUDIO.EXPLODE2, position, 0.8f, 0.5f);
			game.audio.PlayCuePos(AUDIO.BOMB_TICK, position, 1, 0);
			game.audio.PlayCuePos(AUDIO.BOMB_TICK, position, 0.8f, 0.5f);

			game.camera.PlayShake(CameraShakeType.EXPLODE_BOMB, 0.5f, false);

			break;
		case ProjectileType.PLAYER_BLAST:
		case ProjectileType.PLAYER_BLAST_SLOW:
			if (!did_damage) {
				game.pm_ring.FullRingFlash(11, position, 6, rotation + Mathf.PI/6, 1, 0.2f, 1, -0.04f, game.C_player1, 1, game.C_player3, 1, 0);
				game.pm_add.RadialSparks(50, position, 15 + UnityManager.iparticles*3, 0.4f, 0.6f, 0.004f, 0.3f, 0.4f, 0.01f, game.C_player2, game.C_player4, 1, 1.2f, 2, true);
			} else if (damage == 2) {
				game.pm_front.RadialStreaks2(56, position, 15 + UnityManager.iparticles*5, 0.8f, 2, 0.004f, v_streak1, v_streak1_g, game.C_player2, game.C_player4, 1, 2, 2.5f, true);
				game.pm_add.RadialStreaks2(56, position, 10 + UnityManager.iparticles*3, 0.6f, 1.5f, 0.004f, v_streak2, v_streak1_g, game.C_player1, game.C_player3, 1, 2.5f, 3, true);
				game.pm_add.RadialSparks(50, position, 10 + UnityManager.iparticles*5, 0.6f, 1, 0.004f, 0.3f, 0.4f, 0.01f, game.C_player2, game.C_player4, 1, 2, 2.5f, true);
				game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0, Vector2.one*7, Vector2.one*1, game.C_player2, game.C_player4, 0.5f, 3, false);
			} else {
				game.pm_front.RadialStreaks2(56, position, 10 + UnityManager.iparticles*3, 0.7f, 1.5f, 0.004f, v_streak1, v_streak1_g, game.C_player2, game.C_player4, 1, 2, 2.5f, true);
				game.pm_add.RadialStreaks2(56, position, 8 + UnityManager.iparticles*2, 0.5f, 1.2f, 0.004f, v_streak2, v_streak1_g, game.C_player1, game.C_player3, 1, 2.5f, 3, true);
				game.pm_add.RadialSparks(50, position, 8 + UnityManager.iparticles*2, 0.5f, 0.8f, 0.004f, 0.3f, 0.4f, 0.01f, game.C_player2, game.C_player4, 1, 2, 2.5f, true);
				game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0, Vector2.one*6, Vector2.one*1, game.C_player2, game.C_player4, 0.5f, 4, false);
			}

			break;
		case ProjectileType.ENEMY_REFLECT2:
			game.pm_ring.FullRingFlash(11, position, 8, rotation+Mathf.PI/8, scale1.x, 0.3f, 1.8f, -0.1f, c2*0.9f, 1, c2*1.1f, 1, 0);
			game.pm_front.Single2(38, position, Vector2.zero, 0, 0, rotation, 0, scale1*0.5f, Vector2.one*0.2f, c2*1.1f, c1, 1, 3.5f, true);
			break;
		case ProjectileType.ENEMY_PHANTOM1:
			game.pm_front.RadialStreaks2(50, position, 10, 0.5f, 0.7f, 0.005f, v_streak1*0.8f, v_streak1_g, c1, c2*1.1f, 1, 2, 2.5f, true);
			break;
		case ProjectileType.ENEMY_NORMAL1:
		case ProjectileType.ENEMY_SLOW1:
		case ProjectileType.ENEMY_FAST1:
			game.pm_ring.FullRingFlash(11, position, 8, rotation+Mathf.PI/8, scale1.x, 0.3f, 1.5f, -0.1f, c2*0.9f, 1, c2*1.1f, 1, 0);
			game.pm_front.Single2(38, position, Vector2.zero, 0, 0, rotation, 0, scale1*0.5f, Vector2.one*0.2f, c2*1.1f, c1, 1, 3.5f, true);
			break;
		case ProjectileType.ENEMY_REFLECT1:
			game.pm_ring.FullRingFlash(11, position, 6, rotation, scale1.x, 0.3f, 1.5f, -0.1f, c2*0.9f, 1, c2*1.1f, 1, 0);
			game.pm_front.Single2(56, position, Vector2.zero, 0, 0, rotation, 0, scale1*0.5f, Vector2.one*0.2f, c2*1.1f, c1, 1, 3.5f, true);
			break;
		}
	}

	/// <summary>
	/// Reinitialises this instance as an enemy shot travelling along angle rot for lt seconds.
	/// bounces_left is zeroed first, so of these types only ENEMY_REFLECT1 bounces, and it does so
	/// twice.
	/// </summary>
	public void CreateEnemyProj(int num, Vector2 pos, float rot, ProjectileType pt, float hue, float lt) {
		position = pos;
		entity_num = num;
		collide_type = EntityCollide.PROJECTILE_ENEMY;
		team = TeamType.ENEMY;
		direction = game.AngleToVector(rot);
		type = pt;
		alive = true;
		fading_away = false;
		e_hue = hue;
		bounces_left = 0;

		switch(type) {
		case ProjectileType.ENEMY_SLOW1:
			damage = 1;
			size_world = 2.5f;
			size_entity = 0.5f;
			speed = Random.Range(0.95f, 1.1f) + game.difficulty * 0.15f;
			lifetime = lt;
			rotation = rot;
			scale1.x = 3;
			scale1.y = 3;
			tex_index1 = 38;
			scale2.x = 2;
			scale2.y = 2;
			tex_index2 = 38;
			break;
		case ProjectileType.ENEMY_NORMAL1:
			damage = 1;
			size_world = 3;
			size_entity = 0.75f;
			// Speed is a random base plus difficulty scaling. For example, at difficulty 2 this
			// gives 1.85 to 2 plus 0.3, so 2.15 to 2.3. The reflect and phantom shots ignore
			// difficulty.
			speed = Random.Range(1.85f, 2) + game.difficulty * 0.15f;
			lifetime = lt;
			rotation = rot;
			scale1.x = 3.5f;
			scale1.y = 3.5f;
			tex_index1 = 38;
			scale2.x = 2.25f;
			scale2.y = 2.25f;
			tex_index2 = 38;
			break;
		case ProjectileType.ENEMY_FAST1:
			damage = 1;
			size_world = 3.5f;
			size_entity = 1.5f;
			speed = Random.Range(2.7f, 2.9f) + game.difficulty * 0.2f;
			lifetime = lt;
			rotation = rot;
			scale1.x = 3;
			scale1.y = 5;
			tex_index1 = 50;
			scale2.x = 2;
			scale2.y = 3.5f;
			tex_index2 = 50;
			break;
		case ProjectileType.ENEMY_REFLECT1:
			damage = 1;
			size_world = 3;
			size_entity = 3;
			speed = Random.Range(2.8f, 3);
			lifetime = lt;
			rotation = rot;
			bounces_left = 2;
			scale1.x = 2;
			scale1.y = 4.5f;
			tex_index1 = 50;
			scale2.x = 1.5f;
			scale2.y = 3.5f;
			tex_index2 = 50;
			break;
		case ProjectileType.ENEMY_PHANTOM1:
			damage = 1;
			size_world = 1.5f;
			size_entity = 2.5f;
			speed = Random.Range(1.7f, 2) ;
			lifetime = lt;
			rotation = rot;
			scale1.x = 5;
			scale1.y = 2;
			tex_index1 = 50;
			scale2.x = 4;
			scale2.y = 1.5f;
			tex_index2 = 50;
			break;

		}

		// Picks the first colours from e_hue, then takes one movement step and refreshes tile_idx
		// before the first Update.
		UpdateColor();

		UpdateMotionSimple();
		UpdateTileIndex();
	}

	/// <summary>
	/// Reinitialises this instance as a player shot facing rot. A blast reads the player's power
	/// timers once here, so later timer changes don't alter a shot already in flight.
	/// </summary>
	public void CreatePlayerProj(int num, Vector2 pos, float rot, ProjectileType pt) {
		position = pos;
		entity_num = num;
		collide_type = EntityCollide.PROJECTILE_PLAYER;
		team = TeamType.PLAYER;
		direction = game.AngleToVector(rot);
		type = pt;
		alive = true;
		fading_away = false;
		rotation = rot;
		bounces_left = 0;
		full_power = false;

		old_lifetime = 0;

		switch(type) {
		case ProjectileType.PLAYER_BLAST_SLOW:
		case ProjectileType.PLAYER_BLAST:
			// power_timer[1] doubles damage and picks the larger sprite. power_timer[0] widens the
			// shot, lengthens its life from 0.55 to 0.9 s and grants 3 bounces.
			damage = (game.player.power_timer[1] > 0) ? 2 : 1;
			size_world = (game.player.power_timer[0] > 0) ? 4 : 3;
			size_entity = 6;
			speed = (type == ProjectileType.PLAYER_BLAST_SLOW) ? 3 : 6;
			lifetime = (game.player.power_timer[0] > 0) ? 0.9f : 0.55f;
			scale1.x = (damage > 1) ? 2.6f : 2;
			scale1.y = (damage > 1) ? 14 : 10;
			tex_index1 = 32;
			scale2.x = (damage > 1) ? 1.05f : 0.8f;
			scale2.y = (damage > 1) ? 12 : 9;
			tex_index2 = (game.player.power_timer[1] > 0) ? 54 : 55;

			bounces_left = (game.player.power_timer[0] > 0) ? 3 : 0;
			break;

		case ProjectileType.PLAYER_DRONE:
			damage = 8;
			size_world = 0;
			size_entity = 4;
			speed = 0;
			lifetime = 20;
			scale1.x = 3.6f;
			scale1.y = scale1.x * 1.32f;
			tex_index1 = 77;
			c1 = game.C_player0;
			scale2.x = 3.6f;
			scale2.y = scale2.x * 1.32f;
			turret_timer = 0.5f;
			tex_index2 = 78;

			// old_lifetime keeps the starting 20 s. One Update runs at once, before deceleration
			// and max_speed are set, and it spends one frame of lifetime.
			old_lifetime = lifetime;
			Update();
			deceleration = 0.2f;
			max_speed = 5f;

			game.pm_add.RadialSparksOffset(50, position, 20 + UnityManager.iparticles*5, 0.1f, 0.3f, 0.002f, 0.35f, 0.45f, 0.01f, game.C_player2, game.C_player4, 1, 1.2f, 1.5f, 4, true);
			game.pm_ring.FullRingFlash(11, position, 6, rotation + Mathf.PI/6, 4, 0.1f, 3, -0.2f, game.C_player5, 1, game.C_player4, 1, 0);
			game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0, Vector2.one*7, Vector2.one*1, game.C_player2, game.C_player4, 0.5f, 3, false);

			break;
		}

		// Colours are picked once damage is set, since a stronger blast takes the brighter pair.
		UpdateColor();
	}

	/// <summary>
	/// Movement and tile index come first, then hit tests, so a shot removed by a hit never reaches
	/// the lifetime or wall checks. Drones skip hit tests entirely.
	/// </summary>
	public void Update() {
		UpdateMotionSimple();
		UpdateTileIndex();

		if (type != ProjectileType.PLAYER_DRONE)
			CollideWithEnemyOrPlayer();

		// A shot destroyed by a hit, or by running out of life, takes no further step this frame.
		if (!alive)
			return;

		lifetime -= RGame.FRAMETIME_ACTUAL;

		if (lifetime <= 0) {
			Destroy(false);
			return;
		}

		// At most one tile reflection happens per frame. A drop in the count marks a bounce and
		// plays sparks and a flash, while a border ends the shot here with did_damage true. Once
		// bounces_left is 0, later frames take the branch below, where a world tile ends the shot.
		if (bounces_left > 0) {
			int old_bounces = bounces_left;
			CollideWithWorldBounce();

			if (bounces_left < 0 || CollideWithBorder()) //hit 3 walls, destroy
				Destroy(true);
			else if (old_bounces > bounces_left) {
				game.pm_add.RadialSparks(50, position, 15, 0.1f, 0.3f, 0.004f, 0.4f, 0.55f, 0.01f, game.C_player2, game.C_player4, 1, 2, 2.5f, true);
				game.pm_add.RadialSparks(50, position, 12, 0.4f, 0.5f, 0.004f, 0.3f, 0.4f, 0.01f, game.C_player2, game.C_player4, 1, 2, 2.5f, true);
				
				game.pm_add.Single2(16, position, Vector2.zero, 0, 0, rotation, 0, Vector2.one*5, Vector2.one*1, game.C_player2, game.C_player4, 0.4f, 4, false);
			}
		} else if (size_world > 0 && CollideWithWorld())
			Destroy(true);
		else if (CollideWithBorder())
			Destroy(false);

		// Colours are re-rolled every frame, so the tint changes from frame to frame.
		UpdateColor();

		switch (type) {
		case ProjectileType.PLAYER_DRONE:
			AvoidDrones();
			FollowPlayer();
			turret_timer -= RGame.FRAMETIME_ACTUAL;
			MaybeAimAtEnemy();

			// Fires only once the timer has run out and only while the player is firing.
			if (turret_timer <= 0 && !game.player.not_firing)
				MaybeFire();

			break;
		}
	}

	/// <summary>
	/// The scan starts at this drone's entity_num, so later drones are pushed from here. For the
	/// drone itself, diff is zero and its normalized vector adds nothing.
	/// </summary>
	public void AvoidDrones() {
		for (int i = entity_num; i < ProjManager.MAX_PROJECTILES; i++) {
			if (game.proj_manager.projectile[i].alive && game.proj_manager.projectile[i].type == ProjectileType.PLAYER_DRONE) {
				Projectile p = game.proj_manager.projectile[i];
				Vector2 diff = p.position - position;
				float d = diff.magnitude;

				// Both drones are pushed apart symmetrically. At d = 4 each gets (4-8)*0.02 = 0.08
				// along the line away from the other.
				if (d < 8) {
					AddMotionSmooth((d-8) * 0.02f * diff.normalized);
					p.AddMotionSmooth((d-8) * -0.02f * diff.normalized);
				}
			}
		}
	}

	/// <summary>
	/// The pull toward the player grows with distance beyond 8 and caps at d = 24. At d = 20 the
	/// force is 0.02*12 = 0.24, and beyond 24 it stays at 0.32. Inside 8 the force turns negative
	/// and is cut to a fifth, so the drone is nudged gently away.
	/// </summary>
	public void FollowPlayer() {
		Vector2 diff = game.player.position - position;
		float d = diff.magnitude;
		float force = 0.02f * Mathf.Min(16, d - 8);

		if (d < 8)
			AddMotionSmooth(force * 0.2f * diff.normalized);
		else
			AddMotionSmooth(force * diff.normalized);

		////stay 7 units ahead of player
		diff = (game.player.position + RGlobal.AngleToVector(game.player.rotation) * 7) - position;
		d = diff.magnitude;

		// Within 8 units of the point 7 ahead of the player, the drone is pushed away from that
		// point. At 3 units the push is 0.1.
		if (d < 8)
			AddMotionSmooth((d-8) * 0.02f * diff.normalized);

		UpdateMotionComplex();
	}

	/// <summary>
	/// Turns toward the closest enemy found within 100 at rate 0.2. If there is none, it matches
	/// the player's facing at the slower rate 0.15.
	/// </summary>
	public void MaybeAimAtEnemy() {
		Enemy e = game.enemy_manager.ClosestEnemy(position, 100);
		
		if (e != null) {
			Vector2 diff = e.position - position;
			float a = RGlobal.VectorToAngle(diff);
			rotation = RGlobal.RotateTowards(rotation, a, 0.2f);
		} else {
			rotation = RGlobal.RotateTowards(rotation, game.player.rotation, 0.15f);
		}
	}

	/// <summary>
	/// New blasts spawn 3 units ahead of the drone. With power_timer[3], two shots are offset 1
	/// unit to each side and splayed by ±0.02 radians.
	/// </summary>
	public void MaybeFire() {
		Vector2 dv = RGlobal.AngleToVector(rotation);

		if (game.player.power_timer[3] > 0) {
			Vector2 perp = RGlobal.AngleToVector(rotation + RGlobal.DEGREES_90);

			game.proj_manager.CreatePlayerProjectile(position + dv*3 + perp*1, rotation+0.02f, ProjectileType.PLAYER_BLAST);
			game.proj_manager.CreatePlayerProjectile(position + dv*3 + perp*-1, rotation-0.02f, ProjectileType.PLAYER_BLAST);
		} else {
			game.proj_manager.CreatePlayerProjectile(position + dv*3, rotation, ProjectileType.PLAYER_BLAST);
		}

		// The refire delay is 0.08 s with power_timer[2], otherwise 0.12 s.
		turret_timer = (game.player.power_timer[2] > 0) ? 0.08f : 0.12f;
	}

	/// <summary>
	/// Called every frame, so colours are random picks between fixed player colours, or around
	/// e_hue for enemies. Blasts with damage above 1 use the brighter pair.
	/// </summary>
	public void UpdateColor() {
		float tmp_hue;
		switch(type) {
		case ProjectileType.PLAYER_DRONE:
			c2 = Color.Lerp(game.C_player2, game.C_player3, Random.Range(0.0f, 1.0f));
			c3 = Color.Lerp(game.C_player4, game.C_player5, Random.Range(0.0f, 1.0f));
			break;
		case ProjectileType.PLAYER_BLAST:	
		case ProjectileType.PLAYER_BLAST_SLOW:	
			if (damage > 1) {
				c1 = Color.Lerp(game.C_player3, game.C_player4, Random.Range(0.0f, 1.0f));
				c2 = Color.Lerp(game.C_player4, game.C_player6, Random.Range(0.0f, 1.0f));
			} else {
				c1 = Color.Lerp(game.C_player2, game.C_player4, Random.Range(0.0f, 1.0f));
				c2 = Color.Lerp(game.C_player4, game.C_player5, Random.Range(0.0f, 1.0f));
			}
			break;
		case ProjectileType.ENEMY_NORMAL1:
		case ProjectileType.ENEMY_SLOW1:
		case ProjectileType.ENEMY_FAST1:
		case ProjectileType.ENEMY_REFLECT1:
		case ProjectileType.ENEMY_REFLECT2:
		case ProjectileType.ENEMY_PHANTOM1:
		case ProjectileType.ENEMY_PHANTOM2:
			// For e_hue 0.6, the hue lands in 0.55 to 0.65. c2 is shifted a further 0.05 and is
			// less saturated than c1.
			tmp_hue = Random.Range (e_hue - 0.05f, e_hue + 0.05f);
			c1 = HSBColor.ConvertToColor(tmp_hue, 0.95f, Random.Range(0.8f, 0.95f));
			c2 = HSBColor.ConvertToColor(tmp_hue + 0.05f, Random.Range(0.5f, 0.7f), Random.Range(0.95f, 1.0f));
			break;
		}
	}

	/// <summary>
	/// Enemy shots test only the player, and player shots test every live enemy. A hit is found
	/// when the squared distance is below the sum of the squared radii. For radii 3 and 4 the limit
	/// is 25, so the hit range is 5.
	/// </summary>
	public void CollideWithEnemyOrPlayer()
	{
		if (team == TeamType.ENEMY) {
			Vector2 diff = position - game.player.position;
			float dist_sqr = diff.sqrMagnitude;

			if (dist_sqr < size_entity * size_entity + game.player.size_entity * game.player.size_entity) {
				game.player.ApplyDamage(direction);
				Destroy();
			}
		} else {
			for (int e = 0; e < EnemyManager.MAX_ENEMIES; e++) {
				if (game.enemy_manager.enemy[e].alive) {
					Enemy enemy = game.enemy_manager.enemy[e];
					Vector2 diff = position - enemy.position;
					float dist_sqr = diff.sqrMagnitude;

					if (dist_sqr < size_entity * size_entity + enemy.size_entity * enemy.size_entity) {
						// A damage-2 shot that finishes a one-hit-point enemy survives with damage
						// 1 and keeps scanning, so it can strike another enemy in the same pass.
						if (enemy.hp == 1 && damage == 2) { //splash to kill remaining rings
							enemy.ApplyDamage(damage, direction);
							damage = 1;
						} else {
							// The enemy's death result becomes did_damage, so an enemy that
							// survives gets the small "no damage" effect from Destroy.
							bool died = enemy.ApplyDamage(damage, direction);
							Destroy(died);
							return;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Tries the nine neighbours in collide_order and stops at the first reflection. This is why a
	/// frame consumes at most one bounce.
	/// </summary>
	public void CollideWithWorldBounce()
	{
		for (int i = 0; i < 9; i++) {
			if (game.cur_map.cur_room.ShouldCollideWithAdjacentTile(tile_idx, collide_order[i], collide_type)) {
				if (CollideWithTileBounce(tile_idx, collide_order[i])) {
					// Speed is unchanged and only the direction is reflected. Rotation is
					// recomputed to follow the new direction.
					movement = direction * speed;
					rotation = RGlobal.VectorToAngle(direction);

					break;
				}
			}
		}
	}

	/// <summary>
	/// The shot touches the tile when it lies within TILE_SZH plus size_world of the tile centre on
	/// both axes. It then reflects one velocity component, moves the shot out of the tile and
	/// returns true.
	/// </summary>
	public bool CollideWithTileBounce(int main_tile, int adj_dir)
	{
		//bullet v distance to limit of wall, remainder v movement, remainder h size
		Vector2 tile_center = RGame.TileToPosition(main_tile) + Room.tile_offset_pos[adj_dir];

		float dx = position.x - tile_center.x;
		float dy = position.y - tile_center.y;

		if (Mathf.Abs(dx) < size_world + TILE_SZH && Mathf.Abs(dy) < size_world + TILE_SZH) { //this is arbitrary whatever
			bool dir_ok_h = false;
			bool dir_ok_v = false;

			if (((dx > 0) && (direction.x < 0)) || ((dx < 0) && direction.x > 0)) {
				dir_ok_h = true;
			}

			if (((dy > 0) && (direction.y < 0)) || ((dy < 0) && direction.y > 0)) {
				dir_ok_v = true;
			}

			// x is reflected when the horizontal offset dominates. The checks that follow switch
			// axes when the shot isn't heading toward the tile on that axis. The vertical check
			// runs last, so when neither axis approaches, x is reflected.
			bool most_parallel = Mathf.Abs(dx) > Mathf.Abs(dy);

			//if goes in wrong direction, treat as parallel
			if (!dir_ok_h && most_parallel)
				most_parallel = false;

			if (!dir_ok_v && !most_parallel)
				most_parallel = true;

			if (!dir_ok_h && !dir_ok_v) { //wtf
				Debug.Log("WTF! Should never hit this");
			}

			// The push-out places the shot exactly size_world beyond the tile edge. When dy > 0, y
			// becomes centre.y + TILE_SZH + size_world, and when dy < 0 it becomes centre.y -
			// TILE_SZH - size_world.
			if (!most_parallel) {
				if (dy > 0)
					position.y += TILE_SZH - (dy) + size_world;
				else
					position.y -= TILE_SZH + (dy) + size_world;

				direction.y *= -1;
			} else {
				if (dx > 0)
					position.x += TILE_SZH - (dx) + size_world;
				else
					position.x -= TILE_SZH + (dx) + size_world;
				
				direction.x *= -1;
			}

			// The game is told which neighbouring tile was struck, but only when that neighbour is
			// valid.
			if (game.cur_map.cur_room.AdjacentTileIsValid(main_tile, adj_dir)) {
				game.AlertBlockCollision(main_tile + Room.tile_offset[adj_dir], this);
			}

			// One bounce is used per reflection, and Update compares the count before and after to
			// play the bounce effect.
			bounces_left--;

			return true;
		}

		return false;
	}

	}

}

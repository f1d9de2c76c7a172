using System;
using Ralvelia;
using UnityEngine;
using Xunit;

public class GameplayTests
{
	static int RoomEnemies(Room r)
	{
		int n = 0;
		for (int i = 0; i < Room.MAX_ENTITIES; i++)
		{
			if (r.entity[i].type == EntityType.ENEMY && r.entity[i].rot == 0) { n++; }
		}
		return n;
	}

	static Enemy FirstEnemy(RGame g)
	{
		return Array.Find(g.enemy_manager.enemy, e => e.alive);
	}

	[Fact]
	public void TheShipsShotsClearAWaveAndTheNextRoomComesIn()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		int enemies = RoomEnemies(g.cur_map.rooms[0]);
		Assert.Equal(enemies, g.enemy_manager.num_enemies);
		// The ship auto-aims and fires on its own; its shots kill the room's enemies.
		t.Until(() => g.enemy_manager.num_enemies < enemies, 600);
		Assert.Equal(100 * (enemies - g.enemy_manager.num_enemies), g.score);
		t.Until(() => g.sub_state == (int)GameSubState.ROOM_END, 1200);
		Assert.Equal(0, g.enemy_manager.num_enemies);
		Assert.True(g.ui_front.TypeExists(UIElementType.WAVE_COMPLETE));
		t.Until(() => g.wave_num == 2, 300);
		Assert.Same(g.cur_map.rooms[1], g.cur_map.cur_room);
		Assert.Equal(RoomEnemies(g.cur_map.rooms[1]), g.enemy_manager.num_enemies);
		t.Until(() => g.sub_state == (int)GameSubState.GAMEPLAY, 300);
	}

	[Fact]
	public void AShotBreaksABlockAndFreesItsTile()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		Room room = g.cur_map.cur_room;
		Vector2 block_pos = new Vector2(-60f, -40f);
		int tile = Room.PositionToTile(block_pos);
		int b = room.tiles[tile].block_num;
		Assert.True(b > -1 && g.block_manager.block[b].alive);
		Assert.Equal(TileCollide.WALL, room.tiles[tile].collide);
		int blocks = g.block_manager.num_blocks;
		// Stand below the block and fire up at it.
		g.player.position = block_pos + new Vector2(0f, 40f);
		t.Hold(KeyCode.UpArrow);
		t.Until(() => !g.block_manager.block[b].alive, 60);
		t.Release(KeyCode.UpArrow);
		Assert.Equal(TileCollide.FLOOR, room.tiles[tile].collide);
		Assert.Equal(-1, room.tiles[tile].block_num);
		Assert.Equal(blocks - 1, g.block_manager.num_blocks);
		// The ship now walks through where the block stood.
		t.Hold(KeyCode.W);
		t.Until(() => g.player.position.y < block_pos.y - 5f, 60);
	}

	[Fact]
	public void ABrokenBlockDropsAPodOrAnEnergyOrbToCollect()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		g.opt_auto_aim = 2;	// fire only when aimed
		Vector2 block_pos = new Vector2(-60f, -40f);
		int tile = Room.PositionToTile(block_pos);
		int items = g.item_manager.num_items;
		g.player.position = block_pos + new Vector2(0f, 40f);
		t.Hold(KeyCode.UpArrow);
		t.Until(() => g.cur_map.cur_room.tiles[tile].block_num == -1, 60);
		t.Release(KeyCode.UpArrow);
		Item drop = Array.Find(g.item_manager.item, i => i.alive && i.position == block_pos);
		Assert.True(drop != null, "no item where the block stood; items " + items + " -> " + g.item_manager.num_items);
		Assert.True(drop.type == ItemType.POD || drop.type == ItemType.ENERGY_MAJOR, "dropped " + drop.type);
		int score = g.score;
		g.player.energy = 50;
		t.Hold(KeyCode.W);
		t.Until(() => !drop.alive, 60);
		Assert.True(g.score > score);
		Assert.True(g.player.energy > 50);
	}

	[Fact]
	public void TheCameraFollowsTheShip()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		g.opt_auto_aim = 2;	// no shots, so no kills shake the view
		UnityCamera cam = t.host.manager.camera_script;
		Assert.Equal(g.player.position.x, cam.cam_position.x, 2);
		t.Hold(KeyCode.D);
		t.Frames(25);
		t.Release(KeyCode.D);
		t.Frames(40);
		Vector2 p = g.player.position;
		Assert.True(p.x > 30f, "ship at " + p);
		Assert.Equal(p.x, cam.cam_position.x, 1);
		Assert.Equal(-p.y - 32f, cam.cam_position.y, 1);
		Assert.Equal(cam.cam_position, cam.the_camera.transform.position);
		Assert.Equal(p.x, g.audio.camera_pos.x, 1);
		Assert.Equal(cam.cam_position, t.host.layers[0].mesh.bounds.center);
		// Near the room's edge the view stops at the border instead of following further.
		t.Hold(KeyCode.D);
		t.Until(() => g.player.position.x > 150f, 120);
		t.Frames(40);
		Assert.Equal(250f - 140f, cam.cam_position.x, 1);
	}

	[Fact]
	public void AnEnemyDiesIntoParticlesThatAreDrawnAndFade()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		g.opt_auto_aim = 2;	// fire only when aimed, so the kill below is the only effect
		UnityRenderLayer add = t.host.layers[1];
		t.Until(() => add.quadIndex == 0, 300);
		Enemy e = FirstEnemy(g);
		e.position = g.player.position + new Vector2(0f, -40f);
		int enemies = g.enemy_manager.num_enemies;
		t.Hold(KeyCode.UpArrow);
		t.Until(() => !e.alive, 30);
		t.Release(KeyCode.UpArrow);
		Assert.Equal(enemies - 1, g.enemy_manager.num_enemies);
		Assert.True(add.quadIndex > 20, "additive quads " + add.quadIndex);
		Assert.Equal(g.pm_add.num_particles, add.quadIndex);
		t.Frames(5);
		Assert.True(add.quadIndex > 0);
		t.Until(() => add.quadIndex == 0, 120);
		Assert.Equal(0, g.pm_add.num_particles);
	}

	[Fact]
	public void APickupGivesEnergyAndScoreAndPassing50000GivesAnExtraLife()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		g.opt_auto_aim = 2;	// no shots, so only the pickup scores
		Item energy = Array.Find(g.item_manager.item, i => i.alive && i.type == ItemType.ENERGY_MAJOR);
		g.player.energy = 50;
		g.score = 49800;
		int lives = g.lives;
		// Walk up onto it.
		t.Hold(KeyCode.W);
		t.Until(() => !energy.alive, 120);
		t.Release(KeyCode.W);
		Assert.Equal(0, g.item_manager.num_items);
		Assert.Equal(80, g.player.energy);
		Assert.Equal(50050, g.score);
		Assert.Equal(lives + 1, g.lives);
		Assert.NotNull(TestGame.Shown(g.ui_front, UIElementType.MINOR_POPUP, "EXTRA LIFE!"));
	}

	[Fact]
	public void TheBombDestroysNearbyEnemiesStunsTheRestAndNeedsFullEnergy()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		g.opt_auto_aim = 2;	// no shots: only the bomb hurts enemies
		Assert.Equal(Ability.BOMB, g.player.cur_ability);
		Enemy near = FirstEnemy(g);
		near.position = g.player.position + new Vector2(60f, 0f);
		int enemies = g.enemy_manager.num_enemies;
		// Short of a full charge the bomb does not go off.
		g.player.energy = 99;
		t.Frames(1, KeyCode.Space);
		Assert.True(near.alive);
		Assert.Equal(99, g.player.energy);
		t.Frames(2);
		g.player.energy = 100;
		t.Frames(1, KeyCode.Space);
		Assert.False(near.alive);
		Assert.Equal(enemies - 1, g.enemy_manager.num_enemies);
		Assert.Equal(near.points, g.score);
		Assert.Equal(0, g.player.energy);
		Assert.True(g.ui_front.TypeExists(UIElementType.ABILITY_POPUP));
		// Those out of the blast's reach are only stunned.
		foreach (Enemy e in g.enemy_manager.enemy)
		{
			if (e.alive) { Assert.True(e.stun_timer > 0f); }
		}
	}

	static Block FindBlock(RGame g, BlockType type, int sub_type = 0)
	{
		return Array.Find(g.block_manager.block, b => b.alive && b.type == type && b.sub_type == sub_type);
	}

	[Fact]
	public void ABoosterCarriesTheShipAWarpMovesItAndAContainerHoldsAPowerup()
	{
		TestGame t = new TestGame();
		t.StartWave(1, 7);
		RGame g = t.game;
		g.opt_auto_aim = 2;	// fire only when aimed
		g.StunAllEnemies(60f);	// so that none takes the ship's shield
		// The booster points up, at the XP item four tiles above it: one step on, and it carries
		// the ship there with no key held.
		Block booster = FindBlock(g, BlockType.BOOSTER);
		Item xp = Array.Find(g.item_manager.item, i => i.alive && i.type == ItemType.BONUS_XP);
		Assert.Equal(booster.position.x, xp.position.x);
		g.player.position = booster.position + new Vector2(0f, 20f);
		t.Hold(KeyCode.W);
		t.Until(() => g.player.boost_timer > 0f, 30);
		t.Release(KeyCode.W);
		t.Until(() => !xp.alive, 40);
		Assert.Equal(10, g.xp);
		// A warp pad sends the ship to the other pad of its pair, which does not send it back.
		Block warp = FindBlock(g, BlockType.WARP, 2);
		Block other = g.block_manager.FindOtherWarp(warp.tile_idx, 2);
		g.player.position = warp.position + new Vector2(0f, 20f);
		t.Hold(KeyCode.W);
		t.Until(() => g.player.tile_idx == other.tile_idx, 30);
		t.Release(KeyCode.W);
		t.Frames(30);
		Assert.Equal(other.tile_idx, g.player.tile_idx);
		// The container breaks into a powerup (not a shield: the ship has one), which is taken.
		Block container = FindBlock(g, BlockType.CONTAINER);
		g.player.position = container.position + new Vector2(0f, 40f);
		t.Hold(KeyCode.UpArrow);
		t.Until(() => !container.alive, 120);
		t.Release(KeyCode.UpArrow);
		Item drop = Array.Find(g.item_manager.item, i => i.alive && i.position == container.position);
		Assert.True(drop.type >= ItemType.POWER_REFLEX && drop.type <= ItemType.POWER_WIDE, "dropped " + drop.type);
		t.Hold(KeyCode.W);
		t.Until(() => !drop.alive, 60);
		Assert.Contains(g.player.power_timer, p => p > 0f);
	}

	[Fact]
	public void ParticlesMadeWhileTheClearedRoomFadesAreDimmer()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		t.ClearWave();
		Assert.Equal((int)GameSubState.ROOM_END, g.sub_state);
		t.Frames(60);
		// The room dissolves tile by tile into particles of alpha 1, scaled by the fade.
		bool[] was_alive = Array.ConvertAll(g.pm_back.particle, p => p.alive);
		t.Frames(1);
		Particle[] made = Array.FindAll(g.pm_back.particle, p => p.alive && !was_alive[Array.IndexOf(g.pm_back.particle, p)]);
		Assert.NotEmpty(made);
		Assert.True(g.particle_fade < 0.7f);
		Assert.All(made, p => Assert.Equal(g.particle_fade, p.color.a, 3));
	}

	[Fact]
	public void AShotHitsOneEnemyOfTwoAndAShotThatDiesAtTheBorderIsCountedOnce()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		g.opt_auto_aim = 2;	// no shots of the ship's own
		g.StunAllEnemies(60f);
		Enemy[] two = Array.FindAll(g.enemy_manager.enemy, e => e.alive);
		Vector2 spot = g.player.position + new Vector2(0f, -60f);
		for (int i = 0; i < 2; i++)
		{
			two[i].position = spot;
			two[i].hp = 5;
		}
		Projectile shot = g.proj_manager.projectile[g.proj_manager.CreatePlayerProjectile(spot, 0f, ProjectileType.PLAYER_BLAST)];
		shot.speed = 0;
		t.Frames(1);
		Assert.False(shot.alive);
		Assert.Equal(9, two[0].hp + two[1].hp);
		Assert.Equal(Array.FindAll(g.proj_manager.projectile, p => p.alive).Length, g.proj_manager.num_projectiles);
		// A shot whose life runs out on the frame it leaves the room is destroyed once.
		shot = g.proj_manager.projectile[g.proj_manager.CreatePlayerProjectile(new Vector2(248f, 0f), RGlobal.DEGREES_90, ProjectileType.PLAYER_BLAST)];
		shot.lifetime = 0.001f;
		t.Frames(1);
		Assert.False(shot.alive);
		Assert.Equal(Array.FindAll(g.proj_manager.projectile, p => p.alive).Length, g.proj_manager.num_projectiles);
	}

	[Fact]
	public void TheDroneTurnsToTheEnemyNearIt()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		g.opt_auto_aim = 2;
		g.StunAllEnemies(60f);
		g.player.cur_ability = Ability.DRONE;
		t.Frames(1, KeyCode.Space);
		Projectile drone = Array.Find(g.proj_manager.projectile, p => p.alive && p.type == ProjectileType.PLAYER_DRONE);
		Assert.NotNull(drone);
		Assert.Equal(50, g.player.energy);
		// An enemy off to the side of the ship's facing, the only one in the drone's reach.
		foreach (Enemy e in g.enemy_manager.enemy)
		{
			if (e.alive) { e.position = new Vector2(-230f, -130f); }
		}
		Enemy near = FirstEnemy(g);
		near.position = drone.position + RGlobal.AngleToVector(g.player.rotation + RGlobal.DEGREES_90) * 50f;
		t.Frames(30);
		Assert.True(drone.alive);
		Assert.InRange(RGlobal.AngleDiff(drone.rotation, RGlobal.VectorToAngle(near.position - drone.position)), -0.2f, 0.2f);
	}

	[Fact]
	public void AfterFullBlockAndItemPoolsTheNextRoomStillLoads()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		while (g.block_manager.CreateBlock(0, BlockType.BREAKABLE_WEAK, 0, 0, -1) > -1) { }
		while (g.item_manager.CreateItem(new Vector2(-230f, -130f), ItemType.BONUS_XP, -1) > -1) { }
		t.ClearWave();
		t.Until(() => g.wave_num == 2, 300);
		Room room = g.cur_map.rooms[1];
		Assert.Equal(Array.FindAll(room.entity, e => e.type == EntityType.BLOCK).Length, g.block_manager.num_blocks);
		Assert.Equal(Array.FindAll(room.entity, e => e.type == EntityType.ITEM).Length, g.item_manager.num_items);
		// A room keeps a used flag for each of its 128 entities, none shared with another.
		room.SetEntityUsed(32);
		Assert.False(room.EntityUsed(0));
		Assert.True(room.EntityUsed(32));
	}

	[Fact]
	public void OnHardcoreALongWaveCallsDestroyersSooner()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		Assert.Equal(1, g.difficulty);
		// With only tough enemies left, the rate comes from the time spent alone: none at first,
		// half a destroyer step per second after 40 seconds.
		g.wave_timer = 5f;
		Assert.Equal(0f, g.DestroyerMultiplier(40));
		g.wave_timer = 40f;
		Assert.Equal(0.5f, g.DestroyerMultiplier(40));
	}
}

using UnityEngine;
using Ralvelia;

namespace Ralvelia
{
	/// <summary>
	/// Fixed pool of MAX_ENEMIES enemies reused in place, plus enemy_data, one template Enemy per
	/// EnemyType that LoadEnemyData fills and each new enemy copies through LoadTypeData. Enemies
	/// lower num_enemies themselves when they die (Destroy, DestroySimple).
	/// </summary>
	public class EnemyManager
	{
		public static int MAX_ENEMIES = 128;
		
		public int num_enemies;
		public int next_enemy;
		
		public Enemy[] enemy;
		public Enemy[] enemy_data;
		
		public RGame game;
		
		public EnemyManager(RGame g)
		{
			game = g;
			enemy = new Enemy[MAX_ENEMIES];
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				enemy[i] = new Enemy(game);
			}
			
			enemy_data = new Enemy[(int)EnemyType.NUM];
			for (int i=0; i<(int)EnemyType.NUM; i++)
			{
				enemy_data[i] = new Enemy(game);
			}
		}
		
		public void DestroyAll()
		{
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				enemy[i].alive = false;
			}
			num_enemies = 0;
			next_enemy = 0;
		}
		
		/// <summary>
		/// Only flags live enemies; num_enemies is left unchanged here.
		/// </summary>
		public void FadeAway()
		{
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				if (enemy[i].alive)
				{
					enemy[i].fading_away = true;
				}
			}
		}
		
		/// <summary>
		/// st is the room entity's spawn pattern (its props) and e_id its entity index. Room
		/// entities with a pattern above ONE are placed by FindSpawnPosition around pos; everything
		/// else (pattern ONE, generator and splitter children with e_id -1) appears at pos itself.
		/// Returns the slot, or -1 when the pool is full.
		/// </summary>
		public int CreateEnemy(Vector2 pos, EnemyType et, int st, int e_id)
		{
			if (num_enemies < MAX_ENEMIES)
			{
				// Enemies die on their own, so a full pool's -1 is looked up again once one is free.
				if (next_enemy < 0)
				{
					FindNextEnemy();
				}
				
				Vector2 spawn_pos = pos;
				if (e_id > -1 && st > (int)SpawnType.ONE)
				{
					spawn_pos = enemy[next_enemy].FindSpawnPosition((SpawnType)st, pos);
				}
				
				// The slot index is passed to Create, so an enemy knows its own pool position.
				enemy[next_enemy].Create(spawn_pos, next_enemy, et, st, e_id);
				num_enemies++;
				int idx = next_enemy;
				FindNextEnemy();
				return idx;
			}
			return -1;
		}
		
		/// <summary>
		/// Enemies brought in during play (destroyers) have no room entity and no spawn pattern.
		/// </summary>
		public int CreateEnemy(Vector2 pos, EnemyType et)
		{
			return CreateEnemy(pos, et, 0, -1);
		}
		
		/// <summary>
		/// Linear scan from slot 0, so the lowest free slot is reused first; -1 when the pool is
		/// full.
		/// </summary>
		public void FindNextEnemy()
		{
			if (num_enemies < MAX_ENEMIES)
			{
				for (int i=0; i<MAX_ENEMIES; i++)
				{
					if (!enemy[i].alive)
					{
						next_enemy = i;
						return;
					}
				}
			}
			next_enemy = -1;
		}
		
		/// <summary>
		/// Each live enemy moves, fires and then pushes against the other enemies and the player.
		/// Contact waits until the enemy's tile has faded in past Enemy.FADE_COLLIDE_TOL, so an
		/// enemy still appearing can't hurt the player.
		/// </summary>
		public void Update()
		{
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				if (enemy[i].alive)
				{
					enemy[i].Update();
					if (game.cur_map.cur_room.fade[enemy[i].tile_idx] > Enemy.FADE_COLLIDE_TOL)
					{
						enemy[i].CollideWithEnemyOrPlayer();
					}
				}
			}
		}
		
		/// <summary>
		/// Runs while the wave's room fades in, flickering each enemy in with its tile.
		/// </summary>
		public void SpawnSparkle()
		{
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				if (enemy[i].alive)
				{
					enemy[i].AddSparkle();
				}
			}
		}
		
		/// <summary>
		/// True once no enemy is left alive, which ends a normal wave.
		/// </summary>
		public bool EnemiesDestroyed()
		{
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				if (enemy[i].alive)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Sum of the toughness of every live enemy; the destroyer timer runs faster as it drops.
		/// </summary>
		public int EnemyToughness()
		{
			int t = 0;
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				if (enemy[i].alive)
				{
					t += enemy[i].toughness;
				}
			}
			return t;
		}
		
		/// <summary>
		/// The live enemy nearest to pos within range, or null when there is none.
		/// </summary>
		public Enemy ClosestEnemy(Vector2 pos, float range)
		{
			Enemy closest = null;
			float closest_dist = range * range;
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				if (enemy[i].alive)
				{
					float dist = (enemy[i].position - pos).sqrMagnitude;
					if (dist < closest_dist)
					{
						closest_dist = dist;
						closest = enemy[i];
					}
				}
			}
			return closest;
		}
		
		/// <summary>
		/// Distance from pos to the nearest live enemy; float.MaxValue when there is none, so any
		/// range test passes.
		/// </summary>
		public float ClosestEnemyDist(Vector2 pos)
		{
			float closest_dist = float.MaxValue;
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				if (enemy[i].alive)
				{
					float dist = (enemy[i].position - pos).magnitude;
					if (dist < closest_dist)
					{
						closest_dist = dist;
					}
				}
			}
			return closest_dist;
		}
		
		/// <summary>
		/// Position of the nearest live enemy within range that is not invulnerable (drawn with its
		/// shield); Vector2.zero means no target.
		/// </summary>
		public Vector2 ClosestUnShieldedEnemyPos(Vector2 pos, float range)
		{
			Vector2 closest_pos = Vector2.zero;
			float closest_dist = range * range;
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				if (enemy[i].alive && !enemy[i].invuln)
				{
					float dist = (enemy[i].position - pos).sqrMagnitude;
					if (dist < closest_dist)
					{
						closest_dist = dist;
						closest_pos = enemy[i].position;
					}
				}
			}
			return closest_pos;
		}
		
		public bool TileHasEnemy(int tile_idx)
		{
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				if (enemy[i].alive && enemy[i].tile_idx == tile_idx)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Takes count live enemies, picked at random, out of the room without score or effects, so
		/// a revisited room comes back short the enemies already destroyed there.
		/// </summary>
		public void RemoveRandomEnemies(int count)
		{
			for (int n=0; n<count; n++)
			{
				if (EnemiesDestroyed())
				{
					break;
				}
				
				// From a random slot, the next live one is taken.
				int i = UnityEngine.Random.Range(0, MAX_ENEMIES);
				while (!enemy[i].alive)
				{
					i = (i + 1) % MAX_ENEMIES;
				}
				enemy[i].DestroySimple();
			}
			FindNextEnemy();
		}
		
		/// <summary>
		/// Moves every live enemy to a random free floor tile away from the player.
		/// </summary>
		public void RedistributeEnemies()
		{
			for (int i=0; i<MAX_ENEMIES; i++)
			{
				if (enemy[i].alive)
				{
					enemy[i].RedistributeSimple();
				}
			}
		}
	}
}

/*
 * Keeps a fixed pool of projectiles allocated once in the constructor and reused. Each create call
 * fills the slot at next_projectile, raises the live count and then scans for the next free slot.
 * Update and UpdateColor pass per-frame work only to live entries.
 */
using UnityEngine;
using Ralvelia;

namespace Ralvelia
{
	public class ProjManager 
	{
		public static int MAX_PROJECTILES = 200;
		
		public int num_projectiles;
		public int num_enemy_projectiles;
		public int num_player_projectiles;
		public int next_projectile;
		public Projectile[] projectile;
	
		public RGame game;
	
		public ProjManager(RGame g)
		{
			game = g;
			// Every slot is filled up front, so creating a projectile reuses an object rather than
			// allocating.
			projectile = new Projectile[MAX_PROJECTILES];
			for (int i=0; i<MAX_PROJECTILES; i++) 
			{
				projectile[i] = new Projectile(game);
			}
		}
	
		public void DestroyAll() 
		{
			for (int i=0; i<MAX_PROJECTILES; i++) 
			{
				projectile[i].alive = false;
			}
			num_projectiles = 0;
		}
	
		public void FadeAway() 
		{
			for (int i=0; i<MAX_PROJECTILES; i++) 
			{
				if (projectile[i].alive) 
				{
					// Sets the flag only; the projectile stays alive here.
					projectile[i].fading_away = true;
				}
			}	
		}
	
		public int CreateEnemyProjectile(Vector2 pos, float rot, ProjectileType pt, float hue, float lt)
		{
			// With the default size, creation is refused once 199 projectiles are counted, and -1
			// is returned instead of an index.
			if (num_projectiles < MAX_PROJECTILES-1) 
			{
				projectile[next_projectile].CreateEnemyProj(next_projectile,  pos, rot, pt, hue, lt);
				num_projectiles++;	
				// Saved before FindNextProjectile moves next_projectile to another slot.
				int ret = next_projectile;
				FindNextProjectile();
				return ret;
			} 
			else
			{
				return -1;
			}			
		}
		
		public int CreatePlayerProjectile(Vector2 pos, float rot, ProjectileType pt)
		{
			if (num_projectiles < MAX_PROJECTILES-1) 
			{
				projectile[next_projectile].CreatePlayerProj(next_projectile,  pos, rot, pt);
				num_projectiles++;	
				int ret = next_projectile;
				FindNextProjectile();
				return ret;
			} 
			else 
			{
				Debug.Log("No valid next projectile");	
				return -1;	
			}			
		}
	
		public void FindNextProjectile() 
		{
			if (num_projectiles < MAX_PROJECTILES) 
			{
				// Picks the lowest-index dead slot; if every slot is alive, next_projectile keeps
				// its old value.
				for (int i=0; i<MAX_PROJECTILES; i++) 
				{
					if (!projectile[i].alive) 
					{
						next_projectile = i;
						break;
					}
				}
			} 
			else 
			{
				Debug.Log("Can't find a next projectile");	
				next_projectile = -1;
			}		
		}
	
		public void Update()
		{
			for (int i=0; i<MAX_PROJECTILES; i++) 
			{
				if (projectile[i].alive) 
				{
					projectile[i].Update();
				}
			}
		}

		public void UpdateColor()
		{
			for (int i=0; i<MAX_PROJECTILES; i++) 
			{
				if (projectile[i].alive) 
				{
					projectile[i].UpdateColor();
				}
			}

		}
	}
}

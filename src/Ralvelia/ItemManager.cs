/*
 * Keeps a fixed pool of MAX_ITEMS Item objects that are built once in the constructor and reused
 * by toggling their alive flag. CreateItem fills the slot that next_item points at, and
 * FindNextItem then scans for the lowest free slot. The per-frame and room methods loop over every
 * slot and act only on live items.
 */
using UnityEngine;

namespace Ralvelia
{
	public class ItemManager
	{
		public static int MAX_ITEMS = 64;
		
		public int num_items;
		public int next_item;
		
		public Item[] item;
		
		public RGame game;
		
		public ItemManager(RGame g)
		{
			game = g;
			item = new Item[MAX_ITEMS];
			
			for (int i=0; i<MAX_ITEMS; i++)
				item[i] = new Item(game);
		}
		
		/// <summary>
		/// Every slot is free afterwards, so next_item points at the first again, also when a full
		/// pool had left it at -1.
		/// </summary>
		public void DestroyAll()
		{
			for (int i=0; i<MAX_ITEMS; i++)
				item[i].alive = false;
			num_items = 0;
			next_item = 0;
		}
		
		public void FadeAway()
		{
			for (int i=0; i<MAX_ITEMS; i++)
			{
				if (item[i].alive) item[i].fading_away = true;
			}
		}
		
		/// <summary>
		/// Returns the slot index it used, or -1 when num_items has reached MAX_ITEMS. The index is
		/// saved before FindNextItem moves next_item on.
		/// </summary>
		public int CreateItem(Vector2 pos, ItemType it, int e_id)
		{
			if (num_items < MAX_ITEMS)
			{
				item[next_item].Create(pos, next_item, it, e_id);
				num_items ++;
				int idx = next_item;
				FindNextItem();
				return idx;
			}
			return -1;
		}
		
		/// <summary>
		/// Picks the lowest-index slot whose item is not alive, so freed slots are reused first. At
		/// MAX_ITEMS it sets -1, which CreateItem never indexes because it checks the same count
		/// first.
		/// </summary>
		public void FindNextItem()
		{
			if (num_items < MAX_ITEMS)
			{
				for (int i=0; i<MAX_ITEMS; i++)
				{
					if (!item[i].alive)
					{
						next_item = i;
						return;
					}
				}
			}
			else next_item = -1;
		}
		
		public void Update()
		{
			for (int i=0; i<MAX_ITEMS; i++)
			{
				if (item[i].alive)
				{
					item[i].Update();
					// Hidden items still update but skip the player collision check.
					if (!item[i].hidden)
						item[i].CollideWithPlayer();
				}
			}
		}
		
		public void UpdateColor()
		{
			for (int i=0; i<MAX_ITEMS; i++)
			{
				if (item[i].alive)
				{
					item[i].UpdateColor();
				}
			}
		}
		
		public void SpawnSparkle()
		{
			for (int i=0; i<MAX_ITEMS; i++)
			{
				if (item[i].alive)
				{
					if (item[i].type == ItemType.POD || item[i].type == ItemType.POD_SUPER)
					{
						item[i].Sparkle();
					}
				}
			}
		}
		
		public void UnveilHiddenItems(Room r)
		{
			for (int i=0; i<MAX_ITEMS; i++)
			{
				if (item[i].alive)
				{
					// tile_idx indexes the room's tile array, so a hidden item becomes visible
					// once its tile is FLOOR.
					if (item[i].hidden && r.tiles[item[i].tile_idx].collide == TileCollide.FLOOR)
						item[i].hidden = false;
				}
			}
		}
		
		public void MaybeHideItems(Room r)
		{
			for (int i=0; i<MAX_ITEMS; i++)
			{
				// Items that are fading away stay visible even when their tile is a wall.
				if (item[i].alive && !item[i].fading_away)
				{
					if (r.tiles[item[i].tile_idx].collide == TileCollide.WALL)
					{
						item[i].hidden = true;
					}
				}
			}
		}
	}
}

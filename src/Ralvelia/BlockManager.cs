/*
 * Manages a fixed pool of 64 Block objects that are created up front and reused through their
 * alive flags. CreateBlock fills the slot cached in next_block, raises num_blocks and then scans
 * for the next dead slot. DestroyAll and FadeAway act on the whole pool at once, and Update ticks
 * only the living blocks. FindOtherWarp finds the warp paired with a given one.
 */
using UnityEngine;

namespace Ralvelia
{
	public class BlockManager
	{
		public int num_blocks;
		/// <summary>
		/// Index of the free slot the next CreateBlock will use, or -1 when the pool counts as
		/// full.
		/// </summary>
		public int next_block;
		
		public Block[] block;
		
		public RGame game;
		
		public static int MAX_BLOCKS = 64;
		
		public BlockManager(RGame g)
		{
			int b;
			
			game = g;

			block = new Block[MAX_BLOCKS];
			for(b = 0; b < MAX_BLOCKS; b++)
			{
				block[b] = new Block(game);
			}			
		}
		
		public void DestroyAll()
		{
			for(int b = 0; b < MAX_BLOCKS; b++)
			{
				block[b].alive = false;
			}
			num_blocks = 0;
			next_block = 0;
		}
		
		public void FadeAway()
		{
			for(int b = 0; b < MAX_BLOCKS; b++)
			{
				if(block[b].alive)
				{
					block[b].fading_away = true;
				}
			}			
		}
		
		public int CreateBlock(int tile_idx, BlockType bt, int props, int rot, int e_id)
		{
			// Because num_blocks is checked first, the -1 stored in next_block when the pool is
			// full is never used as an index here.
			if(num_blocks < MAX_BLOCKS)
			{
				block[next_block].Create(tile_idx, bt, props, rot, next_block, e_id);
				num_blocks++;
				
				// Saved before FindNextBlock overwrites next_block with the following free slot.
				int rt = next_block;	      // keep track of index to return 
						
				FindNextBlock();               // find next open spot 
				
				return rt;
			}

			return -1;
		}
		
		public void FindNextBlock()
		{
			if(num_blocks < MAX_BLOCKS)
			{
				for(int b = 0; b < MAX_BLOCKS; b++)
				{
					if(!block[b].alive)
					{
						next_block = b;
						return;
					}
				}
			}
			else			
				next_block = -1;	// error 
		}		
		
		public void Update()
		{
			for(int b = 0; b < MAX_BLOCKS; b++)
			{
				if(block[b].alive)
				{				
					block[b].Update();
					
				}
			}
		}
		
		/// <summary>
		/// Returns the first living warp block whose sub_type matches and which sits on a different
		/// tile, or null if there is none.
		/// </summary>
		public Block FindOtherWarp(int tile_idx, int sub_type)
		{
			for(int b = 0; b < MAX_BLOCKS; b++)
			{
				if(block[b].alive)					
				{
					if((block[b].type == BlockType.WARP)
					 && (block[b].tile_idx != tile_idx)
					 && (block[b].sub_type == sub_type))
					{
						return block[b];
					}
				}
			}
			
			return null;
			
		}		
	}
}

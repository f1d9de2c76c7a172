/*
 * Converts sprite rectangles given in atlas pixels into normalized texture coordinates and sizes,
 * then looks up entries by name. InitAtlasInfo must run after width, height and coordinates are
 * set and before any lookup, because it allocates the arrays the other members read.
 */
using UnityEngine;

namespace Ralvelia
{
	public class GameAtlas
	{
		public int width;
		public int height;
		public AtlasCoord[] coordinates;
		public int num_entries;
		public Vector2[] left_top;
		public Vector2[] right_bottom;
		public Vector2[] sprite_size;
		public string[] names;
		
		public GameAtlas()
		{
		}
		
		public void InitAtlasInfo()
		{
			int i;
			num_entries = coordinates.Length;
			
			left_top = new Vector2[num_entries];
			right_bottom = new Vector2[num_entries];
			sprite_size = new Vector2[num_entries];
			names = new string[num_entries];
			
			// initialize atlas coordinate arrays
			for(i = 0; i < num_entries; i++)
			{
				left_top[i].x = (float) coordinates[i].left / (float) width;
				// The y coordinates are flipped because texture V runs upward from the bottom. For
				// a 256 by 256 atlas, a rect at left 64, top 0, 64 wide and 32 tall maps to x 0.25
				// to 0.5 and y 1.0 to 0.875.
				left_top[i].y = 1.0f - (float) coordinates[i].top / (float) height;
				
				right_bottom[i].x = (float) (coordinates[i].width + coordinates[i].left) / (float) width; 
				right_bottom[i].y = 1.0f - (float) (coordinates[i].height + coordinates[i].top) / (float) height; 
				sprite_size[i].x = coordinates[i].width;
				sprite_size[i].y = coordinates[i].height;
			}			
		}
		
		/// <summary>
		/// Linear search that returns the first entry whose name matches exactly, or -1 when none
		/// does.
		/// </summary>
		public int GetAtlasIndexFromName(string s)
		{
			int i;	
			int ret;
			
			ret = -1;
			
			for(i = 0; i < num_entries; i++)
			{
					
				if(s == names[i])
				{
					ret = i;
					break;
				}
			}
			
			return ret;
		}
	};
}

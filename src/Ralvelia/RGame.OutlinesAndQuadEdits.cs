/*
 * Writes screen-space quads into the shared vertices, colors and UVs buffers, four vertices per
 * quad starting at quadIndex * 4, and advances quadIndex after each one. Y is negated on the way
 * in, so callers work with y growing downward. To edit a group of quads, a caller saves quadIndex,
 * draws, then passes the saved value as old_index to a PreviousQuads method, which touches only
 * the quads added since. The outline methods reduce a shape to one DrawQuadLine call per edge.
 */
using UnityEngine;

namespace Ralvelia
{
	public partial class RGame
	{	

		/// <summary>
		/// Draws count segments, so position and corner need count + 1 entries. Each quad joins
		/// point i to point i+1, and its second edge is offset by corner. For example, position[0]
		/// = (0,0) with corner[0] = (2,3) stores (0,0) and (-2,3).
		/// </summary>
		public void DrawLineStripInner(int count, Vector2[] position, Vector2[] corner, float thickness, Color c, int tex_index)
		{
			// This check is all or nothing, so nothing is drawn if fewer than count quads are
			// free. With numTotalQuads 100 and quadIndex 98, count 3 returns (98 > 97), while
			// count 2 draws quads 98 and 99.
			if(quadIndex > numTotalQuads - count)
			{
				return;
			}
			
			
			int i, index;
			for(i = 0; i < count; i++)
			{
				index = quadIndex * 4;
				vertices[index + 3].x = position[i].x;
				vertices[index + 3].y = -position[i].y;
				vertices[index + 2].x = position[i].x - corner[i].x;
				vertices[index + 2].y = -position[i].y + corner[i].y;
				vertices[index + 1].x = position[i + 1].x;
				vertices[index + 1].y = -position[i + 1].y;
				vertices[index].x = position[i + 1].x - corner[i + 1].x;
				vertices[index].y = -position[i + 1].y + corner[i + 1].y;
				
				vertices[index].z = vertices[index + 1].z = vertices[index + 2].z = vertices[index + 3].z = z_offset;           
				colors[index] = colors[index + 1] = colors[index + 2] = colors[index + 3] = c;
				// Each segment maps the full rectangle of atlas cell tex_index, from left_top to
				// right_bottom, onto its four corners.
				UVs[index].x = cur_atlas.left_top[tex_index].x;
				UVs[index + 1].x = cur_atlas.left_top[tex_index].x;
				UVs[index + 2].x = cur_atlas.right_bottom[tex_index].x;
				UVs[index + 3].x = cur_atlas.right_bottom[tex_index].x;
				UVs[index].y = cur_atlas.left_top[tex_index].y;
				UVs[index + 1].y = cur_atlas.right_bottom[tex_index].y;
				UVs[index + 2].y = cur_atlas.right_bottom[tex_index].y;
				UVs[index + 3].y = cur_atlas.left_top[tex_index].y;
		
				quadIndex ++;
			}
		}
		
		/// <summary>
		/// Here w and h are half-extents, so the quad is 2w by 2h, centred on position. Position
		/// (10,5) with w 2 and h 1 gives x from 8 to 12 and stored y from -6 to -4. The alpha a
		/// replaces c.a, and the UVs cover the whole texture from 0 to 1. If the buffer is full,
		/// the call does nothing.
		/// </summary>
		public void DrawTileFull(Vector2 position, float w, float h, Color c, float a)
		{
			if(quadIndex < numTotalQuads)
			{
				c.a = a;
				int index = quadIndex * 4;
				vertices[index].x = position.x - w;
				vertices[index + 1].x = position.x - w;
				vertices[index + 2].x = position.x + w;
				vertices[index + 3].x = position.x + w;
				
				vertices[index].y = -position.y - h;
				vertices[index + 1].y = -position.y + h;
				vertices[index + 2].y = -position.y + h;
				vertices[index + 3].y = -position.y - h;
				
				vertices[index].z = vertices[index + 1].z = vertices[index + 2].z = vertices[index + 3].z = z_offset;           
				colors[index] = colors[index + 1] = colors[index + 2] = colors[index + 3] = c;
				UVs[index].x = 0.0f;
				UVs[index + 1].x = 0.0f;
				UVs[index + 2].x = 1.0f;
				UVs[index + 3].x = 1.0f;
				UVs[index + 2].y = 1.0f;
				UVs[index + 3].y = 0.0f;
				UVs[index].y = 0.0f;
				UVs[index + 1].y = 1.0f;
				
				
				quadIndex ++;
			}
		}
		
		
		
		public void PreviousQuadsOffset(int old_index, Vector2 offset)
		{
			// Offset y is negated to match the flipped storage, and the offset is then subtracted.
			// So (3,4) moves quads 3 left and 4 toward smaller caller y.
			offset.y *= -1.0f;
			int vert_index, j, k;
			// This covers quads old_index through quadIndex - 1. If old_index is at or past
			// quadIndex, nothing changes.
			for(k = quadIndex - 1; k >= old_index; k--)
			{
				vert_index = k * 4;
				for(j = 0; j < 4; j++)
				{
					vertices[vert_index + j].x -= offset.x;
					vertices[vert_index + j].y -= offset.y;
					
				}
			}
		}
		
		public void PreviousQuadsRotate(int old_index, Vector2 position, float rotation)
		{
			int vert_index, j, k;
			
			float x1, y1;
			// Rotation is in radians. It is a standard 2D rotation about position, done in the
			// stored y-up space.
			float sin_t = Mathf.Sin(rotation);
			float cos_t = Mathf.Cos(rotation);
			
			position.y *= -1.0f;
			for(k = quadIndex - 1; k >= old_index; k--)
			{
				vert_index = k * 4;
				for(j = 0; j < 4; j++)
				{
					x1 = vertices[vert_index + j].x - position.x;
					y1 = vertices[vert_index + j].y - position.y;
					vertices[vert_index + j].x = position.x + cos_t * x1 - sin_t * y1;
					vertices[vert_index + j].y = position.y + sin_t * x1 + cos_t * y1;
				}
			}
		}
		
		
		/// <summary>
		/// This scales uniformly about position. Scale 2 around the origin turns the stored vertex
		/// (1,-1) into (2,-2).
		/// </summary>
		public void PreviousQuadsScale(int old_index, Vector2 position, float scale)
		{
			int vert_index, j, k;
			
			float x1, y1;
			
			position.y *= -1.0f;
			for(k = quadIndex - 1; k >= old_index; k--)
			{
				vert_index = k * 4;
				for(j = 0; j < 4; j++)
				{
					x1 = vertices[vert_index + j].x - position.x;
					y1 = vertices[vert_index + j].y - position.y;
					vertices[vert_index + j].x = position.x + scale * x1;
					vertices[vert_index + j].y = position.y + scale * y1;
				}
			}
		}
		
		/// <summary>
		/// Here x and y are scaled separately about the same pivot.
		/// </summary>
		public void PreviousQuadsScale(int old_index, Vector2 position, float sx, float sy)
		{
			int vert_index, j, k;
			
			float x1, y1;
			
			position.y *= -1.0f;
			for(k = quadIndex - 1; k >= old_index; k--)
			{
				vert_index = k * 4;
				for(j = 0; j < 4; j++)
				{
					x1 = vertices[vert_index + j].x - position.x;
					y1 = vertices[vert_index + j].y - position.y;
					vertices[vert_index + j].x = position.x + sx * x1;
					vertices[vert_index + j].y = position.y + sy * y1;
				}
			}
		}
		
		public void PreviousQuadsAlpha(int old_index, float alpha)
		{
			int vert_index;
			
			
			for(int k = quadIndex - 1; k >= old_index; k--)
			{
				vert_index = k * 4;
				// Vertex 0's alpha times alpha is copied to all four vertices, so any alpha that
				// differed per vertex becomes vertex 0's.
				colors[vert_index].a = colors[vert_index + 1].a = colors[vert_index + 2].a = colors[vert_index + 3].a = colors[vert_index].a * alpha;
				
			}
		}
		
		public void PreviousQuadsColor(int old_index, Color c)
		{
			int vert_index;
			
			
			for(int k = quadIndex - 1; k >= old_index; k--)
			{
				vert_index = k * 4;
				// Only vertex 0 is tinted, then copied to the other three, so the quad ends up one
				// flat colour.
				colors[vert_index].r *= c.r;
				colors[vert_index].g *= c.g;
				colors[vert_index].b *= c.b;
				colors[vert_index].a *= c.a;
				colors[vert_index + 1] = colors[vert_index + 2] = colors[vert_index + 3] = colors[vert_index];
				
			}
		}
		
		public void PreviousQuadsModify(int old_index, Vector2 position, float rotation, float scale, float alpha)
		{
			
			int vert_index, j, k;
			
			float x1, y1;
			// Scale is folded into sin and cos, so one pass both rotates and scales. For rotation
			// 0 and scale 2, cos_t is 2 and sin_t is 0, which simply doubles every offset.
			float sin_t = scale * Mathf.Sin(rotation);
			float cos_t = scale * Mathf.Cos(rotation);
			
			position.y *= -1.0f;
			for(k = quadIndex - 1; k >= old_index; k--)
			{
				vert_index = k * 4;
				
				for(j = 0; j < 4; j++)
				{
					x1 = vertices[vert_index + j].x - position.x;
					y1 = vertices[vert_index + j].y - position.y;
					vertices[vert_index + j].x = position.x + cos_t * x1 - sin_t * y1;
					vertices[vert_index + j].y = position.y + sin_t * x1 + cos_t * y1;
				}
				colors[vert_index].a = colors[vert_index + 1].a = colors[vert_index + 2].a = colors[vert_index + 3].a = colors[vert_index].a * alpha;
			}
			
		}
		
		/// <summary>
		/// This closes the shape with edges 0-1, 1-2, 2-3 and 3-0, so it needs at least four
		/// points.
		/// </summary>
		public void DrawQuad4Outline(Vector2[] position, Color c, float thickness, int tex_index)
    	{
			for(int i = 0; i < 4; i++)
			{
				if(i < 3)
				{
					DrawQuadLine(position[i], position[i + 1], thickness, c, tex_index);
				}
				else
				{
					DrawQuadLine(position[i], position[0], thickness, c, tex_index);
				}
			}
    	}
		
		/// <summary>
		/// The corners go corner1, (corner2.x, corner1.y), corner2, then (corner1.x, corner2.y), so
		/// consecutive points share an axis-aligned side.
		/// </summary>
		public void DrawBoxOutline(Vector2 corner1, Vector2 corner2, Color c, float thickness, int tex_index)
    	{
			  Vector2[] points = new Vector2[4];
			  
			  points[0].x = corner1.x;
			  points[0].y = corner1.y;
			  
			  points[1].x = corner2.x;
			  points[1].y = corner1.y;
			  
			  points[2].x = corner2.x;
			  points[2].y = corner2.y;
			  
			  points[3].x = corner1.x;
			  points[3].y = corner2.y;
			
				DrawQuad4Outline(points, c, thickness, tex_index);	
    	}
	
		 /// <summary>
		 /// This draws the closed triangle edges 0-1, 1-2 and 2-0 from the first three points.
		 /// </summary>
		 public void DrawTri3Outline(Vector2[] position, Color c, float thickness, int tex_index)
    	{
			for(int i = 0; i < 3; i++)
			{
				if(i < 2)
				{
					DrawQuadLine(position[i], position[i + 1], thickness, c, tex_index);
				}
				else
				{
					DrawQuadLine(position[i], position[0], thickness, c, tex_index);
				}
			}
		
    	}
	
		/// <summary>
		/// This is an open polyline: n points give n - 1 segments, and fewer than two points draw
		/// nothing.
		/// </summary>
		public void DrawPolyOutline(Vector2[] position, Color c, float thickness, int tex_index)
    	{
			for(int i = 0; i < position.Length - 1; i++)
			{	
				DrawQuadLine(position[i], position[i + 1], thickness, c, tex_index);
				
			}
			
    	}
	
		public void DrawPolyOutlineLoop(Vector2[] position, Color c, float thickness, int tex_index)
    	{
			int l = position.Length;
			for(int i = 0; i < l; i++)
			{	
				// The modulo joins the last point back to the first. An empty array draws nothing.
				DrawQuadLine(position[i], position[(i+1) % l], thickness, c, tex_index);
				
			}
			
    	}
	
	
		public void DrawPolyOutlinePairs(Vector2[] position, Color c, float thickness, int tex_index)
    	{
			// This draws separate pairs 0-1, 2-3 and so on. With five points, point 4 is ignored.
			for(int i = 0; i < position.Length - 1; i += 2)
			{	
				DrawQuadLine(position[i], position[i + 1], thickness, c, tex_index);
				
			}
			
    	}
		
	}
}

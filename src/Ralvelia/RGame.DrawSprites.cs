/*
 * Fills a shared quad batch for text, sprite, band and shadow drawing. Each quad writer puts four
 * vertices, four colors and four UVs into the vertices, colors and UVs arrays at slot quadIndex*4,
 * then advances quadIndex, so calls append in call order and quads past numTotalQuads are silently
 * dropped. Positions arrive in a y-down space and each vertex stores the negated y. Corners are
 * written bottom-left, top-left, top-right, bottom-right in the resulting y-up space, with UVs
 * taken from cur_atlas or cur_font rectangles. DrawWavesFan drives DrawCornerQuad per corner,
 * which emits bands through DrawDoubleOffsetQuad before the new quads go to PreviousQuadsRotate.
 */
using UnityEngine;

namespace Ralvelia
{
	
	public partial class RGame {

		/// <summary>
		/// Draws the string align to the center.
		/// </summary>
		/// <param name='s'>
		/// The string to draw.
		/// </param>
		/// <param name='position'>
		/// The position.
		/// </param>
		/// <param name='scale'>
		/// The scale.
		/// </param>
		/// <param name='c'>
		/// The color.
		/// </param>
		public void DrawStringAlignCenter(string s,Vector2 position,float scale,Color c){
			// Lays out the string in two passes: the first sums the advances to move the pen left
			// by half the total width, the second emits one glyph quad per character. Example:
			// advances 10 and 6 at scale 2 give a width of 32, so the pen starts 16 units left of
			// the offset position.
			int s_index=0;
			// The font offsets are applied before centering and are scaled with the text, so they
			// move the whole string equally.
			position.y-=STRING_OFFSETY*scale;
			position.x+=STRING_OFFSETX*scale;
			for(int i=0;i<s.Length;i++){
				// s_index is the character's UTF-16 code, used directly as the index into every
				// cur_font table, so each character in the string needs an entry in those tables.
				s_index=s[i];
				position.x-=cur_font.text_advance[s_index]*scale*0.5f;}
			for(int i=0;i<s.Length;i++){
				s_index=s[i];
				// Spaces produce no quad but still advance the pen further down. When the batch is
				// full, later glyphs are skipped while the pen keeps moving.
				if(s[i]!=' '&& quadIndex<numTotalQuads){
					int v_index=quadIndex*4;
					vertices[v_index].x=position.x+cur_font.text_offset[s_index].x*scale;
					vertices[v_index+1].x=position.x+cur_font.text_offset[s_index].x*scale;
					vertices[v_index+2].x=position.x+cur_font.text_offset[s_index].x*scale+cur_font.text_width_height[s_index].x*scale;
					vertices[v_index+3].x=position.x+cur_font.text_offset[s_index].x*scale+cur_font.text_width_height[s_index].x*scale;
					// The glyph top is position.y plus the scaled y offset in y-down terms.
					// Vertices 0 and 3 sit one scaled glyph height further down, which after
					// negation is lower in the y-up mesh.
					vertices[v_index].y=-(position.y+cur_font.text_offset[s_index].y*scale)-cur_font.text_width_height[s_index].y*scale;
					vertices[v_index+1].y=-(position.y+cur_font.text_offset[s_index].y*scale);
					vertices[v_index+2].y=-(position.y+cur_font.text_offset[s_index].y*scale);
					vertices[v_index+3].y=-(position.y+cur_font.text_offset[s_index].y*scale)-cur_font.text_width_height[s_index].y*scale;
					vertices[v_index].z=vertices[v_index+1].z=vertices[v_index+2].z=vertices[v_index+3].z=z_offset;
					colors[v_index]=colors[v_index+1]=colors[v_index+2]=colors[v_index+3]=c;
					// UVs follow the corner order: vertices 0 and 1 take the left u, 2 and 3 the
					// right u, and the top corners 1 and 2 take left_top.y.
					UVs[v_index].x=cur_font.text_left_top[s_index].x;
					UVs[v_index+1].x=cur_font.text_left_top[s_index].x;
					UVs[v_index+2].x=cur_font.text_right_bottom[s_index].x;
					UVs[v_index+3].x=cur_font.text_right_bottom[s_index].x;
					UVs[v_index+2].y=cur_font.text_left_top[s_index].y;
					UVs[v_index+3].y=cur_font.text_right_bottom[s_index].y;
					UVs[v_index].y=cur_font.text_right_bottom[s_index].y;
					UVs[v_index+1].y=cur_font.text_left_top[s_index].y;
					quadIndex++;}
				// The advance sits outside the quad check, so spacing is the same whether or not
				// the glyph was written.
				position.x+=cur_font.text_advance[s_index]*scale;}
		}
		
		/// <summary>
		/// Draws the sprite rotated.
		/// </summary>
		/// <param name='position'>
		/// Position.
		/// </param>
		/// <param name='scale'>
		/// Scale.
		/// </param>
		/// <param name='rotation'>
		/// Rotation.
		/// </param>
		/// <param name='c'>
		/// The color.
		/// </param>
		/// <param name='tex_index'>
		/// Tex_index.
		/// </param>
		public void DrawSpriteRotated(Vector2 position,Vector2 scale,float rotation,Color c,int tex_index)
		{
			// scale is relative to the atlas sprite size and acts as a half extent. A scale of
			// (1,1) on a sprite of size (8,4) spans 16 by 8 units around position.
			scale.x*=cur_atlas.sprite_size[tex_index].x;
			scale.y*=cur_atlas.sprite_size[tex_index].y;
			// When the batch is full the call writes nothing and leaves quadIndex unchanged.
			if (quadIndex<numTotalQuads)
			{
				// par and perp are the sine and cosine of rotation in radians. Each corner is the
				// local offset (±scale.x, ±scale.y) rotated by -rotation in the y-up mesh space.
				// With rotation 0, sin is 0 and cos is 1, so the corners reduce to position ±
				// scale as in DrawSprite.
				float par=Mathf.Sin(rotation);
				float perp=Mathf.Cos(rotation);
				int index=quadIndex*4;
				// Vertex 0 is local (-sx,-sy): x becomes -cos*sx - sin*sy and y becomes sin*sx -
				// cos*sy, relative to (position.x, -position.y).
				vertices[index].x=position.x-perp*scale.x-par*scale.y;
				vertices[index+1].x=position.x-perp*scale.x+par*scale.y;
				vertices[index+2].x=position.x+perp*scale.x+par*scale.y;
				vertices[index+3].x=position.x+perp*scale.x-par*scale.y;
				vertices[index].y=-position.y-perp*scale.y+par*scale.x;
				vertices[index+1].y=-position.y+perp*scale.y+par*scale.x;
				vertices[index+2].y=-position.y+perp*scale.y-par*scale.x;
				vertices[index+3].y=-position.y-perp*scale.y-par*scale.x;
				vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
				colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
				// The UV rectangle is mapped unrotated onto the corner order, so the texture turns
				// with the quad.
				UVs[index].x=cur_atlas.left_top[tex_index].x;
				UVs[index+1].x=cur_atlas.left_top[tex_index].x;
				UVs[index+2].x=cur_atlas.right_bottom[tex_index].x;
				UVs[index+3].x=cur_atlas.right_bottom[tex_index].x;
				UVs[index+2].y=cur_atlas.left_top[tex_index].y;
				UVs[index+3].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index+1].y=cur_atlas.left_top[tex_index].y;
				quadIndex++;}
			
		}
		
		/// <summary>
		/// Draws the sprite rotated with a flipped option.
		/// </summary>
		/// <param name='position'>
		/// Position.
		/// </param>
		/// <param name='scale'>
		/// Scale.
		/// </param>
		/// <param name='rotation'>
		/// Rotation.
		/// </param>
		/// <param name='c'>
		/// The color.
		/// </param>
		/// <param name='tex_index'>
		/// Tex_index.
		/// </param>
		/// <param name='flip'>
		/// Flip.
		/// </param>
		public void DrawSpriteRotated(
			Vector2 position, 
			Vector2 scale,
			float rotation,
			Color c,
			int tex_index,
			bool flip)
		{
			// The geometry is identical to the overload above; only the UV x assignment depends on
			// flip.
			scale.x*=cur_atlas.sprite_size[tex_index].x;
			scale.y*=cur_atlas.sprite_size[tex_index].y;
			if (quadIndex<numTotalQuads)
			{
				float par=Mathf.Sin(rotation);
				float perp=Mathf.Cos(rotation);
				int index=quadIndex*4;
				vertices[index].x=position.x-perp*scale.x-par*scale.y;
				vertices[index+1].x=position.x-perp*scale.x+par*scale.y;
				vertices[index+2].x=position.x+perp*scale.x+par*scale.y;
				vertices[index+3].x=position.x+perp*scale.x-par*scale.y;
				vertices[index].y=-position.y-perp*scale.y+par*scale.x;
				vertices[index+1].y=-position.y+perp*scale.y+par*scale.x;
				vertices[index+2].y=-position.y+perp*scale.y-par*scale.x;
				vertices[index+3].y=-position.y-perp*scale.y-par*scale.x;
				vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
				colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
				// Flipping swaps the left and right u values between the two vertex columns. This
				// mirrors the texture horizontally inside the rotated quad without moving any
				// vertex.
				if (flip)
				{
					UVs[index+2].x=cur_atlas.left_top[tex_index].x;
					UVs[index+3].x=cur_atlas.left_top[tex_index].x;
					UVs[index].x=cur_atlas.right_bottom[tex_index].x;
					UVs[index+1].x=cur_atlas.right_bottom[tex_index].x;
				}
				else
				{
					UVs[index].x=cur_atlas.left_top[tex_index].x;
					UVs[index+1].x=cur_atlas.left_top[tex_index].x;
					UVs[index+2].x=cur_atlas.right_bottom[tex_index].x;
					UVs[index+3].x=cur_atlas.right_bottom[tex_index].x;
				}
				UVs[index+2].y=cur_atlas.left_top[tex_index].y;
				UVs[index+3].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index+1].y=cur_atlas.left_top[tex_index].y;
				quadIndex++;}
		}
		
		/// <summary>
		/// Draws the sprite rotated around the middle of one of its edges.
		/// </summary>
		/// <param name='position'>
		/// Position.
		/// </param>
		/// <param name='scale'>
		/// Scale.
		/// </param>
		/// <param name='rotation'>
		/// Rotation.
		/// </param>
		/// <param name='c'>
		/// The color.
		/// </param>
		/// <param name='tex_index'>
		/// Tex_index.
		/// </param>
		/// <param name='flip'>
		/// Flip.
		/// </param>
		public void DrawSpriteRotatedOffset(
			Vector2 position, 
			Vector2 scale,
			float rotation,
			Color c,
			int tex_index,
			bool flip)
		{
			scale.x*=cur_atlas.sprite_size[tex_index].x;
			// Height is doubled because the quad extends to only one side of position, so its full
			// height matches the 2*scale.y extent of DrawSpriteRotated.
			scale.y*=cur_atlas.sprite_size[tex_index].y*2f;
			if (quadIndex<numTotalQuads)
			{
				float par=Mathf.Sin(rotation);
				float perp=Mathf.Cos(rotation);
				int index=quadIndex*4;
				// Vertices 1 and 2 drop the scale.y term, so they are the rotated points (-sx,0)
				// and (sx,0). Position is the middle of the quad's top edge in y-up space, the
				// quad hangs a full doubled scale.y below it, and rotation turns it about that
				// point.
				vertices[index].x=position.x-perp*scale.x-par*scale.y;
				vertices[index+1].x=position.x-perp*scale.x;
				vertices[index+2].x=position.x+perp*scale.x;
				vertices[index+3].x=position.x+perp*scale.x-par*scale.y;
				vertices[index].y=-position.y-perp*scale.y+par*scale.x;
				vertices[index+1].y=-position.y+par*scale.x;
				vertices[index+2].y=-position.y-par*scale.x;
				vertices[index+3].y=-position.y-perp*scale.y-par*scale.x;
				vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
				colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
				if (flip)
				{
					UVs[index+2].x=cur_atlas.left_top[tex_index].x;
					UVs[index+3].x=cur_atlas.left_top[tex_index].x;
					UVs[index].x=cur_atlas.right_bottom[tex_index].x;
					UVs[index+1].x=cur_atlas.right_bottom[tex_index].x;
				}
				else
				{
					UVs[index].x=cur_atlas.left_top[tex_index].x;
					UVs[index+1].x=cur_atlas.left_top[tex_index].x;
					UVs[index+2].x=cur_atlas.right_bottom[tex_index].x;
					UVs[index+3].x=cur_atlas.right_bottom[tex_index].x;
				}
				UVs[index+2].y=cur_atlas.left_top[tex_index].y;
				UVs[index+3].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index+1].y=cur_atlas.left_top[tex_index].y;
				quadIndex++;}
		}
		
		/// <summary>
		/// Draws the sprite rotated reversed, flipping the quad.
		/// </summary>
		/// <param name='position'>
		/// Position.
		/// </param>
		/// <param name='scale'>
		/// Scale.
		/// </param>
		/// <param name='rotation'>
		/// Rotation.
		/// </param>
		/// <param name='c'>
		/// The color.
		/// </param>
		/// <param name='tex_index'>
		/// Tex_index.
		/// </param>
		/// <param name='flip'>
		/// Flip.
		/// </param>
		public void DrawSpriteRotatedOffset2(
			Vector2 position, 
			Vector2 scale,
			float rotation,
			Color c,
			int tex_index,
			bool flip)
		{
			scale.x*=cur_atlas.sprite_size[tex_index].x;
			scale.y*=cur_atlas.sprite_size[tex_index].y*2f;
			// rotation is advanced by DEGREES_180 before the sine and cosine are taken; the corner
			// formulas below match DrawSpriteRotatedOffset, so the pivot is still the edge
			// midpoint at position.
			rotation=rotation+DEGREES_180;
			if (quadIndex<numTotalQuads)
			{
				float par=Mathf.Sin(rotation);
				float perp=Mathf.Cos(rotation);
				int index=quadIndex*4;
				vertices[index].x=position.x-perp*scale.x-par*scale.y;
				vertices[index+1].x=position.x-perp*scale.x;
				vertices[index+2].x=position.x+perp*scale.x;
				vertices[index+3].x=position.x+perp*scale.x-par*scale.y;
				vertices[index].y=-position.y-perp*scale.y+par*scale.x;
				vertices[index+1].y=-position.y+par*scale.x;
				vertices[index+2].y=-position.y-par*scale.x;
				vertices[index+3].y=-position.y-perp*scale.y-par*scale.x;
				vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
				colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
				if (flip)
				{
					UVs[index+2].x=cur_atlas.left_top[tex_index].x;
					UVs[index+3].x=cur_atlas.left_top[tex_index].x;
					UVs[index].x=cur_atlas.right_bottom[tex_index].x;
					UVs[index+1].x=cur_atlas.right_bottom[tex_index].x;
				}
				else
				{
					UVs[index].x=cur_atlas.left_top[tex_index].x;
					UVs[index+1].x=cur_atlas.left_top[tex_index].x;
					UVs[index+2].x=cur_atlas.right_bottom[tex_index].x;
					UVs[index+3].x=cur_atlas.right_bottom[tex_index].x;
				}
				// The v values are swapped relative to the other methods: corners 0 and 3 take
				// left_top.y and corners 1 and 2 take right_bottom.y, which flips the texture
				// vertically inside the quad.
				UVs[index+3].y=cur_atlas.left_top[tex_index].y;
				UVs[index+2].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index+1].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index].y=cur_atlas.left_top[tex_index].y;
				quadIndex++;}
		}
		
		/// <summary>
		/// Draws the sprite.
		/// </summary>
		/// <param name='position'>
		/// Position.
		/// </param>
		/// <param name='scale'>
		/// Scale.
		/// </param>
		/// <param name='c'>
		/// The color.
		/// </param>
		/// <param name='tex_index'>
		/// Tex_index.
		/// </param>
		public void DrawSprite(Vector2 position,Vector2 scale,Color c,int tex_index)
		{
			// This is the axis-aligned case with no trigonometry: the corners are position ± scale
			// after scaling by the atlas sprite size.
			scale.x*=cur_atlas.sprite_size[tex_index].x;
			scale.y*=cur_atlas.sprite_size[tex_index].y;
			if (quadIndex<numTotalQuads)
			{
				int index=quadIndex*4;
				vertices[index].x=position.x-scale.x;
				vertices[index+1].x=position.x-scale.x;
				vertices[index+2].x=position.x+scale.x;
				vertices[index+3].x=position.x+scale.x;
				vertices[index].y=-position.y-scale.y;
				vertices[index+1].y=-position.y+scale.y;
				vertices[index+2].y=-position.y+scale.y;
				vertices[index+3].y=-position.y-scale.y;
				vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
				colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
				UVs[index].x=cur_atlas.left_top[tex_index].x;
				UVs[index+1].x=cur_atlas.left_top[tex_index].x;
				UVs[index+2].x=cur_atlas.right_bottom[tex_index].x;
				UVs[index+3].x=cur_atlas.right_bottom[tex_index].x;
				UVs[index+2].y=cur_atlas.left_top[tex_index].y;
				UVs[index+3].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index+1].y=cur_atlas.left_top[tex_index].y;
				quadIndex++;}
		}
		
		/// <summary>
		/// Draws the sprite for UI.
		/// </summary>
		/// <param name='position'>
		/// Position.
		/// </param>
		/// <param name='w'>
		/// width.
		/// </param>
		/// <param name='h'>
		/// height.
		/// </param>
		/// <param name='c'>
		/// The color.
		/// </param>
		/// <param name='tex_index'>
		/// Tex_index.
		/// </param>
		public void DrawSpriteUI(Vector2 position,float w,float h,Color c,float a,int tex_index)
		{
			// w and h are multipliers of the sprite size and act as half extents, like scale in
			// DrawSprite.
			w=w*cur_atlas.sprite_size[tex_index].x;
			h=h*cur_atlas.sprite_size[tex_index].y;
			if (quadIndex<numTotalQuads)
			{
				// a replaces the color's alpha. Color is a struct, so only this local copy changes
				// and the caller's value is untouched.
				c.a=a;
				int index=quadIndex*4;
				vertices[index].x=position.x-w;
				vertices[index+1].x=position.x-w;
				vertices[index+2].x=position.x+w;
				vertices[index+3].x=position.x+w;
				vertices[index].y=-position.y-h;
				vertices[index+1].y=-position.y+h;
				vertices[index+2].y=-position.y+h;
				vertices[index+3].y=-position.y-h;
				vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
				colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
				UVs[index].x=cur_atlas.left_top[tex_index].x;
				UVs[index+1].x=cur_atlas.left_top[tex_index].x;
				UVs[index+2].x=cur_atlas.right_bottom[tex_index].x;
				UVs[index+3].x=cur_atlas.right_bottom[tex_index].x;
				UVs[index+2].y=cur_atlas.left_top[tex_index].y;
				UVs[index+3].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index+1].y=cur_atlas.left_top[tex_index].y;
				quadIndex++;}
		}
		
		/// <summary>
		/// Draws the sprite for UI, reversing the quad.
		/// </summary>
		/// <param name='position'>
		/// Position.
		/// </param>
		/// <param name='w'>
		/// width.
		/// </param>
		/// <param name='h'>
		/// height.
		/// </param>
		/// <param name='c'>
		/// The color.
		/// </param>
		/// <param name='tex_index'>
		/// Tex_index.
		/// </param>
		public void DrawSpriteUIFlip(Vector2 position,float w,float h,Color c,float a,int tex_index)
		{
			w=w*cur_atlas.sprite_size[tex_index].x;
			h=h*cur_atlas.sprite_size[tex_index].y;
			if (quadIndex<numTotalQuads)
			{
				// Alpha is overridden by a as in DrawSpriteUI; the vertex positions below also
				// match DrawSpriteUI.
				c.a=a;
				int index=quadIndex*4;
				vertices[index].x=position.x-w;
				vertices[index+1].x=position.x-w;
				vertices[index+2].x=position.x+w;
				vertices[index+3].x=position.x+w;
				vertices[index].y=-position.y-h;
				vertices[index+1].y=-position.y+h;
				vertices[index+2].y=-position.y+h;
				vertices[index+3].y=-position.y-h;
				vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
				colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
				// The left and right u values are swapped between the vertex columns, mirroring
				// the sprite horizontally.
				UVs[index+2].x=cur_atlas.left_top[tex_index].x;
				UVs[index+3].x=cur_atlas.left_top[tex_index].x;
				UVs[index].x=cur_atlas.right_bottom[tex_index].x;
				UVs[index+1].x=cur_atlas.right_bottom[tex_index].x;
				UVs[index+2].y=cur_atlas.left_top[tex_index].y;
				UVs[index+3].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index+1].y=cur_atlas.left_top[tex_index].y;
				quadIndex++;}
		}
		
		/// <summary>
		/// Draws the sprite for UI and rotates it.
		/// </summary>
		/// <param name='position'>
		/// Position.
		/// </param>
		/// <param name='w'>
		/// width.
		/// </param>
		/// <param name='h'>
		/// height.
		/// </param>
		/// <param name='rotation'>
		/// Rotation.
		/// </param>
		/// <param name='c'>
		/// The color.
		/// </param>
		/// <param name='tex_index'>
		/// Tex_index.
		/// </param>
		public void DrawSpriteUIRotated(Vector2 position,float w,float h,float rotation,Color c,float a,int tex_index)
		{
			w=w*cur_atlas.sprite_size[tex_index].x;
			h=h*cur_atlas.sprite_size[tex_index].y;
			if (quadIndex<numTotalQuads)
			{
				// The corner math matches DrawSpriteRotated with w and h in place of scale.x and
				// scale.y.
				c.a=a;
				float par=Mathf.Sin(rotation);
				float perp=Mathf.Cos(rotation);
				int index=quadIndex*4;
				vertices[index].x=position.x-perp*w-par*h;
				vertices[index+1].x=position.x-perp*w+par*h;
				vertices[index+2].x=position.x+perp*w+par*h;
				vertices[index+3].x=position.x+perp*w-par*h;
				vertices[index].y=-position.y-perp*h+par*w;
				vertices[index+1].y=-position.y+perp*h+par*w;
				vertices[index+2].y=-position.y+perp*h-par*w;
				vertices[index+3].y=-position.y-perp*h-par*w;
				vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
				colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
				UVs[index].x=cur_atlas.left_top[tex_index].x;
				UVs[index+1].x=cur_atlas.left_top[tex_index].x;
				UVs[index+2].x=cur_atlas.right_bottom[tex_index].x;
				UVs[index+3].x=cur_atlas.right_bottom[tex_index].x;
				UVs[index+2].y=cur_atlas.left_top[tex_index].y;
				UVs[index+3].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index+1].y=cur_atlas.left_top[tex_index].y;
				quadIndex++;}
		}
		
		/// <summary>
		/// Draws the quad rotated.
		/// </summary>
		/// <param name='position'>
		/// Position.
		/// </param>
		/// <param name='scale'>
		/// Scale.
		/// </param>
		/// <param name='rotation'>
		/// Rotation.
		/// </param>
		/// <param name='c'>
		/// The color.
		/// </param>
		/// <param name='tex_index'>
		/// Tex_index.
		/// </param>
		/// <param name='flip'>
		/// Flips the uv coords if true.
		/// </param>
		public void DrawQuadRotated(Vector2 position,Vector2 scale,float rotation,Color c,int tex_index,bool flip=false)
		{
			// Unlike the sprite methods, scale is not multiplied by the atlas sprite size, so it
			// is an absolute half extent. A scale of (5,2) gives a quad 10 by 4 units before
			// rotation.
			if (quadIndex<numTotalQuads)
			{
				float par=Mathf.Sin(rotation);
				float perp=Mathf.Cos(rotation);
				int index=quadIndex*4;
				vertices[index].x=position.x-perp*scale.x-par*scale.y;
				vertices[index+1].x=position.x-perp*scale.x+par*scale.y;
				vertices[index+2].x=position.x+perp*scale.x+par*scale.y;
				vertices[index+3].x=position.x+perp*scale.x-par*scale.y;
				vertices[index].y=-position.y-perp*scale.y+par*scale.x;
				vertices[index+1].y=-position.y+perp*scale.y+par*scale.x;
				vertices[index+2].y=-position.y+perp*scale.y-par*scale.x;
				vertices[index+3].y=-position.y-perp*scale.y-par*scale.x;
				vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
				colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
				// Without flip the UVs match DrawSpriteRotated. With flip the u columns swap,
				// mirroring the texture horizontally.
				if (!flip)
				{
					UVs[index].x=cur_atlas.left_top[tex_index].x;
					UVs[index+1].x=cur_atlas.left_top[tex_index].x;
					UVs[index+2].x=cur_atlas.right_bottom[tex_index].x;
					UVs[index+3].x=cur_atlas.right_bottom[tex_index].x;
					UVs[index+2].y=cur_atlas.left_top[tex_index].y;
					UVs[index+3].y=cur_atlas.right_bottom[tex_index].y;
					UVs[index].y=cur_atlas.right_bottom[tex_index].y;
					UVs[index+1].y=cur_atlas.left_top[tex_index].y;
				}
				else
				{
					UVs[index+2].x=cur_atlas.left_top[tex_index].x;
					UVs[index+3].x=cur_atlas.left_top[tex_index].x;
					UVs[index].x=cur_atlas.right_bottom[tex_index].x;
					UVs[index+1].x=cur_atlas.right_bottom[tex_index].x;
					UVs[index+2].y=cur_atlas.left_top[tex_index].y;
					UVs[index+3].y=cur_atlas.right_bottom[tex_index].y;
					UVs[index].y=cur_atlas.right_bottom[tex_index].y;
					UVs[index+1].y=cur_atlas.left_top[tex_index].y;
				}
				quadIndex++;}
		}
		
		/// <summary>
		/// Draws the corners selected by the corner flags around a position, rotating each corner into place.
		/// </summary>
		/// <param name="position">Position.</param>
		/// <param name="scaleh">Scaleh.</param>
		/// <param name="inset">Inset.</param>
		/// <param name="thick">Thick.</param>
		/// <param name="c">C.</param>
		/// <param name="tex_index">Tex_index.</param>
		/// <param name="corner_flags">Corner_flags.</param>
		public void DrawWavesFan(Vector2 position,float scaleh,float inset,float thick,Color c,int tex_index,int corner_flags){
			// Bits 1, 4, 16 and 64 select the four corners. Bits 2, 8, 32 and 128
			// each mark the side shared by two adjacent corners, so setting one of those bits
			// affects both neighbouring corners.
			int quad_index;
			// Corner bit 1 keeps the orientation DrawCornerQuad produces. The other three corners
			// are drawn the same way, then passed to PreviousQuadsRotate with their own center and
			// a DEGREES_ constant.
			Vector2 rotated_position;
			// This corner's center is offset diagonally by scaleh to (-scaleh,-scaleh), the
			// top-left in y-down terms. Side bits 128 and 2 govern its edges, and a set side bit
			// makes that edge closed (edge_open false).
			if ((corner_flags&1)==1)
			{
				rotated_position=position;
				rotated_position.x-=scaleh;
				rotated_position.y-=scaleh;
				DrawCornerQuad(rotated_position,scaleh,inset,thick,c,tex_index,
					!((corner_flags&128)==128),!((corner_flags&2)==2));}
			// Example: corner_flags 7 (bits 1, 2 and 4) draws the two upper corners. Bit 2 closes
			// the second edge of corner 1 and the first edge of corner 4.
			if ((corner_flags&4)==4)
			{
				rotated_position=position;
				rotated_position.x+=scaleh;
				rotated_position.y-=scaleh;
				// quad_index records where this corner's quads begin. The rotation call then
				// receives the one or two quads written by DrawCornerQuad, depending on which edge
				// case it takes.
				quad_index=quadIndex;
				DrawCornerQuad(rotated_position,scaleh,inset,thick,c,tex_index,
					!((corner_flags&2)==2),!((corner_flags&8)==8));
				// The corner at (+scaleh,-scaleh) uses side bits 2 and 8 and DEGREES_270. The two
				// remaining corners follow the same pattern with DEGREES_180 and DEGREES_90.
				PreviousQuadsRotate(quad_index,rotated_position,DEGREES_270);}
			// The corner at (+scaleh,+scaleh) links to its neighbours through side bits 8 and 32.
			if ((corner_flags&16)==16)
			{
				rotated_position=position;
				rotated_position.x+=scaleh;
				rotated_position.y+=scaleh;
				quad_index=quadIndex;
				DrawCornerQuad(rotated_position,scaleh,inset,thick,c,tex_index,
					!((corner_flags&8)==8),!((corner_flags&32)==32));
				PreviousQuadsRotate(quad_index,rotated_position,DEGREES_180);}
			// The corner at (-scaleh,+scaleh) closes the ring through side bits 32 and 128, the
			// latter shared with corner bit 1.
			if ((corner_flags&64)==64)
			{
				rotated_position=position;
				rotated_position.x-=scaleh;
				rotated_position.y+=scaleh;
				quad_index=quadIndex;
				DrawCornerQuad(rotated_position,scaleh,inset,thick,c,tex_index,
					!((corner_flags&32)==32),!((corner_flags&128)==128));
				PreviousQuadsRotate(quad_index,rotated_position,DEGREES_90);}
		}
		
		/// <summary>
		/// Draws one corner as one or two double offset quads, shaped by which of its edges are open.
		/// </summary>
		/// <param name="position">Position.</param>
		/// <param name="scale">Scale.</param>
		/// <param name="inset">Inset.</param>
		/// <param name="thick">Thick.</param>
		/// <param name="c">C.</param>
		/// <param name="tex_index">Tex_index.</param>
		/// <param name="edge_open1">Edge_open1.</param>
		/// <param name="edge_open2">Edge_open2.</param>
		public void DrawCornerQuad(Vector2 position,float scale,float inset,float thick,Color c,int tex_index,bool edge_open1,bool edge_open2){
			// Each call emits one or two bands through DrawDoubleOffsetQuad. The inset shift is
			// scale*inset: with scale 10 and inset 0.2 it is 2, so a band runs 2 units inside the
			// corner's edge lines.
			Vector2 offset,offset2;
			// With both edges open, two bands meet at the diagonal point position+(2,2) in the
			// example. The first comes from (position.x+2, position.y-10) and the second leaves
			// toward (position.x-10, position.y+2), forming a bend.
			if(edge_open1==true){
				if(edge_open2==true){
					// inset is a fraction of scale that shifts the band inward from the corner.
					offset2=Vector2.one*(scale*inset);
					offset=Vector2.right*(scale*inset);
					// The diagonal joint uses Vector2.one*thick as its width vector in both bands,
					// so the two quads share the same two vertices there and meet without a gap.
					DrawDoubleOffsetQuad(position-scale*Vector2.up+offset,Vector2.right*thick,position+offset2,Vector2.one*thick,c,tex_index);
					offset=Vector2.up*(scale*inset);
					DrawDoubleOffsetQuad(position+offset2,Vector2.one*thick,position-scale*Vector2.right+offset,Vector2.up*thick,c,tex_index);
				}else{
					// With only the first edge open, a single straight band crosses the full
					// corner width, from +scale to -scale in x, shifted up by scale*inset and
					// thick in y.
					offset=Vector2.up*(scale*inset);
					DrawDoubleOffsetQuad(position+scale*Vector2.right+offset,Vector2.up*thick,position-scale*Vector2.right+offset,Vector2.up*thick,c,tex_index);}
			}else if(edge_open2==true){
				// With only the second edge open, a single straight vertical band runs from -scale
				// to +scale in y, shifted right by scale*inset.
				offset=Vector2.right*(scale*inset);
				DrawDoubleOffsetQuad(position-scale*Vector2.up+offset,Vector2.right*thick,position+scale*Vector2.up+offset,Vector2.right*thick,c,tex_index);
			}else{
				// With neither edge open, the bend goes the other way: from position+(scale,0)
				// through the diagonal point to position+(0,scale), with both ends shifted by
				// scale*inset.
				offset2=Vector2.one*(scale*inset);
				offset=Vector2.up*(scale*inset);
				DrawDoubleOffsetQuad(position+scale*Vector2.right+offset,Vector2.up*thick,position+offset2,Vector2.one*thick,c,tex_index);
				offset=Vector2.right*(scale*inset);
				DrawDoubleOffsetQuad(position+offset2,Vector2.one*thick,position+scale*Vector2.up+offset,Vector2.right*thick,c,tex_index);
			}
		}

		/// <summary>
		/// Draws a quad between two centers, each widened by its own offset.
		/// </summary>
		/// <param name="c1">C1.</param>
		/// <param name="offset1">Offset1.</param>
		/// <param name="c2">C2.</param>
		/// <param name="offset2">Offset2.</param>
		/// <param name="c">C.</param>
		/// <param name="tex_index">Tex_index.</param>
		public void DrawDoubleOffsetQuad(Vector2 c1,Vector2 offset1,Vector2 c2,Vector2 offset2,Color c,int tex_index){
			// The whole quad samples the middle column of the sprite: u is fixed at the
			// rectangle's center and v spans its height. The texture therefore acts as a
			// one-dimensional profile across the band's thickness.
			Vector2 middle_texcoord=(cur_atlas.right_bottom[tex_index]+cur_atlas.left_top[tex_index])*0.5f;
			if (quadIndex<numTotalQuads)
			{
				int index=quadIndex*4;
				// In y-down terms vertex 0 is c1-offset1, vertex 1 is c1+offset1, vertex 2 is
				// c2+offset2 and vertex 3 is c2-offset2. The quad thus joins the segment across c1
				// to the segment across c2, with y negated for the mesh.
				vertices[index].x=c1.x-offset1.x;
				vertices[index+1].x=c1.x+offset1.x;
				vertices[index+2].x=c2.x+offset2.x;
				vertices[index+3].x=c2.x-offset2.x;
				vertices[index].y=-c1.y+offset1.y;
				vertices[index+1].y=-c1.y-offset1.y;
				vertices[index+2].y=-c2.y-offset2.y;
				vertices[index+3].y=-c2.y+offset2.y;
				vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
				colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
				UVs[index].x=UVs[index+1].x=UVs[index+2].x=UVs[index+3].x=middle_texcoord.x;
				// The minus side of both offsets (vertices 0 and 3) takes right_bottom.y and the
				// plus side takes left_top.y, so v runs across the thickness, not along the
				// length.
				UVs[index+2].y=cur_atlas.left_top[tex_index].y;
				UVs[index+3].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index].y=cur_atlas.right_bottom[tex_index].y;
				UVs[index+1].y=cur_atlas.left_top[tex_index].y;
				quadIndex++;}
		}
		
		/// <summary>
		/// Draws the quad fan shadows, which are partial connected quads in a radial fashion. You can set which are visible and how much the sides fade with corner flags.
		/// </summary>
		/// <param name="position">Position.</param>
		/// <param name="scale">Scale.</param>
		/// <param name="c">C.</param>
		/// <param name="tex_index">Tex_index.</param>
		/// <param name="corner_flags">Corner_flags.</param>
		public void DrawQuadFanShadow(Vector2 position,float scale,Color c,int tex_index,int corner_flags){
			// Every vertex samples the single point at the sprite center, so the shading comes
			// from the vertex colors and alpha alone.
			Vector2 middle_texcoord=(cur_atlas.right_bottom[tex_index]+cur_atlas.left_top[tex_index])*0.5f;
			// Room for all four quads is required up front even when fewer corner bits are set.
			// Near the end of the batch the whole fan is skipped rather than drawn partially.
			if (quadIndex<=numTotalQuads-4)
			{
				// Each set corner bit appends one square of side scale with its vertex 3 at
				// position. index advances by 4 only for squares actually written, so the squares
				// stay contiguous.
				int index=quadIndex*4;
				// Bit 1 gives the square spanning x from position.x-scale to position.x and y-down
				// y from position.y-scale to position.y.
				if((corner_flags&1)==1){
					vertices[index].x=position.x-scale;
					vertices[index+1].x=position.x-scale;
					vertices[index+2].x=position.x;
					vertices[index+3].x=position.x;
					vertices[index].y=-position.y;
					vertices[index+1].y=-position.y+scale;
					vertices[index+2].y=-position.y+scale;
					vertices[index+3].y=-position.y;
					vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
					colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
					// Vertex 3 sits at position and always gets alpha 0, so the fan fades to
					// transparent at its center. Vertex 2 lies on the side shared with the bit 4
					// square and keeps alpha only when side bit 2 is set. Vertex 0 is shared with
					// the bit 64 square and needs bit 128; vertex 1, the outer corner, keeps c.a.
					colors[index+3].a*=0f;if((corner_flags&2)!=2){colors[index+2].a*=0f;}
					if((corner_flags&128)!=128){colors[index].a*=0f;}
					UVs[index].x=UVs[index+1].x=UVs[index+2].x=UVs[index+3].x=middle_texcoord.x;
					UVs[index].y=UVs[index+1].y=UVs[index+2].y=UVs[index+3].y=middle_texcoord.y;
					index+=4;quadIndex++;}
				// Bit 4 gives the square right of position.x and above position.y in y-down terms.
				// Its vertex 0 coincides with the bit 1 square's vertex 2 and is governed by the
				// same side bit 2, so the shared point fades consistently.
				if((corner_flags&4)==4){
					vertices[index].x=position.x;
					vertices[index+1].x=position.x+scale;
					vertices[index+2].x=position.x+scale;
					vertices[index+3].x=position.x;
					vertices[index].y=-position.y+scale;
					vertices[index+1].y=-position.y+scale;
					vertices[index+2].y=-position.y;
					vertices[index+3].y=-position.y;
					vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
					colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
					colors[index+3].a*=0f;if((corner_flags&8)!=8){colors[index+2].a*=0f;}
					if((corner_flags&2)!=2){colors[index].a*=0f;}
					UVs[index].x=UVs[index+1].x=UVs[index+2].x=UVs[index+3].x=middle_texcoord.x;
					UVs[index].y=UVs[index+1].y=UVs[index+2].y=UVs[index+3].y=middle_texcoord.y;
					index+=4;quadIndex++;}
				// Bit 16 gives the square below and right of position in y-down terms. Side bits 8
				// and 32 govern its vertices shared with the bit 4 and bit 64 squares.
				if((corner_flags&16)==16){
					vertices[index].x=position.x+scale;
					vertices[index+1].x=position.x+scale;
					vertices[index+2].x=position.x;
					vertices[index+3].x=position.x;
					vertices[index].y=-position.y;
					vertices[index+1].y=-position.y-scale;
					vertices[index+2].y=-position.y-scale;
					vertices[index+3].y=-position.y;
					vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
					colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
					colors[index+3].a*=0f;if((corner_flags&32)!=32){colors[index+2].a*=0f;}
					if((corner_flags&8)!=8){colors[index].a*=0f;}
					UVs[index].x=UVs[index+1].x=UVs[index+2].x=UVs[index+3].x=middle_texcoord.x;
					UVs[index].y=UVs[index+1].y=UVs[index+2].y=UVs[index+3].y=middle_texcoord.y;
					index+=4;quadIndex++;}
				// Bit 64 gives the square below and left of position. Side bits 32 and 128 link
				// its shared vertices to the bit 16 and bit 1 squares.
				if((corner_flags&64)==64){
					vertices[index].x=position.x;
					vertices[index+1].x=position.x-scale;
					vertices[index+2].x=position.x-scale;
					vertices[index+3].x=position.x;
					vertices[index].y=-position.y-scale;
					vertices[index+1].y=-position.y-scale;
					vertices[index+2].y=-position.y;
					vertices[index+3].y=-position.y;
					vertices[index].z=vertices[index+1].z=vertices[index+2].z=vertices[index+3].z=z_offset;
					colors[index]=colors[index+1]=colors[index+2]=colors[index+3]=c;
					colors[index+3].a*=0f;if((corner_flags&128)!=128){colors[index+2].a*=0f;}
					if((corner_flags&32)!=32){colors[index].a*=0f;}
					UVs[index].x=UVs[index+1].x=UVs[index+2].x=UVs[index+3].x=middle_texcoord.x;
					UVs[index].y=UVs[index+1].y=UVs[index+2].y=UVs[index+3].y=middle_texcoord.y;
					index+=4;quadIndex++;}
			}
		}
	}
}

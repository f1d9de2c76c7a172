/*
 * Appends stretchable UI shapes to RGame's shared quad buffers: three-piece horizontal bars, a
 * three-piece vertical bar, and an eight-piece frame with nothing drawn in its centre. Every
 * method writes four entries per quad into vertices, colors and UVs, starting at quadIndex*4. All
 * four entries get z_offset and the colour c, and quadIndex advances once per quad, so consecutive
 * calls append in order. UVs come from cur_atlas.left_top and right_bottom for tex_index. End caps
 * sample half of the sprite, while stretched pieces repeat its midpoint column or row, so the ends
 * keep their look however long the bar gets. position.y is negated when it becomes a vertex y, but
 * sizes are added in vertex space as given. A method whose quads would not all fit below
 * numTotalQuads writes nothing and leaves quadIndex unchanged.
 */
using UnityEngine;

namespace Ralvelia
{
        public partial class RGame
        {
                /// <summary>
                /// Draws a horizontal bar centred on position as a left cap, a stretched middle and
                /// a right cap. w, h and middle are multiples of the sprite's atlas size, not world
                /// units. w is the full width of each cap, and h is half the bar's height, since
                /// the quads span from y-h to y+h. For example, a sprite size of (8,4) with w=1,
                /// h=1 and middle=10 gives caps 8 wide, a middle 80 wide and a bar 8 tall.
                /// </summary>
                public void DrawSpriteBarHorizontal(Vector2 position,float w,float h,float middle,Color c,int tex_index)
                {
                        // Converts w and h into world units using this sprite's width and height.
                        // The parameters are value copies, so the caller's values are unchanged.
                        w *= cur_atlas.sprite_size[tex_index].x;
            h *= cur_atlas.sprite_size[tex_index].y;

            // middle is scaled by the sprite width, just like w, so the middle length is measured
            // in sprite widths.
            middle *= cur_atlas.sprite_size[tex_index].x;
            // Moves the left edge of the middle piece left by half its length so that the middle
            // is centred on position.x. The caps then extend w beyond each side. position is a
            // struct copy, so this does not affect the caller.
            position.x -= (middle*0.5f);
                        // Three quads go at quadIndex, quadIndex+1 and quadIndex+2, so the last
                        // one must be below numTotalQuads. With numTotalQuads=100, a quadIndex of
                        // 97 passes and fills 97 to 99, while 98 fails and nothing is drawn.
                        if(quadIndex < (numTotalQuads-2))
                        {
                                // Vertex order in every quad is 0 bottom-left, 1 top-left, 2
                                // top-right, 3 bottom-right in vertex space. The UV assignments
                                // below depend on this order.
                                int index = quadIndex*4;
                                vertices[index].x = position.x-w;vertices[index+1].x = position.x-w;vertices[index+2].x = position.x;vertices[index+3].x = position.x;
                                // The vertex y is -position.y, and the quad extends h above and
                                // below it.
                                vertices[index].y = -position.y-h;vertices[index+1].y = -position.y+h;vertices[index+2].y = -position.y+h;vertices[index+3].y = -position.y-h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

				// The left cap maps the left half of the sprite: u runs from left_top.x to the
				// horizontal midpoint. Top vertices take left_top.y and bottom vertices take
				// right_bottom.y.
				UVs[index].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+1].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+3].x = UVs[index+2].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                UVs[index+2].y = cur_atlas.left_top[tex_index].y;
                                UVs[index+3].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index+1].y = cur_atlas.left_top[tex_index].y;
                                
                                // Advance now so that the next quad's base index, quadIndex*4,
                                // points at fresh entries.
                                quadIndex++;

                                index = quadIndex*4;
                                // The middle piece spans exactly middle units, from the left cap's
                                // inner edge to the right cap's inner edge.
                                vertices[index].x = position.x;vertices[index+1].x = position.x;vertices[index+2].x = position.x+middle;vertices[index+3].x = position.x+middle;
                                vertices[index].y = -position.y-h;vertices[index+1].y = -position.y+h;vertices[index+2].y = -position.y+h;vertices[index+3].y = -position.y-h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;
				// All four u values sit on the sprite's horizontal midpoint. The middle therefore
				// stretches one column of texels across its whole length, and its width in the
				// atlas does not matter.
				UVs[index+3].x = UVs[index+2].x = UVs[index+1].x = UVs[index].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                UVs[index+2].y = cur_atlas.left_top[tex_index].y;
                                UVs[index+3].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index+1].y = cur_atlas.left_top[tex_index].y;

                                quadIndex++;

                                index = quadIndex*4;
                                // The right cap starts where the middle ends and extends w
                                // further, mirroring the left cap.
                                vertices[index].x = position.x+middle;vertices[index+1].x = position.x+middle;vertices[index+2].x = position.x+middle+w;vertices[index+3].x = position.x+middle+w;
                                vertices[index].y = -position.y-h;vertices[index+1].y = -position.y+h;vertices[index+2].y = -position.y+h;vertices[index+3].y = -position.y-h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;
                                
				// The right cap samples from the horizontal midpoint to right_bottom.x, so
				// together the two caps cover the sprite once without overlap.
				UVs[index].x = UVs[index+1].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                UVs[index+2].x = cur_atlas.right_bottom[tex_index].x;
                                UVs[index+3].x = cur_atlas.right_bottom[tex_index].x;
                                UVs[index+2].y = cur_atlas.left_top[tex_index].y;
                                UVs[index+3].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index+1].y = cur_atlas.left_top[tex_index].y;
                                
                                quadIndex++;
                        }
                }

                /// <summary>
                /// Draws a vertical bar centred on position as a bottom cap, a stretched middle of
                /// length height, and a top cap. Unlike the sprite variant, w and h are used
                /// directly in world units. w is half the bar's width, since the quads span x-w to
                /// x+w, and h is the full height of each cap.
                /// </summary>
                public void DrawQuadBarVertical(Vector2 position,float w,float h,float height,Color c,int tex_index)
                {
                        // Shifting by half of height centres the middle piece on the original
                        // position.y. With y=10 and height=4, position.y becomes 12, so the middle
                        // spans vertex y -12 to -8, centred on -10.
                        position.y += height*0.5f;

                        // size holds the half-width and the cap height so that all three quads use
                        // the same x extent.
                        Vector2 size = new Vector2(w,h);

                        // Three quads must fit below numTotalQuads, the same check as the
                        // horizontal bars use.
                        if(quadIndex < (numTotalQuads-2))
                        {
                                int index = quadIndex*4;
                                vertices[index].x = position.x-size.x;vertices[index+1].x = position.x-size.x;vertices[index+2].x = position.x+size.x;vertices[index+3].x = position.x+size.x;
                                // The bottom cap sits directly below the middle piece, from
                                // -position.y-h up to -position.y.
                                vertices[index].y = -position.y-size.y;vertices[index+1].y = -position.y;vertices[index+2].y = -position.y;vertices[index+3].y = -position.y-size.y;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

                                UVs[index].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+1].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+2].x = cur_atlas.right_bottom[tex_index].x;
                                UVs[index+3].x = cur_atlas.right_bottom[tex_index].x;
                                // The bottom cap samples the lower half of the sprite: v runs from
                                // the vertical midpoint at its top edge to right_bottom.y at its
                                // bottom edge.
                                UVs[index+2].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
                                UVs[index+3].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index+1].y = UVs[index+2].y;
                                quadIndex++;

                                index = quadIndex*4;
                                vertices[index].x = position.x-size.x;vertices[index+1].x = position.x-size.x;vertices[index+2].x = position.x+size.x;vertices[index+3].x = position.x+size.x;
                                // The middle piece runs upward from -position.y by height, ending
                                // where the top cap begins.
                                vertices[index].y = -position.y;vertices[index+1].y = -position.y+height;vertices[index+2].y = -position.y+height;vertices[index+3].y = -position.y;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

                                UVs[index].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+1].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+2].x = cur_atlas.right_bottom[tex_index].x;
                                UVs[index+3].x = cur_atlas.right_bottom[tex_index].x;
                                // Every v is the vertical midpoint, so the middle repeats one
                                // texel row along its length while u still covers the full sprite
                                // width.
                                UVs[index+2].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
                                UVs[index+3].y = UVs[index+2].y;
                                UVs[index].y = UVs[index+2].y;
                                UVs[index+1].y = UVs[index+2].y;
                                quadIndex++;

                                
                                index = quadIndex*4;
                                vertices[index].x = position.x-size.x;vertices[index+1].x = position.x-size.x;vertices[index+2].x = position.x+size.x;vertices[index+3].x = position.x+size.x;
                                // The top cap sits above the middle piece, from -position.y+height
                                // up to h more.
                                vertices[index].y = -position.y+height;vertices[index+1].y = -position.y+height+size.y;vertices[index+2].y = -position.y+height+size.y;vertices[index+3].y = -position.y+height;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

                                UVs[index].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+1].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+2].x = cur_atlas.right_bottom[tex_index].x;
                                UVs[index+3].x = cur_atlas.right_bottom[tex_index].x;
                                // The top cap samples the upper half of the sprite, from
                                // left_top.y at its top edge down to the vertical midpoint, so the
                                // two caps together show the whole sprite.
                                UVs[index+2].y = cur_atlas.left_top[tex_index].y;
                                UVs[index+3].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
                                UVs[index].y = UVs[index+3].y;
                                UVs[index+1].y = cur_atlas.left_top[tex_index].y;
                                quadIndex++;
                        }
                }

                /// <summary>
                /// Draws the same three-piece horizontal bar as DrawSpriteBarHorizontal, but w, h
                /// and middle are taken directly as world units instead of being scaled by the
                /// sprite size. Again, h is half the height and w is the full width of each cap.
                /// </summary>
                public void DrawQuadBarHorizontal(Vector2 position,float w,float h,float middle,Color c,int tex_index)
                {
                        // Centres the middle piece on position.x. With x=50 and middle=20, the
                        // middle spans 40 to 60, and the caps run from 40-w and to 60+w.
                        position.x -= (middle*0.5f);
                        // Writes nothing unless all three quads fit before numTotalQuads.
                        if(quadIndex < (numTotalQuads-2))
                        {
                                int index = quadIndex*4;
                                vertices[index].x = position.x-w;vertices[index+1].x = position.x-w;vertices[index+2].x = position.x;vertices[index+3].x = position.x;
                                vertices[index].y = -position.y-h;vertices[index+1].y = -position.y+h;vertices[index+2].y = -position.y+h;vertices[index+3].y = -position.y-h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

                                // The left cap maps from left_top.x to the horizontal midpoint of
                                // the sprite.
                                UVs[index].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+1].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+3].x = UVs[index+2].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                UVs[index+2].y = cur_atlas.left_top[tex_index].y;
                                UVs[index+3].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index+1].y = cur_atlas.left_top[tex_index].y;
                                quadIndex++;

                                index = quadIndex*4;
                                vertices[index].x = position.x;vertices[index+1].x = position.x;vertices[index+2].x = position.x+middle;vertices[index+3].x = position.x+middle;
                                vertices[index].y = -position.y-h;vertices[index+1].y = -position.y+h;vertices[index+2].y = -position.y+h;vertices[index+3].y = -position.y-h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

				// The middle piece has every u on the midpoint, so it stretches a single texel
				// column.
				UVs[index+3].x = UVs[index+2].x = UVs[index+1].x = UVs[index].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                UVs[index+2].y = cur_atlas.left_top[tex_index].y;
                                UVs[index+3].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index+1].y = cur_atlas.left_top[tex_index].y;
                                quadIndex++;

                                index = quadIndex*4;
                                vertices[index].x = position.x+middle;vertices[index+1].x = position.x+middle;vertices[index+2].x = position.x+middle+w;vertices[index+3].x = position.x+middle+w;
                                vertices[index].y = -position.y-h;vertices[index+1].y = -position.y+h;vertices[index+2].y = -position.y+h;vertices[index+3].y = -position.y-h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;
				// The right cap samples from the midpoint to right_bottom.x.
				UVs[index].x = UVs[index+1].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                UVs[index+2].x = cur_atlas.right_bottom[tex_index].x;
                                UVs[index+3].x = cur_atlas.right_bottom[tex_index].x;
                                UVs[index+2].y = cur_atlas.left_top[tex_index].y;
                                UVs[index+3].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index].y = cur_atlas.right_bottom[tex_index].y;
                                UVs[index+1].y = cur_atlas.left_top[tex_index].y;
                                quadIndex++;
                        }
                }

		/// <summary>
		/// Draws a nine-slice frame around an empty centre of size middle_w by middle_h, centred on
		/// position. It writes eight quads in the order top-left, top, top-right, left, right,
		/// bottom-left, bottom, bottom-right. No quad covers the centre, so whatever is behind it
		/// shows through. w and h are the full corner sizes in world units, and the outer size is
		/// middle_w+2w by middle_h+2h.
		/// </summary>
		public void DrawFrameEmptyCenter(Vector2 position,float w,float h,float middle_w,float middle_h,Color c,int tex_index)
                {
                        // Shifting x by half of middle_w and y by half of middle_h puts the empty
                        // centre on the original position. With position (0,0), middle_w=10 and
                        // middle_h=6, the centre spans x -5 to 5 and vertex y -3 to 3.
                        position.x -= (middle_w*0.5f);
                        position.y -= (middle_h*0.5f);
                        // Eight quads occupy quadIndex through quadIndex+7, so quadIndex+7 must
                        // stay below numTotalQuads, or nothing is drawn.
                        if(quadIndex < (numTotalQuads-7))
                        {
                                int index = quadIndex*4;
                                vertices[index].x = position.x-w;vertices[index+1].x = position.x-w;vertices[index+2].x = position.x;vertices[index+3].x = position.x;
                                // The top row runs from -position.y up to h more, above the empty
                                // centre. In the example, that is y 3 to 3+h.
                                vertices[index].y = -position.y;vertices[index+1].y = -position.y+h;vertices[index+2].y = -position.y+h;vertices[index+3].y = -position.y;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

                                // The top-left corner maps the sprite's top-left quarter: u from
                                // left_top.x to the midpoint, and v from left_top.y at the top
                                // down to the vertical midpoint.
                                UVs[index].x = UVs[index+1].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+3].x = UVs[index+2].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                UVs[index].y = UVs[index+3].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
                                UVs[index+1].y = UVs[index+2].y = cur_atlas.left_top[tex_index].y;
                                
                                quadIndex++;

                                index = quadIndex*4;
                                // The top edge spans the centre's width, between the two top
                                // corners.
                                vertices[index].x = position.x;vertices[index+1].x = position.x;vertices[index+2].x = position.x+middle_w;vertices[index+3].x = position.x+middle_w;
                                vertices[index].y = -position.y;vertices[index+1].y = -position.y+h;vertices[index+2].y = -position.y+h;vertices[index+3].y = -position.y;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;
                                
				// u is fixed at the horizontal midpoint, so the top edge stretches one texel
				// column, while v still covers the upper half.
				UVs[index+3].x = UVs[index+2].x = UVs[index+1].x = UVs[index].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
				UVs[index].y = UVs[index+3].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
                                UVs[index+1].y = UVs[index+2].y = cur_atlas.left_top[tex_index].y;
                                

                                quadIndex++;

                                index = quadIndex*4;
                                // The top-right corner starts at the right side of the centre and
                                // extends w further.
                                vertices[index].x = position.x+middle_w;vertices[index+1].x = position.x+middle_w;vertices[index+2].x = position.x+middle_w+w;vertices[index+3].x = position.x+middle_w+w;
                                vertices[index].y = -position.y;vertices[index+1].y = -position.y+h;vertices[index+2].y = -position.y+h;vertices[index+3].y = -position.y;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;
                                
				// The top-right corner maps the top-right quarter, with u from the midpoint to
				// right_bottom.x.
				UVs[index+2].x = UVs[index+3].x = cur_atlas.right_bottom[tex_index].x;
				UVs[index].x = UVs[index+1].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
				UVs[index].y = UVs[index+3].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
				UVs[index+1].y = UVs[index+2].y = cur_atlas.left_top[tex_index].y;
                                
                                quadIndex++;


                                index = quadIndex*4;
                                vertices[index].x = position.x-w;vertices[index+1].x = position.x-w;vertices[index+2].x = position.x;vertices[index+3].x = position.x;
                                // The middle row spans the centre's height, from
                                // -position.y-middle_h to -position.y. In the example, that is y
                                // -3 to 3.
                                vertices[index].y = -position.y-middle_h;vertices[index+1].y = -position.y;vertices[index+2].y = -position.y;vertices[index+3].y = -position.y-middle_h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

                                UVs[index].x = UVs[index+1].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+3].x = UVs[index+2].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                
				// Every v is the vertical midpoint, so the left side stretches one texel row
				// vertically while keeping the left half of the u range.
				UVs[index].y = UVs[index+3].y = UVs[index+1].y = UVs[index+2].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
                                
				quadIndex++;

                                index = quadIndex*4;
                                // The right side mirrors the left side at x from
                                // position.x+middle_w to that plus w. No quad is written between
                                // the two sides.
                                vertices[index].x = position.x+middle_w;vertices[index+1].x = position.x+middle_w;vertices[index+2].x = position.x+middle_w+w;vertices[index+3].x = position.x+middle_w+w;
                                vertices[index].y = -position.y-middle_h;vertices[index+1].y = -position.y;vertices[index+2].y = -position.y;vertices[index+3].y = -position.y-middle_h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

                                UVs[index+2].x = UVs[index+3].x = cur_atlas.right_bottom[tex_index].x;
                                UVs[index].x = UVs[index+1].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                // As on the left side, v is collapsed to the midpoint, and u
                                // covers the right half of the sprite.
                                UVs[index].y = UVs[index+3].y = UVs[index+1].y = UVs[index+2].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
                                quadIndex++;

                                index = quadIndex*4;
                                vertices[index].x = position.x-w;vertices[index+1].x = position.x-w;vertices[index+2].x = position.x;vertices[index+3].x = position.x;
                                // The bottom row sits below the centre, from
                                // -position.y-middle_h-h to -position.y-middle_h. In the example,
                                // that is y -3-h to -3.
                                vertices[index].y = -position.y-middle_h-h;vertices[index+1].y = -position.y-middle_h;vertices[index+2].y = -position.y-middle_h;vertices[index+3].y = -position.y-middle_h-h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

                                UVs[index].x = UVs[index+1].x = cur_atlas.left_top[tex_index].x;
                                UVs[index+3].x = UVs[index+2].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                

                                // The bottom-left corner maps the sprite's bottom-left quarter,
                                // with v from the midpoint at its top edge to right_bottom.y at
                                // its bottom edge.
                                UVs[index+1].y = UVs[index+2].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
                                UVs[index].y = UVs[index+3].y = cur_atlas.right_bottom[tex_index].y;
                                quadIndex++;

                                index = quadIndex*4;
                                // The bottom edge spans the centre's width, directly below the
                                // empty region.
                                vertices[index].x = position.x;vertices[index+1].x = position.x;vertices[index+2].x = position.x+middle_w;vertices[index+3].x = position.x+middle_w;
                                vertices[index].y = -position.y-middle_h-h;vertices[index+1].y = -position.y-middle_h;vertices[index+2].y = -position.y-middle_h;vertices[index+3].y = -position.y-middle_h-h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

				// u is fixed at the midpoint, so the bottom edge stretches one texel column across
				// the lower half of the sprite.
				UVs[index+3].x = UVs[index+2].x = UVs[index+1].x = UVs[index].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;

                                UVs[index+1].y = UVs[index+2].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
                                UVs[index].y = UVs[index+3].y = cur_atlas.right_bottom[tex_index].y;
                                quadIndex++;

                                index = quadIndex*4;
                                // The bottom-right corner is the last of the eight quads. After
                                // it, quadIndex has advanced by eight in total.
                                vertices[index].x = position.x+middle_w;vertices[index+1].x = position.x+middle_w;vertices[index+2].x = position.x+middle_w+w;vertices[index+3].x = position.x+middle_w+w;
                                vertices[index].y = -position.y-middle_h-h;vertices[index+1].y = -position.y-middle_h;vertices[index+2].y = -position.y-middle_h;vertices[index+3].y = -position.y-middle_h-h;
                                vertices[index].z = vertices[index+1].z = vertices[index+2].z = vertices[index+3].z = z_offset;

                                colors[index] = colors[index+1] = colors[index+2] = colors[index+3] = c;

                                // The bottom-right corner maps the sprite's bottom-right quarter,
                                // completing the four corners that together cover the whole sprite
                                // once.
                                UVs[index+2].x = UVs[index+3].x = cur_atlas.right_bottom[tex_index].x;
                                UVs[index].x = UVs[index+1].x = (cur_atlas.left_top[tex_index].x+cur_atlas.right_bottom[tex_index].x)*0.5f;
                                

                                UVs[index+1].y = UVs[index+2].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*0.5f;
                                UVs[index].y = UVs[index+3].y = cur_atlas.right_bottom[tex_index].y;
                                quadIndex++;
                        }
                }
        }
}

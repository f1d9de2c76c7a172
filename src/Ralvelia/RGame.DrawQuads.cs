/*
 * Appends textured, coloured quads to the class's shared vertex, colour and UV buffers, one
 * four-vertex slot per quad starting at quadIndex*4. Each drawing method first checks that a free
 * slot remains below numTotalQuads. It then fills the slot's corner positions, colours and the
 * atlas UVs that cur_atlas holds for tex_index, and advances quadIndex. When the buffers are full
 * the call writes nothing and raises no error. The variants differ in corner shape (axis-aligned,
 * rotated, cropped or a three-part bar), in alpha (whole-quad override or per-edge fades) and in
 * which part of the sprite they sample. Quads land in the buffers in call order.
 */
using UnityEngine;

namespace Ralvelia
{
    public partial class RGame
    {
               
        /// <summary>
        /// Writes one rotated quad whose alpha ramps to zero along one local edge. fade_left zeroes
        /// the two corners on the −scale.x side, otherwise the two on the +scale.x side, so the
        /// fade turns with the quad. scale holds half-extents, so before rotation the quad spans
        /// 2*scale.x by 2*scale.y.
        /// </summary>
        public void DrawQuadRotatedFadedLR(Vector2 position, Vector2 scale, float rotation, Color c, int tex_index, bool fade_left){
            // Capacity guard shared by the single-quad methods: once quadIndex reaches
            // numTotalQuads nothing is written and quadIndex stays put, so extra draws are dropped
            // silently.
            if(quadIndex < numTotalQuads){

                // Mathf.Sin and Mathf.Cos take radians, so rotation is in radians.
                float sin = Mathf.Sin(rotation);
                float cos = Mathf.Cos(rotation);
                // qt is the first of this quad's four vertex slots. Before rotation the corners
                // are stored as qt lower-left, qt+1 upper-left, qt+2 upper-right and qt+3
                // lower-right in the y-up output space.
                int qt = quadIndex*4;

                // Each corner offset (lx, ly) = (±scale.x, ±scale.y) is rotated by −rotation,
                // clockwise for positive angles in y-up space: x' = cos·lx + sin·ly and y' =
                // −sin·lx + cos·ly. With rotation π/2 (sin 1, cos 0), corner qt lands at
                // (position.x − scale.y, −position.y + scale.x).
                vertices[qt].x = position.x-(cos*scale.x)-(sin*scale.y);
                vertices[qt+1].x = position.x-(cos*scale.x)+(sin*scale.y);
                vertices[qt+2].x = position.x+(cos*scale.x)+(sin*scale.y);
                vertices[qt+3].x = position.x+(cos*scale.x)-(sin*scale.y);

                // position.y is negated, so callers pass y growing downward while the buffer holds
                // y growing upward. The rotated offsets are added after that negation.
                vertices[qt].y = -position.y-(cos*scale.y)+(sin*scale.x);
                vertices[qt+1].y = -position.y+(cos*scale.y)+(sin*scale.x);
                vertices[qt+2].y = -position.y+(cos*scale.y)-(sin*scale.x);
                vertices[qt+3].y = -position.y-(cos*scale.y)-(sin*scale.x);

                // All four corners share one depth, z_offset, a field of the class.
                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                // Color is a struct, so each slot gets its own copy and the alpha edits below
                // change only the corners they name.
                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                // Zeroing alpha on two adjacent corners gives an alpha ramp from c.a to 0 across
                // the quad once the colours are interpolated over it.
                if(fade_left){
                    colors[qt].a = 0;
                    colors[qt+1].a = 0;
                }else{
                    colors[qt+2].a = 0;
                    colors[qt+3].a = 0;
                }
                
                // This is the UV mapping of the unflipped methods. Left corners take left_top.x
                // and right corners right_bottom.x; upper corners take left_top.y and lower
                // corners right_bottom.y. So corner qt+1 shows the sprite's left_top and qt+3 its
                // right_bottom.
                UVs[qt].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                
                // Advancing only after all three buffers are filled keeps a quad's vertices,
                // colours and UVs in the same slot.
                quadIndex++;
            }
        }

        /// <summary>
        /// Same rotated quad with one uniform colour, but depth is added to the z value so callers
        /// can layer quads.
        /// </summary>
        public void DrawQuadRotatedDepth(Vector2 position, float depth, Vector2 scale, float rotation, Color c, int tex_index){
            if(quadIndex < numTotalQuads){

                float sin = Mathf.Sin(rotation);
                float cos = Mathf.Cos(rotation);
                int qt = quadIndex*4;

                vertices[qt].x = position.x-(cos*scale.x)-(sin*scale.y);
                vertices[qt+1].x = position.x-(cos*scale.x)+(sin*scale.y);
                vertices[qt+2].x = position.x+(cos*scale.x)+(sin*scale.y);
                vertices[qt+3].x = position.x+(cos*scale.x)-(sin*scale.y);

                vertices[qt].y = -position.y-(cos*scale.y)+(sin*scale.x);
                vertices[qt+1].y = -position.y+(cos*scale.y)+(sin*scale.x);
                vertices[qt+2].y = -position.y+(cos*scale.y)-(sin*scale.x);
                vertices[qt+3].y = -position.y-(cos*scale.y)-(sin*scale.x);

                // depth is an offset on top of z_offset, not an absolute z; depth 0 gives the same
                // z as the other methods.
                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = depth+z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                
                UVs[qt].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                
                quadIndex++;
            }
        }

        /// <summary>
        /// Axis-aligned quad centred on position with half-extents scale. For position (10, 5) and
        /// scale (2, 3) the corners span x 8..12 and y −8..−2 in output space.
        /// </summary>
        public void DrawQuad(Vector2 position, Vector2 scale, Color c, int tex_index){
            if(quadIndex < numTotalQuads){

                int qt = quadIndex*4;

                vertices[qt].x = position.x-scale.x;
                vertices[qt+1].x = position.x-scale.x;
                vertices[qt+2].x = position.x+scale.x;
                vertices[qt+3].x = position.x+scale.x;

                vertices[qt].y = -position.y-scale.y;
                vertices[qt+1].y = -position.y+scale.y;
                vertices[qt+2].y = -position.y+scale.y;
                vertices[qt+3].y = -position.y-scale.y;

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                UVs[qt].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                
                quadIndex++;
            }
        }

        /// <summary>
        /// Axis-aligned quad with half-width w and half-height h whose alpha is forced to a,
        /// whatever c.a holds.
        /// </summary>
        public void DrawQuadUI(Vector2 position, float w, float h, Color c, float a, int tex_index){
            if(quadIndex < numTotalQuads){
                
                // c is a by-value copy, so overwriting its alpha leaves the caller's colour
                // untouched.
                c.a = a;

                int qt = quadIndex*4;

                vertices[qt].x = position.x-w;
                vertices[qt+1].x = position.x-w;
                vertices[qt+2].x = position.x+w;
                vertices[qt+3].x = position.x+w;

                vertices[qt].y = -position.y-h;
                vertices[qt+1].y = -position.y+h;
                vertices[qt+2].y = -position.y+h;
                vertices[qt+3].y = -position.y-h;

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                UVs[qt].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                
                quadIndex++;
            }
        }

        /// <summary>
        /// Rotated form of DrawQuadUI. It uses the same corner rotation as the Vector2-scale
        /// methods, with w and h in place of scale.x and scale.y.
        /// </summary>
        public void DrawQuadUIRotated(Vector2 position, float w, float h, float rotation, Color c, float a, int tex_index){
            if(quadIndex < numTotalQuads){

                float sin = Mathf.Sin(rotation);
                float cos = Mathf.Cos(rotation);
                c.a = a;

                int qt = quadIndex*4;

                vertices[qt].x = position.x-(cos*w)-(sin*h);
                vertices[qt+1].x = position.x-(cos*w)+(sin*h);
                vertices[qt+2].x = position.x+(cos*w)+(sin*h);
                vertices[qt+3].x = position.x+(cos*w)-(sin*h);

                vertices[qt].y = -position.y-(cos*h)+(sin*w);
                vertices[qt+1].y = -position.y+(cos*h)+(sin*w);
                vertices[qt+2].y = -position.y+(cos*h)-(sin*w);
                vertices[qt+3].y = -position.y-(cos*h)-(sin*w);

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                UVs[qt].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                
                quadIndex++;
            }
        }

        /// <summary>
        /// Rotated quad of half-width sz whose half-height follows the sprite's aspect ratio from
        /// cur_atlas.sprite_size, with alpha forced to a.
        /// </summary>
        public void DrawQuadXS(Vector2 position, float sz, float rotation, Color c, float a, int tex_index){
            float w = sz;
            // Height over width of the sprite times sz: a sprite sized 32 by 64 with sz 10 gives h
            // = 20. This runs before the capacity check.
            float h = sz*(cur_atlas.sprite_size[tex_index].y/cur_atlas.sprite_size[tex_index].x);
            if(quadIndex < numTotalQuads){

                float sin = Mathf.Sin(rotation);
                float cos = Mathf.Cos(rotation);
                c.a = a;

                int qt = quadIndex*4;

                vertices[qt].x = position.x-(cos*w)-(sin*h);
                vertices[qt+1].x = position.x-(cos*w)+(sin*h);
                vertices[qt+2].x = position.x+(cos*w)+(sin*h);
                vertices[qt+3].x = position.x+(cos*w)-(sin*h);

                vertices[qt].y = -position.y-(cos*h)+(sin*w);
                vertices[qt+1].y = -position.y+(cos*h)+(sin*w);
                vertices[qt+2].y = -position.y+(cos*h)-(sin*w);
                vertices[qt+3].y = -position.y-(cos*h)-(sin*w);

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                UVs[qt].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                
                quadIndex++;
            }
        }
        
        /// <summary>
        /// Rotated quad that samples only a centred part of the sprite, scaled by inner. Its size
        /// stays w by h, so the chosen part is stretched over the whole quad.
        /// </summary>
        public void DrawQuadUIRotatedInner(Vector2 position, float w, float h, float rotation, Color c, float a, int tex_index, float inner = 1.0f){
            Vector2 sp_l_t = cur_atlas.left_top[tex_index];
            Vector2 sp_r_b = cur_atlas.right_bottom[tex_index];

            // Each UV bound is pulled toward the rect's midpoint by the factor inner. inner 1
            // keeps the full rect, 0.5 keeps the central half in each axis, 0 collapses to one
            // point, and values above 1 reach past the sprite's edges. Example: x bounds 0.2 and
            // 0.4 have midpoint 0.3, so inner 0.5 gives 0.25 and 0.35.
            Vector2 sp_m = (sp_l_t+sp_r_b)*.5f;
            sp_l_t = sp_m-(sp_m-sp_l_t)*inner;
            sp_r_b = sp_m-(sp_m-sp_r_b)*inner;

            if(quadIndex < numTotalQuads){

                float sin = Mathf.Sin(rotation);
                float cos = Mathf.Cos(rotation);
                c.a = a;

                int qt = quadIndex*4;

                vertices[qt].x = position.x-(cos*w)-(sin*h);
                vertices[qt+1].x = position.x-(cos*w)+(sin*h);
                vertices[qt+2].x = position.x+(cos*w)+(sin*h);
                vertices[qt+3].x = position.x+(cos*w)-(sin*h);

                vertices[qt].y = -position.y-(cos*h)+(sin*w);
                vertices[qt+1].y = -position.y+(cos*h)+(sin*w);
                vertices[qt+2].y = -position.y+(cos*h)-(sin*w);
                vertices[qt+3].y = -position.y-(cos*h)-(sin*w);

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                // Corner-to-UV assignment is the same as in the unflipped methods, only with the
                // shrunken bounds.
                UVs[qt].x = sp_l_t.x;
                UVs[qt+1].x = sp_l_t.x;
                UVs[qt+2].x = sp_r_b.x;
                UVs[qt+3].x = sp_r_b.x;

                UVs[qt+2].y = sp_l_t.y;
                UVs[qt+3].y = sp_r_b.y;
                UVs[qt].y = sp_r_b.y;
                UVs[qt+1].y = sp_l_t.y;
                
                quadIndex++;
            }
        }

        /// <summary>
        /// Axis-aligned counterpart of DrawQuadUIRotatedInner: the same UV shrink about the sprite
        /// centre by inner, on a quad of half-extents w and h with alpha a.
        /// </summary>
        public void DrawQuadUIInner(Vector2 position, float w, float h, Color c, float a, int tex_index, float inner = 1.0f){
            Vector2 sp_l_t = cur_atlas.left_top[tex_index];
            Vector2 sp_r_b = cur_atlas.right_bottom[tex_index];

            Vector2 sp_m = (sp_l_t+sp_r_b)*.5f;
            sp_l_t = sp_m-(sp_m-sp_l_t)*inner;
            sp_r_b = sp_m-(sp_m-sp_r_b)*inner;

            if(quadIndex < numTotalQuads){
                
                c.a = a;

                int qt = quadIndex*4;

                vertices[qt].x = position.x-w;
                vertices[qt+1].x = position.x-w;
                vertices[qt+2].x = position.x+w;
                vertices[qt+3].x = position.x+w;

                vertices[qt].y = -position.y-h;
                vertices[qt+1].y = -position.y+h;
                vertices[qt+2].y = -position.y+h;
                vertices[qt+3].y = -position.y-h;

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                UVs[qt].x = sp_l_t.x;
                UVs[qt+1].x = sp_l_t.x;
                UVs[qt+2].x = sp_r_b.x;
                UVs[qt+3].x = sp_r_b.x;

                UVs[qt+2].y = sp_l_t.y;
                UVs[qt+3].y = sp_r_b.y;
                UVs[qt].y = sp_r_b.y;
                UVs[qt+1].y = sp_l_t.y;
                
                quadIndex++;
            }
        }

        /// <summary>
        /// Like DrawQuadUIRotated but mirrored horizontally. Only the UV x bounds are swapped, so
        /// geometry and rotation are identical.
        /// </summary>
        public void DrawQuadUIRotatedFlip(Vector2 position, float w, float h, float rotation, Color c, float a, int tex_index){
            if(quadIndex < numTotalQuads){

                float sin = Mathf.Sin(rotation);
                float cos = Mathf.Cos(rotation);
                c.a = a;

                int qt = quadIndex*4;

                vertices[qt].x = position.x-(cos*w)-(sin*h);
                vertices[qt+1].x = position.x-(cos*w)+(sin*h);
                vertices[qt+2].x = position.x+(cos*w)+(sin*h);
                vertices[qt+3].x = position.x+(cos*w)-(sin*h);

                vertices[qt].y = -position.y-(cos*h)+(sin*w);
                vertices[qt+1].y = -position.y+(cos*h)+(sin*w);
                vertices[qt+2].y = -position.y+(cos*h)-(sin*w);
                vertices[qt+3].y = -position.y-(cos*h)-(sin*w);

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                // Left corners qt and qt+1 take right_bottom.x and right corners take left_top.x;
                // the y mapping is unchanged.
                UVs[qt+2].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+3].x = cur_atlas.left_top[tex_index].x;
                UVs[qt].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+1].x = cur_atlas.right_bottom[tex_index].x;

                UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                
                quadIndex++;
            }
        }

        /// <summary>
        /// Draws a stretchable vertical bar as three stacked quads from one sprite, all 2*scale.x
        /// wide: a cap of height scale.y below position, a body of height height above it, and a
        /// cap of height scale.y above the body. With position (0, 0), scale (4, 3) and height 10,
        /// the output y bands are −3..0, 0..10 and 10..13.
        /// </summary>
        public void DrawBarVertical(Vector2 position, Vector2 scale, float height, Color c, int tex_index){
            // Needs three free slots, hence the −2. If fewer remain, none of the three quads is
            // written, so the bar never appears in part.
            if(quadIndex < numTotalQuads-2){
                int qt = quadIndex*4;

                vertices[qt].x = position.x-scale.x;
                vertices[qt+1].x = position.x-scale.x;
                vertices[qt+2].x = position.x+scale.x;
                vertices[qt+3].x = position.x+scale.x;

                // Here scale.y is the full cap height, not a half-extent: the lower cap runs from
                // −position.y − scale.y up to −position.y.
                vertices[qt].y = -position.y-scale.y;
                vertices[qt+1].y = -position.y;
                vertices[qt+2].y = -position.y;
                vertices[qt+3].y = -position.y-scale.y;

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;

                
                UVs[qt].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                // The lower cap maps right_bottom.y at its lower edge to the sprite's middle row
                // at its upper edge, so it shows the half of the image on the right_bottom side.
                UVs[qt+2].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*.5f;
                UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt+1].y = UVs[qt+2].y;

                quadIndex++;

                // qt is recomputed after each increment, so the next quad goes into the following
                // slot.
                qt = quadIndex*4;

                vertices[qt].x = position.x-scale.x;
                vertices[qt+1].x = position.x-scale.x;
                vertices[qt+2].x = position.x+scale.x;
                vertices[qt+3].x = position.x+scale.x;

                // Body quad from −position.y up by height; a height of 0 leaves it with zero area.
                vertices[qt].y = -position.y;
                vertices[qt+1].y = -position.y+height;
                vertices[qt+2].y = -position.y+height;
                vertices[qt+3].y = -position.y;

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;

                
                UVs[qt].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                // All four UV y values sit on the sprite's middle row, so only that row is
                // stretched along the body and the bar's length never distorts the caps.
                UVs[qt+2].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*.5f;
                UVs[qt+3].y = UVs[qt+2].y;
                UVs[qt].y = UVs[qt+2].y;
                UVs[qt+1].y = UVs[qt+2].y;

                quadIndex++;

                qt = quadIndex*4;

                vertices[qt].x = position.x-scale.x;
                vertices[qt+1].x = position.x-scale.x;
                vertices[qt+2].x = position.x+scale.x;
                vertices[qt+3].x = position.x+scale.x;

                // Upper cap, starting where the body ends.
                vertices[qt].y = -position.y+height;
                vertices[qt+1].y = -position.y+height+scale.y;
                vertices[qt+2].y = -position.y+height+scale.y;
                vertices[qt+3].y = -position.y+height;

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;

                
                UVs[qt].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                // Mirrors the lower cap: the middle row at its lower edge and left_top.y at its
                // upper edge. Together the two caps show the whole sprite split at its centre.
                UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                UVs[qt+3].y = (cur_atlas.left_top[tex_index].y+cur_atlas.right_bottom[tex_index].y)*.5f;
                UVs[qt].y = UVs[qt+3].y;
                UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                
                quadIndex++;
            }
        }

        /// <summary>
        /// Rotated quad with alpha zeroed on one local edge chosen by dir. 0 is the −scale.x edge
        /// (qt, qt+1), 1 the +scale.y edge (qt+1, qt+2), 2 the +scale.x edge (qt+2, qt+3) and 3 the
        /// −scale.y edge (qt+3, qt). dir 0 and 2 match DrawQuadRotatedFadedLR with fade_left true
        /// and false.
        /// </summary>
        public void DrawQuadRotatedFaded(Vector2 position, Vector2 scale, float rotation, Color c, int tex_index, int dir){
            if(quadIndex < numTotalQuads){

                float sin = Mathf.Sin(rotation);
                float cos = Mathf.Cos(rotation);
                int qt = quadIndex*4;

                vertices[qt].x = position.x-(cos*scale.x)-(sin*scale.y);
                vertices[qt+1].x = position.x-(cos*scale.x)+(sin*scale.y);
                vertices[qt+2].x = position.x+(cos*scale.x)+(sin*scale.y);
                vertices[qt+3].x = position.x+(cos*scale.x)-(sin*scale.y);

                vertices[qt].y = -position.y-(cos*scale.y)+(sin*scale.x);
                vertices[qt+1].y = -position.y+(cos*scale.y)+(sin*scale.x);
                vertices[qt+2].y = -position.y+(cos*scale.y)-(sin*scale.x);
                vertices[qt+3].y = -position.y-(cos*scale.y)-(sin*scale.x);

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                // A dir outside 0..3 matches no case, and the quad keeps c's alpha at all four
                // corners.
                switch(dir){
                case 0:
                    colors[qt].a = colors[qt+1].a = 0;
                    break;
                case 1:
                    colors[qt+1].a = colors[qt+2].a = 0;
                    break;
                case 2:
                    colors[qt+2].a = colors[qt+3].a = 0;
                    break;
                case 3:
                    colors[qt+3].a = colors[qt].a = 0;
                    break;
                }
                
                UVs[qt].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                
                quadIndex++;
            }
        }

        /// <summary>
        /// Axis-aligned quad whose flip mirrors the texture vertically, not horizontally: only the
        /// UV y bounds are swapped between upper and lower corners.
        /// </summary>
        public void DrawQuadFlip(Vector2 position, Vector2 scale, Color c, int tex_index, bool flip){
            if(quadIndex < numTotalQuads){

                int qt = quadIndex*4;

                vertices[qt].x = position.x-scale.x;
                vertices[qt+1].x = position.x-scale.x;
                vertices[qt+2].x = position.x+scale.x;
                vertices[qt+3].x = position.x+scale.x;

                vertices[qt].y = -position.y-scale.y;
                vertices[qt+1].y = -position.y+scale.y;
                vertices[qt+2].y = -position.y+scale.y;
                vertices[qt+3].y = -position.y-scale.y;

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                if(!flip){
                    UVs[qt].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                    UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                    UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                    UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                    UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                    UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                }else{
                    UVs[qt].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                    UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                    // Flipped case: lower corners qt and qt+3 take left_top.y and upper corners
                    // take right_bottom.y; x is as in the unflipped case.
                    UVs[qt].y = cur_atlas.left_top[tex_index].y;
                    UVs[qt+1].y = cur_atlas.right_bottom[tex_index].y;
                    UVs[qt+2].y = cur_atlas.right_bottom[tex_index].y;
                    UVs[qt+3].y = cur_atlas.left_top[tex_index].y;
                }
                
                quadIndex++;
            }
        }


        /// <summary>
        /// Draws a horizontal band of the sprite whose relative height is partial, centred on
        /// position. The quad's half-height and the sampled UV band shrink together, so texels keep
        /// their size instead of being squashed. partial 1 gives the full quad and 0 a zero-height
        /// one.
        /// </summary>
        public void DrawQuadPartialY(Vector2 position, Vector2 scale, Color c, float partial, int tex_index, bool flip){
            if(quadIndex < numTotalQuads){

                int qt = quadIndex*4;

                vertices[qt].x = position.x-scale.x;
                vertices[qt+1].x = position.x-scale.x;
                vertices[qt+2].x = position.x+scale.x;
                vertices[qt+3].x = position.x+scale.x;

                // Half-height becomes scale.y*partial, so the quad shrinks symmetrically about
                // position.
                vertices[qt].y = -position.y-scale.y*partial;
                vertices[qt+1].y = -position.y+scale.y*partial;
                vertices[qt+2].y = -position.y+scale.y*partial;
                vertices[qt+3].y = -position.y-scale.y*partial;

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;

                // The two weights are 0.5 − partial/2 and 0.5 + partial/2, symmetric about 0.5.
                // partial 1 gives 0 and 1, partial 0.5 gives 0.25 and 0.75, and partial 0 gives
                // 0.5 for both, so wa equals wb.
                float wa = RGlobal.WeightedAverage(cur_atlas.left_top[tex_index].y, cur_atlas.right_bottom[tex_index].y, 0.5f-partial*0.5f);
                float wb = RGlobal.WeightedAverage(cur_atlas.left_top[tex_index].y, cur_atlas.right_bottom[tex_index].y, 0.5f+partial*0.5f);

                // Unflipped, upper corners take wa (the lower weight) and lower corners take wb.
                // flip swaps them, mirroring the band vertically.
                if(!flip){
                    UVs[qt].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                    UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                    UVs[qt+2].y = wa;
                    UVs[qt+3].y = wb;
                    UVs[qt].y = wb;
                    UVs[qt+1].y = wa;
                }else{
                    UVs[qt].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                    UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                    UVs[qt].y = wa;
                    UVs[qt+1].y = wb;
                    UVs[qt+2].y = wb;
                    UVs[qt+3].y = wa;
                }
                
                quadIndex++;
            }
        }

        /// <summary>
        /// Crops the quad horizontally to the fraction range left..right of its full width 2*w and
        /// samples the same range of the sprite in x, so a bar can be cut without stretching its
        /// texture. The edge at fraction t lies at position.x − w + 2*w*t. With w 10, left 0 and
        /// right 0.3, x runs from position.x − 10 to position.x − 4.
        /// </summary>
        public void DrawQuadPartialX(Vector2 position, float w, float h, Color c, float a, float left, float right, int tex_index){
            if(quadIndex < numTotalQuads){

                int qt = quadIndex*4;

                // 1 − 2*left and 2*right − 1 are that formula rearranged; left 0 and right 1 give
                // the full ±w extent.
                vertices[qt].x = position.x-w*(1-left*2);
                vertices[qt+1].x = position.x-w*(1-left*2);
                vertices[qt+2].x = position.x+w*(2*right-1);
                vertices[qt+3].x = position.x+w*(2*right-1);

                vertices[qt].y = -position.y-h;
                vertices[qt+1].y = -position.y+h;
                vertices[qt+2].y = -position.y+h;
                vertices[qt+3].y = -position.y-h;

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                // Alpha is forced to a before c is copied into the four slots.
                c.a = a;
                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;

                // The same left and right fractions serve as weights between the sprite's x
                // bounds, so the UV range follows the geometric crop.
                float wa = RGlobal.WeightedAverage(cur_atlas.left_top[tex_index].x, cur_atlas.right_bottom[tex_index].x, left);
                float wb = RGlobal.WeightedAverage(cur_atlas.left_top[tex_index].x, cur_atlas.right_bottom[tex_index].x, right);

                
                UVs[qt].x = wa;
                UVs[qt+1].x = wa;
                UVs[qt+2].x = wb;
                UVs[qt+3].x = wb;

                UVs[qt+2].y = cur_atlas.left_top[tex_index].y;
                UVs[qt+3].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt].y = cur_atlas.right_bottom[tex_index].y;
                UVs[qt+1].y = cur_atlas.left_top[tex_index].y;
                
                quadIndex++;
            }
        }


        /// <summary>
        /// Chooses between the mirrored and plain rotated UI quad by flip. Both write one quad
        /// under the same capacity check, so this method needs no check of its own.
        /// </summary>
        public void DrawQuadUIRotatedMaybeFlip(Vector2 position, float w, float h, float rotation, Color c, float a, int tex_index, bool flip){
            if(flip){
                DrawQuadUIRotatedFlip( position, w, h, rotation, c, a, tex_index);
            }else{
                DrawQuadUIRotated( position, w, h, rotation, c, a, tex_index);
            }
        }



        /// <summary>
        /// Rotated form of DrawQuadPartialY. The half-height scale.y*partial is fed into the
        /// rotation terms, and the UV band and flip handling are the same as there.
        /// </summary>
        public void DrawQuadPartialRotated(Vector2 position, Vector2 scale, float rotation, Color c, float partial, int tex_index, bool flip){
            if(quadIndex < numTotalQuads){

                float sin = Mathf.Sin(rotation);
                float cos = Mathf.Cos(rotation);
                int qt = quadIndex*4;

                // Only the y half-extent is multiplied by partial while the x half-extent stays
                // scale.x, so the band shrinks along the quad's local y axis and turns with it.
                vertices[qt].x = position.x-(cos*scale.x)-(sin*scale.y*partial);
                vertices[qt+1].x = position.x-(cos*scale.x)+(sin*scale.y*partial);
                vertices[qt+2].x = position.x+(cos*scale.x)+(sin*scale.y*partial);
                vertices[qt+3].x = position.x+(cos*scale.x)-(sin*scale.y*partial);

                vertices[qt].y = -position.y-(cos*scale.y*partial)+(sin*scale.x);
                vertices[qt+1].y = -position.y+(cos*scale.y*partial)+(sin*scale.x);
                vertices[qt+2].y = -position.y+(cos*scale.y*partial)-(sin*scale.x);
                vertices[qt+3].y = -position.y-(cos*scale.y*partial)-(sin*scale.x);

                vertices[qt].z = vertices[qt+1].z = vertices[qt+2].z = vertices[qt+3].z = z_offset;

                colors[qt] = colors[qt+1] = colors[qt+2] = colors[qt+3] = c;
                
                // Same weights as in DrawQuadPartialY, so partial 0.5 samples between weights 0.25
                // and 0.75.
                float wa = RGlobal.WeightedAverage(cur_atlas.left_top[tex_index].y, cur_atlas.right_bottom[tex_index].y, 0.5f-partial*0.5f);
                float wb = RGlobal.WeightedAverage(cur_atlas.left_top[tex_index].y, cur_atlas.right_bottom[tex_index].y, 0.5f+partial*0.5f);

                if(!flip){
                    UVs[qt].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                    UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                    UVs[qt+2].y = wa;
                    UVs[qt+3].y = wb;
                    UVs[qt].y = wb;
                    UVs[qt+1].y = wa;
                }else{
                    UVs[qt].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+1].x = cur_atlas.left_top[tex_index].x;
                    UVs[qt+2].x = cur_atlas.right_bottom[tex_index].x;
                    UVs[qt+3].x = cur_atlas.right_bottom[tex_index].x;

                    UVs[qt].y = wa;
                    UVs[qt+1].y = wb;
                    UVs[qt+2].y = wb;
                    UVs[qt+3].y = wa;
                }
                
                quadIndex++;
            }
        }
    }   
}

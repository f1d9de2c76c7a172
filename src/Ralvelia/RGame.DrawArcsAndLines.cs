/*
 * Appends textured, coloured quads to the shared vertices, colors and UVs buffers, four entries
 * per quad at quadIndex*4, and advances quadIndex by one for each quad written. Every method
 * negates input y, takes z from z_offset, and reads the atlas tile's corner coordinates from
 * cur_atlas.left_top and cur_atlas.right_bottom at tex_index. The shapes are a nine-slice frame,
 * ring and arc strips stepped by sine and cosine around a centre, a rotated quad hung from an
 * edge, a thick line and a multi-point strip. Each method checks the remaining room against
 * numTotalQuads before writing; most skip the whole shape when it will not fit, while DrawArc can
 * stop part way.
 */
using System;
using UnityEngine;

namespace Ralvelia {
	public partial class RGame {

		/// <summary>
		/// Builds a nine-slice frame as a 3×3 grid of quads, written row by row (top, middle,
		/// bottom, top meaning higher output y) and left to right within each row. The middle cell
		/// is middle_w by middle_h, the side columns are w wide and the top and bottom rows h tall,
		/// so the whole frame is middle_w+2w by middle_h+2h and is centred on position.
		/// </summary>
		public void DrawFrameFullCenter (Vector2 position, float w, float h, float middle_w, float middle_h, Color c, int tex_index){
			// Moves position to the middle cell's corner with the smallest input x and y: position
			// (100, 50) with a 40×20 middle becomes (80, 40), so the left column spans x 80−w to
			// 80 and the middle column 80 to 120.
			position.x -= middle_w*.5f;
			position.y -= middle_h*.5f;
			// Nine quads are written at quadIndex through quadIndex+8, so this test requires
			// quadIndex+8 to be below numTotalQuads; otherwise nothing is drawn and quadIndex is
			// unchanged.
			if (quadIndex < numTotalQuads - 8) {
				//int-1
				int ind = quadIndex * 4;
				// Vertices run 0 = left-bottom, 1 = left-top, 2 = right-top, 3 = right-bottom in
				// output space, and every quad below keeps that order.
				vertices [ind + 0].x = position.x - w;
				vertices [ind + 1].x = position.x - w;
				vertices [ind + 2].x = position.x;
				vertices [ind + 3].x = position.x;

				// Because input y is negated, the top row sits above the middle cell, from −y to
				// −y+h in output y.
				vertices [ind + 0].y = -position.y;
				vertices [ind + 1].y = -position.y + h;
				vertices [ind + 2].y = -position.y + h;
				vertices [ind + 3].y = -position.y;

				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

				// The tile is split at its midpoint: this corner quad maps the left half in u and
				// the half between left_top.y and the centre in v, so the tile's four corners land
				// on the frame's four corners.
				UVs [ind + 0].x = UVs [ind + 1].x = cur_atlas.left_top[tex_index].x;
				UVs [ind + 3].x = UVs [ind + 2].x = ( cur_atlas.left_top[tex_index].x + cur_atlas.right_bottom[tex_index].x ) * .5f;
				UVs [ind + 0].y = UVs [ind + 3].y = ( cur_atlas.left_top[tex_index].y + cur_atlas.right_bottom[tex_index].y ) * .5f;
				UVs [ind + 1].y = UVs [ind + 2].y = cur_atlas.left_top[tex_index].y;

				//int 0
				quadIndex +=1;
				ind = quadIndex * 4;
				vertices [ind + 0].x = position.x;
				vertices [ind + 1].x = position.x;
				vertices [ind + 2].x = position.x + middle_w;
				vertices [ind + 3].x = position.x + middle_w;

				vertices [ind + 0].y = -position.y;
				vertices [ind + 1].y = -position.y + h;
				vertices [ind + 2].y = -position.y + h;
				vertices [ind + 3].y = -position.y;

				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

				// All four u values sit on the tile's centre column, so this edge strip stretches
				// a single texel column across middle_w instead of scaling the corner art.
				UVs [ind + 3].x = UVs [ind + 2].x = UVs [ind + 1].x = UVs [ind + 0].x = ( cur_atlas.left_top[tex_index].x + cur_atlas.right_bottom[tex_index].x ) * .5f;
				UVs [ind + 0].y = UVs [ind + 3].y = ( cur_atlas.left_top[tex_index].y + cur_atlas.right_bottom[tex_index].y ) * .5f;
				UVs [ind + 1].y = UVs [ind + 2].y = cur_atlas.left_top[tex_index].y;

				//int+1
				quadIndex +=1;
				ind = quadIndex * 4;
				vertices [ind + 0].x = position.x + middle_w;
				vertices [ind + 1].x = position.x + middle_w;
				vertices [ind + 2].x = position.x + middle_w + w;
				vertices [ind + 3].x = position.x + middle_w + w;

				vertices [ind + 0].y = -position.y;
				vertices [ind + 1].y = -position.y + h;
				vertices [ind + 2].y = -position.y + h;
				vertices [ind + 3].y = -position.y;

				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

				// The right column mirrors the left: u runs from the centre out to right_bottom.x.
				UVs [ind + 2].x = UVs [ind + 3].x = cur_atlas.right_bottom[tex_index].x;
				UVs [ind + 0].x = UVs [ind + 1].x = ( cur_atlas.left_top[tex_index].x + cur_atlas.right_bottom[tex_index].x ) * .5f;
				UVs [ind + 0].y = UVs [ind + 3].y = ( cur_atlas.left_top[tex_index].y + cur_atlas.right_bottom[tex_index].y ) * .5f;
				UVs [ind + 1].y = UVs [ind + 2].y = cur_atlas.left_top[tex_index].y;

				//row2>>2
				//int-1
				quadIndex +=1;
				ind = quadIndex * 4;
				vertices [ind + 0].x = position.x - w;
				vertices [ind + 1].x = position.x - w;
				vertices [ind + 2].x = position.x;
				vertices [ind + 3].x = position.x;

				// The middle row spans output y from −y−middle_h to −y, directly below the top row
				// with no gap.
				vertices [ind + 0].y = -position.y - middle_h;
				vertices [ind + 1].y = -position.y;
				vertices [ind + 2].y = -position.y;
				vertices [ind + 3].y = -position.y - middle_h;

				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

				UVs [ind + 0].x = UVs [ind + 1].x = cur_atlas.left_top[tex_index].x;
				UVs [ind + 3].x = UVs [ind + 2].x = ( cur_atlas.left_top[tex_index].x + cur_atlas.right_bottom[tex_index].x ) * .5f;
				// Every v here is the tile's centre row, so the side edges stretch one texel row
				// over middle_h, and the centre cell that follows samples a single centre point in
				// both u and v.
				UVs [ind + 0].y = UVs [ind + 3].y = UVs [ind + 1].y = UVs [ind + 2].y = ( cur_atlas.left_top[tex_index].y + cur_atlas.right_bottom[tex_index].y ) * .5f;

				//int 0
				quadIndex +=1;
				ind = quadIndex * 4;
				vertices [ind + 0].x = position.x;
				vertices [ind + 1].x = position.x;
				vertices [ind + 2].x = position.x + middle_w;
				vertices [ind + 3].x = position.x + middle_w;

				vertices [ind + 0].y = -position.y - middle_h;
				vertices [ind + 1].y = -position.y;
				vertices [ind + 2].y = -position.y;
				vertices [ind + 3].y = -position.y - middle_h;

				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

				UVs [ind + 3].x = UVs [ind + 2].x = UVs [ind + 1].x = UVs [ind + 0].x = ( cur_atlas.left_top[tex_index].x + cur_atlas.right_bottom[tex_index].x ) * .5f;
				UVs [ind + 0].y = UVs [ind + 3].y = UVs [ind + 1].y = UVs [ind + 2].y = ( cur_atlas.left_top[tex_index].y + cur_atlas.right_bottom[tex_index].y ) * .5f;

				//int+1
				quadIndex +=1;
				ind = quadIndex * 4;
				vertices [ind + 0].x = position.x + middle_w;
				vertices [ind + 1].x = position.x + middle_w;
				vertices [ind + 2].x = position.x + middle_w + w;
				vertices [ind + 3].x = position.x + middle_w + w;

				vertices [ind + 0].y = -position.y - middle_h;
				vertices [ind + 1].y = -position.y;
				vertices [ind + 2].y = -position.y;
				vertices [ind + 3].y = -position.y - middle_h;

				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

				UVs [ind + 2].x = UVs [ind + 3].x = cur_atlas.right_bottom[tex_index].x;
				UVs [ind + 0].x = UVs [ind + 1].x = ( cur_atlas.left_top[tex_index].x + cur_atlas.right_bottom[tex_index].x ) * .5f;
				UVs [ind + 0].y = UVs [ind + 3].y = UVs [ind + 1].y = UVs [ind + 2].y = ( cur_atlas.left_top[tex_index].y + cur_atlas.right_bottom[tex_index].y ) * .5f;

				//row3>>3
				//int-1
				quadIndex +=1;
				ind = quadIndex * 4;
				vertices [ind + 0].x = position.x - w;
				vertices [ind + 1].x = position.x - w;
				vertices [ind + 2].x = position.x;
				vertices [ind + 3].x = position.x;

				// The bottom row spans output y from −y−middle_h−h to −y−middle_h.
				vertices [ind + 0].y = -position.y - middle_h - h;
				vertices [ind + 1].y = -position.y - middle_h;
				vertices [ind + 2].y = -position.y - middle_h;
				vertices [ind + 3].y = -position.y - middle_h - h;

				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

				UVs [ind + 0].x = UVs [ind + 1].x = cur_atlas.left_top[tex_index].x;
				UVs [ind + 3].x = UVs [ind + 2].x = ( cur_atlas.left_top[tex_index].x + cur_atlas.right_bottom[tex_index].x ) * .5f;
				// Bottom-row v runs from the centre at the upper vertices 1 and 2 down to
				// right_bottom.y at vertices 0 and 3, mirroring the top row.
				UVs [ind + 1].y = UVs [ind + 2].y = ( cur_atlas.left_top[tex_index].y + cur_atlas.right_bottom[tex_index].y ) * .5f;
				UVs [ind + 0].y = UVs [ind + 3].y = cur_atlas.right_bottom[tex_index].y;

				//int 0
				quadIndex +=1;
				ind = quadIndex * 4;
				vertices [ind + 0].x = position.x;
				vertices [ind + 1].x = position.x;
				vertices [ind + 2].x = position.x + middle_w;
				vertices [ind + 3].x = position.x + middle_w;

				vertices [ind + 0].y = -position.y - middle_h - h;
				vertices [ind + 1].y = -position.y - middle_h;
				vertices [ind + 2].y = -position.y - middle_h;
				vertices [ind + 3].y = -position.y - middle_h - h;

				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

				UVs [ind + 3].x = UVs [ind + 2].x = UVs [ind + 1].x = UVs [ind + 0].x = ( cur_atlas.left_top[tex_index].x + cur_atlas.right_bottom[tex_index].x ) * .5f;
				UVs [ind + 1].y = UVs [ind + 2].y = ( cur_atlas.left_top[tex_index].y + cur_atlas.right_bottom[tex_index].y ) * .5f;
				UVs [ind + 0].y = UVs [ind + 3].y = cur_atlas.right_bottom[tex_index].y;

				//int+1
				quadIndex +=1;
				ind = quadIndex * 4;
				vertices [ind + 0].x = position.x + middle_w;
				vertices [ind + 1].x = position.x + middle_w;
				vertices [ind + 2].x = position.x + middle_w + w;
				vertices [ind + 3].x = position.x + middle_w + w;

				vertices [ind + 0].y = -position.y - middle_h - h;
				vertices [ind + 1].y = -position.y - middle_h;
				vertices [ind + 2].y = -position.y - middle_h;
				vertices [ind + 3].y = -position.y - middle_h - h;

				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

				UVs [ind + 2].x = UVs [ind + 3].x = cur_atlas.right_bottom[tex_index].x;
				UVs [ind + 0].x = UVs [ind + 1].x = ( cur_atlas.left_top[tex_index].x + cur_atlas.right_bottom[tex_index].x ) * .5f;
				UVs [ind + 1].y = UVs [ind + 2].y = ( cur_atlas.left_top[tex_index].y + cur_atlas.right_bottom[tex_index].y ) * .5f;
				UVs [ind + 0].y = UVs [ind + 3].y = cur_atlas.right_bottom[tex_index].y;

				// After this, quadIndex stands nine past its starting value, ready for the next
				// shape.
				quadIndex +=1;

			}

	  	}	


		/// <summary>
		/// Draws a ring arc of width 2×thickness around radius, from a1 toward a2 in steps of
		/// ARC_SEGMENT, one quad per step, with the last step clamped to a2. If the step were 0.3,
		/// then a1 = 0 and a2 = 1 would give quads over 0–0.3, 0.3–0.6, 0.6–0.9 and 0.9–1. If a1 is
		/// already at or beyond a2, the first step is clamped and a single quad from a1 to a2 is
		/// written.
		/// </summary>
		public void DrawArc(Vector2 position, float radius, float a1, float a2, float thickness, Color c, int tex_index ){

			float dc, ds, a, angle, s, c_rot; bool end_while = false; int ind = 0; 
			// Inner and outer radii: thickness is half the band width, so radius 10 and thickness
			// 2 give a band from 8 to 12.
			float diff1 = radius - thickness; float diff2 = radius + thickness;

			// Seeds the start edge; each pass moves the previous end values into dc and ds before
			// computing the new end, so each angle's sine and cosine is evaluated once.
			angle = a1; s = Mathf.Sin(angle); c_rot = Mathf.Cos(angle);


			// Reserves 20 quads. The loop emits one quad per ARC_SEGMENT step from a1 toward a2,
			// and always at least one, because the end test comes after the first step; a longer
			// arc stops where the quads run out.
			if (quadIndex >= numTotalQuads - 20) {
				return;
			}

		
			do {
				a = angle;
				angle = a + ARC_SEGMENT;

				// Clamping makes the last quad end exactly at a2 instead of overshooting by up to
				// one step.
				if (angle >= a2) {
					angle = a2;
					end_while = true;
				}

				// dc holds the start edge's sine and ds its cosine; x offsets use sine and y
				// offsets cosine, so angle 0 points along +y in output space and growing angles
				// turn toward +x.
				dc = s;
				ds = c_rot;
				s = Mathf.Sin (angle);
				c_rot = Mathf.Cos (angle);

				ind = quadIndex * 4;

				// The start edge becomes vertices 3 (outer) and 2 (inner) and the end edge
				// vertices 1 (inner) and 0 (outer), so consecutive quads share their edge
				// positions exactly.
				vertices [ind + 3].x = position.x + dc * diff2;
				vertices [ind + 3].y = -position.y + ds * diff2;

				vertices [ind + 2].x = position.x + dc * diff1;
				vertices [ind + 2].y = -position.y + ds * diff1;

				vertices [ind + 1].x = position.x + s * diff1;
				vertices [ind + 1].y = -position.y + c_rot * diff1;

				vertices [ind + 0].x = position.x + s * diff2;
				vertices [ind + 0].y = -position.y + c_rot * diff2;


				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;


				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

	 
				// The whole tile is mapped onto every segment: u goes from right_bottom.x at the
				// start edge to left_top.x at the end edge, and v from left_top.y on the inner
				// radius to right_bottom.y on the outer.
				UVs [ind + 0].x = cur_atlas.left_top [tex_index].x;
				UVs [ind + 1].x = cur_atlas.left_top [tex_index].x;
				UVs [ind + 2].x = cur_atlas.right_bottom [tex_index].x;
				UVs [ind + 3].x = cur_atlas.right_bottom [tex_index].x;

				UVs [ind + 2].y = cur_atlas.left_top [tex_index].y;
				UVs [ind + 3].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 0].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 1].y = cur_atlas.left_top [tex_index].y;

				quadIndex+=1;
			} while(end_while == false && quadIndex < numTotalQuads);

		}


		/// <summary>
		/// Draws a ring of ARC360_SEGMENTS quads starting at angle 0 and stepping DEGREES_ARC360
		/// each, with the same vertex layout as DrawArc; nothing is drawn unless all of them fit.
		/// </summary>
		public void DrawArc360Inverted(Vector2 position, float radius, float thickness,  Color c, int tex_index ){
			float dc, ds, a, angle, s, c_rot; int r; int ind = 0; 
			float diff1 = radius - thickness; float diff2 = radius + thickness;

			angle = 0; s = Mathf.Sin(angle); c_rot = Mathf.Cos(angle);

			if (quadIndex >= numTotalQuads - ARC360_SEGMENTS) {
				return;
			}

			// Every vertex samples the tile's centre column, so the texture varies only across the
			// band and is not repeated along it.
			float uv_x = (cur_atlas.left_top [tex_index].x + cur_atlas.right_bottom [tex_index].x) * .5f;
		
			for (r = 0; r < ARC360_SEGMENTS; r+=1) {
				a = angle;			
				dc = s;
				ds = c_rot;
				// The angle is computed from the step count rather than added up, so rounding does
				// not build up from one segment to the next.
				angle = (r + 1) * DEGREES_ARC360;
				s = Mathf.Sin (angle);
				c_rot = Mathf.Cos (angle);

				ind = quadIndex * 4;

				vertices [ind + 3].x = position.x + dc * diff2;
				vertices [ind + 3].y = -position.y + ds * diff2;

				vertices [ind + 2].x = position.x + dc * diff1;
				vertices [ind + 2].y = -position.y + ds * diff1;

				vertices [ind + 1].x = position.x + s * diff1;
				vertices [ind + 1].y = -position.y + c_rot * diff1;

				vertices [ind + 0].x = position.x + s * diff2;
				vertices [ind + 0].y = -position.y + c_rot * diff2;


				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;


				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

	 
				UVs [ind + 0].x = uv_x;
				UVs [ind + 1].x = uv_x;
				UVs [ind + 2].x = uv_x;
				UVs [ind + 3].x = uv_x;

				// This is inverted against DrawArc: the outer radius (vertices 0 and 3) gets
				// left_top.y and the inner radius gets right_bottom.y.
				UVs [ind + 0].y = cur_atlas.left_top [tex_index].y;
				UVs [ind + 1].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 2].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 3].y = cur_atlas.left_top [tex_index].y;

				quadIndex+=1;
			}
		}

		/// <summary>
		/// Draws a dashed ring: the same steps as DrawArc360Inverted, turned by rot_offset, but
		/// only even steps 0, 2, 4 and so on get a quad, leaving the odd ones as gaps. The room
		/// test counts all ARC360_SEGMENTS steps, while only the even ones, rounded up, are
		/// written.
		/// </summary>
		public void DrawArc360Segments(Vector2 position, float radius, float thickness,  float rot_offset, Color c, int tex_index ){
			float dc, ds, a, angle, s, c_rot; int r; int ind = 0; 
			float diff1 = radius - thickness; float diff2 = radius + thickness;

			angle = rot_offset; s = Mathf.Sin(angle); c_rot = Mathf.Cos(angle);

			if (quadIndex >= numTotalQuads - ARC360_SEGMENTS) {
				return;
			}

			float uv_x = (cur_atlas.left_top [tex_index].x + cur_atlas.right_bottom [tex_index].x) * .5f;
		
			for (r = 0; r < ARC360_SEGMENTS; r+=1) {
				a = angle;			
				dc = s;
				ds = c_rot;
				// rot_offset shifts every edge by the same amount, so the dashes rotate while
				// their spacing stays fixed.
				angle = (r + 1) * DEGREES_ARC360 + rot_offset;
				s = Mathf.Sin (angle);
				c_rot = Mathf.Cos (angle);
				// The sine and cosine above advance on every step, including skipped ones, so each
				// dash starts at its own step's angle rather than where the previous dash ended.
				if(r % 2 == 0){
					ind = quadIndex * 4;

					vertices [ind + 3].x = position.x + dc * diff2;
					vertices [ind + 3].y = -position.y + ds * diff2;

					vertices [ind + 2].x = position.x + dc * diff1;
					vertices [ind + 2].y = -position.y + ds * diff1;

					vertices [ind + 1].x = position.x + s * diff1;
					vertices [ind + 1].y = -position.y + c_rot * diff1;

					vertices [ind + 0].x = position.x + s * diff2;
					vertices [ind + 0].y = -position.y + c_rot * diff2;


					vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;


					colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

			 
					// Each dash maps the full tile in u, with v inverted as in DrawArc360Inverted
					// (outer edge gets left_top.y).
					UVs [ind + 0].x = cur_atlas.left_top [tex_index].x;
					UVs [ind + 1].x = cur_atlas.left_top [tex_index].x;
					UVs [ind + 2].x = cur_atlas.right_bottom [tex_index].x;
					UVs [ind + 3].x = cur_atlas.right_bottom [tex_index].x;

					UVs [ind + 0].y = cur_atlas.left_top [tex_index].y;
					UVs [ind + 1].y = cur_atlas.right_bottom [tex_index].y;
					UVs [ind + 2].y = cur_atlas.right_bottom [tex_index].y;
					UVs [ind + 3].y = cur_atlas.left_top [tex_index].y;
					quadIndex+=1;
				}
			}
		}

		/// <summary>
		/// Draws the same ring as DrawArc360Inverted, but with ARC360_SEGMENTS2 quads of
		/// DEGREES_ARC3602 each, giving a separate segment count and step.
		/// </summary>
		public void DrawArc360Inverted2(Vector2 position, float radius, float thickness,  Color c, int tex_index ){
		float dc, ds, a, angle, s, c_rot; int r; int ind = 0; 
		float diff1 = radius - thickness; float diff2 = radius + thickness;

		angle = 0; s = Mathf.Sin(angle); c_rot = Mathf.Cos(angle);

		if (quadIndex >= numTotalQuads - ARC360_SEGMENTS2) {
			return;
		}

		float uv_x = (cur_atlas.left_top [tex_index].x + cur_atlas.right_bottom [tex_index].x) * .5f;

			for (r = 0; r < ARC360_SEGMENTS2; r+=1) {
				a = angle;			
				dc = s;
				ds = c_rot;
				angle = (r + 1) * DEGREES_ARC3602;
				s = Mathf.Sin (angle);
				c_rot = Mathf.Cos (angle);

				ind = quadIndex * 4;

				vertices [ind + 3].x = position.x + dc * diff2;
				vertices [ind + 3].y = -position.y + ds * diff2;

				vertices [ind + 2].x = position.x + dc * diff1;
				vertices [ind + 2].y = -position.y + ds * diff1;

				vertices [ind + 1].x = position.x + s * diff1;
				vertices [ind + 1].y = -position.y + c_rot * diff1;

				vertices [ind + 0].x = position.x + s * diff2;
				vertices [ind + 0].y = -position.y + c_rot * diff2;


				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;


				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

	 
				UVs [ind + 0].x = uv_x;
				UVs [ind + 1].x = uv_x;
				UVs [ind + 2].x = uv_x;
				UVs [ind + 3].x = uv_x;

				UVs [ind + 0].y = cur_atlas.left_top [tex_index].y;
				UVs [ind + 1].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 2].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 3].y = cur_atlas.left_top [tex_index].y;

				quadIndex+=1;
			}
		}


		/// <summary>
		/// Draws ARC90_SEGMENTS quads from a1 in steps of DEGREES_ARC90, so the arc covers
		/// ARC90_SEGMENTS×DEGREES_ARC90 from whatever a1 is. The vertex layout matches DrawArc, and
		/// nothing is drawn unless every quad fits.
		/// </summary>
		public void DrawArc90(Vector2 position, float radius, float a1, float thickness,  Color c, int tex_index ){

			float dc, ds, a, angle, s, c_rot; int r; int ind = 0; 
			float diff1 = radius - thickness; float diff2 = radius + thickness;

			angle = a1; s = Mathf.Sin(angle); c_rot = Mathf.Cos(angle);

			if (quadIndex >= numTotalQuads - ARC90_SEGMENTS) {
				return;
			}

			for (r = 0; r < ARC90_SEGMENTS; r+=1) {
				a = angle;			
				dc = s;
				ds = c_rot;
				// Each end angle is a1 plus a whole number of steps, which keeps rounding from
				// growing across the arc.
				angle = a1 +  (r + 1) * DEGREES_ARC90;
				s = Mathf.Sin (angle);
				c_rot = Mathf.Cos (angle);

				ind = quadIndex * 4;

				vertices [ind + 3].x = position.x + dc * diff2;
				vertices [ind + 3].y = -position.y + ds * diff2;

				vertices [ind + 2].x = position.x + dc * diff1;
				vertices [ind + 2].y = -position.y + ds * diff1;

				vertices [ind + 1].x = position.x + s * diff1;
				vertices [ind + 1].y = -position.y + c_rot * diff1;

				vertices [ind + 0].x = position.x + s * diff2;
				vertices [ind + 0].y = -position.y + c_rot * diff2;


				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;


				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

	 
				// UVs follow DrawArc: the full tile on each quad, with inner v at left_top.y.
				UVs [ind + 0].x = cur_atlas.left_top [tex_index].x;
				UVs [ind + 1].x = cur_atlas.left_top [tex_index].x;
				UVs [ind + 2].x = cur_atlas.right_bottom [tex_index].x;
				UVs [ind + 3].x = cur_atlas.right_bottom [tex_index].x;

				UVs [ind + 2].y = cur_atlas.left_top [tex_index].y;
				UVs [ind + 3].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 0].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 1].y = cur_atlas.left_top [tex_index].y;

				quadIndex+=1;
			}

		}

		/// <summary>
		/// Draws 2×segments quads centred on rotation, reaching segments×DEGREES_ARC360 to either
		/// side, with c1 on the outer radius and c2 on the inner; pinch fades alpha toward both
		/// ends. Here dc and ds are not sine and cosine: dc is the alpha factor of the current end
		/// edge and ds that of the start edge.
		/// </summary>
		public void DrawRingArc(Vector2 position, float rotation, float radius, float thickness, float pinch, int segments, Color c1, Color c2,  int tex_index ){

			float dc, ds, a, angle, s, c_rot, prev_s, prev_c; int ind = 0; 
			float diff1 = radius - thickness; float diff2 = radius + thickness;

			// The start angle is rotation minus half the span, so rotation falls on the edge
			// shared by the quads for r = −1 and r = 0.
			angle = rotation - segments * DEGREES_ARC360; 

			// This is the alpha factor of the very first edge: 0 with fewer than 16 segments, 1
			// otherwise. When pinch is zero or less, dc is never changed, so every edge keeps this
			// starting factor.
			if (segments < 16) {
				dc = 0f;
			} else {
				dc = 1f;
			}

			s = Mathf.Sin(angle); c_rot = Mathf.Cos(angle);

			// Two quads are needed per unit of segments; if they do not all fit, nothing is drawn.
			if (quadIndex >= numTotalQuads - segments*2) {
				return;
			}

		for (int r = -segments; r < segments; r+=1) {
			// The previous end edge's factor becomes this quad's start edge factor, so
			// neighbouring quads agree on the alpha of their shared edge.
			ds = dc;
			a = angle;			
			prev_s = s;
			prev_c = c_rot;
			if (pinch > 0) {
				// Alpha rises linearly from 0 at the arc's ends and reaches 1 once an edge is more
				// than pinch of the half-span from an end. With segments 4 and pinch 0.5: r = −4
				// gives (1 − 3/4)/0.5 = 0.5, r = −3 gives (1 − 2/4)/0.5 = 1, and r = 3 gives (1 −
				// 4/4)/0.5 = 0, so the last edge is fully transparent.
				dc = Mathf.Min (1f, (1f - Mathf.Abs ((float)(r+1) / (float)segments )) / pinch);
			}
			angle = rotation + (r+1) * DEGREES_ARC360;

			s = Mathf.Sin (angle);
			c_rot = Mathf.Cos (angle);

			ind = quadIndex * 4;

			vertices [ind + 3].x = position.x + prev_s * diff2;
			vertices [ind + 3].y = -position.y + prev_c * diff2;

			vertices [ind + 2].x = position.x + prev_s * diff1;
			vertices [ind + 2].y = -position.y + prev_c * diff1;

			vertices [ind + 1].x = position.x + s * diff1;
			vertices [ind + 1].y = -position.y + c_rot * diff1;

			vertices [ind + 0].x = position.x + s * diff2;
			vertices [ind + 0].y = -position.y + c_rot * diff2;


			vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				// Outer vertices take c1 and inner vertices c2, then each edge's alpha is scaled:
				// the end edge (0, 1) by dc and the start edge (2, 3) by ds.
				colors [ind + 0] = colors [ind + 3] = c1;
				colors [ind + 1] = colors [ind + 2] = c2;
				colors [ind + 0].a *= dc;
				colors [ind + 1].a *= dc;
				colors [ind + 2].a *= ds;
				colors [ind + 3].a *= ds;

			UVs [ind + 0].x = cur_atlas.left_top [tex_index].x;
			UVs [ind + 1].x = cur_atlas.left_top [tex_index].x;
			UVs [ind + 2].x = cur_atlas.right_bottom [tex_index].x;
			UVs [ind + 3].x = cur_atlas.right_bottom [tex_index].x;

			UVs [ind + 2].y = cur_atlas.left_top [tex_index].y;
			UVs [ind + 3].y = cur_atlas.right_bottom [tex_index].y;
			UVs [ind + 0].y = cur_atlas.right_bottom [tex_index].y;
			UVs [ind + 1].y = cur_atlas.left_top [tex_index].y;

			quadIndex+=1;
		}
	}

		/// <summary>
		/// Draws a ring split into segments equal quads starting at rotation, with c1 on the outer
		/// radius and c2 on the inner, all sampling the tile's centre column; segments = 8 makes
		/// each quad one eighth of DEGREES_360.
		/// </summary>
		public void DrawRingVariable(Vector2 position, float rotation, float radius, float thickness, int segments, Color c1, Color c2,  int tex_index ){

			float dc, ds, a, angle, s, c_rot; int ind = 0; 
			float diff1 = radius - thickness; float diff2 = radius + thickness;

			// This is float division, so segments = 0 gives an infinite step rather than an
			// exception, and the loop then runs zero times.
			float seg_ang = DEGREES_360 / (float)segments;
		 
			float uv_x = (cur_atlas.left_top [tex_index].x + cur_atlas.right_bottom [tex_index].x) * .5f;

			angle = rotation; 
			s = Mathf.Sin(angle); c_rot = Mathf.Cos(angle);

			// Room is checked for segments×2 quads while segments quads are written; if there is
			// not enough, nothing is drawn.
			if (quadIndex >= numTotalQuads - segments*2) {
				return;
			}

			for (int r = 0; r < segments; r+=1) {
				a = angle;			
				// Unlike DrawArc, ds holds the sine and dc the cosine here; the vertex math is
				// otherwise the same.
				ds = s;
				dc = c_rot;

				angle = rotation + (r+1) * seg_ang;
				s = Mathf.Sin (angle);
				c_rot = Mathf.Cos (angle);

				ind = quadIndex * 4;

				vertices [ind + 3].x = position.x + ds * diff2;
				vertices [ind + 3].y = -position.y + dc * diff2;

				vertices [ind + 2].x = position.x + ds * diff1;
				vertices [ind + 2].y = -position.y + dc * diff1;

				vertices [ind + 1].x = position.x + s * diff1;
				vertices [ind + 1].y = -position.y + c_rot * diff1;

				vertices [ind + 0].x = position.x + s * diff2;
				vertices [ind + 0].y = -position.y + c_rot * diff2;


				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 3] = c1;
				colors [ind + 1] = colors [ind + 2] = c2;

				UVs [ind + 0].x = uv_x;
				UVs [ind + 1].x = uv_x;
				UVs [ind + 2].x = uv_x;
				UVs [ind + 3].x = uv_x;

				// The v orientation matches DrawArc, with the inner radius at left_top.y and the
				// outer at right_bottom.y, the reverse of DrawArc360Inverted.
				UVs [ind + 2].y = cur_atlas.left_top [tex_index].y;
				UVs [ind + 3].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 0].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 1].y = cur_atlas.left_top [tex_index].y;

				quadIndex+=1;
			}
		}


		/// <summary>
		/// Draws one quad hung from position rather than centred on it: the edge through vertices 1
		/// and 2 is 2×scale.x long with position at its middle, and the quad extends 2×scale.y away
		/// from that edge, all turned by rotation.
		/// </summary>
		public void DrawQuadRotatedOffset(Vector2 position, Vector2 scale, float rotation, Color c, int tex_index){

			// Vector2 is a struct passed by value, so doubling it here affects only this call.
			scale.y*= 2f;
			
			if (quadIndex < numTotalQuads) {

				float s = Mathf.Sin (rotation);
				float c_rot = Mathf.Cos (rotation);

				int ind = quadIndex * 4;

				// Vertices 1 and 2 lie on the pivot edge, and 0 and 3 are those points moved by
				// (−sin, −cos)×scale.y. Example: position (10, 5), scale (3, 2), rotation 0 gives
				// v1 (7, −5), v2 (13, −5), v0 (7, −9), v3 (13, −9).
				vertices [ind + 0].x = position.x - c_rot*scale.x - s * scale.y;
				vertices [ind + 1].x = position.x - c_rot*scale.x; 
				vertices [ind + 2].x = position.x + c_rot*scale.x; 
				vertices [ind + 3].x = position.x + c_rot*scale.x - s * scale.y;

				vertices [ind + 0].y = -position.y - c_rot*scale.y + s * scale.x; 
				vertices [ind + 1].y = -position.y + s * scale.x;
				vertices [ind + 2].y = -position.y - s * scale.x; 
				vertices [ind + 3].y = -position.y - c_rot*scale.y - s * scale.x; 


				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;


				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;
			
				// The tile's left_top.y row sits on the pivot edge and right_bottom.y on the far
				// edge; u runs from left_top.x on the vertex 0/1 side to right_bottom.x on the 2/3
				// side.
				UVs [ind + 0].x = cur_atlas.left_top [tex_index].x;
				UVs [ind + 1].x = cur_atlas.left_top [tex_index].x;
				UVs [ind + 2].x = cur_atlas.right_bottom [tex_index].x;
				UVs [ind + 3].x = cur_atlas.right_bottom [tex_index].x;

				UVs [ind + 2].y = cur_atlas.left_top [tex_index].y;
				UVs [ind + 3].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 0].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 1].y = cur_atlas.left_top [tex_index].y;

				quadIndex+=1;
			}
		}


		/// <summary>
		/// Draws a single straight band from position to position2, 2×thickness wide, and skips it
		/// when no quad is free.
		/// </summary>
		public void DrawQuadLine(Vector2 position, Vector2 position2, float thickness, Color c, int tex_index){
			
			if (quadIndex < numTotalQuads) {

				Vector2 dif = position2 - position;
				// Unity's Normalize sets a vector too short to normalise to zero, so equal
				// endpoints give a quad with no width.
				dif.Normalize ();

				Vector2 north;
				// north is the direction turned a quarter turn and scaled to thickness, which is
				// half the band width on each side of the line.
				north.x = -dif.y * thickness;
				north.y = dif.x * thickness;


				int ind = quadIndex * 4;

				// Input y is negated, so north.y enters with the opposite sign to north.x.
				// Example: (0, 0) to (10, 0) with thickness 2 gives north (0, 2), v0 (0, −2), v1
				// (0, 2), v2 (10, 2), v3 (10, −2).
				vertices [ind + 1].x = position.x - north.x;
				vertices [ind + 0].x = position.x + north.x;
				vertices [ind + 3].x = position2.x + north.x;
				vertices [ind + 2].x = position2.x - north.x;

				vertices [ind + 1].y = -position.y + north.y;
				vertices [ind + 0].y = -position.y - north.y;
				vertices [ind + 3].y = - position2.y - north.y;
				vertices [ind + 2].y = - position2.y + north.y;


				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;


				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;
			
				// u runs from left_top.x at position to right_bottom.x at position2, so the tile
				// stretches once along the whole line.
				UVs [ind + 0].x = cur_atlas.left_top [tex_index].x;
				UVs [ind + 1].x = cur_atlas.left_top [tex_index].x;
				UVs [ind + 2].x = cur_atlas.right_bottom [tex_index].x;
				UVs [ind + 3].x = cur_atlas.right_bottom [tex_index].x;

				UVs [ind + 2].y = cur_atlas.left_top [tex_index].y;
				UVs [ind + 3].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 0].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 1].y = cur_atlas.left_top [tex_index].y;

				quadIndex+=1;
			}
		}

		/// <summary>
		/// Draws count joined quads through count+1 points, each point widened by its own corner
		/// offset, so the caller sets the width and join direction at every point.
		/// </summary>
		public void DrawLineStrip ( int count, Vector2[] position, Vector2[] corner, Color c, int tex_index){
			int ind;
			// Room is needed for count quads; if there is not enough, nothing is drawn.
			if (quadIndex >= numTotalQuads - count) {
				return;
			}
		 

			// Quad r reads points r and r+1, so position and corner must each hold at least
			// count+1 entries.
			for (int r = 0; r < count; r+=1) {
				ind = quadIndex * 4;

				// Point r gives vertices 3 (+corner) and 2 (−corner), and point r+1 gives 0 and 1
				// the same way, so neighbouring quads use identical positions at their shared
				// point and the strip has no seams. Corner y is negated along with position y.
				vertices [ind + 3].x = position [r].x + corner [r].x;
				vertices [ind + 3].y = -position [r].y - corner [r].y;

				vertices [ind + 2].x = position [r].x - corner [r].x;
				vertices [ind + 2].y = -position [r].y + corner [r].y;
		 
				vertices [ind + 0].x = position [r + 1].x + corner [r + 1].x;
				vertices [ind + 0].y = -position [r + 1].y - corner [r + 1].y;

				vertices [ind + 1].x = position [r + 1].x - corner [r + 1].x;
				vertices [ind + 1].y = -position [r + 1].y + corner [r + 1].y;

				vertices [ind + 0].z = vertices [ind + 1].z = vertices [ind + 2].z = vertices [ind + 3].z = z_offset;

				colors [ind + 0] = colors [ind + 1] = colors [ind + 2] = colors [ind + 3] = c;

				UVs [ind + 0].x = cur_atlas.left_top [tex_index].x;
				UVs [ind + 1].x = cur_atlas.left_top [tex_index].x;
				UVs [ind + 2].x = cur_atlas.right_bottom [tex_index].x;
				UVs [ind + 3].x = cur_atlas.right_bottom [tex_index].x;

				// u runs from right_bottom.x at point r to left_top.x at point r+1, and the
				// +corner side (vertices 0 and 3) gets left_top.y, the opposite of DrawQuadLine;
				// each quad maps the whole tile.
				UVs [ind + 0].y = cur_atlas.left_top [tex_index].y;
				UVs [ind + 1].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 2].y = cur_atlas.right_bottom [tex_index].y;
				UVs [ind + 3].y = cur_atlas.left_top [tex_index].y;

				quadIndex += 1;
			}
		}


	}


}

/*
 * Builds the game's quad geometry: room tiles in layered passes, background, front and additive
 * particles and rings, the player, enemies, blocks, items, projectiles and text. StartDrawing
 * binds a UnityRenderLayer's vertex, UV and colour arrays and resets quadIndex, the draw calls add
 * quads to those arrays, and EndDrawing hands the final quad count back to the layer. Most world
 * objects scale their alpha by the fade value of the current room tile they sit on. Many colours
 * and sizes are re-rolled with UnityEngine.Random on each call, so repeated calls give a
 * flickering look. InitAtlasUVs must run first, because drawing reads atlas and cur_font.
 */
using UnityEngine;
using System;

namespace Ralvelia
{
	public partial class RGame
	{
		/// <summary>
		/// Runs six passes over every tile in row order: water shadows, floor base, floor and
		/// poison tops, wall shadows onto floor and water, wall base, and wall top. Each pass draws
		/// only its own tile types, so all tiles of one layer are emitted before the next layer
		/// starts.
		/// </summary>
		public void DrawRoomTiles(Room r, Vector2 offset)
		{
			Vector2 position = Vector2.zero;
			// Scratch size for the jittered poison top quad in the third pass.
			float f = 0f;
			
			// Reused scratch colour: first the fade-scaled shadow colours, later the shared poison
			// under-tint.
			Color tmp_shadow = C_shadow_floor;
			Color w2 = C_water2;
			int i = 0;
			
			// draw water FX first
			tmp_shadow = C_shadow_floor;
			for (int y=0; y < Room.HEIGHT; y++)
			{
				// Row y is centred at (y-7)*TILE_SZ from offset.y, so row 7 sits exactly on
				// offset.y and row 0 is 7 tiles below it.
				position.y = -(7-y)*TILE_SZ + offset.y;
				for (int x=0; x < Room.WIDTH; x++)
				{
					// Column x is centred at (x-12)*TILE_SZ from offset.x; for example, column 12
					// lands on offset.x and column 0 is 12 tiles to the left.
					position.x = -(12-x)*TILE_SZ + offset.x;
					// Row-major index shared by tiles, fade, shadow_floor and shadow_wall; for
					// example, x=3, y=2 gives 2*Room.WIDTH+3.
					i = y*Room.WIDTH + x;
					TileType t = r.tiles[i].type;
					if (t == TileType.WATER)
					{
						// Scales the base shadow alpha by the tile's fade. For example, fade 0.5
						// and base alpha 0.6 give 0.3. Color is a struct, so only the local copy
						// changes.
						tmp_shadow.a = r.fade[i]*C_shadow_floor.a;
						// r.shadow_floor[i] supplies this tile's shadow shape data for the fan.
						DrawQuadFanShadow(position, TILE_SZH, tmp_shadow, 9, r.shadow_floor[i]);
					}
					else
					{
						continue;
					}
				}
			}
			
			// draw floor
			for (int y=0; y < Room.HEIGHT; y++)
			{
				position.y = -(7-y)*TILE_SZ + offset.y;
				for (int x=0; x < Room.WIDTH; x++)
				{
					position.x = -(12-x)*TILE_SZ + offset.x;
					i = y*Room.WIDTH + x;
					TileType t = r.tiles[i].type;
					switch(t)
					{
						case TileType.FLOOR:
						case TileType.WALL:
						case TileType.POISON:
						case TileType.FLOOR_NO_SPAWN:
							// Every non-water solid or floor-like tile gets the same TILE_SZ3 base
							// quad, including walls and poison. Water gets only its shadow from
							// the first pass.
							DrawQuadUI(position, TILE_SZ3, TILE_SZ3, C_floor1, r.fade[i], 41);
							break;
					}
				}
			}
			
			// The poison under-tint is rolled once per call, so every poison tile in this call
			// shares the same blend of 15 to 30 percent toward C_poison0.
			tmp_shadow = Color.Lerp(C_floor2, C_poison0, UnityEngine.Random.Range(0.15f, 0.3f));
			for (int y=0; y < Room.HEIGHT; y++)
			{
				position.y = -(7-y)*TILE_SZ + offset.y;
				for (int x=0; x < Room.WIDTH; x++)
				{
					position.x = -(12-x)*TILE_SZ + offset.x;
					i = y*Room.WIDTH + x;
					TileType t = r.tiles[i].type;
					switch(t)
					{
						case TileType.POISON:
							DrawQuadUI(position, TILE_SZH, TILE_SZH, tmp_shadow, r.fade[i], 41);
							// The poison top is 98 to 99 percent of TILE_SZH and its colour and
							// alpha are jittered too, so the tile shimmers slightly between calls.
							f = UnityEngine.Random.Range(0.98f, 0.99f)*TILE_SZH;
							DrawQuadUI(position, f, f, C_poison1*UnityEngine.Random.Range(0.99f,1.01f), UnityEngine.Random.Range(0.8f, 1f)*r.fade[i], 6);
							break;
						case TileType.FLOOR_NO_SPAWN:
						case TileType.FLOOR:
							DrawQuadUI(position, TILE_SZH, TILE_SZH, C_floor2, r.fade[i], 41);
							break;
					}
				}
			}
			
			// draw wall shadows
			tmp_shadow = C_shadow_wall;
			for (int y=0; y < Room.HEIGHT; y++)
			{
				position.y = -(7-y)*TILE_SZ + offset.y;
				for (int x=0; x < Room.WIDTH; x++)
				{
					position.x = -(12-x)*TILE_SZ + offset.x;
					i = y*Room.WIDTH + x;
					TileType t = r.tiles[i].type;
					switch(t)
					{
						case TileType.FLOOR:
						case TileType.FLOOR_NO_SPAWN:
						case TileType.WATER:
							// Wall shadows land only on floor, no-spawn floor and water tiles.
							// Wall and poison tiles receive none.
							tmp_shadow.a = r.fade[i]*C_shadow_wall.a;
							DrawQuadFanShadow(position, TILE_SZH, tmp_shadow, 9, r.shadow_wall[i]);
							break;
					}
				}
			}
			
			for (int y=0; y < Room.HEIGHT; y++)
			{
				position.y = -(7-y)*TILE_SZ + offset.y;
				for (int x=0; x < Room.WIDTH; x++)
				{
					position.x = -(12-x)*TILE_SZ + offset.x;
					i = y*Room.WIDTH + x;
					TileType t = r.tiles[i].type;
					switch(t)
					{
						case TileType.WALL:
							// Lower, larger wall layer; the smaller TILE_SZ0a layer in the next
							// pass goes on top.
							DrawQuadUI(position, TILE_SZ2, TILE_SZ2, C_wall1, r.fade[i], 41);
						
							break;
					}
				}
			}
			for (int y=0; y < Room.HEIGHT; y++)
			{
				position.y = -(7-y)*TILE_SZ + offset.y;
				for (int x=0; x < Room.WIDTH; x++)
				{
					position.x = -(12-x)*TILE_SZ + offset.x;
					i = y*Room.WIDTH + x;
					TileType t = r.tiles[i].type;
					switch(t)
					{
						case TileType.WALL:
							DrawQuadUI(position, TILE_SZ0a, TILE_SZ0a, C_wall2, r.fade[i], 41);
							break;
					}
				}
			}
		}
		
		/// <summary>
		/// One quad centred on the screen, 880 by 220, whose alpha follows rg_fade.
		/// </summary>
		public void DrawRG()
		{
			DrawTileFull(SCREEN_CENTER, 880f, 220f, C_white, rg_fade);
		}
		
		public void DrawReticles()
		{
			Color c = C_red;
		}
		
		/// <summary>
		/// Walks every slot of pm_back and skips dead particles. For resize particles, alpha
		/// becomes size: the drawn scale is scale*alpha*1.2 at full opacity. For example, alpha 0.5
		/// draws at 0.6 times scale, fully opaque.
		/// </summary>
		public void DrawParticlesBack()
		{
			float f;
			Color c;
			for (int i=0; i < pm_back.MAX_PARTICLES;i ++)
			{
				if (pm_back.particle[i].alive)
				{
					if (pm_back.particle[i].resize)
					{
						f = pm_back.particle[i].color.a*1.2f;
						c = pm_back.particle[i].color;
						c.a = 1f;
						DrawQuadRotated(pm_back.particle[i].position, pm_back.particle[i].scale*f,
								pm_back.particle[i].rotation, c, pm_back.particle[i].tex_index);
					} else {
					
						DrawQuadRotated(pm_back.particle[i].position, pm_back.particle[i].scale,
								pm_back.particle[i].rotation, pm_back.particle[i].color, pm_back.particle[i].tex_index);
					}		
				}
			}
		}

		/// <summary>
		/// Rings are emitted before front particles. Thickness is clamped to the radius so a ring's
		/// band never exceeds its radius. Flashing rings use color_flash for both colour arguments.
		/// </summary>
		public void DrawParticlesFront()
		{
			// draw rings first
			for (int i=0; i < pm_ring.MAX_RINGS; i++)
			{
				if (pm_ring.ring[i].alive)
				{
					if (pm_ring.ring[i].flash)
					{
						DrawRingVariable(pm_ring.ring[i].position, pm_ring.ring[i].rotation, pm_ring.ring[i].radius, Mathf.Min(pm_ring.ring[i].thickness, pm_ring.ring[i].radius), pm_ring.ring[i].segments,
							pm_ring.ring[i].color_flash, pm_ring.ring[i].color_flash, pm_ring.ring[i].tex_index);
						
					} else {
						DrawRingVariable(pm_ring.ring[i].position, pm_ring.ring[i].rotation, pm_ring.ring[i].radius, Mathf.Min(pm_ring.ring[i].thickness, pm_ring.ring[i].radius), pm_ring.ring[i].segments,
							pm_ring.ring[i].color1, pm_ring.ring[i].color2, pm_ring.ring[i].tex_index);
					}
				}
			}
			float f;
			Color c;
			for (int i=0; i < pm_front.MAX_PARTICLES;i ++)
			{
				if (pm_front.particle[i].alive)
				{
					if (pm_front.particle[i].resize)
					{
						// Same alpha-to-size conversion as the back particles.
						f = pm_front.particle[i].color.a*1.2f;
						c = pm_front.particle[i].color;
						c.a = 1f;
						DrawQuadRotated(pm_front.particle[i].position, pm_front.particle[i].scale*f,
								pm_front.particle[i].rotation, c, pm_front.particle[i].tex_index);
					} else {
					
						DrawQuadRotated(pm_front.particle[i].position, pm_front.particle[i].scale,
								pm_front.particle[i].rotation, pm_front.particle[i].color, pm_front.particle[i].tex_index);
					}		
				}
			}
		}
		
		/// <summary>
		/// Mirrors DrawParticlesFront for the additive managers: pm_ring_add rings first, then
		/// pm_add particles.
		/// </summary>
		public void DrawParticlesAdd()
		{
			for (int i=0; i < pm_ring_add.MAX_RINGS; i++)
			{
				if (pm_ring_add.ring[i].alive)
				{
					if (pm_ring_add.ring[i].flash)
					{
						DrawRingVariable(pm_ring_add.ring[i].position, pm_ring_add.ring[i].rotation, pm_ring_add.ring[i].radius, Mathf.Min(pm_ring_add.ring[i].thickness, pm_ring_add.ring[i].radius), pm_ring_add.ring[i].segments, pm_ring_add.ring[i].color_flash, pm_ring_add.ring[i].color_flash, pm_ring_add.ring[i].tex_index);
						
					} else {
						DrawRingVariable(pm_ring_add.ring[i].position, pm_ring_add.ring[i].rotation, pm_ring_add.ring[i].radius, Mathf.Min(pm_ring_add.ring[i].thickness, pm_ring_add.ring[i].radius), pm_ring_add.ring[i].segments, pm_ring_add.ring[i].color1, pm_ring_add.ring[i].color2, pm_ring_add.ring[i].tex_index);
		
					}
				}
			}
			float f;
			Color c;
			for (int i=0; i < pm_add.MAX_PARTICLES;i ++)
			{
				if (pm_add.particle[i].alive)
				{
					if (pm_add.particle[i].resize)
					{
						f = pm_add.particle[i].color.a*1.2f;
						c = pm_add.particle[i].color;
						c.a = 1f;
						DrawQuadRotated(pm_add.particle[i].position, pm_add.particle[i].scale*f,
								pm_add.particle[i].rotation, c, pm_add.particle[i].tex_index);
					} else {
					
						DrawQuadRotated(pm_add.particle[i].position, pm_add.particle[i].scale,
								pm_add.particle[i].rotation, pm_add.particle[i].color, pm_add.particle[i].tex_index);
					}		
				}
			}
		}

		/// <summary>
		/// Soft glow at a quarter of the player's tile fade, skipped while the player is dead.
		/// </summary>
		private void DrawPlayerGlow()
		{
			if (player.alive)
			{
				float f = cur_map.cur_room.fade[player.tile_idx];
				DrawQuadUIRotated(player.position, 8f, 8f, player.body_rotation, C_player0, 0.25f*f, 17);				
			}
		}
	
		/// <summary>
		/// The body is three pairs of overlaid quads with textures 58/57 and 60/59, turned by
		/// body_rotation+45°, -body_rotation and rotation. A core quad (texture 61) goes on top,
		/// and a shield quad goes underneath when shielded. c1 and c2 are re-rolled between two
		/// palette colours on each call.
		/// </summary>
		private void DrawPlayer()
		{
			if (player.alive)
			{
				Vector2 position;
				
				Vector2 ori_body = RGlobal.AngleToVector(player.body_rotation);
				float f = cur_map.cur_room.fade[player.tile_idx];
				Color c0 = C_player0;
				Color c1 = Color.Lerp(C_player2, C_player3, UnityEngine.Random.Range(0f, 1f));
				Color c2 = Color.Lerp(C_player4, C_player5, UnityEngine.Random.Range(0f, 1f));
				
				if (player.boost_flash > 0f)
				{
					// While boost_flash is positive, each colour moves toward its flash colour by
					// 75 to 100 percent of boost_flash.
					c0 = Color.Lerp(c0, C_player6, UnityEngine.Random.Range(0.75f, 1f)*player.boost_flash);
					c1 = Color.Lerp(c1, C_player4, UnityEngine.Random.Range(0.75f, 1f)*player.boost_flash);
					c2 = Color.Lerp(c2, C_player6, UnityEngine.Random.Range(0.75f, 1f)*player.boost_flash);
				}
				if (player.invuln_timer > 0f)
				{
					// The weight is rand*(0.2+2*invuln_timer). For example, invuln_timer 0.4 gives
					// rand*1.0. Color.Lerp clamps the weight to 1, so larger timers saturate
					// toward white.
					c0 = Color.Lerp(c0, C_white, UnityEngine.Random.Range(0.2f, 1f)*(0.2f+player.invuln_timer*2f));
					c1 = Color.Lerp(c1, C_player1, UnityEngine.Random.Range(0.2f, 1f)*(0.2f+player.invuln_timer*2f));
					c2 = Color.Lerp(c2, C_white, UnityEngine.Random.Range(0.2f, 1f)*(0.2f+player.invuln_timer*2f));
				}
				
				position = player.position;
				if (player.shielded)
				{
					// The shield colour has a random hue in 0.6–0.8 and saturation in 0.5–0.9 at
					// full brightness. It is drawn at 9.8, larger than the 5.9 body, so it shows
					// as a rim.
					Color sh = HSBColor.ConvertToColor(UnityEngine.Random.Range(0.6f, 0.8f), UnityEngine.Random.Range(0.5f, 0.9f),
						1f);
					DrawQuadXS(position, 9.8f, player.body_rotation+DEGREES_45, sh, f*UnityEngine.Random.Range(0.9f, 1f), 93);
				}
				DrawQuadXS(position, 5.9f, player.body_rotation+DEGREES_45, c0, f, 58);
				DrawQuadXS(position, 5.9f, player.body_rotation+DEGREES_45, c1, f, 57);
				
				DrawQuadXS(position, 5.5f, -player.body_rotation, c0, f, 58);
				DrawQuadXS(position, 5.5f, -player.body_rotation, c1, f, 57);
				
				DrawQuadXS(position, 5f, player.rotation, c0, f, 60);
				DrawQuadXS(position, 5f, player.rotation, c1, f, 59);
				
				// Core brightness idles at 0.2–0.4 and jumps by 0.2+10*refire_time after firing.
				// For example, refire_time 0.05 adds 0.7.
				float f1 = UnityEngine.Random.Range(0.2f, 0.4f);
				if (player.refire_time > 0f)
				{
					f1 += 0.2f + player.refire_time*10f;
				}
				DrawQuadXS(position, 5f, player.rotation, c2, f*f1, 61);
			}
		}
		
		/// <summary>
		/// Only enemies with tex_shadow above -1 get a glow, tinted a random near-red hue at 50 to
		/// 80 percent of their tile fade.
		/// </summary>
		private void DrawEnemyGlows()
		{
			float f;
			Vector2 position = Vector2.zero;
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				if (enemy_manager.enemy[i].alive)
				{
					Enemy e = enemy_manager.enemy[i];

					if (e.tex_shadow > -1)
					{
						f = cur_map.cur_room.fade[e.tile_idx];
						Color c = HSBColor.ConvertToColor(UnityEngine.Random.Range(0f, 0.04f), UnityEngine.Random.Range(0.95f, 1f),
							UnityEngine.Random.Range(0.5f, 0.8f));
						DrawQuadXS(e.position, e.scale_shadow, e.body_rotation, c,
							UnityEngine.Random.Range(0.5f, 0.8f)*f, e.tex_shadow);
					}
				}
			}
		}
		/// <summary>
		/// Draws an optional second body layer, the body, an invulnerability halo, then the head
		/// and eyes. Texture indices of 9 or below skip a part.
		/// </summary>
		private void DrawEnemies()
		{
			float f;
			Vector2 position = Vector2.zero;
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				if (enemy_manager.enemy[i].alive)
				{
					Enemy e = enemy_manager.enemy[i];
					
					
					
					f = cur_map.cur_room.fade[e.tile_idx];
					// f1 is a random base hue shared by the body colours, the halo and the eyes,
					// so all parts of one enemy stay in the same hue band within a call.
					float f1 = UnityEngine.Random.Range(0.0f, 0.06f);
					Color c1 = HSBColor.ConvertToColor(f1, UnityEngine.Random.Range(0.95f, 1f), UnityEngine.Random.Range(0.3f, 0.5f));
					Color c2 = HSBColor.ConvertToColor(f1+UnityEngine.Random.Range(0.04f, 0.06f), UnityEngine.Random.Range(0.7f, 0.9f), 
						1f);
					if (e.damage_flash > 0f)
					{
						Color c = HSBColor.ConvertToColor(UnityEngine.Random.Range(0.0f, 0.2f), UnityEngine.Random.Range(0.5f, 0.9f),
							1f);
						// The damage weight is min(1, 5*damage_flash) times 0.7–1. For example,
						// damage_flash 0.1 gives about 0.35–0.5, and any flash of 0.2 or more
						// reaches full weight.
						c1 = Color.Lerp(c1, c, UnityEngine.Random.Range(0.7f, 1f)*Mathf.Min(1f, e.damage_flash*5f));
						c = HSBColor.ConvertToColor(UnityEngine.Random.Range(0f, 0.06f), 1f, UnityEngine.Random.Range(0.4f, 0.6f));
						c2 = Color.Lerp(c2, c, UnityEngine.Random.Range(0.7f, 1f)*Mathf.Min(1f, e.damage_flash*5f));
					}
					if (e.tex_body1 > 9)
					{
						// When scale_body2 is positive, a second body with its own rotation is
						// emitted before the main body, using the same two textures.
						if (e.scale_body2 > 0f)
						{
							DrawQuadXS(e.position, e.scale_body2, e.body_rotation2, c1, f, e.tex_body1);
							DrawQuadXS(e.position, e.scale_body2, e.body_rotation2, c2, f, e.tex_body2);
						}
						DrawQuadXS(e.position, e.scale_body, e.body_rotation, c1, f, e.tex_body1);
						DrawQuadXS(e.position, e.scale_body, e.body_rotation, c2, f, e.tex_body2);
						if (e.invuln)
						{
							Color c = HSBColor.ConvertToColor(f1+UnityEngine.Random.Range(-0.05f, 0.05f), UnityEngine.Random.Range(0.8f, 1f), 
							1f);
							// The halo uses tex_body3, scaled 20 to 25 percent beyond the body,
							// with a flickering alpha.
							DrawQuadXS(e.position, e.scale_body*UnityEngine.Random.Range(1.2f, 1.25f), e.body_rotation, c, f*UnityEngine.Random.Range(0.6f, 1f), e.tex_body3);
						}
					}
					if (e.tex_head1 > 9)
					{
						DrawQuadXS(e.head_pos, e.scale_head, e.rotation, c1, f, e.tex_head1);
						DrawQuadXS(e.head_pos, e.scale_head, e.rotation, c2, f, e.tex_head2);
						if (e.tex_eyes > 9)
						{
							Color c = HSBColor.ConvertToColor(f1+UnityEngine.Random.Range(0.02f, 0.1f), UnityEngine.Random.Range(0.6f, 0.8f), 
								1f);
							DrawQuadXS(e.head_pos, e.scale_head, e.rotation, c, f*UnityEngine.Random.Range(0.5f, 1f), e.tex_eyes);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the fade of prev_room when fade_away is set, otherwise of the current room, both
		/// at the same tile index.
		/// </summary>
		public float GetTileFade(int tile_idx, bool fade_away)
		{
			if (fade_away)
			{
				return prev_room.fade[tile_idx];
			} else {
				return cur_map.cur_room.fade[tile_idx];
			}
		}
		
		/// <summary>
		/// Draws each live block according to its type. Breakable, container and poisoned blocks
		/// share a faint TILE_SZ6 halo (texture 1) and a TILE_SZ0b base (texture 41) under their
		/// top art. No-spawn blocks draw nothing, and unlisted types draw a black square.
		/// </summary>
		public void DrawBlocks()
		{
			float f;
			Vector2 position = Vector2.zero;
			for (int i = 0; i < BlockManager.MAX_BLOCKS; i++)
			{
				if (block_manager.block[i].alive)
				{
					Block b = block_manager.block[i];
					position = b.position;
					f = cur_map.cur_room.fade[b.tile_idx];
					
					float r = b.rot*DEGREES_90;
					switch(b.type)
					{
						case BlockType.BREAKABLE_WEAK:
						case BlockType.CONTAINER:
							Color c1 = C_wall1;
							Color c2 = Color.Lerp(C_wall3, C_wall4, UnityEngine.Random.Range(0f, 1f));
							if (b.flash > 0f)
							{
								// While flashing, c1 moves toward C_wall5 by (flash+0.5)*rand,
								// clamped by Color.Lerp. c2 is then built from that already
								// flashed c1.
								c1 = Color.Lerp(c1, C_wall5, (b.flash+0.5f)*UnityEngine.Random.Range(0f, 1f));
								c2 = Color.Lerp(c1, C_wall1, (b.flash+0.5f)*UnityEngine.Random.Range(0f, 1f));
							}
							DrawQuadUI(position, TILE_SZ6, TILE_SZ6, c1, f*UnityEngine.Random.Range(0.4f, 0.55f), 1);
							DrawQuadUI(position, TILE_SZ0b, TILE_SZ0b, c1, f, 41);
							if (b.type == BlockType.CONTAINER)
							{
								DrawQuadUI(position, TILE_SZA, TILE_SZA, c2, f, (int)AtlasIndex0.BLOCK_CONTAINER1);
								Color c3 = Color.Lerp(C_wall4, C_wall6, UnityEngine.Random.Range(0f, 1f));
								DrawQuadXS(position, UnityEngine.Random.Range(8f, 9f), 0f, c3, UnityEngine.Random.Range(0.2f, 0.7f)*f, 52);
								DrawQuadXS(position, 3f, 0f, c3, f, 50);
								
							} else {
								DrawQuadUI(position, TILE_SZA, TILE_SZA, c2, f, (int)AtlasIndex0.BREAKABLE1);
							}
							break;
						case BlockType.BOOSTER:
						case BlockType.WARP:
							c1 = Color.Lerp(C_floor1, C_wall1, UnityEngine.Random.Range(0f, 0.5f));
							DrawQuadUI(position, TILE_SZA, TILE_SZA, c1, f, 6);
							if (b.flash < 1f)
							{
								// p = 1-flash, which is positive here because flash < 1, so the
								// pulse layers fade out as flash rises toward 1. Their alpha
								// carries p squared.
								float p = Mathf.Min(1f, 1f-b.flash);
								DrawQuadUI(position, TILE_SZD, TILE_SZD, c1, f*UnityEngine.Random.Range(0.5f, 1f)*p, 10);
								c2 = Color.Lerp(C_wall1, C_wall3, UnityEngine.Random.Range(0f, 1f));
								// Two pulses run half a cycle apart. Each has size TILE_SZD*(1-w²)
								// and alpha proportional to w. For example, pulse_wave 0.2 gives
								// w=0.2 at 0.96*TILE_SZD and w=0.7 at 0.51*TILE_SZD.
								float w = pulse_wave;
								float w2 = w*w;
								float p2 = TILE_SZD*(1f-w2);
								DrawQuadUI(position, p2, p2, c2, f*UnityEngine.Random.Range(0.5f, 1f)*w*p*p, 7);
								w = (pulse_wave+0.5f)%1f;
								w2 = w*w;
								p2 = TILE_SZD*(1f-w2);
								DrawQuadUI(position, p2, p2, c2, f*UnityEngine.Random.Range(0.5f, 1f)*w*p*p, 7);
							}
							break;
						case BlockType.POISONED_WEAK:
							// Poisoned-weak blocks use the breakable layout with poison colours
							// and take their top texture from tex_index1.
							c1 = Color.Lerp(C_poison0, C_poison1, UnityEngine.Random.Range(0f, 1f));
							c2 = Color.Lerp(C_poison2, C_poison3, UnityEngine.Random.Range(0f, 1f));
							if (b.flash > 0f)
							{
								c1 = Color.Lerp(c1, C_poison4, (b.flash+0.5f)*UnityEngine.Random.Range(0f, 1f));
								c2 = Color.Lerp(c1, C_poison0, (b.flash+0.5f)*UnityEngine.Random.Range(0f, 1f));
							}
							DrawQuadUI(position, TILE_SZ6, TILE_SZ6, c1, f*UnityEngine.Random.Range(0.4f, 0.55f), 1);
							DrawQuadUI(position, TILE_SZ0b, TILE_SZ0b, c1, f, 41);
							DrawQuadUI(position, TILE_SZA, TILE_SZA, c2, f, b.tex_index1);
							break;
						case BlockType.POISONED:
						case BlockType.POISONED_TURRET:
							// Poisoned and turret blocks do not flash. Their top colour is always
							// a random blend of C_poison0 and C_poison1.
							c1 = Color.Lerp(C_poison2, C_poison3, UnityEngine.Random.Range(0f, 0.5f));
							c2 = Color.Lerp(C_poison0, C_poison1, UnityEngine.Random.Range(0f, 1f));
							DrawQuadUI(position, TILE_SZ6, TILE_SZ6, c1, f*UnityEngine.Random.Range(0.4f, 0.55f), 1);
							DrawQuadUI(position, TILE_SZ0b, TILE_SZ0b, c1, f, 41);
							DrawQuadUI(position, TILE_SZA, TILE_SZA, c2, f, b.tex_index1);
							break;
						case BlockType.NO_ENEMY_SPAWN:
							break;
						default:
							
							DrawQuadUI(position, TILE_SZ0, TILE_SZ0, C_black, f, 41);
							break;
					}
				}
			}
		}
		
		/// <summary>
		/// True when the tile under the block collides as WALL. A block that is fading away is
		/// checked against prev_room instead of the current room.
		/// </summary>
		public bool HiddenByBreakable(Block b)
		{
			if (b.fading_away)
			{
				if (prev_room.tiles[b.tile_idx].collide == TileCollide.WALL)
				{
					return true; 
				} else {
					return false;
				}
			} else {
				if (cur_map.cur_room.tiles[b.tile_idx].collide == TileCollide.WALL)
				{
					return true; 
				} else {
					return false;
				}
			}
		}
		
		/// <summary>
		/// Draws live, non-hidden items as up to four rotated layers. Layer 0 is optional and
		/// multiplies fade by c0.a. Layer 3 reuses layer 2's scale and colour with texture
		/// tex_index3. Pods add a 90 percent copy of layers 1 and 2 turned the other way, at
		/// -rotation+180°.
		/// </summary>
		public void DrawItems()
		{
			float f;
			Vector2 position = Vector2.zero;
			for (int i = 0; i < ItemManager.MAX_ITEMS; i++)
			{
				if (item_manager.item[i].alive && !item_manager.item[i].hidden)
				{
					Item item = item_manager.item[i];
					position = item.position;
					f = cur_map.cur_room.fade[item.tile_idx];
					
					if (item.tex_index0 > -1)
					{	
					DrawQuadUIRotated(position, item.scale0.x, item.scale0.y, item.rotation,
						item.c0, 
						f*item.c0.a, item.tex_index0);
					}
					DrawQuadUIRotated(position, item.scale1.x, item.scale1.y, item.rotation,
						item.c1, 
						f, item.tex_index1);
					DrawQuadUIRotated(position, item.scale2.x, item.scale2.y, item.rotation,
						item.c2,
						f, item.tex_index2);
					if (item.tex_index3 > -1)
					{
					DrawQuadUIRotated(position, item.scale2.x, item.scale2.y, item.rotation,
						item.c2,
						f, item.tex_index3);
					}
					if (item.type == ItemType.POD)
					{
						DrawQuadUIRotated(position, item.scale1.x*0.9f, item.scale1.y*0.9f, -item.rotation+DEGREES_180,
							item.c1,
							f, item.tex_index1);
						DrawQuadUIRotated(position, item.scale2.x*0.9f, item.scale2.y*0.9f, -item.rotation+DEGREES_180,
							item.c2,
							f, item.tex_index2);
					
					}
				}
			}
		}
	
		/// <summary>
		/// Only player-team projectiles are drawn here. Enemy ones go through DrawEnemyProj, so
		/// each pass can be placed separately in the draw order.
		/// </summary>
		private void DrawPlayerProj()
		{
			float f;
			Vector2 position = Vector2.zero;
			for (int i = 0; i < ProjManager.MAX_PROJECTILES; i++)
			{
				if (proj_manager.projectile[i].alive && (proj_manager.projectile[i].team == TeamType.PLAYER))
				{
					Projectile p = proj_manager.projectile[i];
					position = p.position;
					f = cur_map.cur_room.fade[p.tile_idx];
					DrawQuadUIRotated(position, p.scale1.x, p.scale1.y, p.rotation,
						p.c1, 
						f, p.tex_index1);
					DrawQuadUIRotated(position, p.scale2.x, p.scale2.y, p.rotation,
						p.c2,
						f, p.tex_index2);
					
					if (p.type == ProjectileType.PLAYER_DRONE)
					{
						// The drone's extra glow (texture 80) idles at 0.3–0.4 and rises by
						// 10*turret_timer while the turret timer runs.
						float f2 = UnityEngine.Random.Range(0.3f, 0.4f);
						if (p.turret_timer > 0f)
						{
							f2 += p.turret_timer*10f;
						}
						DrawQuadUIRotated(position, p.scale2.x, p.scale2.y, p.rotation, p.c3, f*f2, 80); 
					}
					
				}
			}
		}
		private void DrawEnemyProj()
		{
			float f;
			Vector2 position = Vector2.zero;
			for (int i = 0; i < ProjManager.MAX_PROJECTILES; i++)
			{
				if (proj_manager.projectile[i].alive && (proj_manager.projectile[i].team == TeamType.ENEMY))
				{
					Projectile p = proj_manager.projectile[i];
					position = p.position;
					f = cur_map.cur_room.fade[p.tile_idx];
					DrawQuadUIRotated(position, p.scale1.x, p.scale1.y, p.rotation,
						p.c1, 
						f, p.tex_index1);
					DrawQuadUIRotated(position, p.scale2.x, p.scale2.y, p.rotation,
						p.c2,
						f, p.tex_index2);
				}
			}
		}
		
		/// <summary>
		/// The selection list is cleared before either UI draws. The pause UI is emitted after the
		/// front UI.
		/// </summary>
		private void DrawUITop()
		{
			ResetSelectionList();
			
			ui_front.Draw();
			ui_pause.Draw();
		}
		
		/// <summary>
		/// Creates all atlases and fonts, fills atlas 0, and names its entries from the AtlasIndex0
		/// enum in lower case, so entry i must match enum value i. Font 0's UVs are set from atlas
		/// 0 starting at GAMEFONT0_0. This must run before StartDrawing or any string drawing.
		/// </summary>
		public void InitAtlasUVs()
		{
			atlas = new GameAtlas[NUM_ATLASES];
			for (int i=0; i < NUM_ATLASES; i++)
			{
				atlas[i] = new GameAtlas();
			}
			
			InitAtlas0(atlas[0]);
			atlas[0].InitAtlasInfo();
			for (int i=0; i < atlas[0].num_entries; i++)
			{
				atlas[0].names[i] = ((AtlasIndex0)i).ToString().ToLower();
			}
			
			
			font = new FontInfo[NUM_FONTS];
			for (int i=0; i < NUM_FONTS;i ++)
			{
				font[i] = new FontInfo();
			}
			
			InitCharInfo0(font[0]);
			font[0].InitTextUVs(atlas[0],(int)AtlasIndex0.GAMEFONT0_0);
			cur_font = font[0];
		}
		/// <summary>
		/// An out-of-range atlas_index leaves cur_atlas unchanged. The layer's arrays are bound by
		/// reference, so later quads write straight into them. quadIndex restarts at 0, so each
		/// layer is filled from its first quad.
		/// </summary>
		public void StartDrawing(UnityRenderLayer url)
		{
			if ((url.atlas_index < atlas.Length) && (url.atlas_index > -1))
			{
				cur_atlas = atlas[url.atlas_index];
			}
			
			numTotalQuads = url.MXnumQuads;
			quadIndex = 0;
			
			vertices = url.MXvertices;
			UVs = url.MXUVs;
			colors = url.MXcolors;
			url_drawing = url;
		}
		
		/// <summary>
		/// Passes the number of quads written since StartDrawing to the bound layer.
		/// </summary>
		public void EndDrawing()
		{
			url_drawing.EndDrawing(quadIndex);
			
			
		}
		
		/// <summary>
		/// Emits one quad per non-space character, starting at position. Every character, including
		/// spaces, advances the pen by text_advance*scale. Once numTotalQuads is reached,
		/// characters still advance but add no quads. The character code indexes the font tables
		/// directly, so those tables must cover every character in s.
		/// </summary>
		public void DrawStringAlignLeft(string s, Vector2 position, float scale, Color c)
		{
			Vector2 p = position;
			float start_x = position.x;
			
			int start_quad = quadIndex;
			int charIndex = 0;
			
			position.y -= STRING_OFFSETY*scale;
			position.x += STRING_OFFSETX*scale;
			
			for (int i = 0; i < s.Length; i++)
			{
				charIndex = s[i];
				if ((s[i] != ' ') && (quadIndex < numTotalQuads))
				{
					int j = quadIndex*4;
					float left = position.x + cur_font.text_offset[charIndex].x*scale;
					float right = left + cur_font.text_width_height[charIndex].x*scale;
					// Y is negated, so top = -(y + offset*scale) and bottom lies height*scale
					// below it.
					float top = -(position.y + cur_font.text_offset[charIndex].y*scale);
					float bottom = top - cur_font.text_width_height[charIndex].y*scale;
					
					// Corner order is bottom-left, top-left, top-right, bottom-right. The UV
					// assignments below follow the same corner order.
					vertices[j].x = left;
					vertices[j+1].x = left;
					vertices[j+2].x = right;
					vertices[j+3].x = right;
					
					vertices[j].y = bottom;
					vertices[j+1].y = top;
					vertices[j+2].y = top;
					vertices[j+3].y = bottom;
					
					vertices[j].z = vertices[j+1].z = vertices[j+2].z = vertices[j+3].z = z_offset;
					
					colors[j] = colors[j+1] = colors[j+2] = colors[j+3] = c;
					
					UVs[j].x = cur_font.text_left_top[charIndex].x;
					UVs[j+1].x = cur_font.text_left_top[charIndex].x;
					UVs[j+2].x = cur_font.text_right_bottom[charIndex].x;
					UVs[j+3].x = cur_font.text_right_bottom[charIndex].x;
					
					UVs[j+2].y = cur_font.text_left_top[charIndex].y;
					UVs[j+3].y = cur_font.text_right_bottom[charIndex].y;
					UVs[j].y = cur_font.text_right_bottom[charIndex].y;
					UVs[j+1].y = cur_font.text_left_top[charIndex].y;
					
					quadIndex++;
				}
				
				position.x += cur_font.text_advance[charIndex]*scale;
			}
		}

		/// <summary>
		/// Same quad layout as DrawStringAlignLeft, but the string ends at position instead of
		/// starting there.
		/// </summary>
		public void DrawStringAlignRight(string s, Vector2 position, float scale, Color c)
		{
			Vector2 p = position;
			float start_x;
			
			int start_quad = quadIndex;
			int charIndex = 0;
			
			position.y -= STRING_OFFSETY*scale;
			position.x += STRING_OFFSETX*scale;
			// The first pass subtracts the total advance to find the start. For example, three
			// characters with advance 10 at scale 2 start 60 units left of position.
			for (int i=0; i < s.Length; i++)
			{
				charIndex = s[i];
				position.x -= cur_font.text_advance[charIndex]*scale;
			}
			start_x = position.x;
			
			for (int i = 0; i < s.Length; i++)
			{
				charIndex = s[i];
				if ((s[i] != ' ') && (quadIndex < numTotalQuads))
				{
					int j = quadIndex*4;
					float left = position.x + cur_font.text_offset[charIndex].x*scale;
					float right = left + cur_font.text_width_height[charIndex].x*scale;
					float top = -(position.y + cur_font.text_offset[charIndex].y*scale);
					float bottom = top - cur_font.text_width_height[charIndex].y*scale;
					
					vertices[j].x = left;
					vertices[j+1].x = left;
					vertices[j+2].x = right;
					vertices[j+3].x = right;
					
					vertices[j].y = bottom;
					vertices[j+1].y = top;
					vertices[j+2].y = top;
					vertices[j+3].y = bottom;
					
					vertices[j].z = vertices[j+1].z = vertices[j+2].z = vertices[j+3].z = z_offset;
					
					colors[j] = colors[j+1] = colors[j+2] = colors[j+3] = c;
					
					UVs[j].x = cur_font.text_left_top[charIndex].x;
					UVs[j+1].x = cur_font.text_left_top[charIndex].x;
					UVs[j+2].x = cur_font.text_right_bottom[charIndex].x;
					UVs[j+3].x = cur_font.text_right_bottom[charIndex].x;
					
					UVs[j+2].y = cur_font.text_left_top[charIndex].y;
					UVs[j+3].y = cur_font.text_right_bottom[charIndex].y;
					UVs[j].y = cur_font.text_right_bottom[charIndex].y;
					UVs[j+1].y = cur_font.text_left_top[charIndex].y;
					
					quadIndex++;
				}
				
				position.x += cur_font.text_advance[charIndex]*scale;
			}
		}
	}
}

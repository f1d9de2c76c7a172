/*
 * Holds the position and motion state of a game entity, and moves and collides it against the tile
 * grid of the current room. Create seeds position, direction and speed. The AddMotion methods push
 * the movement vector, and an update method turns movement into a change of position scaled by
 * RGame.FRAMETIME_RATIO. The collision methods walk nine neighbour slots around tile_idx, either
 * only reporting an overlap or pushing the entity out, and they alert the game of block hits. game
 * must be set before any collision call, and UpdateTileIndex refreshes tile_idx after a move.
 */
using UnityEngine;

namespace Ralvelia
{
    public class EntityBase {
        /// <summary>
        /// Half of a tile's extent: overlap tests compare a centre distance against size_world +
        /// TILE_SZH.
        /// </summary>
        public const float TILE_SZH = 10f;
        /// <summary>
        /// Base sideways nudge added to movement when sliding off a tile corner; CORNER_MOD adds
        /// more per unit of overhang.
        /// </summary>
        public const float CORNER_MIN = 0.01f;
        public const float CORNER_MOD = 0.015f;
        public int entity_id = -1;

        public Vector2 position;
        public int tile_idx;
        /// <summary>
        /// Fraction of speed removed per unit of frame time in UpdateMotionComplex.
        /// </summary>
        public float deceleration = 0.25f;
        /// <summary>
        /// Zero or negative disables the speed cap in UpdateMotionComplex.
        /// </summary>
        public float max_speed = -1;
        public bool fading_away;
        public EntityCollide collide_type;
        public int entity_num;
        public float bounce = 0.25f;
        public Vector2 direction;
        public float speed;
        public Vector2 movement;
        public float rotation;
        /// <summary>
        /// Applied after the cap, so it wins if it is larger than max_speed.
        /// </summary>
        public float min_speed;
        /// <summary>
        /// Half-extent of the entity used by every world and border collision test.
        /// </summary>
        public float size_world;
        public float size_entity;
        public bool alive;
        /// <summary>
        /// Written only when a push happens and never reset, so after a frame without a hit it
        /// still holds the last normal.
        /// </summary>
        public Vector2 collide_normal = Vector2.zero;

        public RGame game;

        /// <summary>
        /// A permutation of 0–8 used as the adj_dir index: slot 4 is tested first, then 1, 3, 5, 7,
        /// then 0, 2, 6, 8.
        /// </summary>
        public int[] collide_order = new int[] { 4, 1, 3, 5, 7, 0, 2, 6, 8 };

        /// <summary>
        /// The entity stays not alive until Create runs.
        /// </summary>
        public EntityBase() {
            alive = false;
        }

        public virtual void Create(Vector2 pos, Vector2 dir, float spd, float rot, float sz) {
            position.x = pos.x;
            position.y = pos.y;
            direction.x = dir.x;
            direction.y = dir.y;
            speed = spd;
            // Speed equals the magnitude of movement only if dir is unit length.
            movement = speed * direction;
            rotation = rot;
            size_world = sz;
            alive = true;
        }

        /// <summary>
        /// Apply pressure towards a specific direction.
        /// </summary>
        /// <param name="motion">Motion magnitude and direction.</param>
        public void AddMotion(Vector2 motion) {
            movement.x += motion.x;
            movement.y += motion.y;
            // Speed and direction are rederived from the summed movement; at zero movement
            // direction keeps its previous value.
            speed = movement.magnitude;
            if (speed > 0) {
                direction.x = movement.x / speed;
                direction.y = movement.y / speed;
            }
        }
        /// <summary>
        /// Apply pressure towards a specific direction, using the frame time ratio as an optional smoothing parameter.
        /// </summary>
        /// <param name="motion">Motion magnitude and direction.</param>
        public void AddMotionSmooth(Vector2 motion) {
            // Same as AddMotion, but the push is scaled by the frame time ratio.
            movement.x += motion.x * RGame.FRAMETIME_RATIO;
            movement.y += motion.y * RGame.FRAMETIME_RATIO;
            speed = movement.magnitude;
            if (speed > 0) {
                direction.x = movement.x / speed;
                direction.y = movement.y / speed;
            }
        }

        /// <summary>
        /// More complex movement string; apply deceleration, etc.
        /// </summary>
        public void UpdateMotionComplex() {
            speed = movement.magnitude;
            // A NaN magnitude would spread into direction and position, so the motion is reset to
            // rest.
            if (float.IsNaN(speed)) {
                movement = Vector2.zero;
                speed = 0;
            }

            // Update direction of motion by the changes made to moving & speed (in case the changing came from outside this function)
            direction = movement;
            if (speed > 0) {
                direction.x = movement.x / speed;
                direction.y = movement.y / speed;
            } else {
                direction.x = 0;
                direction.y = 0;
            }

            // Decelerate
            speed *= 1 - (deceleration * RGame.FRAMETIME_RATIO);
            if (max_speed > 0 && speed > max_speed) speed = max_speed;

            // Keep minimum speed
            if (speed < min_speed) speed = min_speed;

            // Update movement and position vectors.
            movement.x = direction.x * speed;
            movement.y = direction.y * speed;
            // Movement is a velocity, so the position step is scaled by the frame time ratio.
            position.x += movement.x * RGame.FRAMETIME_RATIO;
            position.y += movement.y * RGame.FRAMETIME_RATIO;
        }

        /// <summary>
        /// Simple update motion; just adjust position based on current direction & speed.
        /// </summary>
        public void UpdateMotionSimple() {
            // Movement is rebuilt from direction and speed without deceleration, max_speed or
            // min_speed.
            movement.x = direction.x * speed;
            movement.y = direction.y * speed;
            position.x += movement.x * RGame.FRAMETIME_RATIO;
            position.y += movement.y * RGame.FRAMETIME_RATIO;
        }

        public void UpdateTileIndex() {
            // The tile lookup uses the centre position only, not size_world.
            int new_idx = Room.PositionToTile(position);
            // Out-of-range results (including negative) keep the previous tile index, so the
            // entity keeps colliding against its last valid tile.
            if (new_idx >= 0 && new_idx < Room.NUM_TILES) tile_idx = new_idx;
        }

        /// <summary>
        /// Detect collision with world and alert if collided. Uses more advanced logic.
        /// </summary>
        public bool CollideWithWorldAdvanced() {
            // First detect which blocks we are colliding with.
            bool collided = false;
            // Every slot the room says to test is pushed against; the call comes before "||
            // collided" so later tiles still run after a hit.
            for (int i = 0; i < 9; ++i) {
                if (game.cur_map.cur_room.ShouldCollideWithAdjacentTile(tile_idx, collide_order[i], collide_type)) {
                    collided = CollideWithTileAdvanced(tile_idx, collide_order[i]) || collided;
                }
            }
            // Update tile index after collision.
            UpdateTileIndex();
            // tile_idx was refreshed above, since the pushes may have moved the entity into
            // another tile.
            return collided;
        }

        /// <summary>
        /// Detect collision with world and alert if collided. Uses basic logic.
        /// </summary>
        public bool CollideWithWorld() {
            // First detect which blocks we are colliding with.
            for (int i = 0; i < 9; ++i) {
                // Returns at the first overlapping tile, so later slots are skipped and the border
                // is checked only when no tile overlaps.
                if (game.cur_map.cur_room.ShouldCollideWithAdjacentTile(tile_idx, collide_order[i], collide_type) &&
                    CollideWithTile(tile_idx, collide_order[i])) return true;
            }
            return CollideWithBorder();

        }

        /// <summary>
        /// Collide with border.
        /// </summary>
        /// <returns></returns>
        public bool CollideWithBorder() {
            // Tests the centre point only, unlike CollideWithBorderPush, which includes
            // size_world.
            if ((position.x < -Room.BORDER_X) || (position.x > Room.BORDER_X)) {
                return true;
            }
            if ((position.y < -Room.BORDER_Y) || (position.y > Room.BORDER_Y)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collide with border and push back.
        /// </summary>
        /// <returns></returns>
        public bool CollideWithBorderPush() {
            bool collided = false;
            // Clamps so that the edge just touches the border: with size_world 2, a centre at
            // -BORDER_X + 1 is set to -BORDER_X + 2.
            if ((position.x - size_world) < -Room.BORDER_X) {
                collided = true;
                position.x = -Room.BORDER_X + size_world;
                collide_normal = Vector2.right;
            } else if ((position.x + size_world) > Room.BORDER_X) {
                collided = true;
                position.x = Room.BORDER_X - size_world;
                collide_normal = -Vector2.right;
            }
            // The y axis is checked on its own, so at a room corner both axes are clamped and
            // collide_normal ends as the y normal.
            if ((position.y - size_world) < -Room.BORDER_Y) {
                collided = true;
                position.y = -Room.BORDER_Y + size_world;
                collide_normal = Vector2.up;
            } else if ((position.y + size_world) > Room.BORDER_Y) {
                collided = true;
                position.y = Room.BORDER_Y - size_world;
                collide_normal = -Vector2.up;
            }
            return collided;
        }

        public bool CollideWithTile(int main_tile, int adj_dir) {
            // Tile centre is the main tile's position plus the offset for the adjacent slot.
            Vector2 tile_pos = RGame.TileToPosition(main_tile) + Room.tile_offset_pos[adj_dir];
            float dx = position.x - tile_pos.x;
            float dy = position.y - tile_pos.y;
            // Box overlap: the centres are closer than the sum of both half-extents on each axis.
            if (Mathf.Abs(dx) < size_world + TILE_SZH && Mathf.Abs(dy) < size_world + TILE_SZH) {
                // The game is alerted only for a valid adjacent tile, but an overlap returns true
                // either way.
                if (game.cur_map.cur_room.AdjacentTileIsValid(main_tile, adj_dir))
                    game.AlertBlockCollision(tile_idx + Room.tile_offset[adj_dir], this);
                return true;
            }
            return false;
        }

        public bool CollideWithTileAdvanced(int main_tile, int adj_dir) {
            Vector2 tile_pos = RGame.TileToPosition(main_tile) + Room.tile_offset_pos[adj_dir];
            float dx = position.x - tile_pos.x;
            float dy = position.y - tile_pos.y;
            bool collided = false;
            if (Mathf.Abs(dx) < size_world + TILE_SZH && Mathf.Abs(dy) < size_world + TILE_SZH) {
                // Pushes out along the axis with the larger separation, which is the shallower
                // overlap for a square tile.
                if (Mathf.Abs(dx) < Mathf.Abs(dy)) {
                    if (dy > 0) {
                        // With size_world 2 and dy 5, y gains (10 - 5) + 2 = 7, leaving dy at 12,
                        // exactly touching.
                        position.y += (TILE_SZH - dy) + size_world;
                        collide_normal = Vector2.up;
                    } else {
                        position.y -= (TILE_SZH + dy) + size_world;
                        collide_normal = -Vector2.up;
                    }
                    float size_diff = TILE_SZH - size_world;
                    // Unstuck from corners
                    if (dx > size_diff) {
                        // The sideways nudge happens only when the tile beyond that corner is not
                        // solid, so the entity slides around the corner.
                        if (!game.cur_map.cur_room.ShouldCollideWithTileAtPosition((tile_pos + Vector2.right * Room.TILE_SZ), collide_type)) {
                            movement.x += CORNER_MIN + (dx - size_diff) * CORNER_MOD;
                        } 

                    } else if (dx < -size_diff) {

                        if (!game.cur_map.cur_room.ShouldCollideWithTileAtPosition((tile_pos - Vector2.right * Room.TILE_SZ), collide_type)) {
                            movement.x -= CORNER_MIN + (-dx - size_diff) * CORNER_MOD;
                        } 
                    }
                    // Velocity into the tile is dropped so the next update does not push back in.
                    movement.y = 0;
                } else {
                    if (dx > 0) {
                        position.x += (TILE_SZH - dx) + size_world;
                        collide_normal = Vector2.right;
                    } else {
                        position.x -= (TILE_SZH + dx) + size_world;
                        collide_normal = -Vector2.right;
                    }
                    // Mirror of the vertical case above, with the axes swapped.
                    float size_diff = TILE_SZH - size_world;
                    // Unstuck from corners
                    if (dy > size_diff) {
                        if (!game.cur_map.cur_room.ShouldCollideWithTileAtPosition((tile_pos + Vector2.up * Room.TILE_SZ), collide_type)) {
                            movement.y += CORNER_MIN + (dy - size_diff) * CORNER_MOD;
                        } 

                    } else if (dy < -size_diff) {

                        if (!game.cur_map.cur_room.ShouldCollideWithTileAtPosition((tile_pos - Vector2.up * Room.TILE_SZ), collide_type)) {
                            movement.y -= CORNER_MIN + (-dy - size_diff) * CORNER_MOD;
                        } 
                    }
                    movement.x = 0;
                }
                // The alert names main_tile plus the slot offset, the tile that was actually
                // pushed against.
                if (game.cur_map.cur_room.AdjacentTileIsValid(main_tile, adj_dir))
                    game.AlertBlockCollision(main_tile + Room.tile_offset[adj_dir], this);
                
                collided = true;
            }
            return collided;
        }
    }
}

using UnityEngine;

namespace Ralvelia {
/// <summary>
/// One screen of 25 by 15 tiles indexed row-major, idx = row*WIDTH + column; the outer ring is wall
/// by default.
/// </summary>
public class Room {
  // tile dimensions
  public const float TILE_SZ = 20.0f;
  public const int WIDTH = 25;
  public const int HEIGHT = 15;
  public const int NUM_TILES = WIDTH * HEIGHT;
  
  /// <summary>
  /// Index deltas to the 3x3 neighbourhood in the 012/345/678 order, 4 being the tile itself.
  /// Static, yet assigned by each Room constructor.
  /// </summary>
  public static int[] tile_offset;
  // used for getting a tile at a position
  public static Vector2[] tile_offset_pos;
  // temp stuff
  public static Vector2[] tile_offset_raw;
  
  public const int NUM_VARIANTS = 2;
  
  // tile array defining area of room
  public RoomTile[] tiles = new RoomTile[NUM_TILES];
  // has the player seen this room
  public bool visited;
  public bool active;

  public const int MAX_ENTITIES = 128;
  public RoomEntity[] entity = new RoomEntity[MAX_ENTITIES];
  public uint[] entities_used = new uint[MAX_ENTITIES / 32];
  public int enemies_destroyed; // how many enemies did the player destroy in this room
  
  // fade value for each tile independently.
  // when a particular tile's fade is 1.0 it will start to be automatically
  // rendered by raidus overlay
  public float[] fade = new float[NUM_TILES];
  public float[] fade_delay = new float[NUM_TILES]; // used to attempt to make a pretty rendering animation
  public float[] anim = new float[NUM_TILES]; // floating point animation value for each individual tile.  loops.
  public float[] anim_speed = new float[NUM_TILES]; //speed of tile animation rotation
  
  // bitmask describing what cardinal directions of each tile have a shadow on them
  public int[] shadow_floor = new int[NUM_TILES];
  public int[] shadow_wall = new int[NUM_TILES];

  /// <summary>
  /// Half the room size in world units, 250 by 150, so room centre is the origin.
  /// </summary>
  public const float BORDER_X = (WIDTH / 2.0f) * TILE_SZ;
  public const float BORDER_Y = (HEIGHT / 2.0f) * TILE_SZ;

  /// <summary>
  /// Null until set from outside; code below that dereferences it without a check needs it set
  /// first.
  /// </summary>
  public RGame game; //not initialized until RGame is initialized, so don't call it anywhere here
  // cached data for calculating correct shadow bit masks
  public bool[] adjacent_shadow = new bool[9];

  public WorldColor world_color;
  
  #region Constructor
  // constructor.  should init room to default state
  public Room() {
    visited = false;
    active = true;
    for(int i = 0; i < NUM_TILES; i++) {
      tiles[i] = new RoomTile();
      // set up the default border walls here
      if(IsBorder(i)) {
        tiles[i].type = TileType.WALL;
        tiles[i].SetDefaultCollide();
      }
    }
    for(int i = 0; i < MAX_ENTITIES; i++) {
      entity[i] = new RoomEntity();
    }
    
    //tile offsets
    tile_offset = new int[9];
    tile_offset[0] = -WIDTH-1;
    tile_offset[1] = -WIDTH;
    tile_offset[2] = -WIDTH+1;
    tile_offset[3] = -1;
    tile_offset[4] = 0;
    tile_offset[5] = (+1);
    tile_offset[6] = +WIDTH-1;
    tile_offset[7] = (+WIDTH);
    tile_offset[8] = +WIDTH+1;
    
    tile_offset_pos = new Vector2[9];
    tile_offset_pos[0] = Vector2.up*-TILE_SZ + Vector2.right*-TILE_SZ;
    tile_offset_pos[1] = Vector2.up*-TILE_SZ;
    tile_offset_pos[2] = Vector2.up*-TILE_SZ + Vector2.right*(TILE_SZ);
    tile_offset_pos[3] = Vector2.right *-TILE_SZ;
    tile_offset_pos[4] = Vector2.zero;
    tile_offset_pos[5] = Vector2.right *(TILE_SZ);
    tile_offset_pos[6] = Vector2.up*(TILE_SZ) + Vector2.right*-TILE_SZ;
    tile_offset_pos[7] = Vector2.up*(TILE_SZ);
    tile_offset_pos[8] = Vector2.up*(TILE_SZ) + Vector2.right*(TILE_SZ);
    
    tile_offset_raw = new Vector2[9];
    tile_offset_raw[0] = Vector2.up*-1 + Vector2.right*-1;
    tile_offset_raw[1] = Vector2.up*-1;
    tile_offset_raw[2] = Vector2.up*-1 + Vector2.right*(1);
    tile_offset_raw[3] = Vector2.right *-1;
    tile_offset_raw[4] = Vector2.zero;
    tile_offset_raw[5] = Vector2.right *(1);
    tile_offset_raw[6] = Vector2.up*(1) + Vector2.right*-1;
    tile_offset_raw[7] = Vector2.up*(1);
    tile_offset_raw[8] = Vector2.up*(1) + Vector2.right*(1);
  }
  #endregion

  #region Copying
  // copies data from another tile into this one
  // doesn't copy some class data, like "game", or "visited"
  public void Copy(Room src) {
    // visited and game are left as they are.
    active = src.active;
    world_color = src.world_color;
    
    for(int i = 0; i < NUM_TILES; i++) {
      // Tile collision is not copied; SetInitialCollision rebuilds it.
      tiles[i].Copy(src.tiles[i]);
    }
    
    for(int i = 0; i < MAX_ENTITIES; i++) {
      entity[i].Copy(src.entity[i]);
    }
  }
  #endregion

  #region Adjacent Tiles
  /*
  Finds the collide type of a tile adjacent to a main tile.
  adac_dir specifies a direction from 0 through 8, which
  specify tiles adjacent to the main tile  (including the main tile)
    012
    345
    678
  */
  public TileCollide AdjacentTileCollideType(int main_tile, int adj_dir) {
    // Out-of-room neighbours return NUM rather than a real collide type.
    if(AdjacentTileIsValid(main_tile, adj_dir)) {
      return tiles[(main_tile + tile_offset[adj_dir])].collide;
    } 
    return TileCollide.NUM;
  }
  
  public TileType AdjacentTileType(int main_tile, int adj_dir) {
    if (AdjacentTileIsValid(main_tile, adj_dir)) {
      return tiles[main_tile + tile_offset[adj_dir]].type;
    }
    return TileType.INVALID;
  }
  
  // checks if the ajacent direction is valid, and returns true if so.  returns false otherwise.
  public bool AdjacentTileIsValid(int main_tile, int adj_dir) {
    int idx = main_tile + tile_offset[adj_dir];
    // out of scope in the array
    if(idx < 0 || idx >= NUM_TILES) {
      return false;
    }
    // wrong row in one direction
    if((idx % WIDTH == 0 && main_tile % WIDTH == WIDTH-1) ||
       (main_tile % WIDTH == 0 && idx % WIDTH == WIDTH-1)) {
      return false;
    }
    
    return true;
  }
  
  // given 2 tile indices, return if the other tile is on the board and
  // less than half a room away from the main tile in each direction
  public bool RelatedTileIsValid(int main_tile, int other_tile) {
    if (other_tile < 0 || other_tile >= NUM_TILES) {
      return false;
    }

    int x_dif = (other_tile % WIDTH) - (main_tile % WIDTH);
    int y_dif = (other_tile / WIDTH) - (main_tile / WIDTH);
    // WIDTH/2 and HEIGHT/2 are integer halves, 12 and 7, so the limits are under 12 columns and
    // under 7 rows.
    if (Mathf.Abs(x_dif) < WIDTH / 2 && Mathf.Abs(y_dif) < HEIGHT / 2) {
      return true;
    }

    return false;
  }
  
  // returns a boolean indicating if two given tiles are directly next to each other
  // (including diagonally)
  public static bool TilesAdjacent(int main_tile, int other_tile) {
    // The columns must be at most one apart, so the last tile of one row is not adjacent to the
    // first tile of the next.
    int dif = main_tile - other_tile;
    for(int i = 0; i < 9; i++) {
      if(dif == tile_offset[i] && Mathf.Abs(main_tile % WIDTH - other_tile % WIDTH) < 2) {
        return true;
      }
    }
    return false;
  }
  #endregion
  
  #region Tile Utility
  // does exactly what you'd expect
  public static bool IsBorder(int idx) {
    if(idx < WIDTH || idx >= ((WIDTH*HEIGHT)-WIDTH)) return true;
    if(idx%WIDTH == 0 || idx%WIDTH == WIDTH-1) return true;
    return false;
  }
  
  // given a position, returns the tile idx of that position
  public static int PositionToTile(Vector2 pos) {
    // round vector towards nearest 20
    pos.x += BORDER_X;
    pos.y += BORDER_Y;
    pos /= TILE_SZ;
    // No bounds check; positions outside the room give wrong or out-of-range indices.
    int idx = ((int)pos.y)*WIDTH + ((int)pos.x);
    return idx;
  }
  
  // converts a position to a tile, invalid if not nice
  public static int PositionToTileValidate(Vector2 pos) {
    // The far edges are exclusive, since x equal to BORDER_X would give column 25, one past the grid.
    if( pos.x >= -BORDER_X && pos.x < (BORDER_X) &&
        pos.y >= -BORDER_Y && pos.y < (BORDER_Y) ) {
      // in range
      // round vector towards nearest 20
      pos.x += BORDER_X;
      pos.y += BORDER_Y;
      pos /= TILE_SZ;
      int idx = ((int)pos.y)*WIDTH + ((int)pos.x);
      return idx;
    } else {
      // out of range
      return -1;
    }
  }
  
  // function for converting tile indices to tile locations
  public static Vector2 TileToPosition(int tile_idx) {
    Vector2 pos;
    int cx = tile_idx%WIDTH;
    int cy = (tile_idx-cx) / WIDTH;
    // Returns the tile centre, e.g. tile 0 gives (-240, -140) and the middle tile 187 gives (0,
    // 0).
    pos.y = -((HEIGHT/2)-cy)* TILE_SZ;
    pos.x = -((WIDTH/2)-cx) * TILE_SZ;
    return pos;
  }
  
  public static bool MatchingVisuals(TileType tt1, TileType tt2) {
    switch(tt1) {
      case TileType.FLOOR:
      case TileType.FLOOR_NO_SPAWN:
        // Floor-like tiles match each other, whichever comes first.
        return tt2 == TileType.FLOOR || tt2 == TileType.FLOOR_NO_SPAWN;
      case TileType.WATER:
        return tt2 == TileType.WATER;
      case TileType.WALL:
        return tt2 == TileType.WALL;
      case TileType.POISON:
        return tt2 == TileType.POISON;
      default:
        return false;
    }
  }
  #endregion

  #region Entity
  // returns the index of the first unused entity.
  public int NextValidEntity() {
    for(int i = 0; i < MAX_ENTITIES; i++) {
      if(entity[i].type == EntityType.NONE)
        return i;
    }
    // Returns -1 when full, so callers can tell it from a free slot 0.
    return -1;
  }
  
  // returns whether or not this tile has tile data in it or not
  // basically, if the tile is the default value
  // returns false if not default
  // returns true if default
  public bool IsDefault() {
    for(int i = 0; i < NUM_TILES; i++) {
      if(IsBorder(i)) {
        if(tiles[i].type != TileType.WALL)
          return false;
      } else {
        if(tiles[i].type != TileType.FLOOR)
          return false;
      }
    }
    // also check for entities
    for(int i = 0; i < MAX_ENTITIES; i++) {
      if(entity[i].type != EntityType.NONE)
        return false;
    }
    return true;
  }

  #endregion
  
  #region Visuals
  // sets the fade values for the room for rendering
  public void InitTileFade() {
    for(int i = 0; i < NUM_TILES; i++) {
      fade[i] = 0.0f;
      // Negative start delays the first visible fade step.
      fade_delay[i] = -0.1f;
      
      anim[i] = UnityEngine.Random.Range(0.0f, RGlobal.DEGREES_360);
      anim_speed[i] = UnityEngine.Random.Range(1.5f, 2.0f);
      
      shadow_floor[i] = 0;
      shadow_wall[i] = 0;
    }
    
    // Water shading is recomputed each time fades are reset.
    SetWaterTileBrightness(0);
  }
  
  // increment the floating point animation values per frame
  public void UpdateTileAnim() {
    for(int i = 0; i < NUM_TILES; i++) {
      // Kept within one turn to avoid float growth.
      anim[i] = (anim[i] + RGame.FRAMETIME_ACTUAL*anim_speed[i]) % RGlobal.DEGREES_360;
    }
  }

  #endregion

  #region Collision
  // given an adjacency direction (directions available in Room.cs), returns 
  // wether or not an entity with the given EntityCollide type should collide with the adjacent tile
  public bool ShouldCollideWithAdjacentTile(int main_tile, int adj_dir, EntityCollide et) {
    int other_tile = main_tile + tile_offset[adj_dir];
    return ShouldCollideWithTileIndex(main_tile, other_tile, et);
  }
  
  // returns wether or not an approximate position collides a certain type of tile
  public bool ShouldCollideWithTileAtPosition(Vector2 pos, EntityCollide et) {
    int tile = RGame.PositionToTile(pos);
    return CollideWithEntityType(tiles[tile].collide, et);
  }
  
  // given a tile index and an Entity Collide type, tells whether or not a collision is supposed to happen.
  public bool ShouldCollideWithTileIndex(int main_tile, int adj_idx, EntityCollide et) {
    // Same row-wrap rules as AdjacentTileIsValid, but takes the neighbour index itself.
    if(IsAdjacentTileValid(main_tile, adj_idx)) {
      return CollideWithEntityType(tiles[adj_idx].collide, et);
    }
    return false;
  }

  public static bool IsAdjacentTileValid(int main_tile, int adj_idx) {
    // check if the tile is out of bounds
    if(adj_idx < 0 || adj_idx >= NUM_TILES) {
      return false;
    }
    // out of order
    if((adj_idx % WIDTH == 0 && main_tile % WIDTH == WIDTH-1) ||
       (adj_idx % WIDTH == WIDTH-1 && main_tile % WIDTH == 0)) {
      return false;
    }
    return true;
  }
  
  // given a TileCollide type and an EntityCollide type, returns if an entity with
  // that EntityCollide type should collide with that TileCollide type
  public static bool CollideWithEntityType(TileCollide tc, EntityCollide et) {
    switch(tc) {
      case TileCollide.EMPTY:
        // EMPTY (water) blocks walkers but lets flying enemies and other types pass.
        if(et == EntityCollide.ENEMY || et == EntityCollide.PLAYER) {
          return true;
        } else {
          return false;
        }
      case TileCollide.WALL:
        if(et == EntityCollide.ENEMY_FLYING) {
          return false;
        } else {
          return true;
        }
      default:
        // bad type
        return false;
    }
  }
  #endregion
  
  #region Tile Colors
  // adjusts all the tiles next to a row to best renderable colors given an offset
  public void SetWaterTileBrightness(int offset) {
    int tile_sum;
    for(int i = 0; i < NUM_TILES; i++) {
      if(tiles[i].type == TileType.WATER) {
        tile_sum = AdjacentWaterTiles(i);
        if(tile_sum == 4) {
          tile_sum += Adjacent2WaterTiles(i);
        } else if(tile_sum == 3) {
          tile_sum += Adjacent2WaterTiles(i) / 2;
        } else if(tile_sum == 2) {
          tile_sum += Adjacent2WaterTiles(i) / 3;
        }
        
        // More surrounding water means darker, e.g. 4 direct plus 4 outer gives 12 - 8 = 4; values
        // go from 0 to 10.
        tiles[i].brightness = Mathf.Clamp(12 - tile_sum, 0, 10);
      }
    }
  }
  
  // counts the number of water tiles adjacent to a given tile
  public int Adjacent2WaterTiles(int tile_idx) {
    // For each side, off-grid counts 1, otherwise up to 2 for that neighbour's further tiles;
    // total 0 to 8.
    int e = 0;
    if(IsAdjacentTileValid(tile_idx, tile_idx - WIDTH)) {
      e += WaterOrEdgeTile(tile_idx - WIDTH, -1*WIDTH) ? 1 : 0;
      e += WaterOrEdgeTile(tile_idx - WIDTH, -1) ? 1 : 0;
    } else {
      e++;
    }
    if(IsAdjacentTileValid(tile_idx, tile_idx + WIDTH)) {
      e += WaterOrEdgeTile(tile_idx + WIDTH, +1*WIDTH) ? 1 : 0;
      e += WaterOrEdgeTile(tile_idx + WIDTH, +1) ? 1 : 0;
    } else {
      e++;
    }
    
    if(IsAdjacentTileValid(tile_idx, tile_idx - 1)) {
      e += WaterOrEdgeTile(tile_idx - 1, -1) ? 1 : 0;
      e += WaterOrEdgeTile(tile_idx - 1, -1*WIDTH) ? 1 : 0;
    } else {
      e++;
    }
    if(IsAdjacentTileValid(tile_idx, tile_idx + 1)) {
      e += WaterOrEdgeTile(tile_idx + 1, +1) ? 1 : 0;
      e += WaterOrEdgeTile(tile_idx + 1, +1*WIDTH) ? 1 : 0;
    } else {
      e++;
    }
    return e;
  }
  
  // counts number of adjacent water tiles
  public int AdjacentWaterTiles(int tile_idx) {
    int e = 0;
    e += WaterOrEdgeTile(tile_idx, -1*WIDTH) ? 1 : 0;
    e += WaterOrEdgeTile(tile_idx, +1*WIDTH) ? 1 : 0;
    e += WaterOrEdgeTile(tile_idx, -1) ? 1 : 0;
    e += WaterOrEdgeTile(tile_idx, +1) ? 1 : 0;
    return e;
  }
  
  // returns if the a tile is valid and a water tile; tiles off the edge count as water
  public bool WaterOrEdgeTile(int orig_tile, int adj_dir) {
    // Off-grid neighbours count as water so edges do not shade lighter.
    if(IsAdjacentTileValid(orig_tile, orig_tile + adj_dir)) {
      return tiles[orig_tile + adj_dir].type == TileType.WATER;
    } else {
      return true;
    }
  }
  #endregion
  
  #region Collision

  
  // basically clears collision and then resets it to the defaults (collide most things)
  public void SetInitialCollision() {
    for(int i = 0; i < NUM_TILES; i++) {
      // Order matters: defaults first, then blocks overwrite to WALL, then shadows.
      tiles[i].SetDefaultCollide();
    }
    UpdateCollisionForBlocks();

    CalculateShadows();
  }
  
  // sets a tile to collide if it has a block in it that's supposed to break or appear solid
  public void UpdateCollisionForBlocks() {
    for(int i = 0; i < MAX_ENTITIES; i++) {
      if(entity[i].type == EntityType.BLOCK) {
        switch((BlockType)entity[i].subtype) {
          case BlockType.BREAKABLE_WEAK:
          case BlockType.CONTAINER:
          case BlockType.POISONED_WEAK:
          case BlockType.POISONED:
          case BlockType.POISONED_TURRET:
            // tile_idx must be a valid index; these block subtypes become solid whatever the tile.
            tiles[entity[i].tile_idx].collide = TileCollide.WALL;
            break;
        }
      }
    }
  }
  #endregion
  
  #region Shadow
  // calculates all necessary tile shadows
  public void CalculateShadows() {
    for(int i = 0; i < NUM_TILES; i++) {
      switch(tiles[i].type) {
        case TileType.WALL:
          // walls use the wall mask on top of the wall texture
          shadow_wall[i] = 0;
          shadow_floor[i] = 0;
          break;
        case TileType.FLOOR:
        case TileType.POISON:
        case TileType.FLOOR_NO_SPAWN:
          // floor tiles have com masks drawn underneath of whatever
          shadow_floor[i] = 0;
          shadow_wall[i] = 0;
          // Floor shadow only comes from walls, stored in shadow_wall.
          ResetAdjacentShadows();
          for(int j = 0; j < 9; j++) {
            if(AdjacentTileType(i, j) == TileType.WALL) {
              SetAdjacentShadow(j);
            }
          }
          shadow_wall[i] = TranslateAdjacentShadowToMask();
          break;
        case TileType.WATER:
          // water tiles use the floor mask on top of the wall texture, and under the floor texture
          shadow_floor[i] = 0;
          // Water gets two masks: one from any non-water neighbour, one from walls only.
          ResetAdjacentShadows();
          for(int j = 0; j < 9; j++) {
            if(AdjacentTileType(i, j) == TileType.POISON || AdjacentTileType(i, j) == TileType.FLOOR ||
               AdjacentTileType(i, j) == TileType.FLOOR_NO_SPAWN || AdjacentTileType(i, j) == TileType.WALL) {
              SetAdjacentShadow(j);
            }
          }
          shadow_floor[i] = TranslateAdjacentShadowToMask();
          shadow_wall[i] = 0;
          ResetAdjacentShadows();
          for(int j = 0; j < 9; j++) {
            if(AdjacentTileType(i, j) == TileType.WALL) {
              SetAdjacentShadow(j);
            }
          }
          shadow_wall[i] = TranslateAdjacentShadowToMask();
          break;
      }
    }
    
    // if we have access to the game, make sure to update hidden items appropriately
    if(game != null) {
      // Hidden items depend on shadows, so this runs after all masks are set.
      game.item_manager.UnveilHiddenItems(this);
    }
  }
  
  // attempts to find a totem or container attached to this tile
  public bool TileHasTotemOrContainer(int idx) {
    for(int i = 0; i < MAX_ENTITIES; i++) {
      if(entity[i].type == EntityType.BLOCK && !EntityUsed(i) && entity[i].tile_idx == idx) {
        switch(entity[i].subtype) {
          case (int)BlockType.BREAKABLE_WEAK:
          case (int)BlockType.CONTAINER:
            return true;
          default:
            break;
        }
      }
    }
    return false;
  }
  
  // simply sets the index at 1 in a direction.
  public void SetAdjacentShadow(int adj_idx) {
    adjacent_shadow[adj_idx] = true;
    // also assume if we're going to the right we're going at a cool angle.  basically round off corners
    if(adj_idx == 1) {
      adjacent_shadow[0] = true;
      adjacent_shadow[2] = true;
    } else if(adj_idx == 3) {
      adjacent_shadow[0] = true;
      adjacent_shadow[6] = true;
    } else if (adj_idx == 5) {
      adjacent_shadow[2] = true;
      adjacent_shadow[8] = true;
    } else if(adj_idx == 7) {
      adjacent_shadow[6] = true;
      adjacent_shadow[8] = true;
    }
  }
  
  // resets all directions
  public void ResetAdjacentShadows() {
    for(int i = 0; i < 9; i++) {
      adjacent_shadow[i] = false;
    }
  }
  
  // converts the array of 9 into a bit mask
  public int TranslateAdjacentShadowToMask() {
    // Bits go clockwise from top-left: 1, 2, 4 on top, 8 right, 16 bottom-right, 32 bottom, 64
    // bottom-left, 128 left. The centre is ignored.
    int sum = 0;
    if(adjacent_shadow[0])
      sum += 1;
    if(adjacent_shadow[1])
      sum += 2;
    if(adjacent_shadow[2])
      sum += 4;
    if(adjacent_shadow[3])
      sum += 128;
    if(adjacent_shadow[5])
      sum += 8;
    if(adjacent_shadow[6])
      sum += 64;
    if(adjacent_shadow[7])
      sum += 32;
    if(adjacent_shadow[8])
      sum += 16;
    return sum;
  }
  #endregion
  
  #region Misc
  public bool EntityUsed(int idx) {
    // Each uint holds the flags of 32 entities, so idx 0 to 127 take four of them.
    uint bit = ((uint)1) << (idx % 32);
    return (entities_used[idx / 32] & bit) == bit;
  }
  
  public void SetEntityUsed(int idx) {
    if(!EntityUsed(idx)) {
      uint bit = ((uint)1) << (idx % 32);
      // Guarded by EntityUsed, so add and subtract act as set and clear.
      entities_used[idx / 32] += bit;
    }
  }
  
  public void SetEntityNotUsed(int idx) {
    if(EntityUsed(idx)) {
      uint bit = ((uint)1) << (idx % 32);
      entities_used[idx / 32] -= bit;
    }
  }
  
  // re-initializes items in this room and sets up enemies and block destroying properly
  public void RestoreStuff() {
    enemies_destroyed = 0;
    for(int i = 0; i < MAX_ENTITIES; i++) {
      if(entity[i].type == EntityType.BLOCK) {
        // Only these subtypes are reset; other used flags stay.
        if(entity[i].subtype == (int)BlockType.BREAKABLE_WEAK || entity[i].subtype == (int)BlockType.CONTAINER) {
          SetEntityNotUsed(i);
        }
      }
    }

    UpdateCollisionForBlocks();
    CalculateShadows();
  }
  
  
  // finds this room's start position and returns it.
  // if it can't find start position, it returns Vector2.zero
  public Vector2 GetStartPos() {
    for(int j = 0; j < MAX_ENTITIES; j++) {
      if(entity[j].type == EntityType.SPECIAL && entity[j].subtype == (int)SpecialType.PLAYER_START) {
        return Room.TileToPosition(entity[j].tile_idx);
      }
    }
    return Vector2.zero;
  }
  
  // grabs a random floor (or poison) tile an enemy can spawn on
  public int RandomFloorNoEnemyTile(bool poison_ok = true) {
    int[] candidates = new int[Room.NUM_TILES];
    int cur = 0;
    for(int i = 0; i < Room.NUM_TILES; i++) {
      if(tiles[i].type == TileType.FLOOR || (tiles[i].type == TileType.POISON && poison_ok)) {
        if(EnemyCanSpawnOnTile(i)) {
          candidates[cur] = i;
          cur++;
        }
      }
    }
    // With no candidates cur is 0, Range returns 0 and candidates[0] is 0, a border tile.
    int grab = UnityEngine.Random.Range(0, cur);
    return candidates[grab];
  }
  
  // grabs a random water tile w/o an enemy
  public int RandomWaterTile() {
    int[] candidates = new int[Room.NUM_TILES];
    int cur = 0;
    for(int i = 0; i < Room.NUM_TILES; i++) {
      if(tiles[i].type == TileType.WATER && EnemyCanSpawnOnTile(i)) {
        candidates[cur] = i;
        cur++;
      }
    }
    int grab = UnityEngine.Random.Range(0, cur);
    return candidates[grab];
  }
  
  // true if no block, item, special or enemy is on the tile
  public bool EnemyCanSpawnOnTile(int tile_idx) {
    for(int j = 0; j < Room.MAX_ENTITIES; j++) {
      // find out if this tile has something on it
      if(entity[j].tile_idx == tile_idx) {
        // don't allow spawning on top of blocks
        if(entity[j].type == EntityType.BLOCK || entity[j].type == EntityType.ITEM ||
           entity[j].type == EntityType.SPECIAL) {
          return false;
        }
      }
    }
    // find out if this tile has an enemy on it
    if(game.enemy_manager.TileHasEnemy(tile_idx)) {
      return false;
    } else {
      return true;
    }
  }
  
  #endregion
}
}

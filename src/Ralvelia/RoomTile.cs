using UnityEngine;

namespace Ralvelia {
public class RoomTile {
  public TileType type;
  public TileCollide collide;
  public int variant;
  public int brightness; // 0 through 9, 10 for most natural looking colors
  /// <summary>
  /// -1 when empty.
  /// </summary>
  public int block_num; // what block is in this tile.  -1 if none
  /// <summary>
  /// Variant and brightness share one saved int, e.g. variant 1, brightness 10 gives 2561.
  /// </summary>
  public const int COMBINE_MULTIPLE = 256;
  
  public RoomTile() {
    type = TileType.FLOOR;
    collide = TileCollide.FLOOR;
    variant = 0;
    brightness = 10; // colors more natural looking.  that's where brightness
                   // is "normal"
    block_num = -1;
  }
  
  // copies everything except collision
  // since collision should be determined inside the actual tile
  public void Copy(RoomTile src) {
    type = src.type;
    variant = src.variant;
    brightness = src.brightness;
  }

  // set collision to default given current tile type
  public void SetDefaultCollide() {
    switch(type) {
      case TileType.FLOOR:
      // Unknown types fall through to FLOOR collision.
      case TileType.FLOOR_NO_SPAWN: // shoudldn't affect underlying tile if accidentally used... also shouldn't happen...
      default:
        collide = TileCollide.FLOOR;
        break;
      case TileType.WATER:
        collide = TileCollide.EMPTY;
        break;
      case TileType.WALL:
        collide = TileCollide.WALL;
        break;
      case TileType.POISON:
        collide = TileCollide.POISON;
        break;
    }
  }
  
  // given a tile variant and brightness, stored together, returns back the actual variant
  // and brightness separately
  public void ExtractBrightness() {
    int temp = variant;
    // Variant must be below 256 to survive the round trip.
    variant = variant % COMBINE_MULTIPLE;
    brightness = (temp - variant) / COMBINE_MULTIPLE;
  }
  
  // given a multiple, computes a combined value to be stored in a file
  public int CombineBrightness() {
    return variant + (brightness * COMBINE_MULTIPLE);
  }
}
}

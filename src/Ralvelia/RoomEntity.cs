using UnityEngine;

namespace Ralvelia {
public class RoomEntity {
  /// <summary>
  /// NONE marks a free slot.
  /// </summary>
  public EntityType type; // instance of entity type that resides in this tile.  This type is a BLOCK
  public int tile_idx;
  public int subtype; // instance of a type (like a block breaker) that resides in this tile (block)
  public int props;
  public int rot;
  
  public RoomEntity() {
    type = EntityType.NONE;
    tile_idx = 0;
    subtype = 0;
    props = 0;
    rot = 0;
  }
  
  public void Copy(RoomEntity src) {
    type = src.type;
    tile_idx = src.tile_idx;
    subtype = src.subtype;
    props = src.props;
    rot = src.rot;
  }
}
}

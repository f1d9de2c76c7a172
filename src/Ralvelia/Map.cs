/*
 * Holds a fixed grid of 55 rooms, 11 wide by 5 high, indexed row by row, and tracks which room is
 * current. LoadMap fills the rooms from a text resource read one line at a time. GetStartRoom then
 * locates the start room by scanning entities. SwitchRoom and GoToNextRoom move between rooms and
 * always update cur_room_idx and cur_room together. The static tile_offset table is filled only by
 * the constructor, so a Map must be built before the table is read.
 */
using UnityEngine;
using System.IO;

namespace Ralvelia {
	public class Map {
		public RGame game;
		
		public Room[] rooms = new Room[MAX_ROOMS];
		
		public const int MAX_WIDTH = 11;
		public const int MAX_HEIGHT = 5;
		public const int MAX_ROOMS = 55;
		
		public static string MAP_ID = "DEVASTATOR_MAP";
		public static string ENEMY_ID = "DEVASTATOR_ENEMY";
		
		public int cur_room_idx;
		public Room cur_room;
		
		public Map() {
			// Create New Rooms
			for(int i=0; i<MAX_ROOMS; ++i) {
				rooms[i] = new Room();
			}
			
			cur_room_idx = 0;
			cur_room = rooms[cur_room_idx];
			
			tile_offset = new int[9];
			// Index deltas for a 3x3 neighbourhood in an 11-wide grid, top-left to bottom-right;
			// for example, entry 2 is -10, one row up and one column right.
			tile_offset[0] = -MAX_WIDTH-1; tile_offset[1] = -MAX_WIDTH; tile_offset[2] = -MAX_WIDTH+1;
			tile_offset[3] = -1; tile_offset[4] = 0; tile_offset[5] = 1;
			tile_offset[6] = MAX_WIDTH-1; tile_offset[7] = MAX_WIDTH; tile_offset[8] = MAX_WIDTH+1;
		}
		
		public void SwitchRoom(int add_idx) {
			// Out-of-range moves are ignored. Row edges are not checked here, so from 10 an
			// add_idx of 1 reaches 11, the first room of the next row.
			if(cur_room_idx + add_idx >= 0 && cur_room_idx + add_idx < MAX_ROOMS) {
				cur_room_idx += add_idx;
				cur_room = rooms[cur_room_idx];
			}
		}
		
		// Determines if the room is off map or areas of the map which are supposed to be not rendered (the area between the rightmost and leftmost sides of an imaginary, left adjacent room)
		public static bool AdjacentRoomIsValid(int room_idx, int idx_offset) {
			int adj_idx = room_idx + idx_offset;
			
			if(adj_idx < 0 || adj_idx >= MAX_ROOMS) return false;
			
			// Example: room 10 (last column) with offset 1 gives 11, in column 0, so it is
			// rejected; room 11 with offset -1 gives 10, also rejected.
			if((adj_idx % MAX_WIDTH == 0 && room_idx % MAX_WIDTH == MAX_WIDTH-1) ||
			   (room_idx % MAX_WIDTH == 0 && adj_idx % MAX_WIDTH == MAX_WIDTH-1)) return false;
			
			return true;
		}
		
		public void ActivateStartRoom() {
			cur_room_idx = 0;
			cur_room = rooms[cur_room_idx];
		}
		
		public int GetStartRoom() {
			for(int i=0; i<MAX_ROOMS; ++i) {
				if(rooms[i].active) {
					for(int j=0; j<Room.MAX_ENTITIES; ++j) {
						if(rooms[i].entity[j].type == EntityType.SPECIAL && rooms[i].entity[j].subtype == 0 &&
						   rooms[i].entity[j].props == 0) return i;
					}
				}
			}
			// Used when no active room holds a SPECIAL entity with subtype and props of 0; 27 is
			// row 2, column 5, the grid's middle.
			return 27;
		}
		
		public void SetAllRoomsInactive() {
			for(int i=0; i<MAX_ROOMS; ++i) {
				rooms[i].active = false;
			}
		}
		
		public void SetDefaultRoomsInactive() {
			for(int i=0; i<MAX_ROOMS; ++i) {
				if(rooms[i].IsDefault())
					rooms[i].active = false;
			}
		}
		
		public void UnifyRoomColors() {
			WorldColor wc = cur_room.world_color;
			
			for(int i=0; i<MAX_ROOMS; ++i) {
				rooms[i].world_color = wc;
			}
		}
		
		public void ShiftRooms(int dir) {
			// A full snapshot is needed because copying in place would overwrite rooms before they
			// are read.
			Map tmp_map = new Map();
		
			for(int i=0; i<MAX_ROOMS; ++i) {
				tmp_map.rooms[i].Copy(rooms[i]);
			}
		
			for(int i=0; i<MAX_ROOMS; ++i) {
				// Each room moves dir slots with wraparound; for example, dir -1 sends room 0 to
				// slot (0-1+55)%55 = 54.
				rooms[(i + dir + MAX_ROOMS) % MAX_ROOMS].Copy(tmp_map.rooms[i]);
			}
		}
		
		public bool LoadMap(int map_index) {
			string rsrc = "Maps" + RGame.DIR_SEP + "Devastator_Map_" + map_index;
		
			TextAsset file = (TextAsset)Resources.Load(rsrc, typeof(TextAsset));
			
			if(file == null) {
				Debug.Log("MAP LEVEL NOT FOUND: " + map_index);
				return false;
			}
			
			StringReader reader = new StringReader(file.text);
			if(reader == null) {
				Debug.Log("MAP LEVEL NOT READABLE: " + map_index);
				return false;
			}
			
			// Check header
			string header = reader.ReadLine();
			if(!header.Contains(MAP_ID)) {
				Debug.Log("MAP ID NOT PRESENT: " + map_index);
				return false;
			}
			
			// Inactive rooms keep their earlier contents. Entities of type NONE take one line; all
			// others take five. A short or malformed file throws from Parse rather than returning
			// false.
			for(int i=0; i<MAX_ROOMS; ++i) {
				rooms[i].active = bool.Parse(reader.ReadLine());
				rooms[i].game = game;
				if(rooms[i].active) {
					rooms[i].world_color = (WorldColor)(int.Parse(reader.ReadLine()));
					for(int j=0; j<Room.NUM_TILES; ++j) {
						rooms[i].tiles[j].type = (TileType)(int.Parse(reader.ReadLine()));
						rooms[i].tiles[j].variant = int.Parse(reader.ReadLine());
						rooms[i].tiles[j].ExtractBrightness();
					}
					for(int j=0; j<Room.MAX_ENTITIES; ++j) {
						rooms[i].entity[j].type = (EntityType)int.Parse(reader.ReadLine());
						if(rooms[i].entity[j].type != EntityType.NONE) {
							rooms[i].entity[j].tile_idx = int.Parse(reader.ReadLine());
							rooms[i].entity[j].subtype = int.Parse(reader.ReadLine());
							rooms[i].entity[j].props = int.Parse(reader.ReadLine());
							rooms[i].entity[j].rot = int.Parse(reader.ReadLine());
						}
					}
					
					rooms[i].SetInitialCollision();
				}
			}
			Debug.Log("FINISHED LOADING MAP WITH INDEX: " + map_index);
			return true;
		}
		
		public void GoToNextRoom(int adj_idx) {
			// There is no bounds check, so the caller must pass an offset already accepted by
			// AdjacentRoomIsValid.
			cur_room_idx += adj_idx;
			cur_room = rooms[cur_room_idx];
			
			cur_room.visited = true;
			cur_room.InitTileFade();
			cur_room.CalculateShadows();
		}
		
		public static int[] tile_offset;
	}
}

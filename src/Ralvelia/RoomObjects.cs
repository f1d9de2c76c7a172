/*
 * Declares a class holding only the constant 50 and an empty constructor.
 */
using UnityEngine;

namespace Ralvelia {
public class RoomObjects {
  public const int MAX_ROOM_OBJECTS = 50;
  
  public RoomObjects() {
  }
}
}

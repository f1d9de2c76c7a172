/*
 * Holds an integer rectangle as its left and top edges plus its width and height.
 */
using UnityEngine;

namespace Ralvelia
{
	public struct AtlasCoord
	{
		public int left;
		public int top;
		public int width;
		public int height;
	}
}

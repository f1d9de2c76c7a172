using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Inside Ralvelia this name hides UnityEngine.CharacterInfo, imported by the using.
	/// </summary>
	public struct CharacterInfo
	{
		public int x;
		public int y;
		public int width;
		public int height;
		public int xoffset;
		public int yoffset;
		public int xadvance;
	}
}

using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Holds one special kind, PLAYER_START = 0, so NUM is 1.
	/// </summary>
	public enum SpecialType
	{
    PLAYER_START = 0,
    NUM
	}
}

using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Two teams, PLAYER = 0 and ENEMY = 1, and NUM is 2, their count.
	/// </summary>
	public enum TeamType
	{
    PLAYER = 0,
    ENEMY,
    NUM
	}
}

using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Two UI layers, FRONT = 0 and PAUSE = 1, and NUM_LAYER_TYPES is 2.
	/// </summary>
	public enum UILayerTypes
	{
    FRONT = 0,
    PAUSE,
    NUM_LAYER_TYPES
	}
}

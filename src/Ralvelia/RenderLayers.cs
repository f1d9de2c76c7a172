using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Four render layers run from BASE = 0 to OVERLAY = 3, and NUM is 4, their count.
	/// </summary>
	public enum RenderLayers
	{
    BASE = 0,
    ADD,
    BASE2,
    OVERLAY,
    NUM
	}
}

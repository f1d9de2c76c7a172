/*
 * Names nine anchor points in a three-by-three grid, listed column by column from TopLeft = 0 to
 * BottomRight = 8.
 */
using UnityEngine;

namespace InControl
{
	public enum TouchControlAnchor
	{
		TopLeft = 0,
		CenterLeft,
		BottomLeft,
		TopCenter,
		Center,
		BottomCenter,
		TopRight,
		CenterRight,
		BottomRight
	}
}

/*
 * Names two sprite shapes, Oval with value 0 and Rectangle with value 1.
 */
using UnityEngine;

namespace InControl
{
	public enum TouchSpriteShape
	{
		Oval,
		Rectangle
	}
}

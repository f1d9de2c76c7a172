/*
 * Names two measurement units, Percent with value 0 and Pixels with value 1.
 */
using UnityEngine;

namespace InControl
{
	public enum TouchUnitType
	{
		Percent,
		Pixels
	}
}

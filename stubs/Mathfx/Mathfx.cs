// Stand-in for the Mathfx script: eased interpolations between two values.

using UnityEngine;

/// <summary>
/// Sinerp eases out (fast start, slow end) and Coserp eases in (slow start, fast end); both reach
/// start at value 0 and end at value 1.
/// </summary>
public class Mathfx
{
	public static float Sinerp(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
	}

	public static float Coserp(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, 1.0f - Mathf.Cos(value * Mathf.PI * 0.5f));
	}
}

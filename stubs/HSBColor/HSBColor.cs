// Stand-in for the HSBColor script: hue, saturation and brightness colours converted to and from Unity colours.

using UnityEngine;

/// <summary>
/// A colour as hue, saturation, brightness and alpha, each 0 to 1. Hue wraps around, so 1.05 is
/// the same as 0.05; saturation and brightness are clamped to 0..1.
/// </summary>
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public static Color ConvertToColor(float h, float s, float b)
	{
		return ConvertToColor(h, s, b, 1f);
	}

	public static Color ConvertToColor(float h, float s, float b, float a)
	{
		h = h - (float)System.Math.Floor(h);
		s = Mathf.Clamp01(s);
		b = Mathf.Clamp01(b);

		if (s <= 0)
		{
			return new Color(b, b, b, a);
		}

		float sector = h * 6f;
		float floor = (float)System.Math.Floor(sector);
		float f = sector - floor;
		// A hue a hair below 0 wraps to exactly 1, sector 6, which is sector 0 again.
		int i = (int)floor % 6;

		float p = b * (1f - s);
		float q = b * (1f - s * f);
		float t = b * (1f - s * (1f - f));

		switch (i)
		{
			case 0: return new Color(b, t, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, t, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(t, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}

	public static HSBColor FromColor(Color c)
	{
		HSBColor ret;
		float max = System.Math.Max(c.r, System.Math.Max(c.g, c.b));
		float min = System.Math.Min(c.r, System.Math.Min(c.g, c.b));
		float delta = max - min;

		ret.b = max;
		ret.s = max > 0 ? delta / max : 0f;
		ret.a = c.a;

		if (delta <= 0)
		{
			ret.h = 0f;
		}
		else if (max == c.r)
		{
			ret.h = (c.g - c.b) / delta;
		}
		else if (max == c.g)
		{
			ret.h = (c.b - c.r) / delta + 2f;
		}
		else
		{
			ret.h = (c.r - c.g) / delta + 4f;
		}

		ret.h /= 6f;
		if (ret.h < 0)
			ret.h += 1f;

		return ret;
	}
}

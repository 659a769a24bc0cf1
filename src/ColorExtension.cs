// HSV packed into a Color: hue in degrees in r (any value, wrapped to 0..360), saturation in g, value in b, alpha kept.
using UnityEngine;

public static class ColorExtension
{
	public static Color RGBToHSV( this Color c )
	{
		float h, s, v;
		Color.RGBToHSV( c, out h, out s, out v );
		return new Color( h * 360f, s, v, c.a );
	}

	public static Color HSVToRGB( this Color hsv )
	{
		var c = Color.HSVToRGB( Mathf.Repeat( hsv.r, 360f ) / 360f, hsv.g, hsv.b );
		c.a = hsv.a;
		return c;
	}
}

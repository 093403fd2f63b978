using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each ColorType is built from five colors; per the comments below these are diffuse, dim spawn
/// glow, fully transparent, half transparent, and hover glow.
/// </summary>
public static class Colors {

	public static ColorType Red = new ColorType (new Color (1f, 0f, 0f, 1f), // mainColor
		new Color (0.35f, 0f, 0f, 1f),
		new Color (1f, 0f, 0f, 0f), 
		new Color (1f, 0f, 0f, 0.5f),
		new Color (0.6f, 0f, 0f, 1)); // glowColor

	public static ColorType Orange = new ColorType (new Color (1f, 0.5f, 0f, 1f), 
		new Color (0.35f, 0.175f, 0f, 1f), 
		new Color (1f, 0.5f, 0f, 0f), 
		new Color (1f, 0.5f, 0, 0.5f),
		new Color (1f, 0.5f, 0, 1)); // glowColor

	public static ColorType Yellow = new ColorType (new Color (1f, 1f, 0f, 1f), // roi and trapped fish diffuse color, dimmest brightness
		new Color (0.35f, 0.35f, 0f, 1f), // Very dim glow (at time of spawn)
		new Color(1f, 1f, 0, 0), // Transparent
		new Color(1f, 1f, 0, 0.5f), // Transparent, much brighter emission
		new Color(0.5f, .5f, 0f, 1)); // Glow when hover over

	public static ColorType Green = new ColorType (new Color (0f, 0.85f, .15f, 1f), 
		new Color (0f, 0.2975f, .15f, 1f), 
		new Color (0f, 0.85f, .15f, 0f),
		new Color (0f, 0.85f, .15f, 0.5f),
		new Color (0f, .49f, .105f, 1)); // color of emission when requested bubbles start to glow

	public static ColorType Blue = new ColorType (new Color (.1f, 0.6f, 1, 1f), 
		new Color (.035f, 0.18f, 0.35f, 1f),
		new Color (.1f, .6f, 1, 0),
		new Color (.1f, .6f, 1, .5f),
		new Color (.1f, .6f, 1, 1));

	public static ColorType Purple = new ColorType (new Color (.76f, 0.3f, 1, 1f), // Diffuse, highest brightness color
		new Color (.266f, 0.105f, 0.35f, 1f), // Very low glow for crystal bubbles and when spawning
		new Color (.76f, .3f, 1, 0),
		new Color (.76f, .3f, 1, .5f),
		new Color (1.14f, 0.45f, 1, 1f)); // Overall color when bubbles start to glow at edges

	public static ColorType White = new ColorType (Color.white, //Diffuse color
		new Color (0.35f, 0.35f, 0.35f), // Glow emission during spawn
		new Color (1f, 1f, 1, 0),
		new Color (1f, 1f, 1, 0.5f),
		new Color (1f, 1f, 1, 1));

	/// <summary>
	/// Vector4 converts implicitly to Color.
	/// </summary>
	public static ColorType Black = new ColorType (new Vector4 (0.1f, 0.1f, 0.1f, 1f),
		new Vector4 (0f, 0f, 0f, 1f),
		new Vector4 (0.1f, 0.1f, 0.1f, 0),
		new Vector4 (0.1f, 0.1f, 0.1f, 0.5f),
		new Vector4 (0.1f, 0.1f, 0.1f, 1));

	public static ColorType Grey = new ColorType (new Color (.5f, .5f, .5f, 1f),
		new Color (.175f, .175f, .175f, 1f),
		new Color (.5f, .5f, .5f, 0),
		new Color (.5f, .5f, .5f, 0.5f),
		new Color (.5f, .5f, .5f, 1));

	/// <summary>
	/// White, Black and Grey are excluded from the regular palette.
	/// </summary>
	public static List<ColorType> SixColors = new List<ColorType> { Red, Orange, Yellow, Green, Blue, Purple };
}

// Part of the start (host/). Stands in for the game's art and sound assets: every material, sprite,
// and sound is a blank placeholder object that has only a name (materials also carry a colour and
// the _EmissionColor property that the scripts read). The stand-in's Animation plays clips by name,
// so the animation clips have no object of their own.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class Art
{
	/// <summary>ColorManager's materials by field name; each is a distinct Material object.</summary>
	public static Dictionary<string, Material> mats;
	public static Material tubeMat, plugMat, npcMat, fxMat;
	public static Sprite pufferIcon, trappedFishIcon, plugTubesIcon, mermaidTalking, dot, npcSprite;
	public static AudioClip mainTheme, winLoop, newBubbleSFX;

	/// <summary>Makes the placeholders again; Engine.Reset destroys the previous ones.</summary>
	public static void Create()
	{
		mats = new Dictionary<string, Material>();
		foreach (FieldInfo f in typeof(ColorManager).GetFields()) {
			if (f.FieldType == typeof(Material)) {
				mats[f.Name] = Mat(f.Name, ColorOf(f.Name));
			}
		}
		tubeMat = Mat("tubeMat", Color.grey);
		plugMat = Mat("tubePlugMat", Color.white);
		npcMat = Mat("npcMat", Color.white);
		fxMat = Mat("popFXMat", Color.white);
		pufferIcon = Sprite("iconSuperBubPuffer");
		trappedFishIcon = Sprite("IconTrappedFish");
		plugTubesIcon = Sprite("IconPlugTubes");
		mermaidTalking = Sprite("mermaidAT-talking");
		dot = Sprite("aimLineDot");
		npcSprite = Sprite("mermaidAT-idle");
		mainTheme = Clip("mainTheme");
		winLoop = Clip("winLoop");
		newBubbleSFX = Clip("newBubble");
	}

	public static Material Mat(string name, Color color)
	{
		Material m = new Material();
		m.name = name;
		m.color = color;
		m.SetColor("_EmissionColor", color * 0.35f);
		return m;
	}

	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	public static Sprite[] Sprites(string name, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++) {
			sprites[i] = Sprite(name + i);
		}
		return sprites;
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	public static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) {
			clips[i] = Clip(name + i);
		}
		return clips;
	}

	/// <summary>The colour a material's name says (redFishMat is red); grey when it names none.</summary>
	static Color ColorOf(string matName)
	{
		string[] names = { "red", "orange", "yellow", "green", "blue", "purple", "white", "black", "grey" };
		ColorType[] colors = { Colors.Red, Colors.Orange, Colors.Yellow, Colors.Green, Colors.Blue, Colors.Purple, Colors.White, Colors.Black, Colors.Grey };
		for (int i = 0; i < names.Length; i++) {
			if (matName.StartsWith(names[i])) {
				return colors[i].mainColor;
			}
		}
		return Color.grey;
	}

	/// <summary>The name of a ColorType by the Colors field that holds it ("Red"), for `list`.</summary>
	public static string ColorName(ColorType color)
	{
		if (color == null) {
			return "none";
		}
		foreach (FieldInfo f in typeof(Colors).GetFields(BindingFlags.Public | BindingFlags.Static)) {
			if (f.FieldType == typeof(ColorType) && f.GetValue(null) == color) {
				return f.Name;
			}
		}
		return "unnamed";
	}
}

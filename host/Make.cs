// Part of the start (host/), which stands in for the Unity player and editor: small helpers that
// make the scene and prefab code read like the hierarchy that Unity's scene files would hold.
using UnityEngine;
using UnityEngine.UI;

static class Make
{
	public const int UILayer = 5;
	public const int TempBub = 9;
	public const int MyDefault = 10;

	/// <summary>A new GameObject under parent (local position zero), with an optional tag and layer.</summary>
	public static GameObject Go(string name, GameObject parent = null, string tag = null, int layer = -1)
	{
		return Made(new GameObject(name), parent, tag, layer);
	}

	static GameObject Made(GameObject go, GameObject parent, string tag, int layer)
	{
		if (parent != null) {
			go.transform.SetParent(parent.transform, false);
		}
		if (tag != null) {
			go.tag = tag;
		}
		if (layer >= 0) {
			go.layer = layer;
		}
		return go;
	}

	/// <summary>A UI object: a GameObject with a RectTransform, as everything under a Canvas is.</summary>
	public static GameObject Ui(string name, GameObject parent)
	{
		return Made(new GameObject(name, typeof(RectTransform)), parent, null, UILayer);
	}

	/// <summary>Adds a component and lets the caller set its inspector fields.</summary>
	public static T Add<T>(this GameObject go, System.Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (set != null) {
			set(c);
		}
		return c;
	}

	public static GameObject At(this GameObject go, float x, float y, float z = 0f)
	{
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static GameObject Scaled(this GameObject go, float x, float y, float z = 1f)
	{
		go.transform.localScale = new Vector3(x, y, z);
		return go;
	}

	/// <summary>Starts the object inactive (the unticked box in the inspector).</summary>
	public static GameObject Off(this GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>A UI object with a Text.</summary>
	public static Text Label(string name, GameObject parent, string text = "")
	{
		Text t = Ui(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>A UI object with a Button whose OnClick calls target.method (an inspector binding).</summary>
	public static GameObject ButtonTo(string name, GameObject parent, Object target, string method)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Button>();
		go.Add<OnClickCall>(c => c.Set(target, method));
		return go;
	}

	/// <summary>The same, with the int argument that the inspector binding passes.</summary>
	public static GameObject ButtonTo(string name, GameObject parent, Object target, string method, int arg)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Button>();
		go.Add<OnClickCall>(c => c.Set(target, method, arg));
		return go;
	}

	/// <summary>A mesh object: MeshFilter and MeshRenderer with a shared material.</summary>
	public static MeshRenderer MeshOf(GameObject go, Material mat)
	{
		go.AddComponent<MeshFilter>();
		MeshRenderer rend = go.AddComponent<MeshRenderer>();
		rend.sharedMaterial = mat;
		return rend;
	}
}

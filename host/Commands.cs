// Part of the start (host/): the typed commands of README.md, which stand in for a player's
// touches on the device and for reading the screen.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public partial class GameHost
{
	/// <summary>The object that the pointer went down on (it gets OnMouseUpAsButton if released over it).</summary>
	GameObject pressed;

	void Do(string[] words)
	{
		switch (words[0]) {
		case "tap":
			Tap(words);
			break;
		case "press":
			Pointer(words, true, true);
			break;
		case "move":
			Pointer(words, true, false);
			break;
		case "release":
			Release();
			break;
		case "wait":
			Need(words, 2, "wait SECONDS");
			Engine.Run(Number(words[1]));
			break;
		case "show":
			Show();
			break;
		case "list":
			Need(words, 2, "list TAG");
			List(words[1]);
			break;
		case "quit":
			break;
		default:
			Print("unknown command: " + words[0] + " (commands: tap, press, move, release, wait, show, list, quit)");
			break;
		}
	}

	// ---- tap NAME [N] ---------------------------------------------------------------------------

	/// <summary>The active object with that name, or whose hierarchy path ends with it (the N-th of
	/// several, in `show` order): its Button's OnClick, else OnMouseDown and OnMouseUpAsButton, as
	/// Unity sends them to an object whose collider is touched. Then one frame.</summary>
	void Tap(string[] words)
	{
		Need(words, 2, "tap NAME [N]");
		int index = 1;
		int nameWords = words.Length - 1;
		if (words.Length > 2 && int.TryParse(words[words.Length - 1], out index)) {
			nameWords--;
		} else {
			index = 1;
		}
		string name = string.Join(" ", words, 1, nameWords);
		List<GameObject> found = FindActive(name);
		if (found.Count < index || index < 1) {
			Print(found.Count == 0 ? "no object " + name : "no object " + name + " " + index + " (" + found.Count + " found)");
			return;
		}
		GameObject go = found[index - 1];
		Button button = go.GetComponent<Button>();
		if (button) {
			if (!button.enabled || !button.interactable) {
				Print(name + " is not interactable");
				return;
			}
			try {
				button.onClick.Invoke();
			} catch (System.Exception e) {
				// As in Unity, a listener's exception is logged and the game goes on.
				Debug.LogException(e);
			}
		} else {
			string why = CannotTap(go);
			if (why != null) {
				Print(name + " " + why);
				return;
			}
			go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		}
		Engine.Frame();
	}

	/// <summary>Unity sends mouse messages only to objects with an enabled collider.</summary>
	static string CannotTap(GameObject go)
	{
		Collider[] colliders = go.GetComponents<Collider>();
		Collider2D[] colliders2D = go.GetComponents<Collider2D>();
		if (colliders.Length == 0 && colliders2D.Length == 0) {
			return "has no Button and no collider";
		}
		if (colliders.Any(c => c.enabled) || colliders2D.Any(c => c.enabled)) {
			return null;
		}
		return "cannot be tapped now (its collider is off)";
	}

	static List<GameObject> FindActive(string name)
	{
		return Engine.SceneObjects()
			.Where(go => go.activeInHierarchy)
			.Select(go => new { go, path = Engine.PathOf(go.transform) })
			.Where(p => p.go.name == name || p.path == name || p.path.EndsWith("/" + name))
			.OrderBy(p => p.path, System.StringComparer.Ordinal)
			.Select(p => p.go)
			.ToList();
	}

	// ---- press X Y, move X Y, release -----------------------------------------------------------

	/// <summary>The pointer at world point (X, Y) on the z = 0 plane under Camera.main.</summary>
	void Pointer(string[] words, bool down, bool press)
	{
		Need(words, 3, words[0] + " X Y");
		Camera cam = Camera.main;
		if (!cam) {
			Print("no camera");
			return;
		}
		Vector3 screen = cam.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2]), 0f));
		Engine.pointerPosition = new Vector3(screen.x, screen.y, 0f);
		Engine.pointerDown = down;
		if (press) {
			// Unity raycasts the touch against colliders and sends OnMouseDown before Update.
			pressed = Pick(Engine.pointerPosition);
			if (pressed) {
				pressed.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
		}
		Engine.Frame();
	}

	void Release()
	{
		Engine.pointerDown = false;
		if (pressed && pressed.activeInHierarchy && Pick(Engine.pointerPosition) == pressed) {
			pressed.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		}
		pressed = null;
		Engine.Frame();
	}

	/// <summary>The nearest active object under the screen point that has an enabled collider and a
	/// script with OnMouseDown. Colliders are taken as flat shapes facing the camera: a circle's
	/// bounds, a box's bounds, and a 3D box or capsule of Unity's default size scaled by the object.</summary>
	static GameObject Pick(Vector3 screen)
	{
		Camera cam = Camera.main;
		if (!cam) {
			return null;
		}
		GameObject best = null;
		float bestDepth = float.MaxValue;
		foreach (GameObject go in Engine.SceneObjects()) {
			if (!go.activeInHierarchy || !HasMouseHandler(go)) {
				continue;
			}
			float depth = go.transform.position.z - cam.transform.position.z;
			if (depth <= 0f || depth >= bestDepth) {
				continue;
			}
			Vector3 p = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, depth));
			if (Hits(go, p)) {
				best = go;
				bestDepth = depth;
			}
		}
		return best;
	}

	static bool HasMouseHandler(GameObject go)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
			if (mb && mb.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null) {
				return true;
			}
		}
		return false;
	}

	static bool Hits(GameObject go, Vector3 p)
	{
		foreach (Collider2D c in go.GetComponents<Collider2D>()) {
			if (!c.enabled) {
				continue;
			}
			Bounds b = c.bounds;
			if (c is CircleCollider2D) {
				if (new Vector2(p.x - b.center.x, p.y - b.center.y).magnitude <= b.extents.x) {
					return true;
				}
			} else if (p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y) {
				return true;
			}
		}
		Vector3 pos = go.transform.position;
		Vector3 scale = go.transform.lossyScale;
		foreach (Collider c in go.GetComponents<Collider>()) {
			if (!c.enabled) {
				continue;
			}
			// Unity's defaults: a unit box; a capsule of radius 0.5 and height 2 along y.
			float hx = 0.5f * Mathf.Abs(scale.x);
			float hy = (c is CapsuleCollider ? 1f : 0.5f) * Mathf.Abs(scale.y);
			if (Mathf.Abs(p.x - pos.x) <= hx && Mathf.Abs(p.y - pos.y) <= hy) {
				return true;
			}
		}
		return false;
	}

	// ---- show, list TAG ---------------------------------------------------------------------------

	/// <summary>What the player reads: every active, non-empty Text by hierarchy path, then the GUI labels.</summary>
	void Show()
	{
		var texts = Engine.SceneObjects()
			.Where(go => go.activeInHierarchy)
			.Select(go => go.GetComponent<Text>())
			.Where(t => t && t.enabled && !string.IsNullOrEmpty(t.text))
			.Select(t => new { path = Engine.PathOf(t.transform), t.text })
			.OrderBy(t => t.path, System.StringComparer.Ordinal)
			.ToList();
		foreach (var t in texts) {
			Print(t.path + " = " + t.text.Replace("\r", "").Replace("\n", "\\n"));
		}
		foreach (string label in Engine.guiLabels) {
			Print("GUI: " + label);
		}
	}

	/// <summary>Active objects with the tag: name, position, colour and, for fish, state.</summary>
	void List(string tag)
	{
		GameObject[] found = GameObject.FindGameObjectsWithTag(tag);
		if (found == null || found.Length == 0) {
			Print("no objects tagged " + tag);
			return;
		}
		foreach (GameObject go in found) {
			Vector3 pos = go.transform.position;
			string line = go.name + " (" + pos.x.ToString("0.00", CultureInfo.InvariantCulture) + ", "
				+ pos.y.ToString("0.00", CultureInfo.InvariantCulture) + ")";
			Colorable colorable = go.GetComponent<Colorable>();
			ColorableFish colorableFish = go.GetComponent<ColorableFish>();
			if (colorable) {
				line += " " + Art.ColorName(colorable.color);
			} else if (colorableFish) {
				line += " " + Art.ColorName(colorableFish.color);
			}
			Fish fish = go.GetComponent<Fish>();
			if (fish) {
				line += " " + fish.state;
			}
			Print(line);
		}
	}

	// ---- helpers --------------------------------------------------------------------------------

	static void Need(string[] words, int count, string usage)
	{
		if (words.Length < count) {
			throw new System.ArgumentException("usage: " + usage);
		}
	}

	static float Number(string word)
	{
		float value;
		if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
			throw new System.ArgumentException("not a number: " + word);
		}
		return value;
	}
}

// Stand-in for the Unity engine: camera, renderers, materials, audio, animation, lights, canvas group
// and IMGUI labels, as plain data. Nothing is drawn or played; AudioSource records and prints what played and
// GUI.Label keeps its text in Engine.guiLabels.
using System.Collections.Generic;

namespace UnityEngine
{
	// Perspective camera; screen z is the distance along the camera's forward axis.
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;

		public Camera() { all.Add(this); }

		// The first active, enabled, in-scene camera tagged "MainCamera".
		public static Camera main {
			get {
				all.RemoveAll(c => !Alive(c));
				foreach (Camera c in all)
					if (c.m_enabled && c.m_gameObject != null && c.m_gameObject.tag == "MainCamera" && Engine.FindableGO(c.m_gameObject)) return c;
				return null;
			}
		}

		float HalfHeight(float depth) =>
			orthographic ? orthographicSize : depth * (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (p - t.position);
			float hh = HalfHeight(l.z), hw = hh * Screen.width / Screen.height;
			return new Vector3((l.x / hw * 0.5f + 0.5f) * Screen.width, (l.y / hh * 0.5f + 0.5f) * Screen.height, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) {
			Transform t = transform;
			float hh = HalfHeight(s.z), hw = hh * Screen.width / Screen.height;
			Vector3 l = new Vector3((s.x / Screen.width * 2f - 1f) * hw, (s.y / Screen.height * 2f - 1f) * hh, s.z);
			return t.position + t.rotation * l;
		}
	}

	public class Material : Object
	{
		internal Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };

		public Material() { }
		public Material(Material source) {
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0);
		public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
		/// <summary>
		/// HasProperty is true only for colour keys held here ("_Color" from the start, plus any
		/// name passed to SetColor), whereas Unity asks the material's shader which properties it
		/// has.
		/// </summary>
		public bool HasProperty(string propertyName) => colors.ContainsKey(propertyName);

		internal override Object CloneAsset() => new Material(this);
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[1];
		[System.NonSerialized] bool[] owned;   // which slots hold this renderer's own instance

		bool[] Owned() {
			if (owned == null || owned.Length != mats.Length) owned = new bool[mats.Length];
			return owned;
		}

		Material Own(int i) {
			bool[] o = Owned();
			if (!o[i] && mats[i] != null) {
				Material inst = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
				mats[i] = inst;
				o[i] = true;
			}
			return mats[i];
		}

		public Material sharedMaterial {
			get => mats.Length > 0 ? mats[0] : null;
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; Owned()[0] = false; }
		}

		// A per-renderer copy of the shared material, made on first access.
		public Material material {
			get => mats.Length > 0 ? Own(0) : null;
			set => sharedMaterial = value;
		}

		public Material[] sharedMaterials {
			get => (Material[])mats.Clone();
			set { mats = (Material[])value.Clone(); owned = null; }
		}

		public Material[] materials {
			get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set => sharedMaterials = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public Color startColor = Color.white, endColor = Color.white;
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	public class CanvasGroup : Behaviour
	{
		// Clamped to 0..1, as in Unity.
		public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
		public float m_alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}

	// Plays nothing; each Play/PlayOneShot/PlayClipAtPoint adds the clip's name to AudioSource.played and prints it.
	public class AudioSource : Behaviour
	{
		public static readonly List<string> played = new List<string>();

		public AudioClip clip;
		public float volume = 1f, pitch = 1f, panStereo;
		public bool loop, mute, playOnAwake = true;
		/// <summary>
		/// Only Play (true when a clip is assigned) and Stop set this field, unlike Unity's
		/// read-only isPlaying, so it stays true after a non-looping clip would have ended.
		/// </summary>
		public bool isPlaying;

		static void Record(AudioClip c)
		{
			string name = c != null ? c.name : "null";
			played.Add(name);
			System.Console.Out.WriteLine("[Audio] Play " + name);
		}

		public void Play() { Record(clip); isPlaying = clip != null; }
		public void PlayOneShot(AudioClip c) => Record(c);
		public void PlayOneShot(AudioClip c, float volumeScale) => Record(c);
		public void Stop() => isPlaying = false;
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) => Record(c);
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) => Record(c);
	}

	// Legacy Animation: Play records the clip name (lastPlayed); nothing animates.
	public class Animation : Behaviour
	{
		public string lastPlayed;
		public bool isPlaying;

		/// <summary>
		/// Both overloads always return true and set isPlaying, which only Stop clears; Unity's
		/// Play returns false when the named or default clip cannot be played.
		/// </summary>
		public bool Play() { lastPlayed = ""; isPlaying = true; return true; }
		public bool Play(string animation) { lastPlayed = animation; isPlaying = true; return true; }
		public void Stop() => isPlaying = false;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>
		/// Both overloads ignore the rect and the style; only the text is kept.
		/// </summary>
		public static void Label(Rect position, string text) => Engine.guiLabels.Add(text);
		public static void Label(Rect position, string text, GUIStyle style) => Engine.guiLabels.Add(text);
	}
}

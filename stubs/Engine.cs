// Stand-in for the Unity engine: the hooks through which the start program (host) and the tests play
// the part of the Unity player: registries, scene and prefab building, the frame loop, the pointer.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Engine
	{
		public static Vector3 pointerPosition;      // screen pixels; Input.mousePosition reads it
		public static bool pointerDown;             // mouse button 0 / KeyCode.Mouse0 held
		public static List<string> guiLabels = new List<string>();   // GUI.Label texts of the last frame's OnGUI

		internal static int generation = 1;
		internal static readonly List<GameObject> objects = new List<GameObject>();   // creation order, assets too
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static int prefabDepth;
		internal static List<GameObject> buildList;          // objects of the scene being built
		internal static SceneData buildScene, activeScene;
		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, System.Action> sceneBuilds = new Dictionary<string, System.Action>();
		internal static readonly List<string> pendingLoads = new List<string>();
		internal static bool inFixed;

		// Destroys every object (scene objects and assets), clears scenes, resources, invokes, coroutines,
		// input and GUI labels; Time back to 0, timeScale 1; Screen 1080x1920; Random reseeded with 0.
		public static void Reset() {
			generation++;
			objects.Clear(); destroyQueue.Clear();
			prefabDepth = 0; buildList = null; buildScene = null; activeScene = null;
			scenes.Clear(); resources.Clear(); sceneBuilds.Clear(); pendingLoads.Clear();
			live.Clear(); pendingStart.Clear(); invokes.Clear(); routines.Clear();
			guiLabels.Clear();
			pointerDown = false; pointerPosition = Vector3.zero;
			inFixed = false;
			Input.Reset(); Time.Reset(); Screen.SetResolution(1080, 1920, true);
			AudioSource.played.Clear();
			EventSystems.EventSystem.systems.Clear();
			Camera.all.Clear();
			Random.InitState(0);
		}

		public static void RegisterResource(string path, Object asset) => resources[path] = asset;

		public static void RegisterScene(string name, System.Action build) => sceneBuilds[name] = build;

		// Everything created while build runs is an asset: in no scene, never wakes, not findable.
		public static GameObject BuildPrefab(System.Func<GameObject> build) {
			prefabDepth++;
			try { return build(); }
			finally { prefabDepth--; }
		}

		// Builds a scene; nothing wakes while build runs. Then every object created in it that is active
		// in the hierarchy wakes, in creation order (per object: Awake of each component in add order,
		// then OnEnable of each enabled one).
		public static void LoadScene(string name, System.Action build) {
			SceneData sd = new SceneData(name);
			scenes.Add(sd);
			if (activeScene == null) activeScene = sd;
			List<GameObject> prevList = buildList;
			SceneData prevScene = buildScene;
			List<GameObject> list = new List<GameObject>();
			buildList = list; buildScene = sd;
			try { build?.Invoke(); }
			finally { buildList = prevList; buildScene = prevScene; }
			foreach (GameObject go in list) go.pendingWake = false;
			foreach (GameObject go in list)
				if (IsLive(go)) WakeObject(go);
		}

		// One frame of 1/60 s of game time.
		public static void Frame() {
			ProcessSceneLoads();
			Input.BeginFrame();
			Time.frames++;
			Time.unscaled += 1.0 / 60.0;
			Time.dt = (float)(Time.timeScale / 60.0);
			Time.t += Time.dt;
			RunStarts();
			while (Time.fixedT + Time.fixedDeltaTime <= Time.t + 1e-7) {
				Time.fixedT += Time.fixedDeltaTime;
				inFixed = true;
				try {
					RunLive(2);
					try { PhysicsWorld.Step(Time.fixedDeltaTime); }
					catch (System.Exception e) { Debug.LogException(e); }
				} finally { inFixed = false; }
			}
			RunStarts();
			RunLive(1);
			RunInvokes();
			RunRoutines();
			RunLive(3);
			guiLabels.Clear();
			RunLive(4);
			ProcessDestroys();
			Compact();
		}

		// Frame() until that much game time (at 60 frames a second) has passed.
		public static void Run(float seconds) {
			int n = (int)System.Math.Ceiling(seconds * 60.0 - 1e-4);
			for (int i = 0; i < n; i++) Frame();
		}

		// Every live (not destroyed, not asset) GameObject, active or not, in creation order.
		public static List<GameObject> SceneObjects() {
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects)
				if (InScene(go)) list.Add(go);
			return list;
		}

		// Hierarchy path "Root/Child/Grandchild".
		public static string PathOf(Transform t) {
			if (!Object.Alive(t)) return "";
			string p = t.name;
			for (Transform a = t.m_parent; a != null; a = a.m_parent) p = a.name + "/" + p;
			return p;
		}

		internal static bool InScene(GameObject go) => Object.Alive(go) && !go.isAsset;
		internal static bool FindableGO(GameObject go) => Object.Alive(go) && !go.isAsset && go.activeInHierarchy;
		internal static bool IsLive(GameObject go) => Object.Alive(go) && !go.isAsset && !go.pendingWake && go.activeInHierarchy;

		internal static void RegisterNew(GameObject go) {
			go.isAsset = prefabDepth > 0;
			if (!go.isAsset) {
				go.scene = buildScene ?? activeScene;
				if (buildList != null) { go.pendingWake = true; buildList.Add(go); }
			}
			objects.Add(go);
		}

		static void ProcessSceneLoads() {
			if (pendingLoads.Count == 0) return;
			string[] names = pendingLoads.ToArray();
			pendingLoads.Clear();
			foreach (string n in names) LoadScene(n, sceneBuilds[n]);
		}

		static void Compact() {
			objects.RemoveAll(g => !Object.Alive(g));
			live.RemoveAll(mb => {
				bool gone = !Object.Alive(mb) || !mb.enabledState;
				if (gone) mb.inLive = false;
				return gone;
			});
		}
	}
}

// Stand-in for the Unity engine: UnityEngine.SceneManagement. LoadScene runs the build that the host
// registered with Engine.RegisterScene; like Unity, the load completes at the start of the next frame.

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		internal readonly string name;
		internal SceneData(string name) { this.name = name; }
	}

	public struct Scene
	{
		internal SceneData data;
		public string name => data?.name;
		public bool isLoaded => data != null && Engine.scenes.Contains(data);
		public bool IsValid() => isLoaded;
		public static bool operator ==(Scene a, Scene b) => a.data == b.data;
		public static bool operator !=(Scene a, Scene b) => a.data != b.data;
		public override bool Equals(object o) => o is Scene s && s.data == data;
		public override int GetHashCode() => data == null ? 0 : data.GetHashCode();
	}

	public static class SceneManager
	{
		// Only additive loading is modelled: Single mode also keeps the loaded scenes.
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

		public static void LoadScene(string sceneName, LoadSceneMode mode) {
			if (!Engine.sceneBuilds.ContainsKey(sceneName)) {
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
				return;
			}
			Engine.pendingLoads.Add(sceneName);
		}

		public static Scene GetSceneByName(string name) {
			foreach (SceneData sd in Engine.scenes)
				if (sd.name == name) return new Scene { data = sd };
			return new Scene();
		}

		public static Scene GetActiveScene() => new Scene { data = Engine.activeScene };

		public static bool SetActiveScene(Scene scene) {
			if (!scene.isLoaded) return false;
			Engine.activeScene = scene.data;
			return true;
		}
	}
}

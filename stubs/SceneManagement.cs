// Stand-in for Unity's scene management (UnityEngine.SceneManagement). A scene's objects come from a builder
// that the host registers under the scene's name, in place of a scene file; loads run at the next frame's start.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() => handle != 0;
        public bool isLoaded => handle != 0 && SceneManager.loaded.Contains(this);
        internal static Scene dontDestroy = new Scene { handle = -1, name = "DontDestroyOnLoad", buildIndex = -1 };
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> builds = new List<(string, Action)>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<Action> queue = new List<Action>();
        static Scene active = new Scene { handle = -2, name = "" };
        static int nextHandle = 1;

        /// <summary>Registers a scene's builder; the order of registration is the build index.</summary>
        public static void RegisterScene(string name, Action build) => builds.Add((name, build));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(builds[sceneBuildIndex].name, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => queue.Add(() => Load(sceneName, mode));

        /// <summary>
        /// The returned operation reports isDone at once, though the scene stays loaded until the
        /// next frame processes the queue; Unity's operation finishes only once the unload has run.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            queue.Add(() => Unload(scene));
            return new AsyncOperation();
        }

        public static Scene GetActiveScene() => active;
        public static Scene GetSceneByName(string name) => loaded.LastOrDefault(s => s.name == name);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            active = scene;
            return true;
        }
        /// <summary>The names of the loaded scenes, the active one first.</summary>
        public static IEnumerable<string> LoadedNames => new[] { active.name }.Concat(loaded.Where(s => s != active).Select(s => s.name));

        internal static void ProcessQueue()
        {
            for (int i = 0; i < 20 && queue.Count > 0; i++)
            {
                Action a = queue[0];
                queue.RemoveAt(0);
                a();
            }
        }

        internal static void Reset()
        {
            builds.Clear();
            loaded.Clear();
            queue.Clear();
            active = new Scene { handle = -2, name = "" };
        }

        static void Unload(Scene scene)
        {
            if (!loaded.Contains(scene)) return;
            foreach (GameObject go in Engine.objects.Where(g => g.transform.parent == null && g.scene == scene).ToList())
                Engine.DestroyNow(go);
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
        }

        static void Load(string name, LoadSceneMode mode)
        {
            int index = builds.FindIndex(b => b.name == name);
            // A name that isn't registered throws here, out of the next Engine.Frame, where Unity
            // only logs an error for a scene missing from the build settings.
            if (index < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded: it is not registered");
            if (mode == LoadSceneMode.Single)
                foreach (Scene s in loaded.ToList()) Unload(s);
            Scene scene = new Scene { handle = nextHandle++, name = name, buildIndex = index };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || !active.isLoaded) active = scene;
            Engine.buildingScene = scene;
            try { builds[index].build(); }
            finally { Engine.buildingScene = null; }
            foreach (GameObject go in Engine.objects.Where(g => g.transform.parent == null && g.scene == scene).ToList())
                if (go.activeInHierarchy) Engine.Wake(go);
        }
    }
}

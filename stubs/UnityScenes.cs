// Stand-in for Unity's scene manager (the host engine is not rebuilt): the host registers each scene of the build
// by index and name with the code that builds its objects; loads are carried out at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public int handle { get; internal set; }
        public bool isLoaded { get { int h = handle; return SceneManager.loaded.Any(s => s.handle == h); } }
    }

    public sealed class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, (string name, Action build)> build = new Dictionary<int, (string, Action)>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<Action> pending = new List<Action>();
        static int nextHandle = 2, loadingHandle;
        internal const int DontDestroyHandle = 1;
        internal static int ActiveHandle { get; private set; }

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>The host's build settings: scene <paramref name="index"/> is called <paramref name="name"/> and holds what <paramref name="builder"/> creates.</summary>
        public static void Register(int index, string name, Action builder) => build[index] = (name, builder);

        public static Scene GetActiveScene() => SceneOf(ActiveHandle);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(IndexOf(sceneName), mode);

        public static void LoadScene(int index, LoadSceneMode mode)
        {
            if (!build.ContainsKey(index))
            {
                throw new ArgumentException("Scene with build index " + index + " is not in the build settings");
            }
            pending.Add(() => Load(index, mode));
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            pending.Add(() =>
            {
                // Every loaded copy of the scene is removed, even the only loaded scene or the
                // active one, and ActiveHandle is not moved. Unity refuses to unload the last
                // loaded scene and makes another loaded scene active.
                foreach (var s in loaded.Where(s => s.buildIndex == sceneBuildIndex).ToList()) Unload(s);
                op.isDone = true;
            });
            return op;
        }

        static int IndexOf(string name)
        {
            foreach (var pair in build)
            {
                if (pair.Value.name == name) return pair.Key;
            }
            throw new ArgumentException("Scene '" + name + "' is not in the build settings");
        }

        static void Load(int index, LoadSceneMode mode)
        {
            var previous = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToList()) Unload(s);
            }
            var scene = new Scene { name = build[index].name, buildIndex = index, handle = nextHandle++ };
            loaded.Add(scene);
            Engine.Loading++;
            loadingHandle = scene.handle;
            // A scene loaded alone is the active one already when its objects awake, so what they make goes into it.
            if (mode == LoadSceneMode.Single) ActiveHandle = scene.handle;
            try { build[index].build(); }
            finally { loadingHandle = 0; Engine.EndLoading(); }
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(previous, scene);
        }

        static void Unload(Scene scene)
        {
            loaded.Remove(scene);
            foreach (var o in Engine.Objects.Where(o => !o.destroyed && o.sceneHandle == scene.handle && o.transform.parent == null).ToList())
            {
                Engine.DestroyNow(o);
            }
        }

        internal static int NewObjectScene => loadingHandle != 0 ? loadingHandle : ActiveHandle;

        internal static Scene SceneOf(int handle)
        {
            if (handle == DontDestroyHandle) return new Scene { name = "DontDestroyOnLoad", buildIndex = -1, handle = handle };
            return loaded.FirstOrDefault(s => s.handle == handle);
        }

        internal static void ProcessPending()
        {
            var list = pending.ToList();
            pending.Clear();
            foreach (var op in list) op();
        }

        internal static void ResetState()
        {
            loaded.Clear();
            pending.Clear();
            activeSceneChanged = null;
            ActiveHandle = 0;
            loadingHandle = 0;
        }
    }
}

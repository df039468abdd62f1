// Stand-in for Unity's SceneManager: scenes by name or build index, single, additive or async. A scene is
// only a name here: loading one ends the objects not kept by DontDestroyOnLoad and runs the host's builder for it.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        public static int sceneCount
        {
            get { return UnityHost.loadedScenes.Count; }
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(UnityHost.BuildScenes[sceneBuildIndex]);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending.Add((sceneName, mode, new AsyncOperation()));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, LoadSceneMode.Single, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            UnityHost.EndScene(sceneName);
            UnityHost.loadedScenes.Remove(sceneName);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>Loads what was asked during the last frame, at the start of the next one, as Unity does.</summary>
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var (name, mode, op) = pending[0];
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    UnityHost.EndScene(null);
                    UnityHost.loadedScenes.Clear();
                    UnityHost.loadedScenes.Add(name);
                    UnityHost.RaiseSceneLoaded(name);
                }
                else
                {
                    string active = UnityHost.ActiveSceneName;
                    UnityHost.loadedScenes.Add(name);
                    UnityHost.RaiseSceneLoaded(name);
                    UnityHost.ActiveSceneName = active;
                }
                op.Complete();
            }
        }
    }
}

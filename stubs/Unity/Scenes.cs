// Stand-in for UnityEngine.SceneManagement: a load destroys what the loaded scene holds (but
// DontDestroyOnLoad objects) at the end of the frame and builds the scene of that index, which
// the host supplies. Not Unity's code.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get { return "Scene" + buildIndex; } }
    }

    public static class SceneManager
    {
        /// <summary>Stand-in only: the host's builder of the scene of each build index.</summary>
        public static Action<int> sceneBuilder;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static int activeIndex;
        private static int pendingIndex = -1;
        private static AsyncOperation pendingOp;

        public static Scene GetActiveScene() { return new Scene { buildIndex = activeIndex }; }
        public static bool SetActiveScene(Scene scene) { activeIndex = scene.buildIndex; return true; }

        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            pendingIndex = sceneBuildIndex;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        /// <summary>Stand-in only: loads a scene at once, as the player does at its start.</summary>
        public static void LoadNow(int sceneBuildIndex)
        {
            foreach (var go in StandInPlayer.roots.Where(g => g.scene != -1).ToList()) StandInPlayer.DestroyTree(go);
            StandInPlayer.DestroyPending();
            activeIndex = sceneBuildIndex;
            StandInPlayer.Build(() => sceneBuilder(sceneBuildIndex));
            if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void LoadPending()
        {
            if (pendingIndex < 0) return;
            int index = pendingIndex;
            var op = pendingOp;
            pendingIndex = -1;
            LoadNow(index);
            op.isDone = true;
        }
    }
}

// Stand-in for the Unity engine: UI text and scene loading.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // the builder that the host registered for each scene index
        public static readonly Dictionary<int, System.Action> scenes = new();

        static int next = -1;

        public static void LoadScene(int sceneBuildIndex) => next = sceneBuildIndex;

        // the scene asked for is loaded at the start of the next frame, in place of the live one
        internal static void LoadNext()
        {
            if (next < 0)
                return;
            foreach (var g in GameObject.scene)
                g.destroyed = true;
            GameObject.scene.Clear();
            var build = scenes[next];
            next = -1;
            build();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

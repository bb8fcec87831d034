// Stand-in for Unity's UI and scene modules (see UnityEngine.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // What the start registered to build each scene, as Unity would read its scene file.
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.Later(null, 0, () =>
            {
                Engine.Clear();
                scenes[sceneName]();
                operation.isDone = true;
            });
            return operation;
        }
    }
}

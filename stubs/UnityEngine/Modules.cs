// Stand-in for the Unity engine's scene manager, UI text and analytics modules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestLoad(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName);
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

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
            Console.WriteLine("analytics " + customEventName);
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("analytics " + customEventName + " " + string.Join(" ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}

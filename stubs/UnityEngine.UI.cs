// Stand-in for the Unity engine (not rebuilt): the UI, its event system and scene management.
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    /// <summary>A disabled Button ignores clicks.</summary>
    public class Button : MonoBehaviour
    {
        public readonly ClickedEvent onClick = new();

        public class ClickedEvent
        {
            Action listeners;
            public void AddListener(Action call) => listeners += call;
            internal void Invoke() => listeners?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new();
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>A scene loads at the end of the frame; the host's builder makes its objects.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new() { name = Engine.scene };
    }
}

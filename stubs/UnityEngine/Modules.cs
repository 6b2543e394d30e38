// Stand-in for the Unity engine: the UI text, events and scene loading that the scripts use.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.Events
{
    // No listener is ever added.
    public class UnityEvent
    {
        public void Invoke() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName) { Engine.next = sceneName; }
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}

// Stand-in for Unity's UI (UnityEngine.UI) and scene loading (UnityEngine.SceneManagement); nothing is drawn or loaded.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Records the scene that is now active; the scene's content is the host's to build.</summary>
    public static class SceneManager
    {
        internal static string loaded = "";

        public static void LoadScene(string sceneName) { loaded = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = loaded }; }
    }
}

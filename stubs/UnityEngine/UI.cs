// Stand-in for the Unity engine's UnityEngine.UI and UnityEngine.SceneManagement namespaces: a
// Text component, and an empty SceneManager so that the using compiles.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

// Stand-in for the Unity player: the scene's objects, the frame loop and a console renderer that
// draws the board from above.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>
        /// The objects of the loaded scene; prefabs are assets and stand outside it.
        /// </summary>
        internal static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        internal static readonly List<Object> pending = new List<Object>();

        /// <summary>
        /// A prefab: an object that is not in the scene, so it is not found, drawn or updated.
        /// </summary>
        public static GameObject Asset(string name)
        {
            GameObject go = new GameObject(name);
            scene.Remove(go);
            return go;
        }

        /// <summary>
        /// Destroys every object of the scene before another is loaded.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject go in scene.ToArray())
            {
                Object.DestroyNow(go);
            }
            pending.Clear();
            started.Clear();
        }

        /// <summary>
        /// A press of the left button at a screen point, seen by the next frame.
        /// </summary>
        public static void Click(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.buttonDown = true;
        }

        /// <summary>
        /// One frame: Start once on each new active script, then Update on each active one, then
        /// the objects destroyed in it go.
        /// </summary>
        public static void Frame()
        {
            foreach (string message in new[] { "Start", "Update" })
            {
                foreach (GameObject go in scene.ToArray())
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (b != null && go.activeInHierarchy && (message == "Start" ? started.Add(b) : started.Contains(b)))
                            b.Call(message, null);
                    }
                }
            }
            foreach (Object o in pending)
            {
                Object.DestroyNow(o);
            }
            pending.Clear();
            Input.buttonDown = false;
        }

        /// <summary>
        /// The board seen from above, ranks 8 to 1 and columns -2 to 10, each drawn object by the
        /// first letter of its name; an object whose name starts with another sign, such as a
        /// highlight, puts brackets around its tile. Under it, the text of each active Text.
        /// </summary>
        public static string Render()
        {
            char[,] letters = new char[13, 8];
            bool[,] marks = new bool[13, 8];
            StringBuilder texts = new StringBuilder();
            foreach (GameObject go in scene)
            {
                if (!go.activeInHierarchy)
                    continue;

                int x = (int)System.Math.Floor(go.transform.position.x) + 2;
                int y = (int)System.Math.Floor(go.transform.position.z);
                if (go.GetComponent<MeshRenderer>() != null && x >= 0 && x < 13 && y >= 0 && y < 8)
                {
                    if (char.IsLetter(go.name[0]))
                        letters[x, y] = go.name[0];
                    else
                        marks[x, y] = true;
                }

                UI.Text text = go.GetComponent<UI.Text>();
                if (text != null)
                    texts.AppendLine(go.name + ": " + text.text);
            }

            StringBuilder screen = new StringBuilder("        ");
            for (int x = 0; x < 8; x++)
            {
                screen.Append(' ').Append((char)('a' + x)).Append(' ');
            }
            screen.AppendLine();
            for (int y = 7; y >= 0; y--)
            {
                screen.Append(y + 1).Append(' ');
                for (int x = 0; x < 13; x++)
                {
                    char letter = letters[x, y] != '\0' ? letters[x, y] : (x >= 2 && x < 10 ? '.' : ' ');
                    screen.Append(marks[x, y] ? '[' : ' ').Append(letter).Append(marks[x, y] ? ']' : ' ');
                }
                screen.AppendLine();
            }
            return screen.Append(texts).ToString();
        }
    }
}

// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, MonoBehaviour): only what the project calls, plus the scene list of the player loop.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        private bool destroyed;

        /// <summary>
        /// Clones a GameObject, with a copy of each component's fields, active and in the scene.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name);
            copy.layer = source.layer;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;

                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            return copy as T;
        }

        /// <summary>
        /// As in Unity, the object goes once the frame's updates are over; until then it does not
        /// equal null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Player.pending.Add(obj);
        }

        /// <summary>
        /// Takes a GameObject and its components out of the scene; from then on they equal null.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;

            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                Player.scene.Remove(go);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Unity's null rule: a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null)
                return ((object)a == null || a.destroyed) && ((object)b == null || b.destroyed);

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;
        public int layer;
        public bool activeSelf = true;

        /// <summary>
        /// A new object stands in the scene, as in Unity.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Player.scene.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                if (c is T)
                    return c as T;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// The first active object of the scene with that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Player.scene.Find(go => go.name == name && go.activeInHierarchy);
        }

        /// <summary>
        /// Calls the method, public or private, on each MonoBehaviour of the object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                    ((MonoBehaviour)c).Call(methodName, new object[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;

        public void SetParent(Transform p)
        {
            parent = p;
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Calls a message method such as Start or Update when the script has it.
        /// </summary>
        internal void Call(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
        }
    }
}

// Stand-in for the Unity engine's input, camera and physics: Input, Camera, Physics, BoxCollider
// and LayerMask, for a top-down view in which one screen unit is one world unit.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool buttonDown;

        /// <summary>
        /// True only in the frame after a press of the left button.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && buttonDown;
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// The scene's active camera.
        /// </summary>
        public static Camera main
        {
            get
            {
                GameObject go = Player.scene.Find(g => g.activeInHierarchy && g.GetComponent<Camera>() != null);
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        /// <summary>
        /// A ray straight down from the camera's height through the screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, transform.position.y, position.y), Vector3.down);
        }
    }

    /// <summary>
    /// A box centred on its object's position; size in world units.
    /// </summary>
    public class BoxCollider : Component
    {
        public Vector3 size;
    }

    public static class LayerMask
    {
        /// <summary>
        /// The layer names of the project settings, set by the scene.
        /// </summary>
        public static readonly string[] layerNames = new string[32];

        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (string name in names)
            {
                int layer = System.Array.IndexOf(layerNames, name);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box within maxDistance on an active object whose layer is in the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            bool found = false;
            foreach (GameObject go in Player.scene)
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;

                Vector3 c = go.transform.position;
                float near = 0;
                float far = maxDistance;
                if (Slab(ray.origin.x, ray.direction.x, c.x, box.size.x, ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, c.y, box.size.y, ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, c.z, box.size.z, ref near, ref far))
                {
                    maxDistance = near;
                    hit.point = ray.origin + ray.direction * near;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Narrows [near, far] to the part of the ray between the box's two faces on one axis.
        /// </summary>
        private static bool Slab(float origin, float direction, float centre, float size, ref float near, ref float far)
        {
            float min = centre - size / 2;
            float max = centre + size / 2;
            if (direction == 0)
                return origin >= min && origin <= max;

            float t1 = (min - origin) / direction;
            float t2 = (max - origin) / direction;
            near = System.Math.Max(near, System.Math.Min(t1, t2));
            far = System.Math.Min(far, System.Math.Max(t1, t2));
            return near <= far;
        }
    }
}

using UnityEngine;

namespace EvteLio.Helpers
{
    public static class TransformHelper
    {
        /// <summary>
        /// Finds a child by name or by a path such as "tform/Marker", at any depth below parent;
        /// null when there is none.
        /// </summary>
        public static Transform FindChildRecursively(Transform parent, string name)
        {
            Transform found = parent.Find(name);
            if (found != null)
            {
                return found;
            }

            foreach (Transform child in parent)
            {
                found = FindChildRecursively(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void DestroyAllChildren(this Transform parent, bool immediate = false)
        {
            // Detaching first keeps the loop valid while destroying immediately.
            while (parent.childCount > 0)
            {
                Transform child = parent.GetChild(0);
                child.parent = null;
                if (immediate)
                {
                    Object.DestroyImmediate(child.gameObject);
                }
                else
                {
                    Object.Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// The object's path from the scene root, e.g. "Scene/Level/Door".
        /// </summary>
        public static string GetHierarchy(GameObject gameObject)
        {
            string path = gameObject.name;
            Transform current = gameObject.transform.parent;
            while (current != null)
            {
                path = current.name + "/" + path;
                current = current.parent;
            }
            return path;
        }
    }
}

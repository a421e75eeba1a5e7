using System.Reflection;
using UnityEngine;

namespace Game.Tests.Platform
{
    /// <summary>
    /// Builds the few objects a test needs as a scene would hold them: inactive while their fields
    /// are set, so Awake runs when the test switches them on.
    /// </summary>
    internal static class Scene
    {
        public static GameObject Inactive(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.parent = parent;
                go.SetActive(true);
            }
            return go;
        }

        /// <summary>Sets a serialized field, private ones included.</summary>
        public static void Set(object target, string field, object value)
        {
            System.Type type = target.GetType();
            FieldInfo info = null;
            while (info == null && type != null)
            {
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                type = type.BaseType;
            }
            info.SetValue(target, value);
        }

        /// <summary>A fading notice as the menus hold it: panel, back sprite, two labels.</summary>
        public static SimplyNotification Notification(string name)
        {
            GameObject go = Inactive(name);
            go.AddComponent<UIPanel>();
            SimplyNotification note = go.AddComponent<SimplyNotification>();
            Set(note, "panel", go.GetComponent<UIPanel>());
            Set(note, "backSprite", Inactive("Back", go.transform).AddComponent<UISprite>());
            Set(note, "headingLabel", Inactive("Heading", go.transform).AddComponent<UILabel>());
            Set(note, "descriptionLabel", Inactive("Description", go.transform).AddComponent<UILabel>());
            return note;
        }
    }
}

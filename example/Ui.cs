/*
 * Builds UI objects under a parent: a named child, a child with one component, a Text with its
 * starting string, or a Button whose click is bound to a method named on a target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // What a scene or prefab file would hold: objects under a parent, with their components and wiring.
    public static class Ui
    {
        public static GameObject Obj(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                // Passing false keeps the new object's local position, rotation and scale rather
                // than its world placement. With a null parent, the object stays at the top level.
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        public static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Obj(parent, name).AddComponent<T>();
        }

        public static Text Text(GameObject parent, string name, string text = "")
        {
            Text t = Add<Text>(parent, name);
            t.text = text;
            return t;
        }

        public static Button Button(GameObject parent, string name, Object target, string method)
        {
            Button b = Add<Button>(parent, name);
            b.onClick.AddPersistentListener(target, method);
            return b;
        }

        /// <summary>
        /// This overload also stores one argument for the call, which the scenes use for indexes,
        /// flags and panels.
        /// </summary>
        public static Button Button(GameObject parent, string name, Object target, string method, object argument)
        {
            Button b = Add<Button>(parent, name);
            b.onClick.AddPersistentListener(target, method, argument);
            return b;
        }
    }
}

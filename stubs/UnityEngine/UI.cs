// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events): UI components and events, keeping state only. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        sealed class PersistentCall
        {
            internal Object target;
            internal string method;
            internal object argument;
            internal bool hasArgument;
        }

        List<PersistentCall> persistent = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName)
        {
            persistent.Add(new PersistentCall { target = target, method = methodName });
        }

        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            persistent.Add(new PersistentCall { target = target, method = methodName, argument = argument, hasArgument = true });
        }

        public int GetPersistentEventCount() { return persistent.Count; }
        public Object GetPersistentTarget(int index) { return persistent[index].target; }

        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            UnityEventBase e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            e.persistent = persistent.Select(p => new PersistentCall
            {
                target = (object)p.target != null && map.TryGetValue(p.target, out Object m) ? m : p.target,
                method = p.method,
                argument = p.argument is Object o && map.TryGetValue(o, out Object a) ? a : p.argument,
                hasArgument = p.hasArgument
            }).ToList();
            return e;
        }

        protected void InvokePersistent(params object[] eventArgs)
        {
            foreach (PersistentCall p in persistent.ToArray())
            {
                if (p.target == null)
                    continue;
                object[] args = p.hasArgument ? new[] { p.argument } : new object[0];
                MethodInfo m = Find(p.target.GetType(), p.method, args);
                if (m == null && !p.hasArgument)
                    m = Find(p.target.GetType(), p.method, args = eventArgs);
                if (m == null)
                    throw new MissingMethodException(p.target.GetType().Name, p.method);
                try
                {
                    m.Invoke(p.target, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static MethodInfo Find(Type t, string name, object[] args)
        {
            for (; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length &&
                        x.GetParameters().Zip(args, (p, a) => a == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(a)).All(ok => ok));
                if (m != null)
                    return m;
            }
            return null;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in calls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        static readonly List<Graphic> dirty = new List<Graphic>();
        Color graphicColor = Color.white;
        internal VertexHelper mesh;

        public virtual Color color { get { return graphicColor; } set { graphicColor = value; SetVerticesDirty(); } }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public void SetVerticesDirty()
        {
            if (!dirty.Contains(this))
                dirty.Add(this);
        }

        internal override void LiveChanged() { SetVerticesDirty(); }

        internal static void RebuildDirty()
        {
            Graphic[] list = dirty.ToArray();
            dirty.Clear();
            foreach (Graphic g in list)
                if (g.isActiveAndEnabled)
                {
                    VertexHelper vh = new VertexHelper();
                    g.OnPopulateMesh(vh);
                    try
                    {
                        foreach (BaseMeshEffect effect in g.GetComponents<BaseMeshEffect>())
                            if (effect.isActiveAndEnabled)
                                effect.ModifyMesh(vh);
                    }
                    catch (Exception e)
                    {
                        Engine.Report(e);
                    }
                    g.mesh = vh;
                }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            Vector2[] uv = { Vector2.zero, Vector2.up, Vector2.one, Vector2.right };
            Vector2[] corners = { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin) };
            for (int i = 0; i < 4; i++)
                vh.AddVert(corners[i], color, uv[i]);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string content = "";

        public virtual string text { get { return content; } set { content = value ?? ""; SetVerticesDirty(); } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        /// <summary>
        /// Width is an estimate of half the font size per character, so ten characters at size 14
        /// give 70, unlike Unity, which measures the glyphs of the assigned font.
        /// </summary>
        public float preferredWidth { get { return content.Length * fontSize * 0.5f; } }
    }

    /// <summary>
    /// Image keeps sprite, type, fillAmount and preserveAspect only as values: its mesh is always
    /// the plain quad from Graphic.OnPopulateMesh, unlike Unity, which shapes the geometry by
    /// sprite, type and fill.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        Sprite imageSprite, imageOverrideSprite;
        float fill = 1;

        public Sprite sprite { get { return imageSprite; } set { imageSprite = value; SetVerticesDirty(); } }
        public Sprite overrideSprite { get { return imageOverrideSprite ?? imageSprite; } set { imageOverrideSprite = value; SetVerticesDirty(); } }
        public Type type { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public bool preserveAspect { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public class OnChangeEvent : UnityEvent<string> { }

        string content = "";

        public string text
        {
            get { return content; }
            set
            {
                value = value ?? "";
                // Only the length limit is applied here, unlike Unity, whose setter also filters
                // characters by the content type's validation, so that an IntegerNumber field
                // drops letters.
                if (characterLimit > 0 && value.Length > characterLimit)
                    value = value.Substring(0, characterLimit);
                if (value == content)
                    return;
                content = value;
                if (textComponent != null)
                    textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public Text textComponent { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

    /// <summary>
    /// This layout group arranges nothing, so children keep their own positions and sizes, unlike
    /// Unity, which places them in a row and applies the padding.
    /// </summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class ContentSizeFitter : MonoBehaviour
    {
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector4 uv0;
    }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount { get { return vertices.Count; } }
        public int currentIndexCount { get { return indices.Count; } }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
        public void AddVert(UIVertex v) { vertices.Add(v); }
        public void AddVert(Vector3 position, Color32 color, Vector4 uv0) { AddVert(new UIVertex { position = position, color = color, uv0 = uv0 }); }
        public void AddTriangle(int idx0, int idx1, int idx2) { indices.AddRange(new[] { idx0, idx1, idx2 }); }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            int start = vertices.Count;
            vertices.AddRange(verts);
            this.indices.AddRange(indices.Select(i => i + start));
        }

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void Dispose() { }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        protected BaseMeshEffect() { }

        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyMesh(VertexHelper vh);

        internal override void LiveChanged()
        {
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }
}

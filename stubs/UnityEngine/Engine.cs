// Stand-in for the Unity engine (UnityEngine): the player loop, life cycle, scene building and Instantiate. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static readonly List<Action> endOfFrame = new List<Action>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        internal static string sceneName = "";
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> magic = new Dictionary<string, MethodInfo>();
        static readonly Assembly engine = typeof(Engine).Assembly;
        const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static List<GameObject> built;

        internal static void Created(GameObject g)
        {
            roots.Add(g);
            if (built == null)
                return;
            g.dormant = true;
            built.Add(g);
        }

        internal static IEnumerable<GameObject> Walk(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToArray())
                foreach (GameObject x in Walk(child.gameObject))
                    yield return x;
        }

        internal static IEnumerable<GameObject> SceneObjects() { return roots.ToArray().SelectMany(Walk); }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null)
                e = t.InnerException;
            exceptions.Add(e);
            Debug.LogException(e);
        }

        static void Call(Behaviour b, string method)
        {
            string key = b.GetType().FullName + "." + method;
            if (!magic.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(Behaviour); t = t.BaseType)
                    m = t.GetMethod(method, Members, null, Type.EmptyTypes, null);
                magic[key] = m;
            }
            if (m == null)
                return;
            try
            {
                if (m.Invoke(b, null) is IEnumerator routine && b is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Refresh(GameObject g, Component only = null)
        {
            if (g.Sleeping || g.destroyed)
                return;
            foreach (GameObject x in only == null ? Walk(g).ToList() : new List<GameObject> { g })
                foreach (Component c in only == null ? x.components.ToArray() : new[] { only })
                    if (c is Behaviour b && !b.destroyed)
                        UpdateLife(b);
        }

        static void UpdateLife(Behaviour b)
        {
            if (b.gameObject.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            bool active = b.gameObject.activeInHierarchy;
            bool live = b.awoken && active && b.enabled && !b.IsDead;
            if (live != b.live)
            {
                b.live = live;
                Call(b, live ? "OnEnable" : "OnDisable");
                b.LiveChanged();
            }
            if (!active && b is MonoBehaviour mb)
                mb.StopAllCoroutines();
        }

        /// <summary>
        /// FixedUpdate runs exactly once per frame here, just before Update, whereas Unity runs it
        /// on its own fixed time step, so zero or several times in a frame.
        /// </summary>
        internal static void Frame()
        {
            Time.NextFrame();
            foreach (AsyncOperation op in operations.ToArray())
                op.Tick();
            operations.RemoveAll(op => op.isDone);
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour b in list)
                if (b.live && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (string method in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour b in list)
                    if (b.live && b.started)
                        Call(b, method);
            for (int i = 0; i < coroutines.Count; i++)
                coroutines[i].Step();
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in list)
                if (b.live && b.started)
                    Call(b, "LateUpdate");
            UI.Graphic.RebuildDirty();
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
                if (d.Value <= Time.time)
                {
                    doomed.Remove(d);
                    DestroyNow(d.Key);
                }
            Action[] later = endOfFrame.ToArray();
            endOfFrame.Clear();
            foreach (Action a in later)
                a();
        }

        internal static void Destroy(Object o, float delay)
        {
            if (o != null)
                doomed.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null)
                return;
            if (o is GameObject g)
            {
                List<GameObject> all = Walk(g).ToList();
                foreach (GameObject x in all)
                    foreach (Component c in x.components.ToArray())
                        Kill(c);
                all.ForEach(x => x.destroyed = true);
                if (g.transform.parent != null)
                    g.transform.parent.children.Remove(g.transform);
                roots.Remove(g);
            }
            else if (o is Component c && !(c is Transform))
            {
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else
                o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.live)
                {
                    b.live = false;
                    Call(b, "OnDisable");
                }
                if (b.awoken)
                    Call(b, "OnDestroy");
            }
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static void LoadSceneNow(string name)
        {
            name = System.IO.Path.GetFileNameWithoutExtension(name);
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject g in roots.ToArray())
                if (!g.kept)
                    DestroyNow(g);
            sceneName = name;
            Build<Object>(() => { build(); return null; }, true);
            SceneManagement.SceneManager.RaiseSceneLoaded(name);
        }

        internal static T Build<T>(Func<T> builder, bool wake) where T : Object
        {
            List<GameObject> outer = built, mine = built = new List<GameObject>();
            T result;
            try
            {
                result = builder();
                foreach (GameObject g in mine.ToArray())
                    foreach (Component c in g.components.ToArray())
                        Fill(c, new List<Component>());
            }
            finally
            {
                built = outer;
            }
            if (wake)
            {
                mine.ForEach(g => g.dormant = false);
                foreach (GameObject root in roots.ToArray())
                    Refresh(root);
            }
            else if (result is GameObject asset)
            {
                asset.transform.parent?.children.Remove(asset.transform);
                roots.Remove(asset);
                asset.asset = true;
            }
            return result;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        static bool IsReference(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        /// <summary>
        /// Each serialized GameObject or component field left null, and each null element of such
        /// an array or List, is filled here with the nearest matching component already on the fill
        /// chain or else a new child object, with abstract Graphic types built as Image; Unity
        /// leaves unassigned references null.
        /// </summary>
        static void Fill(Component c, List<Component> chain)
        {
            if (c.GetType().Assembly == engine || c is Transform)
                return;
            chain.Add(c);
            for (Type t = c.GetType(); t.Assembly != engine; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    if (!Serialized(f) || f.IsDefined(typeof(HideInInspector)))
                        continue;
                    Type ft = f.FieldType;
                    object v = f.GetValue(c);
                    if (IsReference(ft) && (v as Object) == null)
                        f.SetValue(c, Blank(c, f.Name, ft, chain));
                    else if (v is IList list && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                    {
                        Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                        for (int i = 0; IsReference(et) && i < list.Count; i++)
                            if ((list[i] as Object) == null)
                                list[i] = Blank(c, f.Name + "[" + i + "]", et, chain);
                    }
                }
            chain.RemoveAt(chain.Count - 1);
        }

        static object Blank(Component owner, string name, Type t, List<Component> chain)
        {
            if (typeof(Component).IsAssignableFrom(t) && !typeof(Transform).IsAssignableFrom(t))
            {
                Component back = chain.LastOrDefault(t.IsInstanceOfType);
                if (back != null)
                    return back;
                if (t.IsAbstract && !typeof(UI.Graphic).IsAssignableFrom(t))
                    return null;
                if (t.IsAbstract)
                    t = typeof(UI.Image);
            }
            GameObject g = new GameObject(name);
            g.transform.SetParent(owner.transform, false);
            if (t == typeof(GameObject))
                return g;
            if (typeof(Transform).IsAssignableFrom(t))
                return g.transform;
            Component k = g.AddComponent(t);
            Fill(k, chain);
            return k;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
                return original.Clone();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> copies = new List<GameObject>();
            GameObject root = Copy(src, map, copies);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);
            if (parent != null)
                root.transform.SetParent(parent, worldPositionStays);
            place?.Invoke(root.transform);
            if (built == null)
            {
                copies.ForEach(g => g.dormant = false);
                Refresh(root);
            }
            return map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map, List<GameObject> copies)
        {
            GameObject g = new GameObject(src.name) { tag = src.tag, active = src.active, dormant = true };
            copies.Add(g);
            g.transform.CopyFrom(src.transform);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.IsDead)
                {
                    Component k = (Component)Activator.CreateInstance(c.GetType(), true);
                    k.go = g;
                    g.components.Add(k);
                    if (k is Behaviour kb)
                        kb.enabledFlag = ((Behaviour)c).enabledFlag;
                    if (k is MonoBehaviour mb)
                        behaviours.Add(mb);
                    map[c] = k;
                }
            foreach (Transform child in src.transform.children)
                if (!child.IsDead)
                    Copy(child.gameObject, map, copies).transform.SetParent(g.transform, false);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Members))
                    if (!f.IsStatic && (t.Assembly == engine || Serialized(f)))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        /// <summary>
        /// Objects that are not Unity objects, arrays or Lists come back as the same instance, so
        /// an instance of a plain serializable class is shared by the original and the clone,
        /// whereas Unity's Instantiate gives the clone its own copy of such a field.
        /// </summary>
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case UnityEventBase e:
                    return e.Copy(map);
                case Array a:
                    Array r = (Array)a.Clone();
                    for (int i = 0; i < r.Length; i++)
                        r.SetValue(Remap(a.GetValue(i), map), i);
                    return r;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in l)
                        copy.Add(Remap(x, map));
                    return copy;
                default:
                    return v;
            }
        }

        internal static void Reset()
        {
            foreach (GameObject g in roots.ToArray())
                DestroyNow(g);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            operations.Clear();
            endOfFrame.Clear();
            doomed.Clear();
            scenes.Clear();
            sceneName = "";
            Networking.UnityWebRequest.client.Dispose();
            Networking.UnityWebRequest.client = new System.Net.Http.HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
            built = null;
            Resources.Reset();
            AssetBundle.Reset();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Input.Reset();
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            UI.Graphic.RebuildDirty();
            exceptions.Clear();
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (the hierarchy, without rotation in positions). Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localEuler;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get { return Quaternion.Euler(localEuler); } set { localEuler = value.eulerAngles; } }
        public Vector3 eulerAngles
        {
            // World Euler angles are the sum of the parent's and the local angles, for example a
            // parent at (0, 90, 0) and a child at (0, 30, 0) give (0, 120, 0); this matches Unity
            // only when the rotations share one axis, since Unity composes rotations as
            // quaternions.
            get { return parent == null ? localEuler : parent.eulerAngles + localEuler; }
            set { localEuler = parent == null ? value : value - parent.eulerAngles; }
        }
        public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }
        public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set { localPosition = parent == null ? value : Divide(value - parent.position, parent.lossyScale); }
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parent == null ? this : parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null)
                    return null;
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; t != null; t = t.parent)
                if (t == this)
                    return;
            Vector3 world = position, scale = lossyScale, euler = eulerAngles;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Engine.roots.Remove(go);
            parentTransform = p;
            if (p != null)
                p.children.Add(this);
            else if (!go.asset)
                Engine.roots.Add(go);
            if (worldPositionStays)
            {
                position = world;
                localScale = p == null ? scale : Divide(scale, p.lossyScale);
                eulerAngles = euler;
            }
            Engine.Refresh(go);
        }

        public void Translate(Vector3 translation) { position += translation; }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetSiblingIndex(int index)
        {
            if (parent == null)
                return;
            parent.children.Remove(this);
            parent.children.Insert(Mathf.Clamp(index, 0, parent.children.Count), this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal virtual void CopyFrom(Transform t)
        {
            localPosition = t.localPosition;
            localScale = t.localScale;
            localEuler = t.localEuler;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                // Size comes from sizeDelta alone because this stub has no anchors, unlike Unity,
                // where sizeDelta is added to the parent-relative span between the anchors; the
                // two agree only when the anchors coincide.
                Vector2 size = sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }

        public void GetWorldCorners(Vector3[] fourCorners)
        {
            Rect r = rect;
            Vector3 s = lossyScale, p = position;
            fourCorners[0] = p + Vector3.Scale(s, new Vector3(r.xMin, r.yMin));
            fourCorners[1] = p + Vector3.Scale(s, new Vector3(r.xMin, r.yMax));
            fourCorners[2] = p + Vector3.Scale(s, new Vector3(r.xMax, r.yMax));
            fourCorners[3] = p + Vector3.Scale(s, new Vector3(r.xMax, r.yMin));
        }

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            RectTransform r = (RectTransform)t;
            pivot = r.pivot;
            sizeDelta = r.sizeDelta;
        }
    }
}

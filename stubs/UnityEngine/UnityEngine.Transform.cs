// Stand-in for Unity's Transform and RectTransform: the hierarchy with real position/rotation/scale math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = Quaternion.Normalize(value); }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(m_localRotation) * (v - m_localPosition), m_localScale);
        }

        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 r = m_parent == null ? v : m_parent.InverseTransformVector(v);
            return Divide(Quaternion.Inverse(m_localRotation) * r, m_localScale);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        // Turns by the Euler angles in local space.
        public void Rotate(Vector3 eulers) => localRotation = m_localRotation * Quaternion.Euler(eulers);

        static Vector3 Divide(Vector3 v, Vector3 s) => new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);

        public Transform parent { get => m_parent; set => SetParent(value, true); }

        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (SetParentRaw(parent, worldPositionStays)) Engine.Refresh(m_gameObject);
        }

        // Reparents without lifecycle callbacks; false when nothing changed.
        internal bool SetParentRaw(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent) return false;
            for (Transform t = parent; t != null; t = t.m_parent)
                if (t == this) { Debug.LogError("Cannot parent '" + name + "' under itself or a child of it"); return false; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool wasAsset = m_gameObject.IsAsset;
            if (m_parent != null) m_parent.m_children.Remove(this);
            else Engine.s_roots.Remove(m_gameObject);
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
            else
            {
                m_gameObject.m_asset = wasAsset;
                Engine.s_roots.Add(m_gameObject);
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                m_localScale = parent == null ? ws : Divide(ws, parent.lossyScale);
            }
            return true;
        }

        // Stand-in rule: a missing child along the path is created (a blank active object), so this never returns null.
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = cur.m_children.Find(c => c.name == part);
                // Unity's Find returns null for a missing child instead of creating one.
                if (next == null)
                {
                    next = new GameObject(part).m_transform;
                    next.SetParentRaw(cur, false);
                    next.m_gameObject.layer = cur.m_gameObject.layer;
                }
                cur = next;
            }
            return cur;
        }

        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public bool IsChildOf(Transform parent) { for (Transform t = this; t != null; t = t.m_parent) if (t == parent) return true; return false; }

        public int GetSiblingIndex() => m_parent != null ? m_parent.m_children.IndexOf(this) : Engine.s_roots.IndexOf(m_gameObject);

        public void SetSiblingIndex(int index)
        {
            if (m_parent != null) Move(m_parent.m_children, this, index);
            else Move(Engine.s_roots, m_gameObject, index);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        static void Move<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(Mathf.Clamp(index, 0, list.Count), item);
        }

        // Walks children by index, as Unity's enumerator does.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++) yield return m_children[i];
        }
    }

    // Every GameObject's transform is a RectTransform; anchoredPosition maps to localPosition x/y, the rest are plain fields.
    public partial class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(m_localPosition.x, m_localPosition.y);
            set => m_localPosition = new Vector3(value.x, value.y, m_localPosition.z);
        }

        public Vector3 anchoredPosition3D { get => m_localPosition; set => m_localPosition = value; }
    }
}

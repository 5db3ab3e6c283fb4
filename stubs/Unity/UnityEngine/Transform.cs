// Stands in for Unity's Transform and RectTransform: the hierarchy, and positions, rotations,
// scales and rect sizes kept as stored values (no layout is computed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each transform's parent link and its parent's ordered child list in step, so
    /// reparenting moves the object between a parent's children and the engine's root list and runs
    /// activation or disable callbacks when its active state in the hierarchy changes; sibling
    /// order is simply the position in that child list.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // World position here is only the parent's world position plus localPosition, ignoring
            // parent rotation and scale, unlike Unity, which applies the full parent transform.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public Transform root { get { return parent == null ? this : parent.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (p == null) gameObject.AttachAsRoot();
            else EngineLoop.roots.Remove(gameObject);
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (!was && now) gameObject.RunAwakeAndEnable();
            else if (was && !now) gameObject.RunDisable();
        }

        internal void SetParentRaw(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
                if (p.gameObject.isAsset) gameObject.isAsset = true;
            }
        }

        /// <summary>
        /// A root object always reports index 0 in this stub, unlike Unity, which gives its place
        /// among the scene's roots.
        /// </summary>
        public int GetSiblingIndex() { return parent == null ? 0 : parent.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Insert(Math.Min(index, parent.children.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>Finds a child by name or by a '/'-separated path, inactive ones included. On a
        /// placeholder a missing child is made blank, as the prefab would have held it.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (next == null && t.gameObject.placeholder) next = Placeholder.Child(t, part, null).transform;
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        internal bool Matches(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            Transform t = this;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i]) return false;
                t = t.parent;
            }
            return !path.StartsWith("/") || t == null;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parent) if (t == p) return true;
            return false;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentTransform = this;
        }

        internal override void CopyFieldsFrom(Component source, Dictionary<object, object> map)
        {
            var s = (Transform)source;
            localPosition = s.localPosition;
            localRotation = s.localRotation;
            localScale = s.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; }

        public Vector2 anchorMin { get; set; }

        public Vector2 anchorMax { get; set; }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// The rect is sized by sizeDelta alone and anchors are ignored, so it matches Unity only
        /// when anchorMin equals anchorMax.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }

        internal override void CopyFieldsFrom(Component source, Dictionary<object, object> map)
        {
            base.CopyFieldsFrom(source, map);
            var s = (RectTransform)source;
            anchoredPosition = s.anchoredPosition;
            sizeDelta = s.sizeDelta;
            anchorMin = s.anchorMin;
            anchorMax = s.anchorMax;
            pivot = s.pivot;
        }
    }
}

// Stand-in for UnityEngine.Transform (Unity engine): working object tree with local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue = new Vector3(0f, 0f, 0f);
        internal Quaternion localRotationValue = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 localScaleValue = new Vector3(1f, 1f, 1f);

        internal Transform() { }

        // ---- local values ----

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        internal virtual Vector3 GetLocalPosition() { return localPositionValue; }
        internal virtual void SetLocalPosition(Vector3 value) { localPositionValue = value; }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        // ---- world values ----

        public Vector3 position
        {
            get { return parentRef == null ? GetLocalPosition() : parentRef.PointToWorld(GetLocalPosition()); }
            set { SetLocalPosition(parentRef == null ? value : parentRef.PointToLocal(value)); }
        }

        public Quaternion rotation
        {
            get
            {
                Quaternion q = localRotationValue;
                for (Transform t = parentRef; t != null; t = t.parentRef) q = t.localRotationValue * q;
                return q;
            }
            set { localRotationValue = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0f, 0f, 1f); }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * new Vector3(0f, 1f, 0f); }
            set { rotation = Quaternion.FromToRotation(new Vector3(0f, 1f, 0f), value); }
        }

        public Vector3 right
        {
            get { return rotation * new Vector3(1f, 0f, 0f); }
        }

        // A point in this transform's local space to world space.
        internal Vector3 PointToWorld(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.parentRef)
                p = t.GetLocalPosition() + t.localRotationValue * Vector3.Scale(t.localScaleValue, p);
            return p;
        }

        // A world point to this transform's local space.
        internal Vector3 PointToLocal(Vector3 p)
        {
            if (parentRef != null) p = parentRef.PointToLocal(p);
            p = Quaternion.Inverse(localRotationValue) * (p - GetLocalPosition());
            return DivideScale(p, localScaleValue);
        }

        static Vector3 DivideScale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        internal Vector3 LossyScale()
        {
            Vector3 s = localScaleValue;
            for (Transform t = parentRef; t != null; t = t.parentRef) s = Vector3.Scale(t.localScaleValue, s);
            return s;
        }

        internal void SetWorldPose(Vector3 worldPosition, Quaternion worldRotation, Vector3 worldScale)
        {
            rotation = worldRotation;
            localScaleValue = parentRef == null ? worldScale : DivideScale(worldScale, parentRef.LossyScale());
            position = worldPosition;
        }

        internal virtual void CopyLocalFrom(Transform other)
        {
            localPositionValue = other.localPositionValue;
            localRotationValue = other.localRotationValue;
            localScaleValue = other.localScaleValue;
        }

        public void LookAt(Transform target)
        {
            Vector3 dir = target.position - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotationValue = localRotationValue * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.World) position = position + translation;
            else position = position + rotation * translation;
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.isDestroyed) p = null;
            if (p == parentRef) return;
            for (Transform t = p; t != null; t = t.parentRef)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child.");
                    return;
                }
            }

            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = LossyScale();
            GameObject go = gameObjectRef;
            bool wasActive = go.activeInHierarchy;
            bool oldRootKeeps = RootObject().keepOnLoad;

            if (parentRef != null) parentRef.children.Remove(this);
            else Host.roots.Remove(go);

            parentRef = p;
            if (p != null) p.children.Add(this);
            else
            {
                go.keepOnLoad = oldRootKeeps;
                if (!go.isTemplate) Host.roots.Add(go);
            }

            if (worldPositionStays) SetWorldPose(wp, wr, ws);
            // A placeholder put under a RectTransform stands for a UI prefab, whose root is a RectTransform.
            if (go.IsPlaceholder && p is RectTransform) go.EnsureRectTransform();

            bool nowActive = go.activeInHierarchy;
            if (go.isTemplate || go.isDestroyed) return;
            if (!wasActive && nowActive) Lifecycle.BecameActive(go);
            else if (wasActive && !nowActive) Lifecycle.BecameInactive(go);
        }

        internal GameObject RootObject()
        {
            Transform t = this;
            while (t.parentRef != null) t = t.parentRef;
            return t.gameObjectRef;
        }

        public int childCount { get { return children.Count; } }

        // Below a placeholder, a missing child is created (named Child0, Child1, ...).
        public Transform GetChild(int index)
        {
            while (index >= children.Count && gameObjectRef.IsPlaceholder) GrowChild("Child" + children.Count);
            // An out-of-range index throws IndexOutOfRangeException here, while Unity throws
            // UnityException with this message.
            if (index < 0 || index >= children.Count) throw new IndexOutOfRangeException("Transform child out of bounds");
            return children[index];
        }

        public int GetSiblingIndex()
        {
            if (parentRef != null) return parentRef.children.IndexOf(this);
            int i = Host.roots.IndexOf(gameObjectRef);
            return i < 0 ? 0 : i;
        }

        public void SetSiblingIndex(int index)
        {
            if (parentRef != null)
            {
                List<Transform> list = parentRef.children;
                list.Remove(this);
                list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
            }
            else if (Host.roots.Remove(gameObjectRef))
            {
                Host.roots.Insert(Math.Max(0, Math.Min(index, Host.roots.Count)), gameObjectRef);
            }
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // Finds a child by name or by a path "a/b/c" of names. Below a placeholder, missing children are created.
        public Transform Find(string n) { return FindPath(n, true); }

        internal Transform FindPath(string path, bool grow)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObjectRef.name == part) { next = child; break; }
                }
                if (next == null)
                {
                    if (!grow || !current.gameObjectRef.IsPlaceholder) return null;
                    next = current.GrowChild(part);
                }
                current = next;
            }
            return current;
        }

        Transform GrowChild(string childName)
        {
            GameObject owner = gameObjectRef;
            var go = new GameObject(childName, owner.isTemplate, false);
            go.IsPlaceholder = true;
            go.layer = owner.layer;
            if (this is RectTransform) go.EnsureRectTransform();
            go.transformRef.parentRef = this;
            children.Add(go.transformRef);
            return go.transformRef;
        }

        public IEnumerator GetEnumerator() { return new ChildEnumerator(this); }

        // Walks the children by index, as Unity's does.
        sealed class ChildEnumerator : IEnumerator
        {
            readonly Transform owner;
            int index = -1;
            public ChildEnumerator(Transform owner) { this.owner = owner; }
            public object Current { get { return owner.GetChild(index); } }
            public bool MoveNext() { return ++index < owner.childCount; }
            public void Reset() { index = -1; }
        }
    }
}

// Stand-in for UnityEngine.Transform and RectTransform: the object tree with local and world positions, rotations and scales.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        /// <summary>
        /// Scales per axis by lossyScale, then rotates and offsets. Under a rotated parent with
        /// unequal scale the point can therefore differ from Unity's, which uses the full
        /// local-to-world matrix.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent)
            {
                return;
            }

            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            DetachFromParent();
            _parent = newParent;
            if (newParent != null)
            {
                newParent.Children.Add(this);
                gameObject.scene = newParent.gameObject.scene;
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }

            bool isActive = gameObject.activeInHierarchy;
            if (wasActive != isActive)
            {
                gameObject.Activate(isActive);
            }
        }

        internal void DetachFromParent()
        {
            if (_parent != null)
            {
                _parent.Children.Remove(this);
                _parent = null;
            }
        }

        /// <summary>Puts this transform where the old one was in the tree (a UI component turns a Transform into a RectTransform).</summary>
        internal void TakePlaceOf(Transform old)
        {
            _parent = old._parent;
            if (_parent != null)
            {
                _parent.Children[_parent.Children.IndexOf(old)] = this;
            }

            foreach (var child in old.Children)
            {
                child._parent = this;
                Children.Add(child);
            }

            old.Children.Clear();
            old._parent = null;
            old.destroyed = true;
        }

        internal void CopyLocal(Transform source)
        {
            localPosition = source.localPosition;
            localRotation = source.localRotation;
            localScale = source.localScale;
            if (this is RectTransform rect && source is RectTransform sourceRect)
            {
                rect.CopyRect(sourceRect);
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.Children.FirstOrDefault(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }

            return current;
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t._parent)
            {
                if (t == other)
                {
                    return true;
                }
            }

            return false;
        }

        public void SetSiblingIndex(int index)
        {
            // A transform with no parent is left in place here, while Unity reorders it among the
            // scene's root objects.
            if (_parent != null)
            {
                _parent.Children.Remove(this);
                _parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return Children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            // Here anchoredPosition is just the x and y of localPosition. Unity measures it from
            // the anchors' reference point, so in Unity the two can differ.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // The size comes from sizeDelta alone. Unity adds the parent's size times (anchorMax -
            // anchorMin), so stretched anchors give a different rect there.
            get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }

        internal void CopyRect(RectTransform source)
        {
            anchorMin = source.anchorMin;
            anchorMax = source.anchorMax;
            pivot = source.pivot;
            sizeDelta = source.sizeDelta;
        }
    }
}

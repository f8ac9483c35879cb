/*
 * Stand-in for the engine's Transform and RectTransform: a parent chain of local position,
 * rotation (real quaternions) and scale, with world values computed along the chain.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 localPosition_ = Vector3.zero;
        [SerializeField] Quaternion localRotation_ = Quaternion.identity;
        [SerializeField] Vector3 localScale_ = Vector3.one;

        public Vector3 localPosition { get { Check(); return localPosition_; } set { Check(); localPosition_ = value; } }
        public Quaternion localRotation { get { Check(); return localRotation_; } set { Check(); localRotation_ = value; } }
        public Vector3 localScale { get { Check(); return localScale_; } set { Check(); localScale_ = value; } }

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parent_ != null) t = t.parent_; return t; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            get { Check(); return parent_ == null ? localPosition_ : parent_.TransformPoint(localPosition_); }
            set { Check(); localPosition_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { Check(); return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
            set { Check(); localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { var s = localScale; return parent_ == null ? s : Vector3.Scale(parent_.lossyScale, s); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var w = localRotation_ * Vector3.Scale(localScale_, p) + localPosition_;
            return parent_ == null ? w : parent_.TransformPoint(w);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parent_ != null) p = parent_.InverseTransformPoint(p);
            var l = Quaternion.Inverse(localRotation_) * (p - localPosition_);
            return new Vector3(Div(l.x, localScale_.x), Div(l.y, localScale_.y), Div(l.z, localScale_.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Check();
            if (p == parent_) return;
            bool was = gameObject.Live;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parent_ != null) parent_.children.Remove(this); else Engine.RemoveRoot(gameObject);
            parent_ = p;
            if (p != null) p.children.Add(this); else Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale_ = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (!was && gameObject.Live) Engine.Activate(gameObject);
            else if (was && !gameObject.Live) Engine.Deactivate(gameObject);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        /// <summary>
        /// The loop runs over a copy of the child list, so children added or removed during the
        /// loop don't change it, unlike Unity, whose enumerator walks the live list by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// These are plain stored fields that move or size nothing, unlike Unity, where setting
        /// them changes the rect's layout.
        /// </summary>
        public Vector2 anchorMin, anchorMax, offsetMin, offsetMax;
    }
}

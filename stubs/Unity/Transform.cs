// Stand-in for the Unity engine's Transform and RectTransform, written for this project: the parent and
// child hierarchy, local and world position, rotation and scale, Translate, Rotate, TransformPoint.
// A RectTransform's position is in screen pixels; its rect is sizeDelta around a centred pivot.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World position, rotation, lossyScale and TransformPoint are worked out again on every read
    /// by recursing up parentT, with lossyScale a per-axis product and Div giving 0 on any zero
    /// scale axis. InverseTransformPoint is internal here, while Unity's is public, and SetParent
    /// ends by calling Host.Refresh.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentT;
        internal Transform Root => parentT is null ? this : parentT.Root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 lossyScale => parentT is null ? localScale : Mul(parentT.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + localRotation * Mul(localScale, point);
            return parentT is null ? p : parentT.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = parentT is null ? point : parentT.InverseTransformPoint(point);
            return Div(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p is null ? scale : Div(scale, p.lossyScale);
            }
            Host.Refresh(go);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}

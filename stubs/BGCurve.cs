// Stands in for the BGCurve spline library for Unity (BansheeGz.BGSpline.Curve and .Components).
// A small replacement written for this project from its callers: a curve of points (local to the
// curve object's transform) joined by cubic Bezier sections, its math (lengths, positions, tangents
// by distance), and the cursor components that move an object along it.
using System;
using System.Collections.Generic;
using BansheeGz.BGSpline.Components;
using UnityEngine;

namespace BansheeGz.BGSpline.Curve
{
    public class BGCurve : MonoBehaviour
    {
        public enum Mode2DEnum { Off, XY, XZ, YZ }

        public Mode2DEnum Mode2D;
        [SerializeField] BGCurvePoint[] points;

        public BGCurvePoint[] Points => points ??= new BGCurvePoint[0];

        public BGCurvePoint AddPoint(BGCurvePoint point)
        {
            points = new List<BGCurvePoint>(Points) { point }.ToArray();
            point.Curve = this;
            point.PositionLocal = point.PositionLocal; // flattens it in a 2D mode
            return point;
        }

        internal Vector3 Flatten(Vector3 v)
        {
            switch (Mode2D)
            {
                case Mode2DEnum.XY: return new Vector3(v.x, v.y, 0);
                case Mode2DEnum.XZ: return new Vector3(v.x, 0, v.z);
                case Mode2DEnum.YZ: return new Vector3(0, v.y, v.z);
                default: return v;
            }
        }
    }

    [Serializable]
    public class BGCurvePoint
    {
        /// <summary>
        /// Only two control types are defined here. The BGCurve library also has BezierIndependant,
        /// whose two handles are set separately, so this stub cannot make a point of that type.
        /// </summary>
        public enum ControlTypeEnum { Absent, BezierSymmetrical }

        [SerializeField] BGCurve curve;
        [SerializeField] Vector3 positionLocal, controlFirstLocal, controlSecondLocal;
        public ControlTypeEnum ControlType;

        public BGCurvePoint(BGCurve curve, Vector3 positionLocal, ControlTypeEnum controlType,
            Vector3 controlFirstLocal, Vector3 controlSecondLocal)
        {
            this.curve = curve;
            this.positionLocal = positionLocal;
            ControlType = controlType;
            this.controlFirstLocal = controlFirstLocal;
            this.controlSecondLocal = controlSecondLocal;
        }

        public BGCurve Curve { get => curve; internal set => curve = value; }

        public Vector3 PositionLocal
        {
            get => positionLocal;
            set => positionLocal = curve != null ? curve.Flatten(value) : value;
        }

        // Control handles, relative to the point.
        public Vector3 ControlFirstLocal => controlFirstLocal;
        public Vector3 ControlSecondLocal => controlSecondLocal;
    }

    // The curve's math, computed from its points whenever asked, so later point moves are seen.
    public class BGCurveBaseMath
    {
        public enum Fields { PositionAndTangent }

        public class SectionInfo
        {
            public float DistanceFromEndToOrigin { get; internal set; }
        }

        const int Samples = 32;
        readonly BGCurve curve;

        internal BGCurveBaseMath(BGCurve curve) { this.curve = curve; }

        // Section i runs from point i to point i + 1.
        public SectionInfo this[int i]
        {
            get
            {
                var d = PointDistances();
                return new SectionInfo { DistanceFromEndToOrigin = d[i + 1] };
            }
        }

        int SectionCount => Math.Max(0, curve.Points.Length - 1);

        // Distances along the curve from its start to each point (the last one is the curve's length).
        internal float[] PointDistances()
        {
            var d = new float[curve.Points.Length];
            for (int s = 0; s < SectionCount; s++) d[s + 1] = d[s] + Length(Section(s));
            return d;
        }

        internal Vector3 CalcPositionByDistance(float distance)
        {
            var c = Locate(distance, out float t);
            return c == null ? curve.transform.position : Bezier(c, t);
        }

        internal Vector3 CalcTangentByDistance(float distance)
        {
            var c = Locate(distance, out float t);
            if (c == null) return Vector3.zero;
            Vector3 d = 3 * (1 - t) * (1 - t) * (c[1] - c[0]) + 6 * (1 - t) * t * (c[2] - c[1]) + 3 * t * t * (c[3] - c[2]);
            if (d.magnitude < 1e-5f) d = c[3] - c[0]; // an Absent end has no direction of its own
            return d.normalized;
        }

        // World control points of section i: P_i, P_i + second_i, P_i+1 + first_i+1, P_i+1.
        Vector3[] Section(int i)
        {
            BGCurvePoint a = curve.Points[i], b = curve.Points[i + 1];
            Transform tr = curve.transform;
            Vector3 c1 = a.ControlType == BGCurvePoint.ControlTypeEnum.Absent ? Vector3.zero : a.ControlSecondLocal;
            Vector3 c2 = b.ControlType == BGCurvePoint.ControlTypeEnum.Absent ? Vector3.zero : b.ControlFirstLocal;
            return new[] { tr.TransformPoint(a.PositionLocal), tr.TransformPoint(a.PositionLocal + c1),
                tr.TransformPoint(b.PositionLocal + c2), tr.TransformPoint(b.PositionLocal) };
        }

        static Vector3 Bezier(Vector3[] c, float t)
        {
            float u = 1 - t;
            return u * u * u * c[0] + 3 * u * u * t * c[1] + 3 * u * t * t * c[2] + t * t * t * c[3];
        }

        static float Length(Vector3[] c)
        {
            float len = 0;
            Vector3 prev = c[0];
            for (int k = 1; k <= Samples; k++)
            {
                Vector3 p = Bezier(c, (float)k / Samples);
                len += (p - prev).magnitude;
                prev = p;
            }
            return len;
        }

        // The section holding `distance` (clamped to the curve) and the Bezier parameter there.
        Vector3[] Locate(float distance, out float t)
        {
            t = 0;
            if (SectionCount == 0) return null;
            for (int s = 0; s < SectionCount; s++)
            {
                var c = Section(s);
                Vector3 prev = c[0];
                for (int k = 1; k <= Samples; k++)
                {
                    Vector3 p = Bezier(c, (float)k / Samples);
                    float step = (p - prev).magnitude;
                    if (distance <= step)
                    {
                        t = (k - 1 + (step > 0 ? Mathf.Clamp01(distance / step) : 1)) / Samples;
                        return c;
                    }
                    distance -= step;
                    prev = p;
                }
                if (s == SectionCount - 1) { t = 1; return c; }
            }
            return null;
        }
    }
}

namespace BansheeGz.BGSpline.Components
{
    using BansheeGz.BGSpline.Curve;

    public class BGCcMath : MonoBehaviour
    {
        public BGCurveBaseMath.Fields Fields;
        [NonSerialized] BGCurveBaseMath math;

        public BGCurveBaseMath Math => math ??= new BGCurveBaseMath(GetComponent<BGCurve>());
    }

    public class BGCcCursor : MonoBehaviour
    {
        public float Distance;
        [NonSerialized] BGCcMath math;

        internal BGCurveBaseMath Math
        {
            get
            {
                if (math == null) math = GetComponent<BGCcMath>();
                return math != null ? math.Math : null;
            }
        }
    }

    public class BGCcCursorChangeLinear : MonoBehaviour
    {
        public enum OverflowControlEnum { Cycle, PingPong, Stop }

        public float Speed = 5;
        public OverflowControlEnum OverflowControl;
        public bool Stopped { get; private set; }
        public event EventHandler PointReached; // raised for each point reached after the first

        [NonSerialized] BGCcCursor cursor;

        void Update()
        {
            if (cursor == null) cursor = GetComponent<BGCcCursor>();
            var math = cursor != null ? cursor.Math : null;
            if (Stopped || math == null) return;
            float[] at = math.PointDistances();
            float total = at.Length > 1 ? at[at.Length - 1] : 0;
            if (total <= 0) return;

            // Moves first, then raises one event per point passed, so handlers see the new state.
            float from = cursor.Distance, to = from + Speed * Time.deltaTime;
            int reached = 0;
            while (true)
            {
                float end = Speed >= 0 ? total : 0;
                bool over = Speed >= 0 ? to >= total : to <= 0;
                float stopAt = over ? end : to;
                foreach (float d in at) // points passed on the way (never the one it starts from)
                    if (Speed >= 0 ? (d > from && d <= stopAt) : (d < from && d >= stopAt)) reached++;
                if (!over) { cursor.Distance = to; break; }
                if (OverflowControl == OverflowControlEnum.Stop)
                {
                    cursor.Distance = end;
                    Stopped = true;
                    break;
                }
                if (OverflowControl == OverflowControlEnum.Cycle)
                {
                    to = Speed >= 0 ? to - total : to + total;
                    from = total - end; // starts over from the other end
                }
                else // PingPong: turns back at the end
                {
                    to = 2 * end - to;
                    from = end;
                    Speed = -Speed;
                }
            }
            for (int k = 0; k < reached; k++) PointReached?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BGCcCursorObjectTranslate : MonoBehaviour
    {
        public Transform ObjectToManipulate;
        [NonSerialized] BGCcCursor cursor;

        void LateUpdate()
        {
            if (cursor == null) cursor = GetComponent<BGCcCursor>();
            var math = cursor != null ? cursor.Math : null;
            if (ObjectToManipulate != null && math != null)
                ObjectToManipulate.position = math.CalcPositionByDistance(cursor.Distance);
        }
    }

    public class BGCcCursorObjectRotate : MonoBehaviour
    {
        public Transform ObjectToManipulate;
        public Vector3 OffsetAngle;
        [NonSerialized] BGCcCursor cursor;

        void LateUpdate()
        {
            if (cursor == null) cursor = GetComponent<BGCcCursor>();
            var math = cursor != null ? cursor.Math : null;
            if (ObjectToManipulate == null || math == null) return;
            Vector3 tangent = math.CalcTangentByDistance(cursor.Distance);
            if (tangent != Vector3.zero)
                ObjectToManipulate.rotation = Quaternion.LookRotation(tangent) * Quaternion.Euler(OffsetAngle);
        }
    }
}

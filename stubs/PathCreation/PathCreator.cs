// Stand-in for the PathCreation package (Sebastian Lague's Path Creator): a polyline path over points set on the creator.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathCreation
{
    public enum EndOfPathInstruction { Loop, Reverse, Stop }

    public partial class PathCreator : MonoBehaviour
    {
        // Stand-in field: the path's points, local to this transform.
        public List<Vector3> points = new List<Vector3>();

        public VertexPath path => new VertexPath(points.Select(p => transform.TransformPoint(p)).ToList());

        public BezierPath bezierPath => new BezierPath(this);
    }

    public class BezierPath
    {
        private readonly PathCreator creator;

        internal BezierPath(PathCreator creator) { this.creator = creator; }

        // Replaces the creator's points with these world positions.
        public void SetPoint(List<Vector3> worldPoints)
        {
            creator.points = worldPoints.Select(p => creator.transform.InverseTransformPoint(p)).ToList();
        }
    }

    // World-space polyline; t runs 0..1 over its length.
    public class VertexPath
    {
        private readonly List<Vector3> points;
        private readonly float length;

        internal VertexPath(List<Vector3> points)
        {
            this.points = points;
            for (int i = 1; i < points.Count; i++)
                length += Vector3.Distance(points[i - 1], points[i]);
        }

        public Vector3 GetPoint(float t, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            if (points.Count == 0)
                return Vector3.zero;
            int i = Segment(t, endOfPathInstruction, out float f);
            return i < 0 ? points[0] : points[i] + (points[i + 1] - points[i]) * f;
        }

        // Faces along the segment at t.
        public Quaternion GetRotation(float t, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            int i = Segment(t, endOfPathInstruction, out float f);
            return i < 0 ? Quaternion.identity : Quaternion.LookRotation(points[i + 1] - points[i]);
        }

        // Index of the non-empty segment holding t and the fraction along it; -1 when the path has no length.
        private int Segment(float t, EndOfPathInstruction end, out float fraction)
        {
            fraction = 0f;
            if (length <= 0f)
                return -1;
            if (end == EndOfPathInstruction.Loop)
                t -= Mathf.Floor(t);
            else if (end == EndOfPathInstruction.Reverse)
                t = Mathf.PingPong(t, 1f);
            else
                t = Mathf.Clamp01(t);
            float left = t * length;
            int last = -1;
            for (int i = 0; i + 1 < points.Count; i++)
            {
                float d = Vector3.Distance(points[i], points[i + 1]);
                if (d <= 0f)
                    continue;
                last = i;
                if (left <= d)
                {
                    fraction = left / d;
                    return i;
                }
                left -= d;
            }
            fraction = 1f;
            return last;
        }
    }
}

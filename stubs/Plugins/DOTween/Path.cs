// Stand-in for DOTween's path tweens (DG.Tweening path types, PathCore.Path, PathOptions).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// Only Full3D exists in this stub; DOTween's PathMode also has Ignore, TopDown2D and
    /// Sidescroller2D.
    /// </summary>
    public enum PathMode { Full3D }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// DOTween's OrientType also has LookAtTransform and LookAtPosition, which this stub lacks.
    /// </summary>
    public enum OrientType { None, ToPath }
    public struct PathOptions { public OrientType orientType; public float lookAhead; public Vector3? up; }
    /// <summary>
    /// These option structs are empty in this stub, whereas DOTween's carry settings such as
    /// snapping or axis constraints, so no such option can be set here.
    /// </summary>
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // The target's start point followed by the waypoints, walked at an even speed.
    public class Path
    {
        public PathType type;
        public int subdivisionsXSegment;
        public Vector3[] wps;
        readonly List<Vector3> pts = new List<Vector3>();
        readonly List<float> lens = new List<float>();
        readonly List<int> segs = new List<int>();
        internal int current = -1;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            wps = waypoints;
            this.subdivisionsXSegment = subdivisionsXSegment < 1 ? 1 : subdivisionsXSegment;
        }

        internal void Begin(Vector3 from)
        {
            var all = new List<Vector3> { from };
            all.AddRange(wps);
            pts.Clear(); lens.Clear(); segs.Clear();
            int steps = type == PathType.CatmullRom ? subdivisionsXSegment : 1;
            for (int s = 0; s < all.Count - 1; s++)
            {
                Vector3 p0 = all[s > 0 ? s - 1 : s], p1 = all[s], p2 = all[s + 1], p3 = all[s + 2 < all.Count ? s + 2 : s + 1];
                for (int i = 0; i < steps; i++)
                    Add(type == PathType.CatmullRom ? CatmullRom(p0, p1, p2, p3, (float)i / steps) : p1, s);
            }
            Add(all[all.Count - 1], all.Count - 1);
            current = -1;
        }

        void Add(Vector3 p, int seg)
        {
            lens.Add(pts.Count == 0 ? 0 : lens[lens.Count - 1] + Vector3.Distance(pts[pts.Count - 1], p));
            pts.Add(p);
            segs.Add(seg);
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
        }

        // The point at fraction t of the path's length; 'waypoint' is the index of the point the current stretch leaves from (0 = start).
        internal Vector3 At(float t, out int waypoint)
        {
            float total = lens[lens.Count - 1], d = t * total;
            int i = 0;
            while (i < pts.Count - 2 && lens[i + 1] <= d) i++;
            waypoint = segs[i];
            if (t >= 1 || pts.Count == 1) return pts[pts.Count - 1];
            float span = lens[i + 1] - lens[i];
            return span > 0 ? Vector3.LerpUnclamped(pts[i], pts[i + 1], (d - lens[i]) / span) : pts[i];
        }
    }
}

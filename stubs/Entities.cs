// Stand-in for the devDept.Eyeshot.Entities library: entities, the curve interface that src/
// calls, one polyline curve, a region of contours and the curve intersection.
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace devDept.Eyeshot.Entities
{
    public abstract class Entity : ICloneable, IDisposable
    {
        public System.Drawing.Color Color { get; set; }

        public abstract object Clone();

        /// <summary>These entities hold nothing to release.</summary>
        public virtual void Dispose() { }
    }

    public interface ICurve
    {
        Point3D StartPoint { get; }
        bool IsClosed { get; }
        double Length();
        Point3D PointAt(double t);
        Vector3D TangentAt(double t);
        bool Project(Point3D p, out double t);
        bool ClosestPointTo(Point3D p, out double t);
        bool GetParamFromLength(double length, out double t);
        bool SubCurve(double t1, double t2, out ICurve curve);
    }

    /// <summary>
    /// A curve straight between its points; its parameter is the length along it from its start.
    /// It is closed when its last point is its first.
    /// </summary>
    public class Polyline : Entity, ICurve
    {
        public Polyline(params Point3D[] points) { Points = points.ToList(); }

        public IList<Point3D> Points { get; private set; }
        public Point3D StartPoint { get { return Points[0]; } }
        public bool IsClosed { get { return Points.Count > 2 && Points[0].DistanceTo(Points[Points.Count - 1]) < 1e-9; } }

        public double Length()
        {
            double l = 0;
            for (int i = 1; i < Points.Count; i++) l += Points[i - 1].DistanceTo(Points[i]);
            return l;
        }

        public Point3D PointAt(double t)
        {
            double start = 0;
            for (int i = 1; i < Points.Count; i++)
            {
                var len = Points[i - 1].DistanceTo(Points[i]);
                if (t <= start + len || i == Points.Count - 1)
                    return Lerp(Points[i - 1], Points[i], len > 0 ? Math.Max(0, Math.Min(1, (t - start) / len)) : 0);
                start += len;
            }
            return Points[0].Clone() as Point3D;
        }

        /// <summary>The direction of the segment at t (the one starting there at a vertex); null off the curve.</summary>
        public Vector3D TangentAt(double t)
        {
            if (t < -1e-9 || t > Length() + 1e-9) return null;
            double start = 0;
            for (int i = 1; i < Points.Count; i++)
            {
                var len = Points[i - 1].DistanceTo(Points[i]);
                if (len > 0 && (t < start + len || i == Points.Count - 1))
                {
                    var v = new Vector3D(Points[i - 1], Points[i]);
                    v.Normalize();
                    return v;
                }
                start += len;
            }
            return null;
        }

        public bool ClosestPointTo(Point3D p, out double t)
        {
            Closest(p, out t, out _);
            return true;
        }

        /// <summary>Fails only for a point past an end of an open curve.</summary>
        public bool Project(Point3D p, out double t)
        {
            Closest(p, out t, out double u);
            return IsClosed || (u >= -1e-9 && u <= 1 + 1e-9);
        }

        public bool GetParamFromLength(double length, out double t)
        {
            t = length;
            return length >= 0 && length <= Length() + 1e-9;
        }

        public bool SubCurve(double t1, double t2, out ICurve curve)
        {
            curve = null;
            if (t1 >= t2) return false;
            var pts = new List<Point3D> { PointAt(t1) };
            double start = 0;
            for (int i = 1; i < Points.Count - 1; i++)
            {
                start += Points[i - 1].DistanceTo(Points[i]);
                if (start > t1 && start < t2) pts.Add(Points[i].Clone() as Point3D);
            }
            pts.Add(PointAt(t2));
            curve = new Polyline(pts.ToArray());
            return true;
        }

        public override object Clone()
        {
            return new Polyline(Points.Select(p => p.Clone() as Point3D).ToArray()) { Color = Color };
        }

        // The parameter of the nearest point, and where p falls along the end segment's line when
        // the nearest point is an end (u below 0 or above 1 is past that end).
        private void Closest(Point3D p, out double t, out double u)
        {
            t = 0; u = 0;
            double best = double.MaxValue, start = 0;
            for (int i = 1; i < Points.Count; i++)
            {
                var d = new Vector3D(Points[i - 1], Points[i]);
                var len = d.Length;
                var raw = len > 0 ? Vector3D.Dot(new Vector3D(Points[i - 1], p), d) / (len * len) : 0;
                var s = Math.Max(0, Math.Min(1, raw));
                var dist = Lerp(Points[i - 1], Points[i], s).DistanceTo(p);
                if (dist < best)
                {
                    best = dist;
                    t = start + s * len;
                    u = (i == 1 && raw < 0) || (i == Points.Count - 1 && raw > 1) ? raw : s;
                }
                start += len;
            }
        }

        internal static Point3D Lerp(Point3D a, Point3D b, double s)
        {
            return new Point3D(a.X + (b.X - a.X) * s, a.Y + (b.Y - a.Y) * s, a.Z + (b.Z - a.Z) * s);
        }
    }

    /// <summary>A planar region bounded by its contour curves.</summary>
    public class Region : Entity
    {
        public Region(params ICurve[] contours) { ContourList = contours.ToList(); }

        public IList<ICurve> ContourList { get; private set; }

        public override object Clone()
        {
            return new Region(ContourList.Select(c => (c as Entity).Clone() as ICurve).ToArray()) { Color = Color };
        }
    }

    public static class Curve
    {
        /// <summary>
        /// The points where two polylines come within the tolerance of each other, one for each
        /// pair of segments: the midpoint of their closest points.
        /// </summary>
        public static IList<Point3D> Intersection(ICurve a, ICurve b, double tolerance)
        {
            var result = new List<Point3D>();
            var pa = (a as Polyline).Points;
            var pb = (b as Polyline).Points;
            for (int i = 1; i < pa.Count; i++)
                for (int j = 1; j < pb.Count; j++)
                {
                    ClosestOnSegments(pa[i - 1], pa[i], pb[j - 1], pb[j], out Point3D ca, out Point3D cb);
                    if (ca.DistanceTo(cb) <= tolerance) result.Add((ca + cb) / 2);
                }
            return result;
        }

        // Closest points of segments p1-q1 and p2-q2.
        private static void ClosestOnSegments(Point3D p1, Point3D q1, Point3D p2, Point3D q2, out Point3D c1, out Point3D c2)
        {
            var d1 = new Vector3D(p1, q1);
            var d2 = new Vector3D(p2, q2);
            var r = new Vector3D(p2, p1);
            double a = Vector3D.Dot(d1, d1), e = Vector3D.Dot(d2, d2), f = Vector3D.Dot(d2, r);
            double s = 0, t = 0;
            if (a <= 1e-18 && e > 1e-18)
                t = Clamp(f / e);
            else if (a > 1e-18)
            {
                var c = Vector3D.Dot(d1, r);
                if (e <= 1e-18)
                    s = Clamp(-c / a);
                else
                {
                    var b = Vector3D.Dot(d1, d2);
                    var denom = a * e - b * b;
                    s = denom > 1e-18 ? Clamp((b * f - c * e) / denom) : 0;
                    t = (b * s + f) / e;
                    if (t < 0) { t = 0; s = Clamp(-c / a); }
                    else if (t > 1) { t = 1; s = Clamp((b - c) / a); }
                }
            }
            c1 = Polyline.Lerp(p1, q1, s);
            c2 = Polyline.Lerp(p2, q2, t);
        }

        private static double Clamp(double x) { return Math.Max(0, Math.Min(1, x)); }
    }
}

using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Tooler.AuxICurve;

namespace TunnelDesigner
{
    /// <summary>
    /// A piece of an alignment curve marked by start, aux and end points. The aux point decides
    /// which way round a closed curve the piece runs.
    /// </summary>
    public class SequenceSubCurve : ICloneable
    {
        public SequenceSubCurve(ICurve c, Point3D p1, Point3D p2, Point3D p3)
        {
            ICurveEntity = c;
            StartPt = p1; AuxPt = p2; EndPt = p3;

            AdjMaterial = new List<MaterialSequenceModel>();
        }

        public SequenceSubCurve(SequenceSubCurve other)
        {
            // A new list holding the same material objects. The curve is shared, and the points
            // are cloned.
            AdjMaterial = new List<MaterialSequenceModel>(other.AdjMaterial);

            ICurveEntity = other.ICurveEntity;

            StartPt = other.StartPt.Clone() as Point3D;
            AuxPt = other.AuxPt.Clone() as Point3D;
            EndPt = other.EndPt.Clone() as Point3D;
        }

        public ICurve ICurveEntity { get; private set; }

        /// <summary>
        /// Generate points that are in the sequence curve and correspond to the points on the given ICurve
        /// </summary>
        /// <param name="r">The given ICurve</param>
        public bool ResetICurve(ICurve r)
        {
            var ok = true;

            // Parameters from the old curve are reused on r, so both curves must be parameterised
            // alike. The points move even when a projection fails; the result is then false.
            ok &= ICurveEntity.Project(StartPt, out double tStart);
            ok &= ICurveEntity.Project(AuxPt, out double tAux);
            ok &= ICurveEntity.Project(EndPt, out double tEnd);

            StartPt = r.PointAt(tStart);
            AuxPt = r.PointAt(tAux);
            EndPt = r.PointAt(tEnd);

            ICurveEntity = r;

            return ok;
        }

        public Point3D StartPt { get; private set; }
        public Point3D AuxPt { get; private set; }
        public Point3D EndPt { get; private set; }


        /// <summary>
        /// Hints only. We don't snap to material center. This is not a good design.
        /// </summary>
        public IList<MaterialSequenceModel> AdjMaterial { get; protected set; }


        public IList<ICurve> GetSubCurves()
        {
            return GetSubCurves(ICurveEntity, StartPt, AuxPt, EndPt);
        }

        /// <summary>
        /// parametre order: curve, start point, aux point, end point
        /// </summary>
        /// <param name="c"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="checkOpposite">If segment p1 to p2 to p3 is wrong, then use the opposite direction of c</param>
        /// <returns></returns>
        public static IList<ICurve> GetSubCurves(ICurve c, Point3D p1, Point3D p2, Point3D p3, bool checkOpposite = true)
        {
            if (c == null || p1 == null || p2 == null || p3 == null)
                return new List<ICurve>();

            c.Project(p1, out double t1); c.Project(p2, out double t2); c.Project(p3, out double t3);

            // t0 is the parameter at the curve start and t4 the parameter at its full length.
            c.Project(c.StartPoint, out double t0);

            c.GetParamFromLength(c.Length(), out double t4);
            var tan0 = c.TangentAt(t1);

            // A positive dot of the curve tangent at p1 with the chord p1→p2 means p2 lies forward
            // in parameter from p1.
            var tan1 = new Vector3D(p1, p2); tan1.Normalize();

            // if tan0 is at the action line, use either of its two tangents
            if (!IsTangentSmoothEnough(c, t1, 1e-1, out var lim))
            {
                var midP = (p1 + p2) / 2;
                c.Project(midP, out double mid);
                var midCurveP = c.PointAt(mid);
                var support = new Vector3D(p1, midCurveP); support.Normalize();

                // mainly for planar in 3d guides.
                var lim1 = new Vector3D(lim.Limit1.X, lim.Limit1.Y, lim.Limit1.Z);
                var lim2 = new Vector3D(lim.Limit2.X, lim.Limit2.Y, lim.Limit2.Z);
                lim1.Negate(); lim2.Negate();
                var merit1 = Math.Min(Vector3D.AngleBetween(support, lim.Limit1), Vector3D.AngleBetween(support, lim1));
                var merit2 = Math.Min(Vector3D.AngleBetween(support, lim.Limit2), Vector3D.AngleBetween(support, lim2));

                tan0 = merit1 < merit2 ? lim.Limit1 : lim.Limit2;
            }

            var checks = new List<Tuple<double, double>>();

            if (Vector3D.Dot(tan0, tan1) > 0)
            {
                // On a closed curve an end at parameter 0 is read as the curve end, so t1 < t3
                // holds.
                if (c.IsClosed && Math.Abs(t3) < 1e-9)
                    t3 = t4;

                if (t1 < t3)
                {
                    checks.Add(Tuple.Create(t1, t3)); // normal case
                }
                else if (c.IsClosed)
                {
                    if (Math.Abs(t1 - t3) < 1e-9)
                    {
                        // Start equals end, so the whole closed curve is taken.
                        checks.Add(Tuple.Create(t0, t4));
                    }
                    else
                    {
                        // Wraps across the seam. Example: range [0,10], t1=8, t3=2 gives [8,10]
                        // and [0,2].
                        checks.Add(Tuple.Create(t1, t4));
                        checks.Add(Tuple.Create(t0, t3));
                    }
                }
            }
            else
            {
                if (c.IsClosed && Math.Abs(t1) < 1e-9)
                    t1 = t4;

                if (t1 <= t3 && c.IsClosed)
                {
                    // The reverse direction across the seam gives [t3,t4] and [t0,t1].
                    checks.Add(Tuple.Create(t3, t4));
                    checks.Add(Tuple.Create(t0, t1));
                }
                else
                {
                    checks.Add(Tuple.Create(t3, t1));
                }
            }

            var subs = new List<ICurve>();
            foreach (var m in checks)
            {
                // A failed SubCurve call is dropped, so the result can be empty.
                if (c.SubCurve(m.Item1, m.Item2, out var cur)) subs.Add(cur);
            }

            // This works out to |t3 − t2|. Example: t2=4, t3=6 gives 2. When the aux point sits at
            // the end, no retry happens.
            var dis = Math.Abs((t1 - t2) - (t1 - t3));

            // if t1 to t2 to t3 fails and c is a closed curve, use the oppsite curve
            if (c.IsClosed && checkOpposite && dis > 1e-9)
            {
                // If p2 lies on none of the pieces, the same call is retried once with p1 and p3
                // swapped. checkOpposite=false stops any further retry.
                var aligned = true;
                foreach (var rc in subs)
                {
                    if (rc.Project(p2, out double pt))
                    {
                        if (rc.PointAt(pt).DistanceTo(p2) < 1e-9)
                        {
                            aligned = false;
                            break;
                        }
                    }
                }

                if (aligned) return GetSubCurves(c, p3, p2, p1, false);
            }

            return subs;
        }

        /// <summary>
        /// Returns true when this control point is good enought to be used as discerete 
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private static bool IsTangentSmoothEnough(ICurve c, double t, double rTol, out (Vector3D Limit1, Vector3D Limit2) lim)
        {
            try
            {
                var tan = c.TangentAt(t);
                // Sharp polyline point
                if (tan == null)
                {
                    lim.Limit1 = tan;
                    lim.Limit2 = tan;
                    return true;
                }

                var pnt = c.PointAt(t);
                c.ClosestPointTo(pnt, out double q);

                var pntC = c.PointAt(q);

                var s = pnt.DistanceTo(pntC);

                // The distance to the closest point is normally about 0, so the minimum edge
                // length is used instead. Example: edge length 10 gives tangents at t−3 and t+3.
                if (s < 1e-6)
                    s = Tooler.AuxICurve.MinEdgeLength((c as Entity).Clone() as ICurve);

                var delta = 0.3 * s;

                var tan1 = c.TangentAt(t - delta);
                var tan2 = c.TangentAt(t + delta);
                
                // A missing one-sided tangent falls back to the tangent at t.
                if (tan1 == null) // sharp edge line
                {
                    tan1 = tan;
                }

                if (tan2 == null) //sharp edge line
                {
                    tan2 = tan;
                }

                lim.Limit1 = tan1;
                lim.Limit2 = tan2;

                var aTol = Math.PI - rTol;

                return Vector3D.AreParallel(tan1, tan2) ||
                    Vector3D.AngleBetween(tan1, tan2) < rTol ||
                    Vector3D.AngleBetween(tan1, tan2) > aTol;
            }
            catch (Exception) 
            {
                // in high radius case, twisting or bending, linear ICurve instead of arc is used,
                // this segment is ignored when selecting, therefore no curve is supposed to use as this segment.

                lim.Limit1 = null;
                lim.Limit2 = null;

                return true;
            }
        }

        public void SetAdjacentMaterials(IList<MaterialSequenceModel> mat)
        {
            // The given list is stored as is, not copied.
            AdjMaterial = mat;
        }

        public object Clone()
        {
            return new SequenceSubCurve(this);
        }
    }
}

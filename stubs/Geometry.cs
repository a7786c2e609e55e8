// Stand-in for the devDept.Geometry library: the points and vectors that src/ calls.
using System;

namespace devDept.Geometry
{
    public class Point3D : ICloneable
    {
        public Point3D(double x, double y, double z = 0) { X = x; Y = y; Z = z; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public object Clone() { return new Point3D(X, Y, Z); }

        public double DistanceTo(Point3D p) { return new Vector3D(this, p).Length; }

        public static Point3D operator +(Point3D a, Point3D b) { return new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Point3D operator /(Point3D a, double d) { return new Point3D(a.X / d, a.Y / d, a.Z / d); }

        public override string ToString() { return $"({X}, {Y}, {Z})"; }
    }

    public class Vector3D
    {
        public Vector3D(double x, double y, double z) { X = x; Y = y; Z = z; }
        /// <summary>The vector from p1 to p2.</summary>
        public Vector3D(Point3D p1, Point3D p2) : this(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z) { }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Length { get { return Math.Sqrt(Dot(this, this)); } }

        public void Normalize()
        {
            var l = Length;
            if (l > 0) { X /= l; Y /= l; Z /= l; }
        }

        public void Negate() { X = -X; Y = -Y; Z = -Z; }

        public static double Dot(Vector3D a, Vector3D b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        /// <summary>The angle in radians, 0 to pi.</summary>
        public static double AngleBetween(Vector3D a, Vector3D b)
        {
            var c = Dot(a, b) / (a.Length * b.Length);
            return Math.Acos(Math.Max(-1, Math.Min(1, c)));
        }

        /// <summary>True for the same or the opposite direction.</summary>
        public static bool AreParallel(Vector3D a, Vector3D b)
        {
            var angle = AngleBetween(a, b);
            return angle < 1e-9 || Math.PI - angle < 1e-9;
        }
    }
}

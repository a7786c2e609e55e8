// Stand-in for the TunnelProfile library: the profile's sections and the profile that a tunnel
// holds, with the box around its 2D regions.
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace TunnelProfile
{
    public class ProfileSection
    {
        public ProfileSection(string name, Region polygon) { Name = name; Polygon = polygon; }

        public string Name { get; set; }
        public Region Polygon { get; set; }
    }

    public class Profile
    {
        /// <summary>regions2D and regions run in parallel: index n is the same region in both.</summary>
        public Profile(IList<ProfileSection> regions2D, IList<ProfileSection> regions)
        {
            PolygonalRegions2D = regions2D;
            PolygonalRegions = regions;
        }

        public IList<ProfileSection> PolygonalRegions2D { get; private set; }
        public IList<ProfileSection> PolygonalRegions { get; private set; }

        /// <summary>The corners of the box around the 2D regions; null when there are none.</summary>
        public Point3D BoxMin { get { return Corner(v => v.Min()); } }
        public Point3D BoxMax { get { return Corner(v => v.Max()); } }

        private Point3D Corner(System.Func<IEnumerable<double>, double> pick)
        {
            var pts = PolygonalRegions2D.SelectMany(s => s.Polygon.ContourList).SelectMany(c => (c as Polyline).Points).ToList();
            return pts.Any() ? new Point3D(pick(pts.Select(p => p.X)), pick(pts.Select(p => p.Y)), pick(pts.Select(p => p.Z))) : null;
        }
    }
}

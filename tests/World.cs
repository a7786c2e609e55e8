/*
 * Builds fresh shared fixtures on each call: a project, polylines from flat coordinate lists,
 * square sections, a tunnel and a material collection. Later builders fall back on earlier ones
 * when given null.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using ICodeData;
using RFC;
using TunnelDesigner;
using TunnelProfile;

namespace TunnelDesigner.Tests
{
    /// <summary>
    /// A staged project, a profile of two squares A (x 0..10) and B (x 10..20) and a straight
    /// path of length 500, joined in a tunnel.
    /// </summary>
    static class World
    {
        public static readonly System.Windows.Media.Color Red = System.Windows.Media.Color.FromArgb(255, 255, 0, 0);
        public static readonly System.Windows.Media.Color Blue = System.Windows.Media.Color.FromArgb(255, 0, 0, 255);

        /// <summary>
        /// Three materials are added, the last named after the excavation ID and sharing Blue with
        /// M2, plus one load L1.
        /// </summary>
        public static CAD3DStagedProject Project(string excavationID = "EXC1")
        {
            var p = new CAD3DStagedProject { ExcavationID = excavationID };
            p.Materials.Add(new MaterialProperty("M1", Red));
            p.Materials.Add(new MaterialProperty("M2", Blue));
            p.Materials.Add(new MaterialProperty(excavationID, Blue));
            p.Loads.Add(new LoadProperty("L1"));
            return p;
        }

        public static Polyline Line(params double[] xy)
        {
            // Coordinates are read in x,y pairs; integer division drops an odd trailing value, so
            // five numbers give two points.
            var pts = new Point3D[xy.Length / 2];
            for (int i = 0; i < pts.Length; i++) pts[i] = new Point3D(xy[2 * i], xy[2 * i + 1]);
            return new Polyline(pts);
        }

        public static ProfileSection Square(string name, double x0)
        {
            // The outline repeats its first corner to close, so A and B share the edge x = 10.
            return new ProfileSection(name, new Region(Line(x0, 0, x0 + 10, 0, x0 + 10, 10, x0, 10, x0, 0)));
        }

        public static Profile TwoRegions()
        {
            return new Profile(new[] { Square("A", 0), Square("B", 10) }, new[] { Square("A", 0), Square("B", 10) });
        }

        public static TunnelDesignModel Tunnel(ICAD3DStagedProject project = null, Profile profile = null)
        {
            // The path runs along z from 0 to 500.
            var path = new TunnelPath(new Polyline(new Point3D(0, 0, 0), new Point3D(0, 0, 500)));
            return new TunnelDesignModel("T", project ?? Project(), profile ?? TwoRegions(), path);
        }

        public static MaterialCollectionModel Materials(TunnelDesignModel t = null)
        {
            // SetMaterialSections runs before the collection is returned, and the tests read
            // MaterialSequences straight from the result.
            var c = new MaterialCollectionModel("Materials", t ?? Tunnel());
            c.SetMaterialSections();
            return c;
        }
    }
}

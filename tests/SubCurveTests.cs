/*
 * Checks SequenceSubCurve on small polylines from World: cutting out the piece from a start point
 * through an aux point to an end point, moving the three points onto a new curve, and cloning with
 * adjacent materials. Pieces turns each result into one string, so every case compares text.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System.Collections.Generic;
using System.Linq;
using TunnelDesigner;
using Xunit;
using static TunnelDesigner.Tests.World;

namespace TunnelDesigner.Tests
{
    public class SubCurveTests
    {
        // A closed square of side 10 from (0,0), anticlockwise; parameter 0..40.
        static readonly Polyline Square = Line(0, 0, 10, 0, 10, 10, 0, 10, 0, 0);

        static Point3D P(double x, double y) { return new Point3D(x, y); }

        static string Pieces(IList<ICurve> cs)
        {
            // Each curve is cast to Polyline, so any other curve type throws; points print as x,y
            // and pieces are joined by " | ".
            return string.Join(" | ", cs.Select(c => string.Join(" ", ((Polyline)c).Points.Select(p => $"{p.X},{p.Y}"))));
        }

        [Theory]
        // Open curve run backwards.
        [InlineData(false, 15, 0, 12, 0, 5, 0, "5,0 10,0 15,0")]
        // Closed curve forwards.
        [InlineData(true, 5, 0, 10, 5, 5, 10, "5,0 10,0 10,10 5,10")]
        // Across the seam.
        [InlineData(true, 0, 5, 5, 0, 10, 5, "0,5 0,0 | 0,0 10,0 10,5")]
        // The aux point lies on no forward piece, so the curve is taken the other way round.
        [InlineData(true, 5, 0, 8, 10, 10, 5, "10,5 10,10 0,10 0,0 | 0,0 5,0")]
        public void GetSubCurves_CutsThePieceThroughTheAuxPoint(bool closed, double x1, double y1, double x2, double y2, double x3, double y3, string expected)
        {
            // The open curve is a straight line from (0,0) to (20,0); in the first row start 15
            // and end 5 still come back as 5,0 10,0 15,0.
            var c = closed ? Square : Line(0, 0, 10, 0, 20, 0);
            // Across the seam the result splits into two pieces meeting at (0,0), where the closed
            // parameter wraps from 40 back to 0.
            Assert.Equal(expected, Pieces(SequenceSubCurve.GetSubCurves(c, P(x1, y1), P(x2, y2), P(x3, y3))));
        }

        [Fact]
        public void ResetICurve_MovesThePointsOntoTheNewCurve()
        {
            var s = new SequenceSubCurve(Line(0, 0, 10, 0), P(2, 0), P(5, 0), P(8, 0));
            var longer = Line(0, 1, 20, 1);
            Assert.True(s.ResetICurve(longer));
            Assert.Same(longer, s.ICurveEntity);
            // The new line lies one unit higher, so (2,0), (5,0) and (8,0) land at (2,1), (5,1)
            // and (8,1).
            Assert.Equal("2,1 5,1 8,1", string.Join(" ", new[] { s.StartPt, s.AuxPt, s.EndPt }.Select(p => $"{p.X},{p.Y}")));

            var past = new SequenceSubCurve(Line(0, 0, 10, 0), P(2, 0), P(5, 0), P(12, 0));
            // The end point (12,0) lies past the original end (10,0), and the reset reports false.
            Assert.False(past.ResetICurve(Line(0, 1, 20, 1)));
        }

        [Fact]
        public void AdjacentMaterialsAndClone_KeepTheHintsAndCopyThePiece()
        {
            var materials = Materials().MaterialSequences;
            var s = new SequenceSubCurve(Square, P(5, 0), P(10, 5), P(5, 10));
            s.SetAdjacentMaterials(materials);

            var copy = (SequenceSubCurve)s.Clone();
            // The copy holds an equal but separate material list and new point objects, yet yields
            // the same pieces.
            Assert.Equal(materials, copy.AdjMaterial);
            Assert.NotSame(s.AdjMaterial, copy.AdjMaterial);
            Assert.NotSame(s.StartPt, copy.StartPt);
            Assert.Equal(Pieces(s.GetSubCurves()), Pieces(copy.GetSubCurves()));
        }
    }
}

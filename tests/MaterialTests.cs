/*
 * Tests the material tree on the World fixtures. It covers sections built from profile regions and
 * the search for sections a curve touches. It also covers how a zone filters, sorts and clamps its
 * input and repaints on a new default. The rest checks the XML round trip with its ArbitraryData
 * entries and excavation token, cloning, ReApply and editing the tree. The expected names and IDs
 * come from those fixtures.
 */
using devDept.Eyeshot.Entities;
using RFC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Tooler;
using TunnelProfile;
using Xunit;
using static TunnelDesigner.Tests.World;

namespace TunnelDesigner.Tests
{
    public class MaterialTests
    {
        /// <summary>
        /// Tuples compare by value, so Equal on these lists checks each stage and ID in order.
        /// </summary>
        static List<Tuple<int, string>> Staging(params (int, string)[] s) { return s.Select(x => Tuple.Create(x.Item1, x.Item2)).ToList(); }

        [Fact]
        public void SetMaterialSections_MakesOneSectionPerRegion()
        {
            var t = Tunnel();
            var c = Materials(t);
            c.SetMaterialSections();

            Assert.Equal(new[] { "A", "B" }, c.MaterialSequences.Select(s => s.Name));
            Assert.Same(t.Profile.PolygonalRegions2D[1], c.MaterialSequences[1].Section2D);
            // The planar entity is the region's own Polygon object, not a copy.
            Assert.Same(t.Profile.PolygonalRegions[1].Polygon, c.MaterialSequences[1].Planar3D.Single());
            Assert.Equal("M1", c.MaterialSequences[0].DefaultMaterial.ID);
        }

        [Fact]
        public void GetAdjacentMaterials_GivesTheSectionsACurveTouches()
        {
            var c = Materials();

            Assert.Equal(new[] { "A" }, c.GetAdjacentMaterials(new ICurve[] { Line(5, -5, 5, 5) }).Select(s => s.Name));
            // x = 10 lies on the boundary between A and B, so both count; their order isn't fixed,
            // hence the sort.
            Assert.Equal(new[] { "A", "B" }, c.GetAdjacentMaterials(new ICurve[] { Line(10, 2, 10, 8) }).Select(s => s.Name).OrderBy(n => n));
            Assert.Empty(c.GetAdjacentMaterials(new ICurve[] { Line(5, 10.01, 15, 10.01) }));

            // A profile with no regions has no box, and the search is expected to return empty
            // rather than fail.
            var noBox = new MaterialCollectionModel("M", Tunnel(null, new Profile(new ProfileSection[0], new ProfileSection[0])));
            Assert.Empty(noBox.GetAdjacentMaterials(new ICurve[] { Line(5, -5, 5, 5) }));
        }

        [Fact]
        public void MaterialModel_TakesSectionDefaultFiltersAndSortsStagingAndRepaints()
        {
            var section = Materials().MaterialSequences[0];
            var planar = new List<Entity> { Line(0, 0, 1, 1) };
            // The expected staging drops the negative stage and the empty ID and sorts the rest by
            // stage, then by ID: (1, M1), (1, M2), (2, M2).
            var zone = new MaterialModel(section, "Z", Staging((2, "M2"), (-1, "M1"), (1, ""), (1, "M2"), (1, "M1")), planar, new List<Entity>());

            Assert.Equal("M1", zone.DefaultMaterial.ID);
            Assert.Equal(Staging((1, "M1"), (1, "M2"), (2, "M2")), zone.Staging);

            // Setting a new default repaints the planar entities in that material's colour at the
            // default alpha.
            zone.DefaultMaterial = section.CADStagedProject.Materials[1];
            Assert.Equal("M2", zone.DefaultMaterial.ID);
            Assert.Equal(Aux.DefaultTransparency(Blue), planar[0].Color);
        }

        /// <summary>
        /// Cases: -1..600 is clamped to the path, 0..500; equal ends 500..500 give the whole path;
        /// 100..200 stays as it is.
        /// </summary>
        [Theory]
        [InlineData(-1, 600, 0, 500)]
        [InlineData(500, 500, 0, 500)]
        [InlineData(100, 200, 100, 200)]
        public void MaterialModel_ClampsMinDAndMaxDToThePath(double minD, double maxD, double expMin, double expMax)
        {
            var zone = new MaterialModel(Materials().MaterialSequences[0], "Z", null, minD: minD, maxD: maxD);
            Assert.Equal(expMin, zone.MinD);
            Assert.Equal(expMax, zone.MaxD);
        }

        [Fact]
        public void SaveAndLoad_GivesBackSectionsZonesAndGeometry()
        {
            // Saved under excavation ID EXC1 and loaded into a project whose ID is EXC2, so the
            // staged excavation entry is expected to follow the new project.
            var c = Materials(Tunnel(Project("EXC1")));
            var section = c.MaterialSequences[1];
            section.AddSequence(new MaterialModel(section, "Z", Staging((1, "M2"), (3, "EXC1")), new List<Entity> { Line(0, 0, 1, 0) }, new List<Entity>(), 10, 20, 5, 400));

            var xDoc = new XDocumentWithMetadata();
            var text = c.toXML(new XObjectElement("Materials", c.GetType()), xDoc).ToString();
            var loaded = new MaterialCollectionModel("", Tunnel(Project("EXC2")));
            // This uses the same xDoc as the save, because the entities and 2D sections are kept
            // only in its ArbitraryData.
            loaded.fromXML(new XObjectElement(XElement.Parse(text)), xDoc);

            Assert.Equal("Materials", loaded.Name);
            Assert.Equal(new[] { "A", "B" }, loaded.MaterialSequences.Select(s => s.Name));
            var back = loaded.MaterialSequences[1];
            Assert.Same(section.Section2D, back.Section2D);
            Assert.Equal("M1", back.DefaultMaterial.ID);
            Assert.Single(back.Planar3D);
            var zone = Assert.IsType<MaterialModel>(back.Sequences.Single());
            // The constructor's last four numbers come back as D0, D1, MinD and MaxD, in that
            // order.
            Assert.Equal(new[] { 10.0, 20, 5, 400 }, new[] { zone.D0, zone.D1, zone.MinD, zone.MaxD });
            Assert.Equal(Staging((1, "M2"), (3, "EXC2")), zone.Staging);
            Assert.Equal(1.0, ((Polyline)zone.Planar3D.Single()).Length());
            Assert.Equal(new[] { "B" }, loaded.GetAdjacentMaterials(new ICurve[] { Line(15, -5, 15, 5) }).Select(s => s.Name));
        }

        [Fact]
        public void Load_SkipsEntityKeysMissingFromArbitraryData()
        {
            var c = Materials();
            var section = c.MaterialSequences[0];
            section.Planar3D.Add(Line(0, 0, 1, 0));
            var xDoc = new XDocumentWithMetadata();
            var x = c.toXML(new XObjectElement("Materials", c.GetType()), xDoc);
            // Planar3D0 is the region polygon that the section added itself. With its entry gone,
            // loading is expected to skip it and keep only the added line, of length 1.
            xDoc.ArbitraryData.Remove("<!Tunnel>" + section.ID + "Planar3D0");

            var loaded = new MaterialCollectionModel("", Tunnel());
            loaded.fromXML(x, xDoc);

            Assert.Equal(1.0, ((Polyline)loaded.MaterialSequences[0].Planar3D.Single()).Length());
        }

        [Fact]
        public void Clone_CopiesTheWholeTreeWithItsOwnEntities()
        {
            var c = Materials();
            var section = c.MaterialSequences[0];
            section.AddSequence(new MaterialModel(section, "Z", Staging((1, "M2")), new List<Entity> { Line(0, 0, 1, 0) }, new List<Entity>()));
            var t2 = Tunnel();

            // Both Clone and the copy constructor are expected to give the same tree.
            foreach (var copy in new[] { (MaterialCollectionModel)c.Clone(t2), new MaterialCollectionModel(c, t2) })
            {
                Assert.Equal(new[] { "A", "B" }, copy.MaterialSequences.Select(s => s.Name));
                var s0 = copy.MaterialSequences[0];
                // Entities are copied, while Section2D stays shared.
                Assert.NotSame(section.Planar3D[0], s0.Planar3D[0]);
                Assert.Same(section.Section2D, s0.Section2D);
                var zone = (MaterialModel)s0.Sequences.Single();
                Assert.Equal(Staging((1, "M2")), zone.Staging);
                Assert.NotSame(section.Sequences[0].Planar3D[0], zone.Planar3D[0]);
                Assert.Equal(new[] { "B" }, copy.GetAdjacentMaterials(new ICurve[] { Line(15, -5, 15, 5) }).Select(s => s.Name));
            }

            Assert.Null(c.Clone(section));
            Assert.Null(section.Clone(t2));
            Assert.Null(section.Sequences[0].Clone(c));
        }

        [Fact]
        public void ReApply_RepaintsEachSectionWithItsDefaultColour()
        {
            var c = Materials();
            var entity = c.MaterialSequences[1].Planar3D[0];

            // Arguments that aren't a property change are expected to leave colours alone.
            Assert.False(c.ReApply("not a property change", out var msgs));
            Assert.Equal(default(System.Drawing.Color), entity.Color);

            Assert.False(c.ReApply(new PropertyChangedEventArgs("Colour"), out msgs));
            Assert.Equal("", msgs);
            // Section B's entity takes its default material's colour at the default alpha.
            Assert.Equal(Aux.DefaultTransparency(Red), entity.Color);
        }

        [Fact]
        public void EditTree_AddRemoveClearAndCleanUp()
        {
            var t = Tunnel();
            var c = Materials(t);
            t.SequenceModels.Add(c);
            var a = c.MaterialSequences[0];

            a.RemoveSelf();
            Assert.Equal(new[] { "B" }, c.MaterialSequences.Select(s => s.Name));
            // AddSequence appends, so A comes back after B.
            c.AddSequence(a);
            Assert.Same(a, c.Sequences[1]);
            c.RemoveSequence(a);
            Assert.Single(c.Sequences);
            // Removing the collection takes it out of the tunnel's SequenceModels.
            c.RemoveSelf();
            Assert.Empty(t.SequenceModels);

            var b = c.MaterialSequences[0];
            b.Geometry3D.Add(Line(0, 0, 1, 0));
            // CleanUp is expected to empty Geometry3D and leave Planar3D; Clear empties Planar3D
            // and returns true.
            b.CleanUp();
            Assert.Empty(b.Geometry3D);
            Assert.Single(b.Planar3D);
            Assert.True(b.Clear());
            Assert.Empty(b.Planar3D);

            c.ClearSequence();
            Assert.Empty(c.Sequences);
        }
    }
}

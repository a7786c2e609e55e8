/*
 * Builds a staged project with two materials and one load, a profile of two side-by-side squares
 * and a straight path. It then drives the material tree through making sections, adding a staged
 * zone, a curve search, a contour piece, an XML round trip and a clone. It ends with a load tree
 * that holds one load.
 */
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using ICodeData;
using RFC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TunnelDesigner;
using TunnelProfile;

// A staged project with two materials and one load.
var project = new CAD3DStagedProject { ExcavationID = "EXC" };
// Order matters: a new section takes the project's first material, so both sections start with
// Rock.
project.Materials.Add(new MaterialProperty("Rock", System.Windows.Media.Color.FromArgb(255, 128, 128, 128)));
project.Materials.Add(new MaterialProperty("Shotcrete", System.Windows.Media.Color.FromArgb(255, 200, 200, 0)));
project.Loads.Add(new LoadProperty("Surcharge"));

// A profile of two 10 x 10 regions side by side, and a straight path 500 long.
Polyline Line(params double[] xy) => new Polyline(Enumerable.Range(0, xy.Length / 2).Select(i => new Point3D(xy[2 * i], xy[2 * i + 1])).ToArray());
ProfileSection Square(string name, double x) => new ProfileSection(name, new Region(Line(x, 0, x + 10, 0, x + 10, 10, x, 10, x, 0)));
var profile = new Profile(new[] { Square("Left", 0), Square("Right", 10) }, new[] { Square("Left", 0), Square("Right", 10) });
var tunnel = new TunnelDesignModel("Tunnel", project, profile, new TunnelPath(new Polyline(new Point3D(0, 0, 0), new Point3D(0, 0, 500))));

var materials = new MaterialCollectionModel("Materials", tunnel);
materials.SetMaterialSections();
Console.WriteLine("Sections: " + string.Join(", ", materials.MaterialSequences.Select(s => $"{s.Name} ({s.DefaultMaterial.ID})")));

var left = materials.MaterialSequences[0];
// The 3 names the project's excavation ID, which saving swaps for a token and loading swaps back.
var staging = new List<Tuple<int, string>> { Tuple.Create(3, "EXC"), Tuple.Create(-1, "Rock"), Tuple.Create(1, "Shotcrete") };
// The MaxD of 900 lies past the 500-long path, and the tests expect such ends to be clamped to the
// path.
var zone = new MaterialModel(left, "Zone", staging, new List<Entity>(), new List<Entity>(), 0, 100, 20, 900);
left.AddSequence(zone);
Console.WriteLine($"Zone {zone.MinD}..{zone.MaxD}, staging: {string.Join(" ", zone.Staging)}");

// At x = 15 this segment crosses only the right square's bottom edge.
var curve = Line(15, -5, 15, 5);
Console.WriteLine("Sections touched by the curve: " + string.Join(", ", materials.GetAdjacentMaterials(new ICurve[] { curve }).Select(s => s.Name)));

var piece = new SequenceSubCurve(profile.PolygonalRegions2D[1].Polygon.ContourList[0], new Point3D(15, 0), new Point3D(20, 5), new Point3D(15, 10));
Console.WriteLine("Sub-curve: " + string.Join(" ", piece.GetSubCurves().SelectMany(c => ((Polyline)c).Points)));

// One document serves both save and load, since the 2D sections and entities are kept in its
// ArbitraryData rather than in the text.
var xDoc = new XDocumentWithMetadata();
var xml = materials.toXML(new XObjectElement("Materials", materials.GetType()), xDoc).ToString();
Console.WriteLine(xml);

var loaded = new MaterialCollectionModel("", tunnel);
loaded.fromXML(new XObjectElement(XElement.Parse(xml)), xDoc);
Console.WriteLine("Read back: " + string.Join(", ", loaded.MaterialSequences.Select(s => $"{s.Name} with {s.Sequences.Count} zone(s)")));

var copy = (MaterialCollectionModel)loaded.Clone(tunnel);
Console.WriteLine($"Clone: {copy.MaterialSequences.Count} sections");

var loads = new LoadCollectionModel("Loads", tunnel);
var surcharge = new LoadSequenceModel(loads, "Surcharge", "Surcharge");
loads.AddSequence(surcharge);
surcharge.AddSequence(new LoadModel(surcharge, "Top", new List<Entity>(), new List<Entity>()) { InStage = new Stage() });
// LoadProperty finds the project's load by the third constructor argument, here Surcharge.
Console.WriteLine($"Loads: {loads.LoadSequences.Count} sequence naming load {surcharge.LoadProperty.ID}, holding {surcharge.LoadSequence.Count} load(s)");

// Stand-in for the Tooler library: ToolData, the base of the models, and the helpers of Aux and
// AuxICurve that src/ calls.
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using ICodeData;
using RFC;
using System;
using System.Linq;

namespace Tooler
{
    public class ToolData
    {
        public ToolData(string name, string fileLabel, System.Windows.Media.Color colour)
        {
            Name = name;
            FileLabel = fileLabel;
            Colour = colour;
            ID = Guid.NewGuid().ToString("N");
        }

        /// <summary>Copies the name, file label and colour; the ID too when copyID is set.</summary>
        public ToolData(ToolData other, bool copyID) : this(other.Name, other.FileLabel, other.Colour)
        {
            if (copyID)
                ID = other.ID;
        }

        public string Name { get; set; }
        public string ID { get; private set; }
        public string FileLabel { get; set; }
        public System.Windows.Media.Color Colour { get; set; }

        protected virtual void CloneData(ToolData other)
        {
            Name = other.Name;
            FileLabel = other.FileLabel;
            Colour = other.Colour;
        }

        public virtual void fromXML(XObjectElement xData, XDocumentWithMetadata xDoc)
        {
            Name = xData.Item("Name", Name);
            ID = xData.Item("ID", ID);
            FileLabel = xData.Item("FileLabel", FileLabel);
            var argb = xData.Item("Colour", ToArgb(Colour));
            Colour = System.Windows.Media.Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        public virtual XObjectElement toXML(XObjectElement xData, XDocumentWithMetadata xDoc)
        {
            xData.Item("Name", Name);
            xData.Item("ID", ID);
            xData.Item("FileLabel", FileLabel);
            xData.Item("Colour", ToArgb(Colour));
            return xData;
        }

        private static int ToArgb(System.Windows.Media.Color c) { return c.A << 24 | c.R << 16 | c.G << 8 | c.B; }
    }

    public class BoxSize
    {
        public double Diagonal { get; set; }
    }

    public static class Aux
    {
        /// <summary>Stands in the file for the staged project's excavation ID.</summary>
        public const string ExcavationToken = "<!Excavation>";
        public const byte DefaultAlpha = 128;

        public static string ConverExcavationID(ICAD3DStagedProject project, string id)
        {
            return id == project.ExcavationID ? ExcavationToken : id;
        }

        public static string ConverExcavationIDBack(ICAD3DStagedProject project, string id)
        {
            return id == ExcavationToken ? project.ExcavationID : id;
        }

        public static bool GetMaterialFromID(ICAD3DStagedProject project, string id, out MaterialProperty material)
        {
            material = project.Materials.FirstOrDefault(m => m.ID == id);
            return material != null;
        }

        public static System.Drawing.Color DefaultTransparency(System.Windows.Media.Color c)
        {
            return System.Drawing.Color.FromArgb(DefaultAlpha, c.R, c.G, c.B);
        }

        public static BoxSize GetBoxSize(Point3D min, Point3D max)
        {
            return new BoxSize { Diagonal = min.DistanceTo(max) };
        }
    }

    public static class AuxICurve
    {
        /// <summary>The length of the curve's shortest segment.</summary>
        public static double MinEdgeLength(ICurve c)
        {
            var p = (c as Polyline).Points;
            return Enumerable.Range(1, p.Count - 1).Min(i => p[i - 1].DistanceTo(p[i]));
        }
    }
}

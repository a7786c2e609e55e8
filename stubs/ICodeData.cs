// Stand-in for the host program's ICodeData library: the staged project that holds the tunnel,
// and a plain class implementing it in place of the host program's project.
using RFC;
using System.Collections.Generic;

namespace ICodeData
{
    public interface ICAD3DStagedProject
    {
        IList<MaterialProperty> Materials { get; }
        IList<LoadProperty> Loads { get; }
        string ExcavationID { get; }
    }

    public class CAD3DStagedProject : ICAD3DStagedProject
    {
        public IList<MaterialProperty> Materials { get; } = new List<MaterialProperty>();
        public IList<LoadProperty> Loads { get; } = new List<LoadProperty>();
        public string ExcavationID { get; set; }
    }
}

using RFC;
using System.Linq;

namespace TunnelDesigner
{
    public partial class LoadSequenceModel
    {
        /// <summary>
        /// The staged project's load named by this sequence's load ID; null when none has it.
        /// </summary>
        public LoadProperty LoadProperty { get => CADStagedProject.Loads.FirstOrDefault(l => l.ID == _LoadID); }
    }
}

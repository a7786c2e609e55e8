using ICodeData;
using RFC;
using System.Collections.Generic;
using Tooler;
using TunnelProfile;

namespace TunnelDesigner
{
    /// <summary>
    /// The tunnel that the sequence trees hang from: the staged project, the profile, the path and
    /// the top-level sequence models.
    /// </summary>
    public class TunnelDesignModel : ToolData
    {
        // Constructor
        public TunnelDesignModel(string name, ICAD3DStagedProject project, Profile profile, TunnelPath path)
            : base(name, "TunnelDesignModel", ColourManagement.ConvertColour(System.Drawing.Color.White))
        {
            CADStagedProject = project;
            Profile = profile;
            Path = path;
        }

        public ICAD3DStagedProject CADStagedProject { get; private set; }
        public Profile Profile { get; private set; }
        public TunnelPath Path { get; private set; }

        public IList<SequenceModel> SequenceModels { get; } = new List<SequenceModel>();

        public void RemoveSequenceModel(SequenceModel s)
        {
            SequenceModels.Remove(s);
        }
    }
}

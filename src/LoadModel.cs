/*
 * Represents one load under a LoadSequenceModel, carrying the stages it is installed and removed
 * in along with optional planar and 3D geometry. Clone creates a new load by name under the given
 * sequence, and CloneData then copies the base data and both stages.
 */
using devDept.Eyeshot.Entities;
using System.Collections.Generic;
using Tooler;

namespace TunnelDesigner
{
    /// <summary>
    /// Class for LoadModel XObject creation.
    /// </summary>
    public class LoadModel : SequenceModel
    {
        // Constructors.
        public LoadModel(LoadSequenceModel l, string name, IList<Entity> planarSection = null, IList<Entity> geometry = null) : base(name, "LoadModel", SequenceType.LOADS, l) { Planar3D = planarSection; Geometry3D = geometry; }
        public LoadModel(LoadModel ld, LoadSequenceModel l) : base(ld, l) { base.CloneData(ld); }
        // Set and get functions.
        public RFC.Stage InStage { get; set; }
        public RFC.Stage RmStage { get; set; }
        // CloneData function.
        protected override void CloneData(ToolData other)
        {
            if (!(other is LoadModel)) return;
            base.CloneData(other);
            LoadModel ld = other as LoadModel;
            InStage = ld.InStage;
            RmStage = ld.RmStage;
        }
        // Clone function.
        public override object Clone(object parentModel)
        {
            // Returns null rather than throwing when the parent is not a LoadSequenceModel.
            if (!(parentModel is LoadSequenceModel)) return null;
            LoadModel ld = new LoadModel(parentModel as LoadSequenceModel, Name);
            ld.CloneData(this);
            return ld;
        }

        /// <summary>
        /// Loads do not react to reapplication: msgs is always empty and the result is always
        /// false.
        /// </summary>
        public override bool ReApply(object args, out string msgs) { msgs = ""; return false; }
    }
}

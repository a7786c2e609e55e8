/*
 * Groups the LoadModel entries of one load condition under a LoadCollectionModel and keeps that
 * condition's ID. Cloning passes the current LoadProperty ID to the new sequence's constructor,
 * and CloneData sets it again from the source before copying the base data.
 */
using devDept.Eyeshot.Entities;
using RFC;
using System.Collections.Generic;
using System.Linq;
using Tooler;

namespace TunnelDesigner
{
    /// <summary>
    /// Class for LoadSequenceModel XObject creation.
    /// </summary>
    public partial class LoadSequenceModel : SequenceModel
    {
        // ID for loadconditions
        private string _LoadID { get; set; }
        // Constructor.
        public LoadSequenceModel(LoadCollectionModel c, string name, string loadID, IList<Entity> planarSection = null, IList<Entity> geometry = null) : base(name, "LoadSequenceModel", SequenceType.LOADS, c) { _LoadID = loadID; Planar3D = planarSection; Geometry3D = geometry; }
        /// <summary>
        /// Casts every entry, so an entry that is not a LoadModel throws InvalidCastException.
        /// </summary>
        public IList<LoadModel> LoadSequence { get => Sequences.Cast<LoadModel>().ToList(); }
        // Clone the data.
        protected override void CloneData(ToolData other) { if (!(other is LoadSequenceModel)) return; LoadSequenceModel ld = other as LoadSequenceModel; _LoadID = ld.LoadProperty.ID; base.CloneData(other); }
        // Clone an existing object.
        public override object Clone(object parentModel) { if (!(parentModel is LoadCollectionModel)) return null; LoadSequenceModel ld = new LoadSequenceModel(parentModel as LoadCollectionModel, Name, LoadProperty.ID); ld.CloneData(this); return ld; }
        /// <summary>
        /// Always false with an empty message.
        /// </summary>
        public override bool ReApply(object args, out string msgs) { msgs = ""; return false; }
    }
}

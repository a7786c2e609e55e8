/*
 * Holds the tunnel design's load sequences as a LOADS SequenceModel, exposes them typed, and
 * clones them under a new TunnelDesignModel parent by building a fresh collection by name and then
 * calling CloneData.
 */
using RFC;
using System.Collections.Generic;
using System.Linq;
using Tooler;

namespace TunnelDesigner
{
    /// <summary>
    /// Model LoadCollectionModel for the tunnel design.
    /// </summary> 
    public class LoadCollectionModel : SequenceModel
    {
        // Set, get, Sequences functions.
        public LoadCollectionModel(string name, TunnelDesignModel t) : base(name, "LoadCollectionModel", SequenceType.LOADS, t) { }
        public LoadCollectionModel(LoadCollectionModel m, TunnelDesignModel t) : base(m,t) { }
        /// <summary>
        /// Casts every entry of Sequences, so an entry that is not a LoadSequenceModel throws
        /// InvalidCastException; each call returns a new list.
        /// </summary>
        public IList<LoadSequenceModel> LoadSequences { get => Sequences.Cast<LoadSequenceModel>().ToList(); }
        protected override void CloneData(ToolData other) { if (!(other is LoadCollectionModel)) return; base.CloneData(other); }
        public override object Clone(object parentModel) { if (!(parentModel is TunnelDesignModel)) return null; LoadCollectionModel lc = new LoadCollectionModel(Name, parentModel as TunnelDesignModel); lc.CloneData(this); return lc; }
        public override bool ReApply(object args, out string msgs) { msgs = ""; return false; }
    }
}

/*
 * Builds one MaterialSequenceModel per polygonal region of the tunnel profile and keeps a
 * dictionary from each region's 2D section to its sequence. The dictionary is rebuilt whenever the
 * sequences are replaced: by SetMaterialSections from the current profile, by fromXML from saved
 * data, and by CloneData from copied data. GetAdjacentMaterials reads only this dictionary, and
 * ReApply forwards property changes to each sequence.
 */
using Base_Tools_Library;
using Rocscience;
using RFC;
using TunnelProfile;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tooler;

namespace TunnelDesigner
{
    /// <summary>
    /// Material collection model for the tunnel design.
    /// </summary> 
    public class MaterialCollectionModel : SequenceModel
    {
        // Dictionary from the 2D section to the material sequence.
        private Dictionary<ProfileSection, MaterialSequenceModel> _P2DToMSM;
        // Set, get, Sequences functions.
        public MaterialCollectionModel(string name, TunnelDesignModel t) : base(name, "MaterialCollectionModel", SequenceType.MATERIAL, t) { }
        public MaterialCollectionModel(MaterialCollectionModel m, TunnelDesignModel t) : base(m,t) { }
        public override void fromXML(XObjectElement xData, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xData, xDoc);
            xData.Item("TunnelSequenceID", "");
            xData.Item("_SequencingCount", 0);
            // Clear out the sequences.
            _Sequences.Clear();
            _P2DToMSM = new Dictionary<ProfileSection, MaterialSequenceModel>();
            XObjectElement seqElem = xData.ObjectElement("SequenceDataTypeList");
            if (seqElem != null)
                foreach (XObjectElement child in seqElem.ObjectElements())
                {
                    SequenceModel element = null;
                    // Children of any other ValueType are skipped.
                    if (child.ValueType == "MaterialSequenceModel")
                        element = new MaterialSequenceModel(this);
                    // Add the element.
                    if (element != null)
                    {
                        element.fromXML(child, xDoc);
                        _Sequences.Add(element);
                        // Update the dictionary.
                        if (element is MaterialSequenceModel)
                        {
                            MaterialSequenceModel seq = element as MaterialSequenceModel;
                            // If two sequences share a Section2D, both stay in _Sequences but the
                            // dictionary keeps only the later one.
                            _P2DToMSM[seq.Section2D] = seq;
                        }
                    }
                }
        }
        public override XObjectElement toXML(XObjectElement xData, XDocumentWithMetadata xDoc)
        {
            base.toXML(xData, xDoc);
            return xData;
        }
        public IList<MaterialSequenceModel> MaterialSequences { get => Sequences.Cast<MaterialSequenceModel>().ToList(); }
        /// <summary>
        /// Replaces all sequences with fresh ones built from the profile's current regions.
        /// </summary>
        public void SetMaterialSections() { _Sequences.Clear(); ConstructP2DToMSM(); }
        public IList<MaterialSequenceModel> GetAdjacentMaterials(IList<ICurve> cs)
        {
            HashSet<MaterialSequenceModel> adjacents = new HashSet<MaterialSequenceModel>();
            // Without a profile bounding box no tolerance can be derived, so the result is empty.
            if (_Tunnel.Profile.BoxMin == null) { return adjacents.ToList(); }
            // The tolerance scales with the profile, so a box diagonal of 50 gives 50 / 10000 =
            // 0.005.
            double snapTol = (Aux.GetBoxSize(_Tunnel.Profile.BoxMin, _Tunnel.Profile.BoxMax)).Diagonal / 10000;    // Snapping resolution.
            foreach (ICurve query in cs)
                foreach (KeyValuePair<ProfileSection, MaterialSequenceModel> p2dtomsm in _P2DToMSM)
                    foreach (ICurve ps in p2dtomsm.Key.Polygon.ContourList)
                        if (Curve.Intersection(query, ps, snapTol).Any())
                        { adjacents.Add(p2dtomsm.Value); break; }
            return adjacents.ToList();
        }
        // Clone the data.
        protected override void CloneData(ToolData other) {
            if (!(other is MaterialCollectionModel)) return;
            base.CloneData(other);
            // Rebuilt from this object's _Sequences after base.CloneData, so lookups use the
            // sequences this instance holds.
            _P2DToMSM = new Dictionary<ProfileSection, MaterialSequenceModel>();
            foreach (SequenceModel sm in _Sequences)
                if (sm is MaterialSequenceModel)
                {
                    MaterialSequenceModel msm = sm as MaterialSequenceModel;
                    _P2DToMSM[msm.Section2D] = msm;
                }
        }
        // Clone.
        public override object Clone(object parentModel) {
            if (!(parentModel is TunnelDesignModel)) return null; MaterialCollectionModel mc = new MaterialCollectionModel(Name, parentModel as TunnelDesignModel); mc.CloneData(this); return mc;
        }
        /// <summary>
        /// Only PropertyChangedEventArgs are forwarded. msgs starts as the property name, but each
        /// sequence's ReApply overwrites it, and the result is always false.
        /// </summary>
        public override bool ReApply(object args, out string msgs) { msgs = ""; if (args is PropertyChangedEventArgs) { PropertyChangedEventArgs arg = args as PropertyChangedEventArgs; msgs = arg.PropertyName; foreach (MaterialSequenceModel msm in MaterialSequences) { msm.ReApply(args, out msgs); } } return false; }
        private void ConstructP2DToMSM()
        {
            _P2DToMSM = new Dictionary<ProfileSection, MaterialSequenceModel>(_Tunnel.Profile.PolygonalRegions2D.Count());
            // Index n pairs the planar region with the 2D region at the same position, so
            // PolygonalRegions needs at least as many entries as PolygonalRegions2D.
            for (int n = 0; n < _Tunnel.Profile.PolygonalRegions2D.Count(); n++)
            {
                ProfileSection planarSection = _Tunnel.Profile.PolygonalRegions[n];
                ProfileSection polygon2D = _Tunnel.Profile.PolygonalRegions2D[n];
                MaterialSequenceModel msm = new MaterialSequenceModel(this, planarSection.Name, polygon2D, planarSection, null);
                _Sequences.Add(msm);
                _P2DToMSM[polygon2D] = msm;
            }
        }
    }
}

/*
 * Ties one profile region to a default material and to the material zones under it. The default is
 * kept as an ID and resolved against the staged project on each read, so DefaultMaterial gives
 * null when no material has that ID. Saving writes the ID as text with the excavation ID replaced
 * by a token, and puts the 2D section in ArbitraryData under a key built from this section's ID.
 * Loading reverses both and rebuilds the zones from child elements. Clone makes an empty section
 * under the new collection and fills it through CloneData.
 */
using devDept.Eyeshot.Entities;
using RFC;
using System.Collections.Generic;
using System.Linq;
using Tooler;
using TunnelProfile;

namespace TunnelDesigner
{
    /// <summary>
    /// A material section: one profile region, its default material and its material zones.
    /// </summary>
    public class MaterialSequenceModel : SequenceModel
    {
        // Constructors
        public MaterialSequenceModel(MaterialCollectionModel c)
            : base("", "MaterialSequenceModel", SequenceType.MATERIAL, c)
        {
            this._DefaultMaterialID = "";
        }

        public MaterialSequenceModel(MaterialCollectionModel c, string name, ProfileSection section2D,
            ProfileSection planarSection, IList<Entity> geometry = null)
            : base(name, "MaterialSequenceModel", SequenceType.MATERIAL, c)
        {
            Section2D = section2D;

            Planar3D.Add(planarSection.Polygon);

            if (geometry != null)
                Geometry3D = geometry;

            // A new section starts with the staged project's first material.
            this._DefaultMaterialID = CADStagedProject.Materials.FirstOrDefault()?.ID;
        }

        public ProfileSection Section2D { get; private set; }

        private string _DefaultMaterialID { get; set; }
        public MaterialProperty DefaultMaterial
        {
            get
            {
                Aux.GetMaterialFromID(CADStagedProject, _DefaultMaterialID, out MaterialProperty m);
                return m;
            }
        }

        public override void fromXML(XObjectElement xData, XDocumentWithMetadata xDoc)
        {
            // The base must run first, because the ArbitraryData key below is built from the ID it
            // reads.
            base.fromXML(xData, xDoc);

            var id = xData.Item("DefaultMaterialID", _DefaultMaterialID);
            // A token saved in one project comes back as the excavation ID of the project now
            // loading.
            _DefaultMaterialID = Aux.ConverExcavationIDBack(CADStagedProject, id);

            // The 2D section is kept beside the entities, under the same kind of key.
            var key = "<!Tunnel>" + this.ID + "Section2D";
            // With no entry under the key, Section2D keeps its current value.
            if (xDoc.ArbitraryData.ContainsKey(key))
                Section2D = xDoc.ArbitraryData[key] as ProfileSection;

            // The list is cleared first, so reading into a section that already has zones doesn't
            // keep the old ones beside the new.
            _Sequences.Clear();
            XObjectElement seqElem = xData.ObjectElement("SequenceDataTypeList");
            if (seqElem != null)
                foreach (XObjectElement child in seqElem.ObjectElements())
                {
                    // Children of any other value type are skipped.
                    if (child.ValueType == "MaterialModel")
                    {
                        var m = new MaterialModel(this);
                        m.fromXML(child, xDoc);
                        _Sequences.Add(m);
                    }
                }
        }

        public override XObjectElement toXML(XObjectElement xData, XDocumentWithMetadata xDoc)
        {
            base.toXML(xData, xDoc);

            xData.Item("DefaultMaterialID", Aux.ConverExcavationID(CADStagedProject, _DefaultMaterialID));
            // The section is stored as the object itself, so it comes back only when the same
            // document is passed to fromXML.
            xDoc.ArbitraryData["<!Tunnel>" + this.ID + "Section2D"] = Section2D;

            return xData;
        }

        protected override void CloneData(ToolData other)
        {
            if (!(other is MaterialSequenceModel))
                return;

            // Set before the base clones the zones, whose constructor reads DefaultMaterial.
            var s = other as MaterialSequenceModel;
            // Section2D is shared by reference with the source, not copied.
            Section2D = s.Section2D;
            _DefaultMaterialID = s._DefaultMaterialID;

            base.CloneData(other);
        }

        public override object Clone(object parentModel)
        {
            // A parent of the wrong type gives null rather than an exception.
            if (!(parentModel is MaterialCollectionModel))
                return null;

            var s = new MaterialSequenceModel(parentModel as MaterialCollectionModel);

            s.CloneData(this);

            return s;
        }

        public override bool ReApply(object args, out string msgs)
        {
            msgs = "";

            UpdateGeometryColour(DefaultMaterial.Colour);

            // Returns false whatever the outcome.
            return false;
        }
    }
}

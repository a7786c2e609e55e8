/*
 * Models a material assignment along a tunnel as a MATERIAL sequence model. It holds a default
 * material ID, a distance range (D0, D1, MinD, MaxD) and a staging list of
 * stage-number/material-ID pairs. The main constructor clamps the range against the tunnel path
 * length, and every route that fills the staging list passes through SetStaging. Material IDs go
 * through Aux.ConverExcavationID on save and Aux.ConverExcavationIDBack on load. Clone first
 * builds a fresh instance under a MaterialSequenceModel parent, then overwrites its data through
 * CloneData.
 */
using System;
using System.Collections.Generic;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using RFC;
using Tooler;
using System.IO;

namespace TunnelDesigner
{
    public class MaterialModel : SequenceModel
    {
        // Constructor
        public MaterialModel(MaterialSequenceModel s, string name,
            List<Tuple<int, String>> staging, IList<Entity> planarSection = null, IList<Entity> geometry = null,
            double d0 = 0,
            double d1 = 0,
            double minD = -1,
            double maxD = -1)
            : base(name,"MaterialModel", SequenceType.MATERIAL, s)
        {
            // The parent sequence s and its DefaultMaterial must be non-null, because the ID is
            // read from them here.
            this._DefaultMaterialID = s.DefaultMaterial.ID;
            
            Planar3D = planarSection;

            Geometry3D = geometry;

            // _Tunnel is set by the base constructor through SetTunnel, so the parent chain has to
            // reach a TunnelDesignModel before this length can be read.
            double totalD = this._Tunnel.Path.Path.Length();

            this.D0 = d0;
            this.D1 = d1;
            // A negative MinD, or one at or past the path length, becomes 0. With totalD 100: minD
            // -1 gives 0, minD 100 gives 0, and minD 30 stays 30.
            this.MinD = minD < 0 || totalD <= minD ? 0 : (minD); // keep parametre consistent validity
            // A negative MaxD, or one longer than the path, becomes the full length. With totalD
            // 100: maxD -1 gives 100, maxD 120 gives 100, and maxD 100 stays 100.
            this.MaxD = maxD < 0 || totalD < maxD ? (totalD) : (maxD); // keep parametre consistent validity

            this.SetStaging(staging);
        }

        /// <summary>
        /// The base copy constructor calls the overridable CloneData, so MaterialModel's own fields
        /// are copied while the base is still being constructed.
        /// </summary>
        public MaterialModel(MaterialModel m, MaterialSequenceModel s) : base(m, s)
        {
            base.CloneData(m);
        }

        /// <summary>
        /// Leaves an empty default ID and an empty staging list for fromXML to fill.
        /// </summary>
        public MaterialModel(object parent) : base("", "MaterialModel", SequenceType.MATERIAL, parent)
        {
            this._DefaultMaterialID = "";

            SetStaging(new List<Tuple<int, string>>());
        }

        public override void fromXML(XObjectElement xData, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xData, xDoc);

            // Each read passes the current value as its default, so a missing attribute keeps the
            // value the constructor set.
            this._DefaultMaterialID = xData.Item("DefaultMaterialID", _DefaultMaterialID);
            // CADStagedProject goes through _Tunnel, so the tunnel must be resolved before
            // loading.
            _DefaultMaterialID = Aux.ConverExcavationIDBack(CADStagedProject, _DefaultMaterialID);
            this.D0 = xData.Item("D0", D0);
            this.D1 = xData.Item("D1", D1);
            this.MinD = xData.Item("MinD", MinD);
            this.MaxD = xData.Item("MaxD", MaxD);

            // A missing stage reads as 0 and a missing ID as empty. SetStaging then drops the
            // entries with empty IDs.
            var s = new List<Tuple<int, string>>();
            var staging = xData.ObjectElement("Staging");
            if (staging != null)
            {
                foreach (var e in staging.ObjectElements())
                {
                    var stage = e.Item("item1", 0);
                    var id = e.Item("item2", "");
                    id = Aux.ConverExcavationIDBack(CADStagedProject, id);
                    s.Add(new Tuple<int, string>(stage, id));
                }
            }
            this.SetStaging(s);
        }

        public override XObjectElement toXML(XObjectElement xData, XDocumentWithMetadata xDoc)
        {
            base.toXML(xData, xDoc);
            
            xData.Item("DefaultMaterialID", _DefaultMaterialID);
            xData.Item("D0", D0);
            xData.Item("D1", D1);
            xData.Item("MinD", MinD);
            xData.Item("MaxD", MaxD);

            var s = new XObjectElement("Staging", Staging.GetType());

            foreach (var m in Staging)
            {
                // Each pair is written as a OnePoint element whose ID has been converted through
                // the project.
                var p = new XObjectElement("OnePoint", m.GetType());

                var id = Aux.ConverExcavationID(CADStagedProject, m.Item2);
                
                p.Item("item1", m.Item1);
                p.Item("item2", id);

                s.Add(p);
            }

            xData.Add(s);

            return xData;
        }

        public double D0 { get; set; }
        public double D1 { get; set; }
        public double MinD { get; set; }
        public double MaxD { get; set; }



        private string _DefaultMaterialID { get; set; }
        /// <summary>
        /// The getter looks the ID up in the project on every read. The setter needs a non-null
        /// value, and it recolours geometry with the material it has just resolved.
        /// </summary>
        public MaterialProperty DefaultMaterial
        {
            get
            {
                Aux.GetMaterialFromID(CADStagedProject, _DefaultMaterialID, out MaterialProperty m);
                return m;
            }
            set
            {
                _DefaultMaterialID = value.ID;

                // update geometry colour
                UpdateGeometryColour(DefaultMaterial.Colour);
            }
        }

        public List<Tuple<int, string>> Staging { get; set; }

        /// <summary>
        /// Adopts and mutates the given list rather than copying it. It removes pairs with a
        /// negative stage or an empty or null ID, then sorts by stage and then by ID. For example,
        /// [(2,"b"),(-1,"a"),(1,""),(1,"c")] becomes [(1,"c"),(2,"b")].
        /// </summary>
        public void SetStaging(List<Tuple<int, string>> staging)
        {
            Staging = staging == null ? new List<Tuple<int, string>>() : staging;
            
            Staging.RemoveAll(IsInvalidMaterialAssignment);
            Staging.Sort();
        }
        
        // default material name could be empty
        protected override void CloneData(ToolData other)
        {
            // A source that is not a MaterialModel leaves this object unchanged, base fields
            // included.
            if (!(other is MaterialModel))
                return;

            base.CloneData(other);

            var m = other as MaterialModel;
            
            _DefaultMaterialID = m._DefaultMaterialID;
            D0 = m.D0;
            D1 = m.D1;
            MinD = m.MinD;
            MaxD = m.MaxD;
            // Copies the list first, so SetStaging never shares or alters the source's Staging.
            SetStaging(new List<Tuple<int, string>>(m.Staging));
        }

        public override object Clone(object parentModel)
        {
            if (!(parentModel is MaterialSequenceModel))
                return null;

            // Null staging gives an empty list. The data read from the parent and the clamped
            // range are then overwritten by CloneData.
            var m = new MaterialModel(parentModel as MaterialSequenceModel, Name, null);

            m.CloneData(this);

            return m;
        }

        public override bool ReApply(object args, out string msgs)
        {
            // all material post-processing will be toggled when updating xml.
            msgs = "";

            // Returns false with an empty message whatever args holds.
            return false;
        }

        private bool IsInvalidMaterialAssignment(Tuple<int,string> m)
        {
            return m.Item1 < 0 || string.IsNullOrEmpty(m.Item2);
        }
    }
}

/*
 * Abstract base for model nodes that form a tree under a TunnelDesignModel. Each node keeps a
 * parent reference, child sequence models, a SequenceType, and two lists of Eyeshot entities: a
 * planar section and 3D geometry. SetTunnel follows parent links up to the tunnel, which gives
 * derived classes access to the tunnel's path, ID and staged project. toXML writes the type and
 * entity counts, stores cloned entities in the document's ArbitraryData under keys built from the
 * model ID and an index, and recurses into the children. fromXML reads the type back and fetches
 * the entities with the same keys. CloneData deep-copies the entities and clones each child with
 * this node as its parent.
 */
using devDept.Eyeshot.Entities;
using ICodeData;
using RFC;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using Tooler;

namespace TunnelDesigner
{
    public abstract class SequenceModel : ToolData
    {
        public abstract object Clone(object parentModel);

        public abstract bool ReApply(object args, out string msgs);

        /// <summary>
        /// Either another SequenceModel or the tunnel itself. It is assigned only in the
        /// constructors.
        /// </summary>
        protected object _ParentModel { get; private set; } 
        /// <summary>
        /// The child nodes, exposed to callers read-only through Sequences.
        /// </summary>
        protected List<SequenceModel> _Sequences = new List<SequenceModel>();
        protected TunnelDesignModel _Tunnel { get; private set; }


        // Constructor
        public SequenceModel(string name,string filelabel, SequenceType type, object parentModel)
            : base(name,filelabel, ColourManagement.ConvertColour(System.Drawing.Color.White))
        {
            // Must be assigned before SetTunnel, which starts its walk from this parent.
            _ParentModel = parentModel;
            Type = type;
            Planar3D = new List<Entity>();
            Geometry3D = new List<Entity>();

            SetTunnel();
        }

        public SequenceModel(SequenceModel other, object parentModel)
            : base(other, false)
        {
            _ParentModel = parentModel;
            // This virtual call runs a derived override before that class's constructor body
            // executes.
            CloneData(other);

            SetTunnel();
        }

        /// <summary>
        /// If no TunnelDesignModel ancestor was found, _Tunnel is null and this access throws.
        /// </summary>
        public ICAD3DStagedProject CADStagedProject { get { return _Tunnel.CADStagedProject; } }

        public string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                if (Name != value)
                {
                    base.Name = value;
                }
            }
        }

        public string DesignID { get { return _Tunnel.ID; } }
        public SequenceType Type { get; protected set; }

        public virtual IList<Entity> Planar3D { get; protected set; }
        public virtual IList<Entity> Geometry3D { get; protected set; }

        public IReadOnlyList<SequenceModel> Sequences { get { return _Sequences.AsReadOnly(); } }
        public void AddSequence(SequenceModel s)
        {
            _Sequences.Add(s);
        }
        public void RemoveSequence(SequenceModel s)
        {
            _Sequences.Remove(s);
        }
        /// <summary>
        /// Detaches this node from its parent sequence's child list, or from the tunnel when the
        /// parent is not a SequenceModel.
        /// </summary>
        public virtual void RemoveSelf()
        {
            if (_ParentModel is SequenceModel)
            {
                (_ParentModel as SequenceModel).RemoveSequence(this);
            }
            else
            { 
                _Tunnel.RemoveSequenceModel(this);
            }
        }

        public void ClearSequence()
        {
            _Sequences.Clear();
        }

        /// <summary>
        /// Remove all child sequence models and any custom geometry associated
        /// Returns true if anything had to cleared i.e PARAM is true
        /// </summary>
        public virtual bool Clear()
        {
            var c = false;
            // Returns true whenever either entity list is non-null, even when every list is
            // already empty.
            if (_Sequences.Any() || Planar3D != null || Geometry3D != null)
            {
                _Sequences.Clear();

                Planar3D?.Clear();
                Geometry3D?.Clear();

                c = true;
            }
            return c;
        }

        /// <summary>
        /// Entities are cloned so the copy shares no entity objects with the source. Children are
        /// appended to the current list, not replacing it, and each is cloned with this node as
        /// parent.
        /// </summary>
        protected override void CloneData(ToolData other)
        {
            if (!(other is SequenceModel))
                return;

            Name = other.Name;
            Colour = other.Colour;
            FileLabel = other.FileLabel;

            var s = other as SequenceModel;

            Type = s.Type;

            Planar3D = new List<Entity>();
            Geometry3D = new List<Entity>();

            if (s.Planar3D != null)
                foreach (var p in s.Planar3D)
                    Planar3D.Add(p.Clone() as Entity);

            if (s.Geometry3D != null)
                foreach (var g in s.Geometry3D)
                    Geometry3D.Add(g.Clone() as Entity);

            foreach (var child in s._Sequences)
            {
                _Sequences.Add(child.Clone(this) as SequenceModel);
            }
        }

        public override void fromXML(XObjectElement xData, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xData, xDoc);

            // Uses the current type's file label as the default when the attribute is absent.
            var _type = xData.Item("Type", RFC.EnumViewConverter.GetEnumFileLabel(this.Type));

            this.Type = (SequenceType)RFC.EnumViewConverter.GetEnumValueFromFileLabel(typeof(SequenceType), _type);

            int nG = xData.Item("Geometry3DCount", 0);
            if (nG > 0)
            {
                this.Geometry3D = new List<Entity>(nG);
                for (int i = 0; i < nG; ++i)
                {
                    // Keys follow the pattern used by toXML: "<!Tunnel>" + ID + "Geometry3D" +
                    // index. Missing keys are skipped, so the list can end up shorter than the
                    // count.
                    var gkey = "<!Tunnel>" + this.ID + "Geometry3D" + i.ToString();
                    if (xDoc.ArbitraryData.ContainsKey(gkey))
                    {
                        Geometry3D.Add(xDoc.ArbitraryData[gkey] as Entity);
                    }
                }
            }

            // When the count is 0, the existing list is kept unchanged.
            int nP = xData.Item("Planar3DCount", 0);
            if (nP > 0)
            {
                this.Planar3D = new List<Entity>(nP);
                for (int i = 0; i < nP; ++i)
                {
                    var pkey = "<!Tunnel>" + this.ID + "Planar3D" + i.ToString();
                    if (xDoc.ArbitraryData.ContainsKey(pkey))
                    {
                        Planar3D.Add(xDoc.ArbitraryData[pkey] as Entity);
                    }
                }
            }
        }

        public override XObjectElement toXML(XObjectElement xData, XDocumentWithMetadata xDoc)
        {
            base.toXML(xData, xDoc);

            xData.Item("Type", RFC.EnumViewConverter.GetEnumFileLabel(this.Type));
            xData.Item("Geometry3DCount", Geometry3D != null ? Geometry3D.Count : 0);
            xData.Item("Planar3DCount", Planar3D != null ? Planar3D.Count : 0);

            if (Geometry3D != null)
            {
                for (int i = 0; i < Geometry3D.Count; ++i)
                {
                    // Stores clones, so later edits to this model's entities don't change the
                    // saved data.
                    xDoc.ArbitraryData["<!Tunnel>" + this.ID + "Geometry3D" + i.ToString()] = Geometry3D[i].Clone();
                }
            }
            if (Planar3D != null)
            {
                for (int i = 0; i < Planar3D.Count; ++i)
                {
                    xDoc.ArbitraryData["<!Tunnel>" + this.ID + "Planar3D" + i.ToString()] = Planar3D[i].Clone();
                }
            }

            xData.Item("TunnelSequenceID", base.ID);
            
            xData.Item("_SequencingCount", this._Sequences.Count);
            XObjectElement seqroot = new XObjectElement("SequenceDataTypeList", typeof(List<SequenceModel>));
            
            for (int i = 0; i < _Sequences.Count; i++)
            {
                Type type = this._Sequences[i].GetType();
                // Each child becomes a SequenceDataChunk. Its ValueType is the child's FileLabel,
                // or the CLR type name when the label is empty.
                XObjectElement seqdata = new XObjectElement("SequenceDataChunk", type);

                if (this._Sequences[i].FileLabel == "")
                    seqdata.ValueType = this._Sequences[i].GetType().ToString();
                else
                    seqdata.ValueType = this._Sequences[i].FileLabel;
                
                // Recurses, so the whole subtree ends up under this element and its entities in
                // the shared ArbitraryData.
                seqroot.Add(_Sequences[i].toXML(seqdata, xDoc));
            }
            xData.Add(seqroot);

            return xData;
        }

        protected void OnPreviewStagesChange(object sender, NotifyCollectionChangedEventArgs args)
        {
        }

        protected void OnStagesChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
        }

        /// <summary>
        /// Both entity lists must be non-null. Every entity receives the colour through
        /// Aux.DefaultTransparency.
        /// </summary>
        protected void UpdateGeometryColour(System.Windows.Media.Color colour)
        {
            foreach (var e in this.Planar3D)
            {
                e.Color = Aux.DefaultTransparency(colour);
            }
            foreach (var e in this.Geometry3D)
            {
                e.Color = Aux.DefaultTransparency(colour);
            }
        }

        /// <summary>
        /// Disposes and empties only Geometry3D. Planar3D is left untouched.
        /// </summary>
        public virtual void CleanUp()
        {
            if (Geometry3D == null)
                return;

            foreach (var e in Geometry3D)
            {
                e?.Dispose();
            }
            Geometry3D.Clear();
        }
        /// <summary>
        /// Walks up to 1000 parent links and stops at the first TunnelDesignModel or at a parent
        /// that is not a SequenceModel. For a node whose parent is a SequenceModel sitting directly
        /// under the tunnel, the walk takes one step. If no tunnel is reached, _Tunnel stays null.
        /// </summary>
        public void SetTunnel()
        {
            _Tunnel = null;

            int protection = 0;
            int protectionLen = 1000;

            object parent = _ParentModel;
            while (!(parent is TunnelDesignModel) && parent is SequenceModel)
            {
                if (protection >= protectionLen)
                    break;
                parent = (parent as SequenceModel)._ParentModel;
                ++protection;
            }
            if (parent is TunnelDesignModel)
                _Tunnel = parent as TunnelDesignModel;

        }
    }
}

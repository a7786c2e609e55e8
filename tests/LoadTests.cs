/*
 * Builds a load tree of one sequence that holds one load with install and removal stages. It
 * checks that the tree lists its load and resolves it, and that it writes nested
 * SequenceDataTypeList elements with their value types. It also checks that the tree clones into
 * another tunnel and gives null when cloned under the wrong kind of parent.
 */
using RFC;
using System.Linq;
using Xunit;
using static TunnelDesigner.Tests.World;

namespace TunnelDesigner.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadTree_ListsClonesAndWritesItsSequences()
        {
            var t = Tunnel();
            var c = new LoadCollectionModel("Loads", t);
            var seq = new LoadSequenceModel(c, "Bolts", "L1");
            c.AddSequence(seq);
            var install = new Stage();
            var remove = new Stage();
            seq.AddSequence(new LoadModel(seq, "Bolt") { InStage = install, RmStage = remove });

            Assert.Same(seq, c.LoadSequences.Single());
            Assert.Same(t.CADStagedProject.Loads[0], seq.LoadProperty);
            Assert.Equal("Bolt", seq.LoadSequence.Single().Name);

            var x = c.toXML(new XObjectElement("Loads", c.GetType()), new XDocumentWithMetadata());
            var chunk = x.ObjectElement("SequenceDataTypeList").ObjectElements().Single();
            Assert.Equal("LoadSequenceModel", chunk.ValueType);
            Assert.Equal("Bolts", chunk.Item("Name", ""));
            Assert.Equal("LoadModel", chunk.ObjectElement("SequenceDataTypeList").ObjectElements().Single().ValueType);

            var copy = (LoadCollectionModel)c.Clone(Tunnel());
            var load = copy.LoadSequences.Single().LoadSequence.Single();
            Assert.Equal("L1", copy.LoadSequences[0].LoadProperty.ID);
            // The clone keeps the same Stage objects, not copies.
            Assert.Same(install, load.InStage);
            Assert.Same(remove, load.RmStage);
            Assert.NotSame(seq, copy.LoadSequences[0]);

            // Each level is cloned under a parent of the wrong kind: the collection under a
            // sequence, the sequence under a tunnel and the load under a collection.
            Assert.Null(c.Clone(seq));
            Assert.Null(seq.Clone(t));
            Assert.Null(seq.LoadSequence[0].Clone(c));
        }
    }
}

/*
 * Builds the position tree: SegmentNode holds child segments ordered by id, and SegmentData is a
 * leaf carrying quantity, unit price and VAT. Prices are summed bottom-up through GetTotalPrice,
 * and ids are read root-first into dot-separated strings. CreateNewChild uses a
 * PositionDefinition, indexed by LevelIndex, to generate the next id at each level and creates
 * intermediate nodes down to a new leaf. AddChild sets LevelIndex from the parent's level, and
 * deleting a node also removes ancestors that become empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Inventory.Positions
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
    public abstract class Segment
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id { get; private set; }
        /// <summary>
        /// Numeric value of Id, meaningful only when IsIdNumber is true.
        /// </summary>
        int _Id { get; set; }
        public string Title { get; set; }
        bool IsIdNumber = false;
        public string Description { get; set; } = "";
        /// <summary>
        /// 0 is LV-Ebene.
        /// </summary>
        /// <value>The index of the level.</value>
        public int LevelIndex { get; set; } = 0;
        #region Debug
        private string DebuggerDisplay
        {
            get
            {
                return "Type: " + this.GetType().Name + " Name: " + GetIdPrefix() + " ";
            }
        }
        #endregion
        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public SegmentNode Parent { get; set; } = null;
        public static readonly char SegmentSeparator = '.';

        protected Segment(string id, SegmentNode parent)
        {
            Id = id;
            int temp;
            IsIdNumber = int.TryParse(id, out temp);
            if (IsIdNumber) _Id = temp;
            Parent = parent;
        }

        /// <summary>
        /// Copies the id and texts but not Parent, which stays null.
        /// </summary>
        protected Segment(Segment source)
        {
            Id = source.Id;
            _Id = source._Id;
            IsIdNumber = source.IsIdNumber;
            Title = source.Title;
            Description = source.Description;
            LevelIndex = source.LevelIndex;
        }

        /// <summary>
        /// Recurses to the root first, so a leaf a under 0002 under 01 yields 01.0002.a.
        /// </summary>
        public string GetIdPrefix()
        {
            var s = Id;
            if (Parent != null)
                s = Parent.GetIdPrefix() + SegmentSeparator + s;
            return s;
        }

        /// <summary>
        /// Compares numerically only when both ids parse as integers, so 9 sorts before 10;
        /// otherwise it falls back to string comparison, where 10 sorts before 9.
        /// </summary>
        public int CompareIdTo(Segment s1)
        {
            if (IsIdNumber)
            {
                int temp;
                var isValid = Int32.TryParse(s1.Id, out temp);
                if (isValid)
                {
                    return _Id.CompareTo(temp);
                }
            }
            return Id.CompareTo(s1.Id);
        }

        public abstract int GetDepth();
        public abstract double GetTotalPrice();
        public abstract Segment Clone(SegmentNode parent);
    }

    public class SegmentData : Segment
    {
        public double TotalPriceNoTax => Quantity * UnitPrice;
        /// <summary>
        /// Example: Quantity 2, UnitPrice 10 and VatPercent 19 give 20 without tax, 3.8 tax and a
        /// TotalPrice of 23.8.
        /// </summary>
        public double TotalTax => Quantity * UnitPrice * (VatPercent / 100.0);
        public double TotalPrice => TotalPriceNoTax + TotalTax;
        public double Quantity { get; set; } = 0.0;
        public string UnitOfMeasurement { get; set; } = "";
        public double UnitPrice { get; set; } = 0.0;
        public double VatPercent { get; set; } = 0.0;

        public SegmentData(string id, SegmentNode parent) : base(id, parent) { }

        /// <summary>
        /// parent is dereferenced, so it must not be null. AddChild sets LevelIndex from the
        /// parent, and the following line overwrites it with the original's level.
        /// </summary>
        public override Segment Clone(SegmentNode parent)
        {
            var data = new SegmentData(Id, parent);
            parent.AddChild(data);
            data.LevelIndex = LevelIndex;
            data.Title = Title;
            data.Description = Description;
            data.Quantity = Quantity;
            data.VatPercent = VatPercent;
            data.UnitOfMeasurement = UnitOfMeasurement;
            data.UnitPrice = UnitPrice;
            return data;
        }

        /// <summary>
        /// Returns a hierarchical id, separated by dot.
        /// </summary>
        /// <returns></returns>
        public string GetPositionId()
        {
            // Produces the same string as GetIdPrefix but needs a non-null Parent, since the
            // recursion starts there and reads its Parent.
            var stringBuilder = new StringBuilder();
            CreatePositionRecursive(stringBuilder, Parent);
            stringBuilder.Append(SegmentSeparator);
            stringBuilder.Append(Id);
            return stringBuilder.ToString();
        }

        void CreatePositionRecursive(StringBuilder b, Segment s)
        {
            if (s.Parent != null)
            {
                CreatePositionRecursive(b, s.Parent);
                b.Append(SegmentSeparator);
            }
            b.Append(s.Id);
        }

        public override double GetTotalPrice()
        {
            return TotalPrice;
        }

        /// <summary>
        /// A leaf counts as one level, so a node's depth is the number of levels from itself down
        /// to its first leaf.
        /// </summary>
        public override int GetDepth()
        {
            return 1;
        }
    }

    public class SegmentNode : Segment
    {
        public IEnumerable<Segment> Children => ChildSegments;
        /// <summary>
        /// Kept sorted by CompareIdTo through AddChild.
        /// </summary>
        List<Segment> ChildSegments = new List<Segment>();

        public SegmentNode(string id, SegmentNode parent) : base(id, parent) { }

        /// <summary>
        /// Inserts before the first child whose id is greater or equal, keeping the list ordered:
        /// children 01, 03 plus 02 become 01, 02, 03. Equal ids are allowed and go before the
        /// existing one. Only the added segment's LevelIndex is updated, not those of its
        /// descendants.
        /// </summary>
        public void AddChild(Segment seg)
        {
            var inserted = false;
            for (int i = 0; i < ChildSegments.Count; i++)
            {
                var current = ChildSegments[i];
                if (seg.CompareIdTo(current) <= 0)
                {
                    ChildSegments.Insert(i, seg);
                    inserted = true;
                    break;
                }
            }
            if (!inserted)
                ChildSegments.Add(seg);
            seg.LevelIndex = LevelIndex + 1;
        }

        /// <summary>
        /// Children.Last() holds the highest id because the list is sorted, and the definition
        /// entry at LevelIndex + 1 turns it into the next id; a childless node starts at that
        /// entry's StartValue. Example with three segments called on a level-0 node: a SegmentNode
        /// is created at level 1, and its recursive call creates and returns a SegmentData at level
        /// 2.
        /// </summary>
        public Segment CreateNewChild(Definitions.PositionDefinition definition)
        {
            string nextSegmentId = "";
            if (Children.Any())
            {
                nextSegmentId = Children.Last().Id;
                nextSegmentId = definition.Segments[LevelIndex + 1].GetNextValue(nextSegmentId);
            }
            else
            {
                nextSegmentId = definition.Segments[LevelIndex + 1].StartValue;
            }

            Segment result = null;
            if (definition.NumberOfSegments > LevelIndex + 2)
            {
                var newSegment = new SegmentNode(nextSegmentId, this);
                // AddChild must run before the recursive call, because it sets the LevelIndex that
                // the recursion uses to pick its segment definition.
                AddChild(newSegment);
                result = newSegment.CreateNewChild(definition);
            }
            else
            {
                var newSegment = new SegmentData(nextSegmentId, this);
                result = newSegment;
                AddChild(newSegment);
            }
            return result;
        }

        /// <summary>
        /// Deletes this node.
        /// </summary>
        public void DeleteNode()
        {
            // Clears the whole subtree first, then detaches this node; ancestors left without
            // children are removed in turn.
            DeleteDownstreamNodesRecursively();
            if (Parent != null)
                Parent.ChildNodeDeleted(this);
        }

        /// <summary>
        /// Deletes all downstream SegmendNodes recursively.
        /// </summary>
        void DeleteDownstreamNodesRecursively()
        {
            foreach (var node in ChildSegments)
            {
                if (node is SegmentNode segmentNode)
                    segmentNode.DeleteDownstreamNodesRecursively();
            }
            ChildSegments.Clear();
        }

        /// <summary>
        /// For removing empty children with recursive child deletion.
        /// </summary>
        /// <param name="node">The node.</param>
        public void ChildNodeDeleted(Segment node)
        {
            // The cascade stops at a node without a Parent, so the root stays even when emptied.
            ChildSegments.Remove(node);
            if (ChildSegments.Count == 0 && Parent != null)
                Parent.ChildNodeDeleted(this);
        }

        /// <summary>
        /// Follows only the first child; Enumerable.First throws InvalidOperationException on a
        /// node with no children.
        /// </summary>
        public override int GetDepth()
        {
            return Children.First().GetDepth() + 1;
        }

        /// <summary>
        /// A node without children contributes 0.
        /// </summary>
        public override double GetTotalPrice()
        {
            double price = 0.0;
            foreach (var child in Children)
                price += child.GetTotalPrice();
            return price;
        }

        /// <summary>
        /// Deep copy: each child's Clone attaches itself to the new node through AddChild. With a
        /// null parent the copy becomes a detached root; LevelIndex is copied from the original
        /// after AddChild has set it.
        /// </summary>
        public override Segment Clone(SegmentNode parent)
        {
            var newParent = new SegmentNode(Id, parent);
            if (parent != null)
                parent.AddChild(newParent);
            newParent.LevelIndex = LevelIndex;
            newParent.Title = Title;
            newParent.Description = Description;
            foreach (var child in Children)
            {
                var newChild = child.Clone(newParent);
            }
            return newParent;
        }
    }
}

using Inventory.Positions.Definitions;
using MyLog;
using MyUtilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.Positions
{
    /// <summary>
    /// Main manager on positions - positions structure or similar are included here
    /// </summary>
    public class PositionsManager
    {
        #region fields
        private List<SegmentNode> segments = new List<SegmentNode>();

        /// <summary>
        /// Defaults to the creation time; _ProjectDateSet records whether a date was actually
        /// assigned.
        /// </summary>
        private DateTime _ProjectDate = DateTime.Now;
        private bool _ProjectDateSet = false;
        #endregion

        /// <summary>
        /// Collection for first level of nodes.
        /// </summary>
        public IEnumerable<Segment> FirstSegmentsCollection
        {
            get => segments;
        }


        #region general Properties
        public string ServiceInfo
        {
            get; set;
        }
        public DateTime ProjectDate
        {
            get { return _ProjectDate; }
            set
            {
                _ProjectDate = value;
                _ProjectDateSet = true;
            }
        }
        /// <summary>
        /// EUR is used only when nothing assigns Currency; the XML loader always assigns it, with
        /// an empty string when the element is missing.
        /// </summary>
        public string Currency { get; set; } = "EUR";
        public string ProjectDescription { get; set; }
        public string ProjectName { get; set; }
        public string PurchaserName { get; set; }
        public string CompanyName { get; set; }
        #endregion

        /// <summary>
        /// Positions groups.
        /// </summary>
        public List<PositionGroup> Groups { get; private set; } = new List<PositionGroup>();


        /// <summary>
        /// Create a cloned copy of manager and return it.
        /// </summary>
        /// <returns>Clone of the current instance and the underlying data.</returns>
        public PositionsManager Clone()
        {
            // Groups are not copied; the clone starts with an empty group list.
            var p = new PositionsManager();
            p.ServiceInfo = ServiceInfo;
            // The fields are copied directly so the clone keeps the original's date-set flag
            // instead of it being forced to true by the setter.
            p._ProjectDate = _ProjectDate;
            p._ProjectDateSet = _ProjectDateSet;
            p.ProjectDescription = ProjectDescription;
            p.ProjectName = ProjectName;
            p.PurchaserName = PurchaserName;
            p.CompanyName = CompanyName;
            p.Currency  = Currency;
            foreach (SegmentNode n in segments)
                p.AddSegment((SegmentNode)n.Clone(null));

            return p;
        }




        /// <summary>
        /// Adds a new segment to the existing collection. This is required before doing anything with positions.
        /// </summary>
        /// <param name="newSegment">created segment which should be assigned to local segments collection.</param>
        public void AddSegment(SegmentNode newSegment)
        {
            // find the index of new segment in ordered structure
            // this is only relevant for first level (zero level)
            int idealIndex = -1;

            // These results are unused; ordering comes from CompareIdTo.
            int idInt = 0;
            bool isInt = int.TryParse(newSegment.Id, out idInt);

            // Inserts before the first segment whose id is not greater, keeping the list sorted.
            // With ids 1, 3 and a new 2, the index is 1. An equal id goes before the existing one.
            for (int i = 0; i < segments.Count; i++)
            {
                SegmentNode current = segments[i];
                // compare the id of this segment with previous
                int compare = newSegment.CompareIdTo(current);
                if (compare > 0)
                    continue;
                // set the new segment index to
                idealIndex = i;
                break;
            }

            // if we have segment belonging to the end of struture - way
            if (idealIndex == -1)
                idealIndex = segments.Count;

            segments.Insert(idealIndex, newSegment);
            // Top-level segments are always level 0, whatever the reader set.
            newSegment.LevelIndex = 0;
        }

        /// <summary>
        /// Create a new position segment to add new position 
        /// </summary>
        /// <param name="definition">definition used to create the new segment</param>
        public Segment CreateNewSegment(PositionDefinition definition)
        {
            // next default structure step
            string nextId = "";
            // The next id follows the last, which is the highest in the sorted list; with no
            // segments the definition's start value is used.
            if (segments.Any())
            {
                // this means there is already atleast one segment
                nextId = segments.Last().Id;
                nextId = definition.Segments[0].GetNextValue(nextId);
            }
            else
                nextId = definition.Segments[0].StartValue;

            // add node to root collection
            SegmentNode f = new SegmentNode(nextId, null);
            AddSegment(f);

            // in this case the segment parent is always positions manager (null parameter)
            Segment newSegment = f.CreateNewChild(definition);
            return newSegment;
        }



        /// <summary>
        /// Delete a segment from xml structure. May delete in one of two ways:
        ///     a.  if this segment has child segments (called position group), the complete segment will be deleted
        //      b.  if it is data type, only data will be removed (other possibilities to be implemented)
        /// </summary>
        /// <param name="segment"></param>
        public void DeleteSegment(Segment segment)
        {
            SegmentData data = segment as SegmentData;
            SegmentNode node = segment as SegmentNode;
            if (node != null)
                node.DeleteNode();
            else if (null != data)
                data.Parent.ChildNodeDeleted(data);


            // at end we must verify that there are no empty positions groups, as required by the classification structure
            // scan the root segments
            SegmentNode toDelete = null;
            // Only one empty top-level segment is removed per call, and only at the top level.
            foreach (SegmentNode current in segments)
                if (!current.Children.Any())
                {
                    toDelete = current;
                    break;
                }
            // delete if something to delete
            if (toDelete != null)
                segments.Remove(toDelete);

        }

        /// <summary>
        /// returns all segments collection, both nodes and data
        /// </summary>
        /// <returns>all segments (both nodes and data) in collection</returns>
        public IEnumerable<Segment> GetAllSegments()
        {
            // Depth-first pre-order: each node comes before its children, in child order.
            List<Segment> res = new List<Segment>();
            foreach (SegmentNode node in segments)
            {
                RetrieveSubtree(node, res);
            }
            return res;
        }
        /// <summary>
        /// Recursively retrieve the elements of the subtree to a list return parameter.
        /// </summary>
        /// <param name="current">Current iteration segment instance</param>
        /// <param name="list">list to store results - this way we don't have to retrieve list from recursions and join them.</param>
        private void RetrieveSubtree(Segment current, List<Segment> list)
        {
            // add current to the list
            list.Add(current);
            SegmentNode node = current as SegmentNode;
            SegmentData data = current as SegmentData;

            if (node != null)
            {
                foreach(var c in node.Children)
                {
                    RetrieveSubtree(c, list);
                }
            }
            else if (data != null)
            {
              // nothing to do here... we can just go back
            }
        }

        /// <summary>
        /// Returns only segments that contain position data.
        /// </summary>
        /// <returns>Segments containing position data and not groups.</returns>
        public IEnumerable<SegmentData> GetAllSegmentData()
        {
            return GetAllSegments()
                .Where(x => x is SegmentData)
                .Select(x => (SegmentData)x)
                .ToList();
        }

        /// <summary>
        /// Returns segment data with given position.
        /// </summary>
        /// <param name="position">POsition separated by '.'.</param>
        /// <returns>Segment data containing positien if exists, and null otherwise.</returns>
        public SegmentData GetSegmentData(string position)
        {
            // Returns null when the path is missing or leads to a group node rather than position
            // data.
            return GetSegment(position.Split(Segment.SegmentSeparator)) as SegmentData;
        }

        public Segment GetSegment(string position)
        {
            return GetSegment(position.Split(Segment.SegmentSeparator));
        }

        public Segment GetSegment(params string[] ss)
        {
            // An empty string splits into one empty id, so that case reaches the search and
            // returns null only when no root has an empty id.
            if (ss.Length < 1)
                return null;
            string myId = ss[0];
            // first find if we have a valid root node
            foreach (SegmentNode node in segments)
            {
                // Only the first root with a matching id is searched; a duplicate id further on is
                // never reached.
                if (node.Id == myId)
                {
                    if (ss.Length == 1)     // current node is what we want
                        return node;
                    // go iteratively to the next node, shortening the array with segment we have popped from top
                    return GetSegmentRecursive(node,
                        ss.Skip(1).ToArray()
                    );
                }
            }
            // if we checked all node ando we still have nothing
            return null;

        }

        /// <summary>
        /// Recursively achieve the path of .Id segments.
        /// </summary>
        /// <param name="parent">Top parent.</param>
        /// <param name="path">Path of to specific segment.</param>
        /// <returns>Null if not found, otherwise found segment.</returns>
        public Segment GetSegmentRecursive(Segment parent, string[] path)
        {
            // verify that we are still in node state
            SegmentNode node = parent as SegmentNode;
            // The path continues past a data leaf, so it cannot resolve and null is returned.
            if (node == null)
                return null;

            // this segment must be assigned to myNode
            string myId = path[0];
            // first find if we have a valid root node
            foreach (Segment n in node.Children)
            {
                if (n.Id == myId)
                {
                    if (path.Length == 1)     // current node is what we want
                    {
                        return n;
                    }
                    // go iteratively to the next node, shortening the array with segment we have popped from top
                    return GetSegmentRecursive(n,
                        path.Skip(1).ToArray()
                    );
                }
            }
            // if we checked all node ando we still have nothing
            return null;

        }


        /// <summary>
        /// erify structure for some anomalities and perform repairs.
        /// </summary>
        public void CheckAndFixStructure()
        {
            // Scan structure with no nodes, if we find some: 
            //  1.)     remove node
            //  2.)     write log to the user
            List<SegmentNode> incompleteNodes = new List<SegmentNode>();
            // Collection finishes before any deletion, so the trees are not changed while they are
            // walked.
            foreach (SegmentNode node in segments)
                CheckStructure(node, incompleteNodes);

            // loop through fixing nodes and removing
            foreach (SegmentNode n in incompleteNodes)
            {
                MyTraceSource.Warning($"Position manager: node <{n.GetIdPrefix()}> on level {n.LevelIndex} does not have children!");
                // Deleting an empty node can leave its parent empty; that parent is found only by
                // a later call.
                n.DeleteNode();
            }

            // The user is told only the count; node ids and levels go to the log.
            if(incompleteNodes.Count > 0)
                MessageBox.Show($"Segment count of <{incompleteNodes.Count}> was deleted because positions were missing.\nCheck log for details.");
        }
        /// <summary>
        /// Check node recursivly.
        /// </summary>
        /// <param name="node">node to check (subtree is checked as well)</param>
        /// <param name="incompleteNodes">Incomplete node collection</param>
        private void CheckStructure(SegmentNode node, List<SegmentNode> incompleteNodes)
        {
            // Any group with no children counts as incomplete, at every level.
            if (!node.Children.Any())
            {
                incompleteNodes.Add(node);
            }

            // we do not need the actual conversion here - offering a wide range of parse errors, inheritance and IVisibilityProvedr problems
            foreach (Segment n in node.Children)
            {
                SegmentNode node2 = n as SegmentNode;
                if (node2 != null)
                    CheckStructure(node2, incompleteNodes);
            }
        }




        /// <summary>
        /// Formats the double value as a string for the GUI
        /// </summary>
        /// <param name="price">Double price value to be formated in nn,nnn.nn (arabian) format (thousand separator-decimal separator)</param>
        /// <returns>String formated price (for GUI)</returns>
        public static string FormatPrice(double price)
        {
            // Invariant culture always gives comma thousands and a dot decimal: 1234.5 becomes
            // "1,234.50". The leading 0 pads small values, so 5 becomes "05.00".
            return price.ToString("0,0.00", CultureInfo.InvariantCulture);
        }
    }
}

using System.Collections.Generic;
using System.Windows.Forms;
using MyControl;
using Xunit;

namespace Base.Tests
{
    /// <summary>
    /// The control is shown in a form (under Xvfb); a click goes in as mouse down and up at the
    /// node, through the tree's own hit test to its NodeMouseClick handler.
    /// </summary>
    public class TreeViewMultiselectTests
    {
        class ClickableTree : TreeViewMultiselect
        {
            public void Click(TreeNode node)
            {
                var e = new MouseEventArgs(MouseButtons.Left, 1, node.Bounds.X + 2, node.Bounds.Y + node.Bounds.Height / 2, 0);
                OnMouseDown(e);
                OnMouseUp(e);
                Application.DoEvents();
            }
        }

        static void WithTree(System.Action<ClickableTree, TreeNode, TreeNode, TreeNode> test)
        {
            using (var form = new Form())
            {
                var tree = new ClickableTree { Dock = DockStyle.Fill };
                var stations = tree.Nodes.Add("Stations");
                var s1 = stations.Nodes.Add("0+010");
                var s2 = stations.Nodes.Add("0+020");
                var other = tree.Nodes.Add("Other");
                tree.ExpandAll();
                form.Controls.Add(tree);
                form.Show();
                Application.DoEvents();
                test(tree, s1, s2, other);
            }
        }

        [Fact]
        public void ClickingLeafNodesTogglesThemInTheSelection()
        {
            WithTree((tree, s1, s2, other) =>
            {
                var afterSelect = 0;
                tree.AfterSelect += (s, e) => afterSelect++;

                tree.Click(s1);
                tree.Click(other);
                Assert.True(tree.IsNodeSelected(s1));
                Assert.Equal(new[] { s1, other }, tree.GetSelectedNodes());

                tree.Click(other);
                Assert.Equal(new[] { s1 }, tree.GetSelectedNodes());
                Assert.Equal(3, afterSelect); // the repeat click on the selected node raises it by hand
            });
        }

        [Fact]
        public void SelectionApiAndFixedSelection()
        {
            WithTree((tree, s1, s2, other) =>
            {
                tree.AddSelectedNodes(new List<TreeNode> { s2, other, s2 });
                tree.RemoveSelectedNodes(new List<TreeNode> { other, s1 });
                Assert.Equal(new[] { s2 }, tree.GetSelectedNodes());

                tree.FixedSelection = true;
                tree.Click(s1);
                Assert.Equal(new[] { s2 }, tree.GetSelectedNodes());

                tree.ClearSelectedNodes();
                Assert.Empty(tree.GetSelectedNodes());
            });
        }
    }
}

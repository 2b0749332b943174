/*
 * A TreeView that keeps its own set of toggled nodes alongside the built-in single SelectedNode.
 * Each node click flips the clicked node's membership in that set unless FixedSelection is true.
 * The public add, remove and clear methods edit the same set and then invalidate the control. The
 * owner-drawn painting reads the set: selected leaf nodes get SelectedBackColor, and nodes with
 * children keep BackColor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace MyControl
{
    [ToolboxBitmap(typeof(TreeView))]
    public class TreeViewMultiselect : TreeView
    {
        /// <summary>
        /// The constructor sets this to DefaultSelectedBackColor; it is used only for selected leaf
        /// nodes.
        /// </summary>
        public Color SelectedBackColor;
        /// <summary>
        /// Holds each node at most once, and is separate from TreeView.SelectedNode.
        /// </summary>
        private HashSet<TreeNode> selectedNodes;
        private TreeNode lastNode = null;

        public TreeViewMultiselect() : base()
        {
            FixedSelection = false;

            // With OwnerDrawText, DrawNode paints node text, so the highlight comes from
            // treeView_DrawNode.
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            DrawNode += new DrawTreeNodeEventHandler(treeView_DrawNode);
            NodeMouseClick += new TreeNodeMouseClickEventHandler(click_NodeMouseClick);

            selectedNodes = new HashSet<TreeNode>();

            SelectedBackColor = DefaultSelectedBackColor;
        }

        public Color DefaultSelectedBackColor { get { return Color.FromArgb(255, 201, 228, 253); } }
        public bool FixedSelection { get; set; }

        public List<TreeNode> GetSelectedNodes()
        {
            // Returns a new list, so changing it does not change the selection.
            return selectedNodes.ToList();
        }

        public bool IsNodeSelected(TreeNode node)
        {
            return selectedNodes.Contains(node);
        }

        public void AddSelectedNodes(List<TreeNode> nodes)
        {
            foreach (TreeNode node in nodes)
                if (!selectedNodes.Contains(node)) selectedNodes.Add(node);

            Invalidate();
        }

        public void RemoveSelectedNodes(List<TreeNode> nodes)
        {
            foreach (TreeNode node in nodes)
                if (selectedNodes.Contains(node)) selectedNodes.Remove(node);

            Invalidate();
        }

        public void ClearSelectedNodes()
        {
            selectedNodes.Clear();

            Invalidate();
        }

        private void treeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            int x = e.Bounds.X;
            if (x == -1) // node isn't being displayed because parent node is collapsed
                return;

            int y = e.Bounds.Y;
            int w = e.Bounds.Width;
            // Extends the background fill one pixel below the node bounds.
            int h = e.Bounds.Height + 1;

            Brush backBrush;

            // Only nodes without children are highlighted, so a selected parent looks unselected.
            if (selectedNodes.Contains(e.Node) && e.Node.Nodes.Count == 0)
                backBrush = new SolidBrush(SelectedBackColor);
            else
                backBrush = new SolidBrush(BackColor);

            e.Graphics.FillRectangle(
                backBrush,
                new Rectangle(x, y, w, h)
            );

            Brush foreBrush = new SolidBrush(ForeColor);
            Font font = e.Node.NodeFont;
            // Nodes without their own font fall back to the control's Font.
            if (font == null) font = Font;

            e.Graphics.DrawString(
                e.Node.Text,
                font,
                foreBrush,
                new PointF(x, y)
            );
        }

        private void click_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (FixedSelection) return;

            if (selectedNodes.Contains(e.Node))
            {
                selectedNodes.Remove(e.Node);
            }
            else
            {
                selectedNodes.Add(e.Node);
            }

            // Invalidates only on the first click or on a repeat click of the same node.
            if (lastNode == e.Node || lastNode == null) Invalidate();
            lastNode = e.Node;

            // Raises AfterSelect when the clicked node is already SelectedNode, so handlers still
            // see the toggle.
            if (SelectedNode == e.Node) OnAfterSelect(new TreeViewEventArgs(e.Node));
        }
    }
}

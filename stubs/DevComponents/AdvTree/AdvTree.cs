// Stand-in for DevComponents DotNetBar's AdvTree (commercial, not available here): a tree with columns,
// drawn by a WinForms ListView in details view, each visible node one row indented under its parent.
// Written from the program's own calls only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.AdvTree
{
    public enum eNodeExpandVisibility
    {
        /// <summary>The expand button shows when the node has child nodes.</summary>
        Auto,
        /// <summary>The expand button always shows.</summary>
        Visible
    }

    public enum eSelectionStyle
    {
        FullRowSelect
    }

    public delegate void TreeNodeMouseEventHandler(object sender, TreeNodeMouseEventArgs e);

    public class TreeNodeMouseEventArgs : EventArgs
    {
        public TreeNodeMouseEventArgs(Node node, MouseButtons button)
        {
            Node = node;
            Button = button;
        }

        public Node Node { get; private set; }

        public MouseButtons Button { get; private set; }
    }

    /// <summary>The look of the lines joining child nodes to their parent.</summary>
    public class NodeConnector : Component
    {
        public Color LineColor { get; set; }
    }

    /// <summary>The nodes selected in a tree.</summary>
    public class SelectedNodeCollection : IEnumerable<Node>
    {
        private readonly ListView _list;

        internal SelectedNodeCollection(ListView list)
        {
            _list = list;
        }

        public int Count
        {
            get { return _list.SelectedItems.Count; }
        }

        /// <summary>Deselects every node.</summary>
        public void Clear()
        {
            _list.SelectedItems.Clear();
        }

        public IEnumerator<Node> GetEnumerator()
        {
            List<Node> nodes = new List<Node>();
            foreach (ListViewItem item in _list.SelectedItems)
            {
                nodes.Add((Node)item.Tag);
            }
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A multi-column tree. Changes to nodes, cells and columns show at once, or at EndUpdate/EndInit
    /// while an update or initialisation is under way. A click on a node raises NodeClick (and
    /// MouseClick); a click on its expand button, or a double click, expands or collapses it.
    /// </summary>
    public class AdvTree : Control, ISupportInitialize
    {
        private const int ExpandImage = 0;
        private const int CollapseImage = 1;

        private readonly ListView _list = new ListView();
        private readonly Dictionary<Node, ListViewItem> _rows = new Dictionary<Node, ListViewItem>();
        private int _updateCount;
        private int _initCount;
        private Node _ensureVisible;
        private ElementStyle _nodeStyle;
        private eSelectionStyle _selectionBoxStyle;

        public AdvTree()
        {
            Nodes = new NodeCollection(this, null);
            Columns = new ColumnHeaderCollection(this);
            SelectedNodes = new SelectedNodeCollection(_list);
            Styles = new List<ElementStyle>();
            BackgroundStyle = new ElementStyle();

            _list.View = View.Details;
            _list.HideSelection = false;
            _list.Dock = DockStyle.Fill;
            _list.SmallImageList = CreateExpandImages();
            _list.MouseClick += List_MouseClick;
            _list.MouseDoubleClick += List_MouseDoubleClick;
            Controls.Add(_list);
        }

        public NodeCollection Nodes { get; private set; }

        public ColumnHeaderCollection Columns { get; private set; }

        public SelectedNodeCollection SelectedNodes { get; private set; }

        /// <summary>
        /// Neither Styles nor BackgroundStyle is read anywhere in this stub, so setting them
        /// changes nothing on screen, unlike AdvTree, which paints the control and its nodes with
        /// these styles.
        /// </summary>
        public List<ElementStyle> Styles { get; private set; }

        public ElementStyle BackgroundStyle { get; private set; }

        /// <summary>The style of the nodes' text; its TextColor colours the rows.</summary>
        public ElementStyle NodeStyle
        {
            get { return _nodeStyle; }
            set
            {
                _nodeStyle = value;
                if (value != null && !value.TextColor.IsEmpty)
                {
                    _list.ForeColor = value.TextColor;
                }
            }
        }

        /// <summary>
        /// Only stored: this stub draws no connector lines between parent and child rows, unlike
        /// AdvTree, which draws the lines the connector describes.
        /// </summary>
        public NodeConnector NodesConnector { get; set; }

        public eSelectionStyle SelectionBoxStyle
        {
            get { return _selectionBoxStyle; }
            set
            {
                _selectionBoxStyle = value;
                _list.FullRowSelect = value == eSelectionStyle.FullRowSelect;
            }
        }

        public bool MultiSelect
        {
            get { return _list.MultiSelect; }
            set { _list.MultiSelect = value; }
        }

        /// <summary>Draws lines between the rows.</summary>
        public bool GridRowLines
        {
            get { return _list.GridLines; }
            set { _list.GridLines = value; }
        }

        /// <summary>
        /// Only stored: rows here never highlight under the mouse, unlike AdvTree, where
        /// HotTracking highlights the node the pointer is over.
        /// </summary>
        public bool HotTracking { get; set; }

        public bool MultiNodeDragDropAllowed { get; set; }

        public string PathSeparator { get; set; }

        /// <summary>Kept as given; this stand-in has no licensing of its own.</summary>
        public string LicenseKey { get; set; }

        public override bool Focused
        {
            get { return base.Focused || _list.Focused; }
        }

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            if (_updateCount > 0)
            {
                _updateCount--;
            }
            OnNodesChanged();
        }

        void ISupportInitialize.BeginInit()
        {
            _initCount++;
        }

        void ISupportInitialize.EndInit()
        {
            if (_initCount > 0)
            {
                _initCount--;
            }
            OnColumnsChanged();
        }

        public event TreeNodeMouseEventHandler NodeClick;

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            _list.BackColor = BackColor;
        }

        internal void EnsureVisible(Node node)
        {
            _ensureVisible = node;
            OnNodesChanged();
        }

        internal void UpdateColumn(ColumnHeader column)
        {
            int index = Columns.IndexOf(column);
            if (index >= 0 && index < _list.Columns.Count)
            {
                _list.Columns[index].Text = column.Text;
                _list.Columns[index].Width = ColumnWidth(column);
            }
        }

        internal void OnColumnsChanged()
        {
            if (_initCount > 0)
            {
                return;
            }
            _list.Columns.Clear();
            foreach (ColumnHeader column in Columns)
            {
                _list.Columns.Add(column.Text, ColumnWidth(column));
            }
            OnNodesChanged();
        }

        private static int ColumnWidth(ColumnHeader column)
        {
            // -2 makes a ListView column as wide as its header text
            return column.Width.Absolute > 0 ? column.Width.Absolute : -2;
        }

        /// <summary>Rebuilds the rows from the nodes, keeping the selection.</summary>
        internal void OnNodesChanged()
        {
            if (_updateCount > 0 || _initCount > 0)
            {
                return;
            }

            List<Node> selected = new List<Node>(SelectedNodes);
            _list.BeginUpdate();
            _list.Items.Clear();
            _rows.Clear();
            AddRows(Nodes, 0);
            foreach (Node node in selected)
            {
                ListViewItem row;
                if (_rows.TryGetValue(node, out row))
                {
                    row.Selected = true;
                }
            }
            _list.EndUpdate();

            ListViewItem visibleRow;
            if (_ensureVisible != null && _rows.TryGetValue(_ensureVisible, out visibleRow))
            {
                visibleRow.EnsureVisible();
            }
            _ensureVisible = null;
        }

        private void AddRows(NodeCollection nodes, int level)
        {
            foreach (Node node in nodes)
            {
                if (!node.Visible)
                {
                    continue;
                }

                ListViewItem row = new ListViewItem(node.Text ?? string.Empty);
                for (int i = 1; i < _list.Columns.Count; i++)
                {
                    row.SubItems.Add(i < node.Cells.Count ? node.Cells[i].Text ?? string.Empty : string.Empty);
                }
                row.IndentCount = level;
                row.ImageIndex = node.HasExpandButton ? (node.Expanded ? CollapseImage : ExpandImage) : -1;
                row.Tag = node;
                _list.Items.Add(row);
                _rows[node] = row;

                if (node.Expanded)
                {
                    AddRows(node.Nodes, level + 1);
                }
            }
        }

        private static ImageList CreateExpandImages()
        {
            ImageList images = new ImageList();
            images.ImageSize = new Size(16, 16);
            images.Images.Add(DrawExpandButton(true));
            images.Images.Add(DrawExpandButton(false));
            return images;
        }

        private static Bitmap DrawExpandButton(bool plus)
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                g.FillRectangle(Brushes.White, 3, 3, 9, 9);
                g.DrawRectangle(Pens.Gray, 3, 3, 9, 9);
                g.DrawLine(Pens.Black, 5, 7, 10, 7);
                if (plus)
                {
                    g.DrawLine(Pens.Black, 7, 5, 7, 10);
                }
            }
            return bitmap;
        }

        private Node NodeAt(Point location)
        {
            ListViewItem row = _list.HitTest(location).Item;
            return row != null ? (Node)row.Tag : null;
        }

        private void List_MouseClick(object sender, MouseEventArgs e)
        {
            Node node = NodeAt(e.Location);
            if (node != null)
            {
                if (e.Button == MouseButtons.Left && node.HasExpandButton &&
                    _rows[node].GetBounds(ItemBoundsPortion.Icon).Contains(e.Location))
                {
                    node.Expanded = !node.Expanded;
                }
                if (NodeClick != null)
                {
                    NodeClick(this, new TreeNodeMouseEventArgs(node, e.Button));
                }
            }
            OnMouseClick(e);
        }

        private void List_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Node node = NodeAt(e.Location);
            if (node != null && e.Button == MouseButtons.Left && node.HasExpandButton)
            {
                node.Expanded = !node.Expanded;
            }
            OnMouseDoubleClick(e);
        }
    }
}

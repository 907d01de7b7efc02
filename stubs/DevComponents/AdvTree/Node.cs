// Stand-in for DevComponents DotNetBar's AdvTree (commercial, not available here): a node of the tree,
// its cells and the collections holding them. Written from the program's own calls only.
using System.Collections;
using System.Collections.Generic;

namespace DevComponents.AdvTree
{
    /// <summary>
    /// A row of the tree. A new node owns one cell, Cells[0], which is its Text and shows under the
    /// first column; further cells show under the following columns.
    /// </summary>
    public class Node
    {
        private bool _visible = true;
        private bool _expanded;
        private eNodeExpandVisibility _expandVisibility;

        public Node()
        {
            Cells = new CellCollection(this);
            Cells.Add(new Cell());
            Nodes = new NodeCollection(null, this);
        }

        public CellCollection Cells { get; private set; }

        /// <summary>The child nodes, shown indented under this one while it is expanded.</summary>
        public NodeCollection Nodes { get; private set; }

        /// <summary>The node this one is a child of; null for a root node or a node in no tree.</summary>
        public Node Parent { get; internal set; }

        public object Tag { get; set; }

        public string Text
        {
            get { return Cells[0].Text; }
            set { Cells[0].Text = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; OnChanged(); }
        }

        /// <summary>Whether the child nodes are shown; toggled by clicking the expand button.</summary>
        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; OnChanged(); }
        }

        public eNodeExpandVisibility ExpandVisibility
        {
            get { return _expandVisibility; }
            set { _expandVisibility = value; OnChanged(); }
        }

        /// <summary>Expands the node's parents and scrolls the tree so that the node is in view.</summary>
        public void EnsureVisible()
        {
            for (Node parent = Parent; parent != null; parent = parent.Parent)
            {
                parent._expanded = true;
            }
            AdvTree tree = Tree;
            if (tree != null)
            {
                tree.EnsureVisible(this);
            }
        }

        internal NodeCollection Collection { get; set; }

        internal AdvTree Tree
        {
            get { return Collection != null ? Collection.Tree : null; }
        }

        internal bool HasExpandButton
        {
            get { return ExpandVisibility == eNodeExpandVisibility.Visible || Nodes.Count > 0; }
        }

        internal void OnChanged()
        {
            AdvTree tree = Tree;
            if (tree != null)
            {
                tree.OnNodesChanged();
            }
        }
    }

    /// <summary>The text a node shows under one column.</summary>
    public class Cell
    {
        private string _text = string.Empty;

        public Cell()
        {
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                if (Node != null)
                {
                    Node.OnChanged();
                }
            }
        }

        internal Node Node { get; set; }
    }

    public class CellCollection
    {
        private readonly List<Cell> _cells = new List<Cell>();
        private readonly Node _node;

        internal CellCollection(Node node)
        {
            _node = node;
        }

        public int Count
        {
            get { return _cells.Count; }
        }

        public Cell this[int index]
        {
            get { return _cells[index]; }
        }

        public int Add(Cell cell)
        {
            cell.Node = _node;
            _cells.Add(cell);
            _node.OnChanged();
            return _cells.Count - 1;
        }
    }

    /// <summary>The root nodes of a tree or the child nodes of a node.</summary>
    public class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> _nodes = new List<Node>();
        private readonly AdvTree _tree;
        private readonly Node _owner;

        internal NodeCollection(AdvTree tree, Node owner)
        {
            _tree = tree;
            _owner = owner;
        }

        internal AdvTree Tree
        {
            get { return _tree ?? (_owner != null ? _owner.Tree : null); }
        }

        public int Count
        {
            get { return _nodes.Count; }
        }

        public Node this[int index]
        {
            get { return _nodes[index]; }
        }

        public int Add(Node node)
        {
            if (node.Collection != null)
            {
                node.Collection.Remove(node);
            }
            node.Parent = _owner;
            node.Collection = this;
            _nodes.Add(node);
            Changed();
            return _nodes.Count - 1;
        }

        public void Remove(Node node)
        {
            if (_nodes.Remove(node))
            {
                node.Parent = null;
                node.Collection = null;
                Changed();
            }
        }

        public void Clear()
        {
            foreach (Node node in _nodes)
            {
                node.Parent = null;
                node.Collection = null;
            }
            _nodes.Clear();
            Changed();
        }

        private void Changed()
        {
            AdvTree tree = Tree;
            if (tree != null)
            {
                tree.OnNodesChanged();
            }
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

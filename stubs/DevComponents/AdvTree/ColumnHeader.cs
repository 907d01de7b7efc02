// Stand-in for DevComponents DotNetBar's AdvTree (commercial, not available here): the tree's column
// headers. Written from the program's own calls only.
using System.Collections;
using System.Collections.Generic;

namespace DevComponents.AdvTree
{
    /// <summary>A column of the tree: its header text, a name to find it by, and its width.</summary>
    public class ColumnHeader
    {
        private string _text = string.Empty;

        public ColumnHeader()
        {
            Width = new ColumnWidth(this);
        }

        public string Name { get; set; }

        /// <summary>Identifies the column whatever its header text says.</summary>
        public string ColumnName { get; set; }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                Changed();
            }
        }

        public ColumnWidth Width { get; private set; }

        internal AdvTree Tree { get; set; }

        internal void Changed()
        {
            if (Tree != null)
            {
                Tree.UpdateColumn(this);
            }
        }
    }

    /// <summary>The width of a column; an Absolute of 0 sizes the column to its header.</summary>
    public class ColumnWidth
    {
        private readonly ColumnHeader _column;
        private int _absolute;

        internal ColumnWidth(ColumnHeader column)
        {
            _column = column;
        }

        /// <summary>The width in pixels.</summary>
        public int Absolute
        {
            get { return _absolute; }
            set
            {
                _absolute = value;
                _column.Changed();
            }
        }
    }

    public class ColumnHeaderCollection : IEnumerable<ColumnHeader>
    {
        private readonly List<ColumnHeader> _columns = new List<ColumnHeader>();
        private readonly AdvTree _tree;

        internal ColumnHeaderCollection(AdvTree tree)
        {
            _tree = tree;
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        public ColumnHeader this[int index]
        {
            get { return _columns[index]; }
        }

        internal int IndexOf(ColumnHeader column)
        {
            return _columns.IndexOf(column);
        }

        public int Add(ColumnHeader column)
        {
            column.Tree = _tree;
            _columns.Add(column);
            _tree.OnColumnsChanged();
            return _columns.Count - 1;
        }

        public IEnumerator<ColumnHeader> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

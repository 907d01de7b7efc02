using System;
using System.Windows.Forms;

namespace Welretix.UI
{
    /// <summary>
    /// A ListView in details view whose sub items can be edited in place: a click (or a double click
    /// when DoubleClickActivation is set) on a cell raises SubItemClicked, the handler passes an
    /// editor control to StartEditing, which lays it over the cell, and the edit ends with Enter
    /// (accepted), Escape (cancelled) or when the editor loses the focus (accepted), raising
    /// SubItemEndEditing.
    /// </summary>
    public class ListViewEx : ListView
    {
        private Control _editor;
        private ListViewItem _editItem;
        private int _editSubItem = -1;

        public ListViewEx()
        {
            View = View.Details;
        }

        /// <summary>
        /// When set, a cell is activated by a double click rather than a single click.
        /// </summary>
        public bool DoubleClickActivation { get; set; }

        /// <summary>
        /// Raised when a sub item is activated by the mouse.
        /// </summary>
        public event SubItemEventHandler SubItemClicked;

        /// <summary>
        /// Raised when the in-place edit of a sub item ends; unless the handler cancels it, the
        /// sub item then shows DisplayText.
        /// </summary>
        public event SubItemEndEditingEventHandler SubItemEndEditing;

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!DoubleClickActivation && e.Button == MouseButtons.Left)
            {
                ActivateSubItemAt(e.Location);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (DoubleClickActivation && e.Button == MouseButtons.Left)
            {
                ActivateSubItemAt(e.Location);
            }
        }

        private void ActivateSubItemAt(System.Drawing.Point location)
        {
            ListViewHitTestInfo hit = HitTest(location);
            if (hit.Item == null)
            {
                return;
            }

            int subItem = hit.SubItem != null ? hit.Item.SubItems.IndexOf(hit.SubItem) : GetSubItemAt(hit.Item, location.X);
            if (subItem >= 0 && SubItemClicked != null)
            {
                SubItemClicked(this, new SubItemEventArgs(hit.Item, subItem));
            }
        }

        /// <summary>
        /// Finds the column under x by walking the columns in display order.
        /// </summary>
        private int GetSubItemAt(ListViewItem item, int x)
        {
            int left = item.GetBounds(ItemBoundsPortion.Entire).Left;
            foreach (ColumnHeader column in GetColumnsInDisplayOrder())
            {
                if (x >= left && x < left + column.Width)
                {
                    return column.Index < item.SubItems.Count ? column.Index : -1;
                }
                left += column.Width;
            }
            return -1;
        }

        private ColumnHeader[] GetColumnsInDisplayOrder()
        {
            ColumnHeader[] columns = new ColumnHeader[Columns.Count];
            foreach (ColumnHeader column in Columns)
            {
                columns[column.DisplayIndex] = column;
            }
            return columns;
        }

        /// <summary>
        /// The bounds of a cell, in the list's client coordinates.
        /// </summary>
        private System.Drawing.Rectangle GetSubItemBounds(ListViewItem item, int subItem)
        {
            System.Drawing.Rectangle row = item.GetBounds(ItemBoundsPortion.Entire);
            int left = row.Left;
            foreach (ColumnHeader column in GetColumnsInDisplayOrder())
            {
                if (column.Index == subItem)
                {
                    return new System.Drawing.Rectangle(left, row.Top, column.Width, row.Height);
                }
                left += column.Width;
            }
            return System.Drawing.Rectangle.Empty;
        }

        /// <summary>
        /// Places the editor over the sub item, fills it with the sub item's text (a combo box with
        /// an item already selected keeps it) and gives it the focus.
        /// </summary>
        public void StartEditing(Control editor, ListViewItem item, int subItem)
        {
            EndEditing(true);
            if (editor == null || item == null || subItem < 0 || subItem >= item.SubItems.Count)
            {
                return;
            }

            item.EnsureVisible();
            System.Drawing.Rectangle bounds = GetSubItemBounds(item, subItem);
            if (bounds.Left < 0)
            {
                bounds.Width += bounds.Left;
                bounds.X = 0;
            }
            if (bounds.Right > ClientSize.Width)
            {
                bounds.Width = ClientSize.Width - bounds.Left;
            }

            // Laid over the list from its parent: Mono keeps a list's own child controls under the
            // rows it draws once they are shown again, so the editor would open unseen.
            Control host = Parent ?? this;
            if (editor.Parent != host)
            {
                host.Controls.Add(editor);
            }
            bounds.Offset(host.PointToClient(PointToScreen(System.Drawing.Point.Empty)));
            editor.Bounds = bounds;
            ComboBox comboBox = editor as ComboBox;
            if (comboBox == null || comboBox.SelectedIndex < 0)
            {
                editor.Text = item.SubItems[subItem].Text;
            }

            _editor = editor;
            _editItem = item;
            _editSubItem = subItem;

            editor.Leave += Editor_Leave;
            editor.KeyPress += Editor_KeyPress;
            editor.Visible = true;
            editor.BringToFront();
            editor.Focus();
        }

        /// <summary>
        /// Ends the current in-place edit, if any: raises SubItemEndEditing with the editor's text
        /// (acceptChanges) or the sub item's own text, and writes the result back unless cancelled.
        /// </summary>
        public void EndEditing(bool acceptChanges)
        {
            if (_editor == null)
            {
                return;
            }

            Control editor = _editor;
            ListViewItem item = _editItem;
            int subItem = _editSubItem;
            _editor = null;
            _editItem = null;
            _editSubItem = -1;

            editor.Leave -= Editor_Leave;
            editor.KeyPress -= Editor_KeyPress;

            string text = acceptChanges ? editor.Text : item.SubItems[subItem].Text;
            SubItemEndEditingEventArgs e = new SubItemEndEditingEventArgs(item, subItem, text, !acceptChanges);
            if (SubItemEndEditing != null)
            {
                SubItemEndEditing(this, e);
            }
            if (!e.Cancel)
            {
                item.SubItems[subItem].Text = e.DisplayText;
            }

            editor.Visible = false;
        }

        private void Editor_Leave(object sender, EventArgs e)
        {
            EndEditing(true);
        }

        private void Editor_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                e.Handled = true;
                EndEditing(true);
                Focus();
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                e.Handled = true;
                EndEditing(false);
                Focus();
            }
        }
    }

    /// <summary>
    /// Special event arguments tailored to ListView subitem operation.
    /// </summary>
    public class SubItemEventArgs : EventArgs
    {
        ListViewItem _item;
        int _subItemIndex = -1;

        /// <summary>
        /// SubItem event argument constructor
        /// </summary>
        public SubItemEventArgs(ListViewItem item, int subItem)
        {
            _subItemIndex = subItem;
            _item = item;
        }

        /// <summary>
        /// Read-only access to the index of the sub item.
        /// </summary>
        public int SubItem
        {
            get { return _subItemIndex; }
        }

        /// <summary>
        /// Readonly access to the item.
        /// </summary>
        public ListViewItem Item
        {
            get { return _item; }
        }
    }

    /// <summary>
    /// SubItem end editing events
    /// </summary>
    public class SubItemEndEditingEventArgs : SubItemEventArgs
    {
        string _text = string.Empty;
        bool _cancel = true;

        /// <summary>
        /// Subitem end editing event argument constructor
        /// </summary>
        public SubItemEndEditingEventArgs(ListViewItem item, int subItem, string display, bool cancel) : base(item, subItem)
        {
            _text = display;
            _cancel = cancel;
        }

        /// <summary>
        /// String text in the sub item field.
        /// </summary>
        public string DisplayText
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Is the edit cancelled.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }
}

using System;
using System.Windows.Forms;

namespace Welretix.UI
{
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

// Stand-in for DevComponents DotNetBar (commercial, not available here): the base of the ribbon's items.
// An item is no control itself; where it is shown (a ribbon bar, the tab strip) it is drawn by a plain
// WinForms control that it creates, and in a drop-down by a menu entry. Written from the program's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DotNetBarExtensions;

namespace DevComponents.DotNetBar
{
    public enum eImagePosition
    {
        Left,
        Right,
        Top,
        Bottom
    }

    public enum eOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>An item of a ribbon bar, the tab strip, a container or a drop-down.</summary>
    [ToolboxItem(false)]
    public abstract class BaseItem : Component
    {
        private string _text = string.Empty;
        private bool _visible = true;
        private bool _enabled = true;
        private Control _host;

        protected BaseItem()
        {
            SubItems = new SubItemsCollection(this);
        }

        public string Name { get; set; }

        public object Tag { get; set; }

        /// <summary>A separator comes before this item in a drop-down.</summary>
        public bool BeginGroup { get; set; }

        public virtual string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                if (_host != null)
                    UpdateHost();
                RequestLayout();
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                    return;
                _visible = value;
                RequestLayout();
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                if (_host != null)
                    _host.Enabled = value;
            }
        }

        /// <summary>The items shown in this item's drop-down (or, for a container, inside it).</summary>
        public SubItemsCollection SubItems { get; private set; }

        /// <summary>The item this one is a sub-item of, or null.</summary>
        public BaseItem Parent { get; internal set; }

        public event EventHandler Click;

        /// <summary>The size the item takes where it is shown.</summary>
        public Size Size
        {
            get { return _host == null ? Size.Empty : _host.Size; }
        }

        /// <summary>Where the item is drawn, in the coordinates of its <see cref="ContainerControl"/>.</summary>
        public Rectangle DisplayRectangle
        {
            get
            {
                if (_host == null || _host.Parent == null)
                    return Rectangle.Empty;
                Control container = ContainerControl as Control;
                Point location = _host.Location;
                for (Control parent = _host.Parent; parent != null && parent != container; parent = parent.Parent)
                    location.Offset(parent.Location);
                return new Rectangle(location, _host.Size);
            }
        }

        /// <summary>The control (ribbon bar or ribbon) that holds this item or its top container.</summary>
        public object ContainerControl
        {
            get
            {
                for (BaseItem item = this; item != null; item = item.Parent)
                {
                    if (item.Owner != null)
                        return item.Owner;
                }
                return null;
            }
        }

        /// <summary>Acts as if the user clicked the item.</summary>
        public void PerformClick()
        {
            OnUserClick();
        }

        /// <summary>The collection this item is in, or null.</summary>
        internal SubItemsCollection Siblings { get; set; }

        /// <summary>The control holding this item directly in its Items, or null.</summary>
        internal Control Owner { get; set; }

        internal virtual bool HasHost
        {
            get { return _host != null; }
        }

        /// <summary>The WinForms control that shows the item, made when first needed.</summary>
        internal virtual Control Host
        {
            get
            {
                if (_host == null)
                {
                    _host = CreateHost();
                    _host.Enabled = _enabled;
                    UpdateHost();
                }
                return _host;
            }
        }

        internal abstract Control CreateHost();

        /// <summary>Shows the item's state on its control.</summary>
        internal virtual void UpdateHost()
        {
            _host.Text = TextMarkup.Strip(_text);
        }

        /// <summary>The size the item wants; <paramref name="fullHeight"/> is the height of a ribbon bar's row area.</summary>
        internal virtual Size Measure(Font font, int fullHeight)
        {
            Size text = TextRenderer.MeasureText(TextMarkup.Strip(_text), font);
            return new Size(text.Width + 8, Math.Max(22, text.Height + 6));
        }

        internal virtual void OnUserClick()
        {
            RaiseClick();
        }

        protected void RaiseClick()
        {
            EventHandler handler = Click;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>Asks the control showing the item to lay its items out again.</summary>
        internal void RequestLayout()
        {
            Control container = ContainerControl as Control;
            if (container != null)
                container.PerformLayout();
        }

        /// <summary>Opens the sub-items as a drop-down menu under <paramref name="at"/>.</summary>
        internal void ShowSubItems(Control at)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            AddMenuItems(menu.Items, SubItems);
            menu.Closed += delegate { at.BeginInvoke((MethodInvoker)menu.Dispose); };
            menu.Show(at, new Point(0, at.Height));
        }

        private static void AddMenuItems(ToolStripItemCollection target, IEnumerable<BaseItem> items)
        {
            foreach (BaseItem item in items)
            {
                if (!item.Visible)
                    continue;
                if (item.BeginGroup && target.Count > 0)
                    target.Add(new ToolStripSeparator());
                if (item is ItemContainer)
                {
                    AddMenuItems(target, item.SubItems);
                    continue;
                }
                string text = TextMarkup.Strip(item.Text);
                ToolStripItem entry;
                if (item is LabelItem)
                {
                    entry = new ToolStripLabel(text);
                }
                else
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(text);
                    ButtonItem button = item as ButtonItem;
                    CheckBoxItem checkBox = item as CheckBoxItem;
                    if (button != null)
                    {
                        menuItem.Image = button.Image;
                        menuItem.Checked = button.Checked;
                    }
                    else if (checkBox != null)
                    {
                        menuItem.Checked = checkBox.Checked;
                    }
                    if (item.SubItems.Count > 0)
                    {
                        AddMenuItems(menuItem.DropDownItems, item.SubItems);
                    }
                    else
                    {
                        // The menu lets the mouse go before the command runs (which may open another
                        // program's window, which could not be clicked while the menu holds the mouse).
                        BaseItem clicked = item;
                        menuItem.Click += delegate { menuItem.Owner.Capture = false; clicked.OnUserClick(); };
                    }
                    entry = menuItem;
                }
                entry.Enabled = item.Enabled;
                target.Add(entry);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _host != null)
                _host.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>The items of a bar, a ribbon, a container or a drop-down.</summary>
    public class SubItemsCollection : Collection<BaseItem>
    {
        private readonly BaseItem _parent;
        private readonly Control _owner;

        internal SubItemsCollection(BaseItem parent)
        {
            _parent = parent;
        }

        internal SubItemsCollection(Control owner)
        {
            _owner = owner;
        }

        public void AddRange(BaseItem[] items)
        {
            foreach (BaseItem item in items)
                Add(item);
        }

        protected override void InsertItem(int index, BaseItem item)
        {
            base.InsertItem(index, item);
            Attach(item);
        }

        protected override void SetItem(int index, BaseItem item)
        {
            Detach(this[index]);
            base.SetItem(index, item);
            Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            BaseItem item = this[index];
            base.RemoveItem(index);
            Detach(item);
        }

        protected override void ClearItems()
        {
            List<BaseItem> items = new List<BaseItem>(this);
            base.ClearItems();
            foreach (BaseItem item in items)
                Detach(item);
        }

        private void Attach(BaseItem item)
        {
            item.Parent = _parent;
            item.Owner = _owner;
            item.Siblings = this;
            Changed();
        }

        private void Detach(BaseItem item)
        {
            item.Parent = null;
            item.Owner = null;
            item.Siblings = null;
            if (item.HasHost && item.Host.Parent != null)
                item.Host.Parent.Controls.Remove(item.Host);
            Changed();
        }

        private void Changed()
        {
            Control container = _owner ?? (_parent == null ? null : _parent.ContainerControl as Control);
            if (container != null)
                container.PerformLayout();
        }
    }

    /// <summary>Places items' controls in columns: a tall item takes a column, small ones stack.</summary>
    internal static class ItemLayout
    {
        /// <summary>Returns the width the items take in <paramref name="area"/>; when
        /// <paramref name="place"/> is set it also puts their controls in <paramref name="target"/>.</summary>
        public static int Arrange(IList<BaseItem> items, Control target, Rectangle area, bool place)
        {
            int x = area.X;
            int y = area.Y;
            int column = 0;
            foreach (BaseItem item in items)
            {
                if (place)
                {
                    Control host = item.Host;
                    if (host.Parent != target)
                    {
                        target.Controls.Add(host);
                        host.SendToBack();
                    }
                    host.Visible = item.Visible;
                    item.UpdateHost();
                }
                if (!item.Visible)
                    continue;
                Size size = item.Measure(target.Font, area.Height);
                bool tall = size.Height >= area.Height;
                if (y > area.Y && (tall || y + size.Height > area.Bottom))
                {
                    x += column + 2;
                    y = area.Y;
                    column = 0;
                }
                if (place)
                    item.Host.SetBounds(x, y, size.Width, Math.Min(size.Height, Math.Max(area.Height, 1)));
                y += size.Height + 1;
                column = Math.Max(column, size.Width);
            }
            return x + column - area.X;
        }

        /// <summary>Hides the items' controls, keeping them in <paramref name="target"/>.</summary>
        public static void Hide(IList<BaseItem> items, Control target)
        {
            foreach (BaseItem item in items)
            {
                if (!item.HasHost)
                    continue;
                if (item.Host.Parent != target)
                    target.Controls.Add(item.Host);
                item.Host.Visible = false;
            }
        }
    }
}

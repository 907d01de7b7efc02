// Stand-in for DevComponents DotNetBar (commercial, not available here): the ribbon form, the ribbon
// with its tab strip and tab panels, and the ribbon bars that lay their items out in columns. Plain
// WinForms controls, no theming. Written from the program's calls only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DotNetBarExtensions;

namespace DevComponents.DotNetBar
{
    /// <summary>The main window's base: a plain form that holds a <see cref="RibbonControl"/>.</summary>
    public class Office2007RibbonForm : Form
    {
    }

    public delegate void OverflowButtonEventHandler(object sender, OverflowButtonEventArgs e);

    /// <summary>Raised when a bar too narrow for its items opens them in a drop-down.</summary>
    public class OverflowButtonEventArgs : EventArgs
    {
    }

    /// <summary>The ribbon: a strip with the application button, quick-access items and the tabs, over
    /// the panel of the selected tab.</summary>
    public class RibbonControl : Control
    {
        private const int StripHeight = 26;
        /// <summary>
        /// The strip colour is fixed here, whereas the DotNetBar ribbon takes its colours from the
        /// current style's colour table.
        /// </summary>
        internal static readonly Color StripColor = Color.FromArgb(214, 224, 240);
        private RibbonTabItem _selected;
        private bool _arranging;

        public RibbonControl()
        {
            Items = new SubItemsCollection(this);
            QuickToolbarItems = new SubItemsCollection(this);
            BackColor = StripColor;
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>The tabs (and any other items shown after them on the strip).</summary>
        public SubItemsCollection Items { get; private set; }

        /// <summary>The items shown first on the strip: the application button and quick-access buttons.</summary>
        public SubItemsCollection QuickToolbarItems { get; private set; }

        public RibbonTabItem SelectedRibbonTabItem
        {
            get { return _selected; }
            set { Select(value); }
        }

        internal void Select(RibbonTabItem tab)
        {
            _selected = tab;
            foreach (BaseItem item in Items)
            {
                RibbonTabItem other = item as RibbonTabItem;
                if (other == null)
                    continue;
                other.SetChecked(other == tab);
                if (other.Panel != null)
                    other.Panel.Visible = other == tab;
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_arranging)
                return;
            _arranging = true;
            try
            {
                int x = 2;
                foreach (SubItemsCollection items in new SubItemsCollection[] { QuickToolbarItems, Items })
                {
                    foreach (BaseItem item in items)
                    {
                        Control host = item.Host;
                        if (host.Parent != this)
                            Controls.Add(host);
                        host.Visible = item.Visible;
                        item.UpdateHost();
                        if (!item.Visible)
                            continue;
                        Size size = item.Measure(Font, StripHeight - 4);
                        host.SetBounds(x, 2, size.Width, StripHeight - 4);
                        x += size.Width + 2;
                    }
                    x += 10;
                }
                foreach (Control child in Controls)
                {
                    if (child is RibbonPanel)
                        child.SetBounds(0, StripHeight, Width, Math.Max(0, Height - StripHeight));
                }
                if (_selected == null || !_selected.Visible || !Items.Contains(_selected))
                {
                    RibbonTabItem first = null;
                    foreach (BaseItem item in Items)
                    {
                        RibbonTabItem tab = item as RibbonTabItem;
                        if (tab != null && tab.Visible && (first == null || tab.Checked))
                            first = tab;
                    }
                    Select(first);
                }
            }
            finally
            {
                _arranging = false;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush strip = new SolidBrush(StripColor))
                e.Graphics.FillRectangle(strip, 0, 0, Width, StripHeight);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, StripHeight - 1, Width, StripHeight - 1);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);
        }
    }

    /// <summary>A tab of the ribbon; selecting it shows its <see cref="Panel"/>.</summary>
    public class RibbonTabItem : BaseItem
    {
        private bool _checked;

        public RibbonPanel Panel { get; set; }

        /// <summary>Whether this is the selected tab; setting it selects the tab.</summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (value && Owner is RibbonControl)
                    ((RibbonControl)Owner).Select(this);
                else
                    SetChecked(value);
            }
        }

        internal void SetChecked(bool value)
        {
            _checked = value;
            if (HasHost)
                UpdateHost();
        }

        internal override Control CreateHost()
        {
            CheckBox box = new CheckBox();
            box.Appearance = Appearance.Button;
            box.AutoCheck = false;
            box.FlatStyle = FlatStyle.Flat;
            box.FlatAppearance.BorderSize = 0;
            box.FlatAppearance.MouseOverBackColor = SystemColors.Window;
            box.TextAlign = ContentAlignment.MiddleCenter;
            box.Click += delegate { OnUserClick(); };
            return box;
        }

        internal override void UpdateHost()
        {
            base.UpdateHost();
            ((CheckBox)Host).Checked = _checked;
            Host.BackColor = _checked ? SystemColors.Window : RibbonControl.StripColor;
        }

        internal override Size Measure(Font font, int fullHeight)
        {
            return new Size(TextRenderer.MeasureText(TextMarkup.Strip(Text), font).Width + 24, fullHeight);
        }

        internal override void OnUserClick()
        {
            Checked = true;
            RaiseClick();
        }
    }

    /// <summary>The area under a tab: its ribbon bars side by side, in the order of their Location.X.
    /// When they do not all fit, each bar collapses into a single overflow button, and they open
    /// again from the left while they fit.</summary>
    public class RibbonPanel : Control
    {
        private readonly List<RibbonBar> _order = new List<RibbonBar>();
        private bool _arranging;

        public RibbonPanel()
        {
            DoubleBuffered = true;
            BackColor = SystemColors.Window;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_arranging)
                return;
            _arranging = true;
            try
            {
                _order.RemoveAll(bar => bar.Parent != this);
                foreach (Control child in Controls)
                {
                    RibbonBar bar = child as RibbonBar;
                    if (bar != null && !_order.Contains(bar))
                        _order.Add(bar);
                }
                List<RibbonBar> previous = new List<RibbonBar>(_order);
                _order.Sort((a, b) => a.Location.X != b.Location.X ? a.Location.X.CompareTo(b.Location.X)
                    : previous.IndexOf(a).CompareTo(previous.IndexOf(b)));

                int height = Math.Max(0, ClientSize.Height - 4);
                int[] natural = new int[_order.Count];
                int[] widths = new int[_order.Count];
                bool[] overflow = new bool[_order.Count];
                int total = 2;
                for (int i = 0; i < _order.Count; i++)
                {
                    RibbonBar bar = _order[i];
                    if (!bar.Shown)
                        continue;
                    natural[i] = bar.NaturalWidth(height);
                    widths[i] = natural[i];
                    total += natural[i] + 3;
                }
                if (total > ClientSize.Width)
                {
                    // Too narrow: every bar that can collapses, then they open again from the left
                    // while they fit.
                    total = 2;
                    for (int i = 0; i < _order.Count; i++)
                    {
                        RibbonBar bar = _order[i];
                        if (!bar.Shown)
                            continue;
                        if (bar.AutoOverflowEnabled && bar.OverflowWidth < natural[i])
                        {
                            widths[i] = bar.OverflowWidth;
                            overflow[i] = true;
                        }
                        total += widths[i] + 3;
                    }
                    for (int i = 0; i < _order.Count; i++)
                    {
                        if (!overflow[i] || total + natural[i] - widths[i] > ClientSize.Width)
                            continue;
                        total += natural[i] - widths[i];
                        widths[i] = natural[i];
                        overflow[i] = false;
                    }
                }
                int x = 2;
                for (int i = 0; i < _order.Count; i++)
                {
                    RibbonBar bar = _order[i];
                    bar.SetOverflow(overflow[i]);
                    if (bar.Shown)
                    {
                        bar.SetBounds(x, 2, widths[i], height);
                        bar.PerformLayout();
                        x += widths[i] + 3;
                    }
                    else
                    {
                        bar.Location = new Point(x, 2);
                    }
                }
            }
            finally
            {
                _arranging = false;
            }
        }
    }

    /// <summary>A group of items under a title, laid out in columns: a tall item (image on top) takes a
    /// column, small ones stack three high.</summary>
    public class RibbonBar : Control
    {
        private const int TitleHeight = 17;
        private bool _shown = true;
        private bool _arranging;
        private bool _overflowOpen;
        private Button _overflowButton;

        public RibbonBar()
        {
            Items = new SubItemsCollection(this);
            AutoOverflowEnabled = true;
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public SubItemsCollection Items { get; private set; }

        /// <summary>Whether the bar may collapse into one button when the panel is too narrow.</summary>
        public bool AutoOverflowEnabled { get; set; }

        /// <summary>True while the bar shows as its single overflow button.</summary>
        public bool OverflowState { get; private set; }

        /// <summary>Raised when the overflow button opens the bar's items in a drop-down.</summary>
        public event OverflowButtonEventHandler OverflowButtonSetup;

        /// <summary>Lays the items out again and lets the panel fit the bar to them.</summary>
        public void RecalcLayout()
        {
            if (Parent != null)
                Parent.PerformLayout();
            PerformLayout();
        }

        /// <summary>Whether the bar itself is set visible (whatever its parents are).</summary>
        internal bool Shown
        {
            get { return _shown; }
        }

        internal int OverflowWidth
        {
            get { return TextRenderer.MeasureText(TextMarkup.Strip(Text) + " \u25BE", Font).Width + 10; }
        }

        private Rectangle ItemArea(int height)
        {
            return new Rectangle(2, 2, 0, Math.Max(1, height - TitleHeight - 4));
        }

        internal int NaturalWidth(int height)
        {
            int items = ItemLayout.Arrange(Items, this, ItemArea(height), false) + 4;
            int title = TextRenderer.MeasureText(TextMarkup.Strip(Text), Font).Width + 10;
            return Math.Max(items, title);
        }

        internal void SetOverflow(bool value)
        {
            OverflowState = value;
        }

        protected override void SetVisibleCore(bool value)
        {
            bool changed = _shown != value;
            _shown = value;
            base.SetVisibleCore(value);
            if (changed && Parent != null)
                Parent.PerformLayout();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
            if (Parent != null)
                Parent.PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (!_arranging && !_overflowOpen)
            {
                _arranging = true;
                try
                {
                    Rectangle area = ItemArea(Height);
                    if (OverflowState)
                    {
                        ItemLayout.Hide(Items, this);
                        OverflowButton.Text = TextMarkup.Strip(Text) + " \u25BE";
                        OverflowButton.SetBounds(2, 2, Math.Max(1, Width - 4), area.Height);
                        OverflowButton.Visible = true;
                    }
                    else
                    {
                        if (_overflowButton != null)
                            _overflowButton.Visible = false;
                        ItemLayout.Arrange(Items, this, area, true);
                    }
                }
                finally
                {
                    _arranging = false;
                }
            }
            base.OnLayout(levent);
        }

        private Button OverflowButton
        {
            get
            {
                if (_overflowButton == null)
                {
                    _overflowButton = new Button();
                    _overflowButton.FlatStyle = FlatStyle.Flat;
                    _overflowButton.FlatAppearance.BorderSize = 0;
                    _overflowButton.Click += delegate { ShowOverflow(); };
                    Controls.Add(_overflowButton);
                }
                return _overflowButton;
            }
        }

        /// <summary>Opens the bar's items, laid out as usual, in a drop-down under the overflow button.</summary>
        private void ShowOverflow()
        {
            OverflowButtonEventHandler handler = OverflowButtonSetup;
            if (handler != null)
                handler(this, new OverflowButtonEventArgs());
            _overflowOpen = true;
            Panel panel = new Panel();
            panel.Font = Font;
            panel.BackColor = SystemColors.Window;
            Rectangle area = ItemArea(Height);
            int width = ItemLayout.Arrange(Items, panel, area, true);
            panel.Size = new Size(width + 4, area.Height + 4);
            ToolStripDropDown dropDown = new ToolStripDropDown();
            ToolStripControlHost holder = new ToolStripControlHost(panel);
            holder.AutoSize = false;
            holder.Size = panel.Size;
            dropDown.Items.Add(holder);
            dropDown.Closed += delegate
            {
                _overflowOpen = false;
                PerformLayout();
                BeginInvoke((MethodInvoker)dropDown.Dispose);
            };
            dropDown.Show(_overflowButton, new Point(0, _overflowButton.Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle title = new Rectangle(1, Height - TitleHeight - 1, Width - 2, TitleHeight);
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, title);
            // The title is drawn as plain text with its markup tags removed, whereas DotNetBar
            // renders its text markup, such as bold, line breaks and spans.
            TextRenderer.DrawText(e.Graphics, TextMarkup.Strip(Text), Font, title,
                Enabled ? SystemColors.ControlText : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
        }
    }
}

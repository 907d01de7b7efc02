// Stand-in for DevComponents DotNetBar (commercial, not available here): the ribbon's items, each shown
// by a plain WinForms control (button, check box, combo box, text box, label, slider) that the user
// clicks, ticks, picks from or drags, raising the item's event. Written from the program's calls only.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DotNetBarExtensions;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// Each item builds its WinForms control in CreateHost the first time Host is read, copies its
    /// own state onto that control in UpdateHost, and reports the size it wants in Measure for the
    /// bar's layout. Clicks on the control come back through OnUserClick: tick boxes, switches and
    /// auto-checking buttons change their state there before Click is raised, and a button with
    /// sub-items then opens them. Combo boxes, text boxes and control containers keep their state
    /// in the control itself, so reading any of those properties creates the control.
    /// </summary>
    public delegate void CheckBoxChangeEventHandler(object sender, CheckBoxChangeEventArgs e);

    /// <summary>Tells the handlers of <see cref="CheckBoxItem.CheckedChanged"/> that the tick changed.</summary>
    public class CheckBoxChangeEventArgs : EventArgs
    {
    }

    /// <summary>An item that can open a drop-down of its sub-items.</summary>
    public class PopupItem : BaseItem
    {
        internal override Control CreateHost()
        {
            Button button = new Button();
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.Click += delegate { OnUserClick(); };
            return button;
        }

        internal override void OnUserClick()
        {
            RaiseClick();
            if (SubItems.Count > 0 && HasHost && Host.Parent != null)
                ShowSubItems(Host);
        }
    }

    /// <summary>A button; with sub-items it opens them as a drop-down when clicked.</summary>
    public class ButtonItem : PopupItem
    {
        private Image _image;
        private eImagePosition _imagePosition = eImagePosition.Left;
        private bool _checked;

        public ButtonItem()
        {
        }

        public ButtonItem(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                if (HasHost)
                    UpdateHost();
                RequestLayout();
            }
        }

        public eImagePosition ImagePosition
        {
            get { return _imagePosition; }
            set
            {
                _imagePosition = value;
                if (HasHost)
                    UpdateHost();
                RequestLayout();
            }
        }

        /// <summary>Shown pressed; raises <see cref="CheckedChanged"/> when it changes.</summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                if (HasHost)
                    UpdateHost();
                if (value && !string.IsNullOrEmpty(OptionGroup) && Siblings != null)
                {
                    foreach (BaseItem item in Siblings)
                    {
                        ButtonItem other = item as ButtonItem;
                        if (other != null && other != this && other.OptionGroup == OptionGroup)
                            other.Checked = false;
                    }
                }
                EventHandler handler = CheckedChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        /// <summary>A click flips <see cref="Checked"/> (or, in an option group, checks this one).</summary>
        public bool AutoCheckOnClick { get; set; }

        /// <summary>Checking a button unchecks the others of the same group among its sibling items.</summary>
        public string OptionGroup { get; set; }

        public event EventHandler CheckedChanged;

        internal override Control CreateHost()
        {
            CheckBox box = new CheckBox();
            box.Appearance = Appearance.Button;
            box.AutoCheck = false;
            box.FlatStyle = FlatStyle.Flat;
            box.FlatAppearance.BorderSize = 0;
            box.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 236, 190);
            box.TextAlign = ContentAlignment.MiddleCenter;
            box.Click += delegate { OnUserClick(); };
            return box;
        }

        internal override void UpdateHost()
        {
            CheckBox box = (CheckBox)Host;
            box.Text = TextMarkup.Strip(Text) + (SubItems.Count > 0 ? " \u25BE" : string.Empty);
            box.Image = _image;
            box.Checked = _checked;
            box.BackColor = _checked ? Color.FromArgb(255, 214, 140) : UncheckedBackColor;
            box.TextImageRelation = _imagePosition == eImagePosition.Top ? TextImageRelation.ImageAboveText
                : _imagePosition == eImagePosition.Bottom ? TextImageRelation.TextAboveImage
                : _imagePosition == eImagePosition.Right ? TextImageRelation.TextBeforeImage
                : TextImageRelation.ImageBeforeText;
            box.TextAlign = _imagePosition != eImagePosition.Top ? ContentAlignment.MiddleLeft
                : _image == null ? ContentAlignment.MiddleCenter : ContentAlignment.BottomCenter;
            box.ImageAlign = _imagePosition == eImagePosition.Top ? ContentAlignment.TopCenter : ContentAlignment.MiddleLeft;
        }

        /// <summary>The background when not checked (Empty: the bar's).</summary>
        internal virtual Color UncheckedBackColor
        {
            get { return Color.Empty; }
        }

        internal override Size Measure(Font font, int fullHeight)
        {
            string text = TextMarkup.Strip(Text) + (SubItems.Count > 0 ? " \u25BE" : string.Empty);
            Size textSize = TextRenderer.MeasureText(text, font);
            Size imageSize = _image == null ? Size.Empty : _image.Size;
            if (_imagePosition == eImagePosition.Top || _imagePosition == eImagePosition.Bottom)
                return new Size(Math.Max(40, Math.Max(textSize.Width, imageSize.Width) + 10), fullHeight);
            int width = textSize.Width + 12 + (_image == null ? 0 : imageSize.Width + 4);
            return new Size(width, Math.Max(22, Math.Max(textSize.Height, imageSize.Height) + 6));
        }

        internal override void OnUserClick()
        {
            if (AutoCheckOnClick)
                Checked = !string.IsNullOrEmpty(OptionGroup) || !Checked;
            base.OnUserClick();
        }
    }

    /// <summary>The ribbon's application (file) button: its sub-items are the application menu.</summary>
    public class ApplicationButton : ButtonItem
    {
        internal override Control CreateHost()
        {
            Control host = base.CreateHost();
            host.ForeColor = Color.White;
            return host;
        }

        internal override Color UncheckedBackColor
        {
            get { return Color.FromArgb(43, 87, 154); }
        }
    }

    /// <summary>A tick box.</summary>
    public class CheckBoxItem : BaseItem
    {
        private bool _checked;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                if (HasHost)
                    ((CheckBox)Host).Checked = value;
                CheckBoxChangeEventHandler handler = CheckedChanged;
                if (handler != null)
                    handler(this, new CheckBoxChangeEventArgs());
            }
        }

        public event CheckBoxChangeEventHandler CheckedChanged;

        internal override Control CreateHost()
        {
            CheckBox box = new CheckBox();
            box.AutoCheck = false;
            box.Click += delegate { OnUserClick(); };
            return box;
        }

        internal override void UpdateHost()
        {
            base.UpdateHost();
            ((CheckBox)Host).Checked = _checked;
        }

        internal override Size Measure(Font font, int fullHeight)
        {
            Size text = TextRenderer.MeasureText(TextMarkup.Strip(Text), font);
            return new Size(text.Width + 24, Math.Max(20, text.Height + 4));
        }

        /// <summary>The tick flips first, then Click is raised.</summary>
        internal override void OnUserClick()
        {
            Checked = !Checked;
            RaiseClick();
        }
    }

    /// <summary>A line of text.</summary>
    public class LabelItem : BaseItem
    {
        internal override Control CreateHost()
        {
            Label label = new Label();
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Click += delegate { OnUserClick(); };
            return label;
        }

        internal override Size Measure(Font font, int fullHeight)
        {
            Size text = TextRenderer.MeasureText(TextMarkup.Strip(Text), font);
            return new Size(text.Width + 6, Math.Max(20, text.Height + 4));
        }
    }

    /// <summary>A drop-down list to pick one of its items from.</summary>
    public class ComboBoxItem : BaseItem
    {
        private int _comboWidth = 100;

        private ComboBox Combo
        {
            get { return (ComboBox)Host; }
        }

        public ComboBox.ObjectCollection Items
        {
            get { return Combo.Items; }
        }

        public object SelectedItem
        {
            get { return Combo.SelectedItem; }
            set { Combo.SelectedItem = value; }
        }

        public int SelectedIndex
        {
            get { return Combo.SelectedIndex; }
            set { Combo.SelectedIndex = value; }
        }

        /// <summary>The property of the items that is shown.</summary>
        public string DisplayMember
        {
            get { return Combo.DisplayMember; }
            set { Combo.DisplayMember = value; }
        }

        public ComboBoxStyle DropDownStyle
        {
            get { return Combo.DropDownStyle; }
            set { Combo.DropDownStyle = value; }
        }

        public int ComboWidth
        {
            get { return _comboWidth; }
            set
            {
                _comboWidth = value;
                RequestLayout();
            }
        }

        public event EventHandler SelectedIndexChanged;

        internal override Control CreateHost()
        {
            ComboBox combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.SelectedIndexChanged += delegate
            {
                EventHandler handler = SelectedIndexChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            };
            return combo;
        }

        internal override void UpdateHost()
        {
        }

        internal override Size Measure(Font font, int fullHeight)
        {
            return new Size(_comboWidth, 22);
        }
    }

    /// <summary>A text box; <see cref="InputTextChanged"/> is raised as its text changes.</summary>
    public class TextBoxItem : BaseItem
    {
        private int _textBoxWidth = 64;

        public delegate void TextChangedEventHandler(object sender);

        /// <summary>The text in the box.</summary>
        public override string Text
        {
            get { return Host.Text; }
            set { Host.Text = value ?? string.Empty; }
        }

        /// <summary>The text in the box.</summary>
        public string ControlText
        {
            get { return Host.Text; }
            set { Host.Text = value ?? string.Empty; }
        }

        public int TextBoxWidth
        {
            get { return _textBoxWidth; }
            set
            {
                _textBoxWidth = value;
                RequestLayout();
            }
        }

        public event TextChangedEventHandler InputTextChanged;

        internal override Control CreateHost()
        {
            TextBox box = new TextBox();
            box.TextChanged += delegate
            {
                TextChangedEventHandler handler = InputTextChanged;
                if (handler != null)
                    handler(this);
            };
            return box;
        }

        internal override void UpdateHost()
        {
        }

        internal override Size Measure(Font font, int fullHeight)
        {
            return new Size(_textBoxWidth, 21);
        }
    }

    /// <summary>An on/off switch; a click flips <see cref="Value"/>.</summary>
    public class SwitchButtonItem : BaseItem
    {
        private bool _value;
        private string _onText = "ON";
        private string _offText = "OFF";

        public bool Value
        {
            get { return _value; }
            set
            {
                if (_value == value)
                    return;
                _value = value;
                if (HasHost)
                    UpdateHost();
                EventHandler handler = ValueChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        public string OnText
        {
            get { return _onText; }
            set
            {
                _onText = value ?? string.Empty;
                if (HasHost)
                    UpdateHost();
                RequestLayout();
            }
        }

        public string OffText
        {
            get { return _offText; }
            set
            {
                _offText = value ?? string.Empty;
                if (HasHost)
                    UpdateHost();
                RequestLayout();
            }
        }

        public event EventHandler ValueChanged;

        private string Caption(bool value)
        {
            string caption = TextMarkup.Strip(Text);
            return (caption.Length > 0 ? caption + ": " : string.Empty) + (value ? _onText : _offText);
        }

        internal override Control CreateHost()
        {
            CheckBox box = new CheckBox();
            box.Appearance = Appearance.Button;
            box.AutoCheck = false;
            box.TextAlign = ContentAlignment.MiddleCenter;
            box.Click += delegate { OnUserClick(); };
            return box;
        }

        internal override void UpdateHost()
        {
            CheckBox box = (CheckBox)Host;
            box.Text = Caption(_value);
            box.Checked = _value;
        }

        internal override Size Measure(Font font, int fullHeight)
        {
            int on = TextRenderer.MeasureText(Caption(true), font).Width;
            int off = TextRenderer.MeasureText(Caption(false), font).Width;
            return new Size(Math.Max(on, off) + 16, 22);
        }

        internal override void OnUserClick()
        {
            Value = !Value;
            RaiseClick();
        }
    }

    /// <summary>A slider with its text before it; dragging, clicking or the arrow keys move it.</summary>
    public class SliderItem : BaseItem
    {
        private int _value;
        private int _minimum;
        private int _maximum = 100;
        private int _width = 136;

        public int Value
        {
            get { return _value; }
            set
            {
                value = Math.Max(_minimum, Math.Min(_maximum, value));
                if (_value == value)
                    return;
                _value = value;
                if (HasHost)
                    Host.Invalidate();
                EventHandler handler = ValueChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        public int Minimum
        {
            get { return _minimum; }
            set
            {
                _minimum = value;
                Value = _value;
            }
        }

        public int Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;
                Value = _value;
            }
        }

        public int Step { get; set; } = 1;

        /// <summary>The width of the slider itself (its text comes before it).</summary>
        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                RequestLayout();
            }
        }

        public event EventHandler ValueChanged;

        internal override Control CreateHost()
        {
            return new SliderControl(this);
        }

        internal override void UpdateHost()
        {
            Host.Invalidate();
        }

        internal override Size Measure(Font font, int fullHeight)
        {
            int text = TextRenderer.MeasureText(TextMarkup.Strip(Text), font).Width;
            return new Size(text + 6 + _width, 22);
        }

        private sealed class SliderControl : Control
        {
            private readonly SliderItem _item;

            public SliderControl(SliderItem item)
            {
                _item = item;
                DoubleBuffered = true;
                TabStop = true;
                SetStyle(ControlStyles.Selectable | ControlStyles.ResizeRedraw, true);
            }

            private Rectangle Track
            {
                get
                {
                    int width = Math.Min(_item._width, Width);
                    return new Rectangle(Width - width + 6, Height / 2 - 2, Math.Max(1, width - 12), 4);
                }
            }

            private void SetFromMouse(int x)
            {
                Rectangle track = Track;
                double fraction = (x - track.Left) / (double)track.Width;
                fraction = Math.Max(0, Math.Min(1, fraction));
                _item.Value = _item._minimum + (int)Math.Round(fraction * (_item._maximum - _item._minimum));
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                Focus();
                if (e.Button == MouseButtons.Left)
                    SetFromMouse(e.X);
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (e.Button == MouseButtons.Left)
                    SetFromMouse(e.X);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                _item.RaiseClick();
            }

            protected override bool IsInputKey(Keys keyData)
            {
                return keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                base.OnKeyDown(e);
                if (e.KeyCode == Keys.Left)
                    _item.Value -= _item.Step;
                else if (e.KeyCode == Keys.Right)
                    _item.Value += _item.Step;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                Color fore = Enabled ? ForeColor : SystemColors.GrayText;
                Rectangle track = Track;
                TextRenderer.DrawText(e.Graphics, TextMarkup.Strip(_item.Text), Font,
                    new Rectangle(0, 0, Math.Max(0, track.Left - 6), Height), fore,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                e.Graphics.FillRectangle(SystemBrushes.ControlDark, track);
                int range = Math.Max(1, _item._maximum - _item._minimum);
                int x = track.Left + (int)((_item._value - _item._minimum) / (double)range * track.Width);
                Rectangle thumb = new Rectangle(x - 4, Height / 2 - 8, 8, 16);
                using (Brush brush = new SolidBrush(Enabled ? Color.FromArgb(43, 87, 154) : SystemColors.ControlDark))
                    e.Graphics.FillRectangle(brush, thumb);
                if (Focused)
                    ControlPaint.DrawFocusRectangle(e.Graphics, ClientRectangle);
            }

            protected override void OnEnabledChanged(EventArgs e)
            {
                base.OnEnabledChanged(e);
                Invalidate();
            }
        }
    }

    /// <summary>Groups items in a row or a column inside a bar.</summary>
    public class ItemContainer : BaseItem
    {
        public eOrientation LayoutOrientation { get; set; }

        internal override Control CreateHost()
        {
            return new Panel();
        }

        internal override void UpdateHost()
        {
        }

        internal override Size Measure(Font font, int fullHeight)
        {
            Control panel = Host;
            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;
            foreach (BaseItem item in SubItems)
            {
                Control host = item.Host;
                if (host.Parent != panel)
                    panel.Controls.Add(host);
                host.Visible = item.Visible;
                if (!item.Visible)
                    continue;
                Size size = item.Measure(font, LayoutOrientation == eOrientation.Vertical ? 22 : fullHeight);
                host.SetBounds(x, y, size.Width, size.Height);
                if (LayoutOrientation == eOrientation.Vertical)
                {
                    y += size.Height + 1;
                    width = Math.Max(width, size.Width);
                    height = y;
                }
                else
                {
                    x += size.Width + 2;
                    width = x;
                    height = Math.Max(height, size.Height);
                }
            }
            return new Size(Math.Max(width, 1), Math.Max(height, 1));
        }
    }

    /// <summary>Shows any WinForms control among a bar's items.</summary>
    public class ControlContainerItem : BaseItem
    {
        private Control _control;
        private Control _empty;

        public Control Control
        {
            get { return _control; }
            set
            {
                if (_control != null && _control.Parent != null && _control != value)
                    _control.Parent.Controls.Remove(_control);
                _control = value;
                RequestLayout();
            }
        }

        internal override bool HasHost
        {
            get { return _control != null || _empty != null; }
        }

        internal override Control Host
        {
            get
            {
                if (_control != null)
                    return _control;
                if (_empty == null)
                    _empty = new Control();
                return _empty;
            }
        }

        internal override Control CreateHost()
        {
            return new Control();
        }

        internal override void UpdateHost()
        {
        }

        internal override Size Measure(Font font, int fullHeight)
        {
            return Host.Size;
        }
    }
}

// Stand-in for DevComponents DotNetBar (commercial, not available here): the warning strip, an image,
// a text (markup shown with its tags taken out), an options button and a close button on a coloured
// background. Written from the program's calls only.
using System;
using System.Drawing;
using System.Windows.Forms;
using DotNetBarExtensions;

namespace DevComponents.DotNetBar.Controls
{
    public enum eWarningBoxColorScheme
    {
        Default,
        Green,
        Yellow,
        Red
    }

    /// <summary>A strip telling the user something, with optional options and close buttons.</summary>
    public class WarningBox : Control
    {
        private readonly PictureBox _picture;
        private readonly Label _label;
        private readonly Button _options;
        private readonly Button _close;
        private eWarningBoxColorScheme _colorScheme;

        public WarningBox()
        {
            _picture = new PictureBox();
            _picture.SizeMode = PictureBoxSizeMode.CenterImage;
            _picture.Dock = DockStyle.Left;
            _picture.Width = 0;
            _label = new Label();
            _label.Dock = DockStyle.Fill;
            _label.TextAlign = ContentAlignment.MiddleLeft;
            _label.AutoEllipsis = true;
            _options = new Button();
            _options.Dock = DockStyle.Right;
            _options.Visible = false;
            _options.Click += delegate
            {
                EventHandler handler = OptionsClick;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            };
            _close = new Button();
            _close.Dock = DockStyle.Right;
            _close.Text = "x";
            _close.Width = 24;
            _close.FlatStyle = FlatStyle.Flat;
            _close.FlatAppearance.BorderSize = 0;
            _close.Click += delegate
            {
                Visible = false;
                EventHandler handler = CloseClick;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            };
            Controls.Add(_label);
            Controls.Add(_picture);
            Controls.Add(_options);
            Controls.Add(_close);
            Height = 28;
            ColorScheme = eWarningBoxColorScheme.Default;
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                // The label shows the text with its markup tags removed, whereas DotNetBar renders
                // that markup in the box.
                _label.Text = TextMarkup.Strip(value);
            }
        }

        public Image Image
        {
            get { return _picture.Image; }
            set
            {
                _picture.Image = value;
                _picture.Width = value == null ? 0 : value.Width + 8;
            }
        }

        public eWarningBoxColorScheme ColorScheme
        {
            get { return _colorScheme; }
            set
            {
                _colorScheme = value;
                switch (value)
                {
                    case eWarningBoxColorScheme.Green: BackColor = Color.FromArgb(214, 240, 205); break;
                    case eWarningBoxColorScheme.Yellow: BackColor = Color.FromArgb(255, 242, 184); break;
                    case eWarningBoxColorScheme.Red: BackColor = Color.FromArgb(250, 208, 204); break;
                    default: BackColor = SystemColors.Info; break;
                }
            }
        }

        public bool CloseButtonVisible
        {
            get { return _close.Visible; }
            set { _close.Visible = value; }
        }

        public bool OptionsButtonVisible
        {
            get { return _options.Visible; }
            set { _options.Visible = value; }
        }

        public string OptionsText
        {
            get { return _options.Text; }
            set
            {
                _options.Text = value;
                _options.Width = TextRenderer.MeasureText(value ?? string.Empty, Font).Width + 20;
            }
        }

        /// <summary>Raised when the options button is clicked.</summary>
        public event EventHandler OptionsClick;

        /// <summary>Raised when the close button has hidden the box.</summary>
        public event EventHandler CloseClick;
    }
}

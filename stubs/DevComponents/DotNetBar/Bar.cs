// Stand-in for DevComponents DotNetBar (commercial, not available here): a docked pane with a caption
// and a close button, holding one control (the page thumbnails, the summary). It docks to a side of
// its form like any WinForms control; it does not float. Written from the program's calls only.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>The side of the form a bar is docked to.</summary>
    public enum eDockSide
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        Document
    }

    /// <summary>Whether a bar is docked, floating, a popup or auto-hidden.</summary>
    public enum eBarState
    {
        Popup,
        Floating,
        Docked,
        AutoHide
    }

    /// <summary>A docked pane: a caption with the bar's Text and a close button over its content.</summary>
    public class Bar : Control
    {
        private const int CaptionHeight = 20;
        private readonly Button _close;

        public Bar()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            _close = new Button();
            _close.Text = "x";
            _close.FlatStyle = FlatStyle.Flat;
            _close.FlatAppearance.BorderSize = 0;
            _close.Size = new Size(18, 18);
            _close.Click += delegate { Visible = false; };
            Controls.Add(_close);
        }

        /// <summary>The side the bar is docked to (the same as its Dock).</summary>
        public eDockSide DockSide
        {
            get
            {
                switch (Dock)
                {
                    case DockStyle.Left: return eDockSide.Left;
                    case DockStyle.Right: return eDockSide.Right;
                    case DockStyle.Top: return eDockSide.Top;
                    case DockStyle.Bottom: return eDockSide.Bottom;
                    case DockStyle.Fill: return eDockSide.Document;
                    default: return eDockSide.None;
                }
            }
            set
            {
                switch (value)
                {
                    case eDockSide.Left: Dock = DockStyle.Left; break;
                    case eDockSide.Right: Dock = DockStyle.Right; break;
                    case eDockSide.Top: Dock = DockStyle.Top; break;
                    case eDockSide.Bottom: Dock = DockStyle.Bottom; break;
                    case eDockSide.Document: Dock = DockStyle.Fill; break;
                    default: Dock = DockStyle.None; break;
                }
            }
        }

        /// <summary>The area under the caption, where docked content goes.</summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                return new Rectangle(1, CaptionHeight, Math.Max(0, ClientSize.Width - 2),
                    Math.Max(0, ClientSize.Height - CaptionHeight - 1));
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            _close.Location = new Point(Math.Max(0, ClientSize.Width - _close.Width - 1), 1);
            _close.BringToFront();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle caption = new Rectangle(0, 0, Width, CaptionHeight);
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, caption);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(4, 0, Math.Max(0, Width - 26), CaptionHeight),
                SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
        }
    }
}

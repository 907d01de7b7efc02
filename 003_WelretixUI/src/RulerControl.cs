/*
 * Draws a ruler strip along whichever edge the control is docked to, covering the on-screen extent
 * of a page passed to SetRange. SetRange stores the page's screen corners, size and scale,
 * computes RulerRect in client coordinates, rebuilds GridOffsets as screen positions of the major
 * ticks, then invalidates so OnPaint redraws. OnPaint and CalculateMajorLines repeat the same
 * spacing calculation, so both must change together or the grid and the drawn ticks drift apart.
 * Docked None or Fill, nothing is painted; with no scale, only the background and the empty strip
 * are drawn and GridOffsets stays empty.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Welretix.UI
{
    public class RulerControl : UserControl
    {
        /// <summary>
        /// Smallest pixel gap allowed between major ticks; the spacing is doubled until it is at
        /// least this.
        /// </summary>
        private const int minimum_seperation = 20;

        public RulerControl()
        {
            this.InitializeComponent();
        }

        private System.Drawing.Point ScreenTopLeft
        {
            get;
            set;
        }

        private System.Drawing.Point ScreenBottomRight
        {
            get;
            set;
        }

        private double? PdfScale
        {
            get;
            set;
        }

        private double PdfWidth
        {
            get;
            set;
        }

        private double PdfHeight
        {
            get;
            set;
        }

        public System.Drawing.Rectangle RulerRect
        {
            get;
            private set;
        }

        /// <summary>
        /// RulerRect and GridOffsets are recomputed only here, so they match the size, dock and
        /// screen position the control has at the moment of this call.
        /// </summary>
        public void SetRange(System.Drawing.Point screenTopLeft, System.Drawing.Point screenBottomRight, double pdfWidth, double pdfHeight, double? pdfScale)
        {
            this.ScreenTopLeft      = screenTopLeft;
            this.ScreenBottomRight  = screenBottomRight;
            this.PdfScale           = pdfScale;
            this.PdfWidth           = pdfWidth;
            this.PdfHeight          = pdfHeight;

            // Must run before CalculateMajorLines, which reads RulerRect.
            this.RulerRect = this.CalculateRulerRect();
            this.CalculateMajorLines();
            this.Invalidate();
        }

        public List<double> GridOffsets
        {
            get;
            set;
        }

        /// <summary>
        /// Spacing is the strip length in pixels divided by page size times scale, doubled until at
        /// least minimum_seperation. Example: width 600, PdfWidth 100, scale 0.5 gives 600 / 50 =
        /// 12, doubled to 24, so offsets fall every 24 px.
        /// </summary>
        private void CalculateMajorLines()
        {
            // A fresh list every call, so it is left empty when docked None or Fill or when there
            // is no scale.
            this.GridOffsets = new List<double>();

            if (this.Dock != System.Windows.Forms.DockStyle.None && this.Dock != System.Windows.Forms.DockStyle.Fill && this.PdfScale.HasValue)
            {
                var r = this.RulerRect;

                switch (this.Dock)
                {
                    case System.Windows.Forms.DockStyle.Top:
                    case System.Windows.Forms.DockStyle.Bottom:
                        {
                            var sep = r.Width / (this.PdfWidth * this.PdfScale.Value);
                            while (sep > 0 && sep < minimum_seperation)
                            {
                                sep *= 2;
                            }

                            // A zero or reversed length (or NaN, a zero length over a zero page
                            // size) cannot be doubled up to the minimum; it stops the doubling
                            // and is caught here.
                            if (!(sep > 0))
                                return;

                            // The first tick is one spacing in from the left edge and none is
                            // placed at or past the right edge; positions are truncated to whole
                            // pixels before conversion.
                            for (var i = r.Left + sep; i < r.Right; i += sep)
                            {
                                // Only the screen X is kept, since a horizontal ruler marks
                                // vertical grid lines.
                                this.GridOffsets.Add(this.PointToScreen(new System.Drawing.Point((int)i, 0)).X);
                            }
                        }
                        break;
                    case System.Windows.Forms.DockStyle.Left:
                    case System.Windows.Forms.DockStyle.Right:
                        {
                            // Same calculation along the height, keeping screen Y values for
                            // horizontal grid lines.
                            var sep = r.Height / (this.PdfHeight * this.PdfScale.Value);
                            while (sep > 0 && sep < minimum_seperation)
                            {
                                sep *= 2;
                            }

                            if (!(sep > 0))
                                return;

                            for (var j = r.Top + sep; j < r.Bottom; j += sep)
                            {
                                this.GridOffsets.Add(this.PointToScreen(new System.Drawing.Point(0, (int)j)).Y);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the whole control gray, then the strip light gray with a black border, and adds
        /// ticks only when a scale is set.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (this.Dock != System.Windows.Forms.DockStyle.None && this.Dock != System.Windows.Forms.DockStyle.Fill)
            {
                var r = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
                e.Graphics.FillRectangle(System.Drawing.Brushes.Gray, r);

                var rulerRect = this.RulerRect;
                e.Graphics.FillRectangle(System.Drawing.Brushes.LightGray, rulerRect);
                e.Graphics.DrawRectangle(System.Drawing.Pens.Black, rulerRect);

                if (!this.PdfScale.HasValue)
                    return;

                switch (this.Dock)
                {
                    case System.Windows.Forms.DockStyle.Top:
                    case System.Windows.Forms.DockStyle.Bottom:
                        {
                            // A 7-point font is created for each paint and disposed in the finally
                            // block, including on the early return without a spacing; the string
                            // format is disposed as the try block is left.
                            var font = new Welretix.ElementData.FontSettings() { FontName = "Arial" }.Font(7.0f);
                            try
                            {
                                using var stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoWrap |
                                                                                          System.Drawing.StringFormatFlags.NoClip);
                                // num doubles with sep so labels still count page units. Example:
                                // sep 12 becomes 24 and num 2, so ticks read 2, 4, 6.
                                var sep = rulerRect.Width / (this.PdfWidth * this.PdfScale.Value);
                                var num = 1;
                                while (sep > 0 && sep < minimum_seperation)
                                {
                                    sep *= 2;
                                    num *= 2;
                                }

                                if (!(sep > 0))
                                    return;

                                // Labels start at num because the first tick sits one spacing in
                                // from the left edge.
                                var index = num;
                                for (var i = rulerRect.Left + sep; i < rulerRect.Right; i += sep)
                                {
                                    e.Graphics.DrawLine(System.Drawing.Pens.Black, (int)i, rulerRect.Top, (int)i, rulerRect.Bottom);
                                    // The label is drawn one pixel right of the tick and one pixel
                                    // below the strip's top.
                                    e.Graphics.DrawString(index.ToString(), font, System.Drawing.Brushes.Black, (int)i + 1, rulerRect.Top + 1, stringFormat);
                                    index += num;
                                }

                                // Half ticks are offset by half a spacing and span only the lower
                                // half of the strip, so they fall midway between major ticks,
                                // including one before the first.
                                for (var i = rulerRect.Left + (sep / 2.0); i < rulerRect.Right; i += sep)
                                    e.Graphics.DrawLine(System.Drawing.Pens.Black, (int)i, rulerRect.Top + (rulerRect.Height / 2), (int)i, rulerRect.Bottom);
                            }
                            finally
                            {
                                if (font != null) font.Dispose();
                            }
                        }
                        break;
                    case System.Windows.Forms.DockStyle.Left:
                    case System.Windows.Forms.DockStyle.Right:
                        {
                            var font = new Welretix.ElementData.FontSettings() { FontName = "Arial" }.Font(7.0f);
                            try
                            {
                                // Vertical, right-to-left flags turn the labels to run along the
                                // strip.
                                using var stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.DirectionRightToLeft |
                                                                                          System.Drawing.StringFormatFlags.DirectionVertical |
                                                                                          System.Drawing.StringFormatFlags.NoWrap |
                                                                                          System.Drawing.StringFormatFlags.NoClip) { LineAlignment = System.Drawing.StringAlignment.Near };
                                var sep = rulerRect.Height / (this.PdfHeight * this.PdfScale.Value);
                                var num = 1;
                                while (sep > 0 && sep < minimum_seperation)
                                {
                                    sep *= 2;
                                    num *= 2;
                                }

                                // Unlike the horizontal branch, no spacing (zero, reversed or NaN)
                                // skips only the ticks, so the corner square below is still painted.
                                if (sep > 0)
                                {
                                    var index = num;
                                    for (var j = rulerRect.Top + sep; j < rulerRect.Bottom; j += sep)
                                    {
                                        e.Graphics.DrawLine(System.Drawing.Pens.Black, rulerRect.Left, (int)j, rulerRect.Right, (int)j);
                                        // Labels are placed 10 px in from the strip's left edge
                                        // and 2 px below their tick.
                                        e.Graphics.DrawString(index.ToString(), font, System.Drawing.Brushes.Black, rulerRect.Left + 10, (int)j + 2, stringFormat);
                                        index += num;
                                    }

                                    // Half ticks here span the right half of the strip.
                                    for (var j = rulerRect.Top + (sep / 2.0); j < rulerRect.Bottom; j += sep)
                                        e.Graphics.DrawLine(System.Drawing.Pens.Black, rulerRect.Left + (rulerRect.Width / 2), (int)j, rulerRect.Right, (int)j);
                                }

                                // A square whose side equals the strip width is painted at the
                                // client origin, over whatever ticks were drawn there.
                                var corner = new System.Drawing.Rectangle(0, 0, rulerRect.Width, rulerRect.Width);
                                e.Graphics.FillRectangle(System.Drawing.Brushes.DarkGray, corner);
                                e.Graphics.DrawRectangle(System.Drawing.Pens.Black, corner);
                            }
                            finally
                            {
                                if (font != null) font.Dispose();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Converts the stored screen corners into client coordinates and keeps only the axis along
        /// the ruler, using the full thickness of the control. Example: control at screen x 100
        /// with page corners at x 150 and 750 gives left 50 and width 600. Docked None or Fill, an
        /// empty rectangle is returned.
        /// </summary>
        private System.Drawing.Rectangle CalculateRulerRect()
        {
            var r = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);

            var tl = this.PointToClient(this.ScreenTopLeft);
            var br = this.PointToClient(this.ScreenBottomRight);

            var rr = new System.Drawing.Rectangle();

            switch (this.Dock)
            {
                case System.Windows.Forms.DockStyle.Top:
                case System.Windows.Forms.DockStyle.Bottom:
                    var left = tl.X;
                    var right = br.X;
                    // One pixel less than the height so the border drawn by DrawRectangle, which
                    // reaches Y plus Height, stays inside the control.
                    rr = new System.Drawing.Rectangle(left, r.Top, right - left, r.Height - 1);
                    break;
                case System.Windows.Forms.DockStyle.Left:
                case System.Windows.Forms.DockStyle.Right:
                    var top = tl.Y;
                    var bottom = br.Y;
                    // Width less one pixel for the same border reason.
                    rr = new System.Drawing.Rectangle(r.Left, top, r.Width - 1, bottom - top);
                    break;
            }

            return rr;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Holds designer components released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
    }
}

/*
 * Paints an area measurement on a PDF page: a translucent filled polygon built from the path's
 * line start points, the in-progress rubber-band line while drawing, and one centred measurement
 * label. OnPaint first lets the line drawer paint the outline, then fills the polygon, then draws
 * the label when the selection asks for text. The label is centred on the polygon's bounding box
 * and rotated with the page, and a caret in the text splits it into a normal part and a smaller
 * raised part.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using System;
using Welretix.ElementData.Interfaces;
using System.Linq;
using Welretix.ElementData;
using Orientation = Welretix.ElementData.Interfaces.Orientation;

namespace Welretix.UI
{
    public class AreaDrawer : LineDrawer
    {
        /// <summary>
        /// For backwards compatibility
        /// </summary>
        public Color FillColor
        {
            get;
            set;
        }

        /// <summary>
        /// Used directly as the alpha of the fill (0 is invisible, 255 opaque);
        /// AreaTool.BackgroundOpacity sets it.
        /// </summary>
        public int FillTransparancy
        {
            get;
            set;
        }

        public AreaDrawer(Area area, IPDFView pdfView ) : base(area, pdfView)
        {
            FillColor = Color.Black;
            FillTransparancy = 100;
        }

        /// <summary>
        /// For backwards compatibility
        /// </summary>
        public override void SetColour(Color colour)
        {
            FillColor = colour;
            base.SetColour(colour);
        }

        /// <summary>
        /// Left empty so segments show no individual lengths; the area shows only the single value
        /// from DrawValue.
        /// </summary>
        protected override void DrawLineSegmentMeasurement(PaintEventArgs e, Color color, Line line, PagePoint pagePointA, PagePoint pagePointB, double textScaleFactor)
        {
        }

        private Area Area
        {
            get
            {
                return Path as Area;
            }
        }
        
        /// <summary>
        /// Skips pages other than the path's own page, so an area is never painted onto every page
        /// of the document.
        /// </summary>
        public override void OnPaint(PaintEventArgs e, int pageIndex, ISelection selection, PagePoint futurePoint)
        {
            if (pageIndex != Path.PageIndex)
            {
                return; 
            }

            base.OnPaint(e, pageIndex, selection, futurePoint);

            if ( Area.Lines.Count > 0 && futurePoint != null )
            {
                // With no point selected, or the last point selected, the preview line runs from
                // the path's start point; otherwise it starts at the point before the selected
                // one, clamped to index 0, where an inserted point would go.
                if (selection.SelectedPointIndex == -1 || selection.SelectedPointIndex == Path.PathPoints.Count - 1)
                {
                    DrawFutureLine(e, Path.StartPagePoint, futurePoint, selection.DisplayText);
                }
                else
                {
                    int index = selection.SelectedPointIndex - 1;
                    if (index < 0)
                    {
                        index = 0;
                    }
                    DrawFutureLine(e, Path.PathPoints[index], futurePoint, selection.DisplayText);
                }
            }

            DrawAreas(e, selection);
            if (selection.DisplayText)
            {
                DrawValue(e);
            }
        }

        /// <summary>
        /// Needs at least two lines, the least that can enclose anything; the label is placed at
        /// the centre of the bounding box, not the centroid, so it may fall outside a concave
        /// shape.
        /// </summary>
        private void DrawValue(PaintEventArgs e)
        {
            if (Area.Lines.Count < 2)
            {
                return;
            }

            List<PointF> areaPts = GetAreaPoints();
            float maximumX = float.MinValue;
            float maximumY = float.MinValue;
            float minimumX = float.MaxValue;
            float minimumY = float.MaxValue;
            foreach (PointF p in areaPts)
            {
                maximumX = Math.Max(p.X, maximumX);
                maximumY = Math.Max(p.Y, maximumY);
                minimumX = Math.Min(p.X, minimumX);
                minimumY = Math.Min(p.Y, minimumY);
            }

            using StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            string text = GetMeasurementString(Area);
            int rotate = 0;
            // Rotates with the current page's orientation so the text stays upright relative to
            // the page; any other orientation leaves it at 0 degrees.
            switch (PDFView.Orientation(PDFView.GetCurrentPageIndex()))
            {
                case Orientation.Orientation90:
                    rotate = 90;
                    break;
                case Orientation.Orientation180:
                    rotate = 180;
                    break;
                case Orientation.Orientation270:
                    rotate = 270;
                    break;
            }

            using (Font font = Area.FontSettings.Font((float)TextScaleFactor))
            {
                // The state saver holds the translate and rotate, so later drawing on the same
                // Graphics is unaffected.
                using (GraphicsStateSaver state = new GraphicsStateSaver(e.Graphics))
                {
                    e.Graphics.TranslateTransform((maximumX + minimumX) / 2f, (maximumY + minimumY) / 2f);
                    e.Graphics.RotateTransform(rotate);
                    PaintValue(e, format, text, font);
                }
            }
        }

        /// <summary>
        /// Text before the first caret uses the full font; text after it uses a font 1.7 times
        /// smaller (17pt gives 10pt) as an exponent, such as a squared unit. Text with no caret is
        /// drawn whole in one rectangle.
        /// </summary>
        private void PaintValue(PaintEventArgs e, StringFormat format, string text, Font font)
        {
            using (Font superFont = Area.FontSettings.Font(font.Size / 1.7f))
            using (SolidBrush brush = new SolidBrush(Path.FontSettings.FontColour))
            {
                RectangleF[] rectangles = GetRectangles(e.Graphics, font, superFont, text);

                int up = text.IndexOf("^");
                if (up == -1)
                {
                    up = text.Length;
                }

                e.Graphics.DrawString(text.Substring(0, up), font, brush, rectangles[0], format);
                if (up < text.Length)
                {
                    e.Graphics.DrawString(text.Substring(up + 1), superFont, brush, rectangles[1], format);
                }
            }
        }

        /// <summary>
        /// Builds rectangles around the origin set by DrawValue. Example: main width 40 and
        /// exponent width 10 give total 50 and origin -5, so the main text spans -25 to 15 and the
        /// exponent starts at 15 - 7.5 = 7.5, overlapping by a quarter of its width.
        /// </summary>
        private RectangleF[] GetRectangles(Graphics graphics, Font font, Font superFont, string text)
        {
            List<RectangleF> rectangles = new List<RectangleF>();

            int down = text.IndexOf("^");
            if (down == -1)
            {
                down = text.Length;
            }
            SizeF size = graphics.MeasureString(text.Substring(0, down), font);
            if (down == text.Length)
            {
                rectangles.Add(new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height));
            }
            else
            {
                SizeF superSize = graphics.MeasureString(text.Substring(down + 1), superFont);
                float total = size.Width + superSize.Width;
                float origin = (size.Width - total) / 2f;
                RectangleF rect = new RectangleF(-size.Width / 2f + origin, -size.Height / 2f, size.Width, size.Height);
                RectangleF sRect = new RectangleF(rect.Right - superSize.Width * 0.75f, rect.Top, superSize.Width, superSize.Height);
                rectangles.Add(rect);
                rectangles.Add(sRect);
            }
            return rectangles.ToArray();
        }

        private void DrawAreas(PaintEventArgs e, ISelection selection)
        {
            // Hatch foreground alpha is twice the fill alpha, capped at 250, so a selected area
            // shows a denser pattern over the normal fill.
            int alpha = FillTransparancy * 2;
            if (alpha > 250)
            {
                alpha = 250;
            }
            if (Area.Lines.Count < 2)
            {
                return;
            }

            List<PointF> points = GetAreaPoints();
            if (points.Count < 3)
            {
                return; // Can't create a polygon with less than 3 points
            }

            Brush brush;

            // Hatching marks the area as selected when everything or a line is selected; otherwise
            // a plain fill is used.
            if (selection.SelectAll || selection.LineSelected)
            {
                brush = new HatchBrush(HatchStyle.DottedDiamond, Color.FromArgb(alpha, FillColor), Color.FromArgb(FillTransparancy, FillColor));
            }
            else
            {
                brush = new SolidBrush(Color.FromArgb(FillTransparancy, FillColor));
            }

            using (brush)
            {
                // Alternate (even-odd) fill leaves overlaps of a self-crossing outline unfilled,
                // matching the even-odd hit test in AreaTool.
                e.Graphics.FillPolygon(brush, points.ToArray(), System.Drawing.Drawing2D.FillMode.Alternate);
            }
        }

        /// <summary>
        /// Takes each line's start point; FillPolygon joins the last point back to the first by
        /// itself, so a closed path needs no extra point.
        /// </summary>
        private List<PointF> GetAreaPoints()
        {
            List<PointF> polyPoints = new List<PointF>();
            foreach (Line line in Area.Lines)
            {
                polyPoints.Add(line.StartPagePoint.PointF);
            }
            if (!Area.IsClosed)
            {
                // The polygon needs to be closed to draw the area
                polyPoints.Add(Area.Lines[Area.Lines.Count - 1].EndPagePoint.PointF);
            }
            return polyPoints;
        }
    }
}

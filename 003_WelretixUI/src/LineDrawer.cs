/*
 * Draws one Path on its page during a paint. Each segment is drawn in the line colour, or dashed
 * in the selected colour when selected, with an optional measurement label rotated along it and
 * right-angle marks where an end point is snapped to another line. Vertex squares appear while
 * anything is selected, and a dashed preview segment runs to a pending point. Pen widths, square
 * sizes and label fonts grow with the path's font size and shrink with the square root of the
 * zoom. The GetBoundingRect overloads turn the same geometry into client rectangles, padded by
 * FontClientHeight, which only a drawn label updates.
 */
using System;
using System.Linq;
using Welretix.ElementData;
using System.Drawing;
using System.Windows.Forms;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public class LineDrawer : IDrawer
    {
        /// <summary>
        /// Client-space height of the last label's "M", set by GetRectangle through
        /// SetFontClientHeight; it stays 0 until a label has been drawn, so bounding rectangles get
        /// no text padding before then.
        /// </summary>
        private float FontClientHeight { get; set; }
        protected Welretix.ElementData.Path Path { get; set; }
        protected IPDFView PDFView { get; set; }
        public Color LineColor { private get; set; }
        private Color SelectedColor { get; set; }
        private Color MeasurementColor { get; set; }
        private Color FutureColor { get;  set; }
        public float LineWidth { get; set; }
        public LineDrawer(Welretix.ElementData.Path line, IPDFView pdfView)
        {
            Path = line;
            PDFView = pdfView;
            LineColor = Color.Black;
            MeasurementColor = Color.Red;
            SelectedColor = Color.Blue;
            FutureColor = Color.Purple;
            LineWidth = 0.1F;
        }

        public virtual void SetColour(Color colour)
        {
            LineColor = colour;
        }
        public virtual void SetLineWidth(int width)
        {
            // Maps a width setting to a tenth of it, rounded to one decimal: width 3 gives 0.3,
            // and 1 gives the default 0.1.
            LineWidth = (float)Math.Round(width * 0.1, 1);
        }

        public virtual void OnPaint(PaintEventArgs e, int pageIndex, ISelection selection, PagePoint futurePoint)
        {
            // A path belongs to a single page, so paints of other pages draw nothing for it.
            if (pageIndex != Path.PageIndex) { return; }
            DrawLines(e, selection, futurePoint);
            // Vertex squares appear only while something in the selection is set; segments and any
            // preview are always drawn.
            if (selection.SelectAll || selection.LineSelected || selection.PointSelected)
            {
                DrawPoints(e, selection, futurePoint);
            }
        }
        protected IScaleSettings ScaleSettings
        {
            get
            {
                return PDFView.ScaleSettings(Path.PageIndex);
            }
        }
        private void DrawLines(PaintEventArgs e, ISelection selection, PagePoint futurePoint)
        {
            var lines = Path.Lines;

            for (int index = 0; index < lines.Count; index++)
            {
                var line = lines[index];

                // A segment counts as selected when everything is selected or it is the selected
                // line; it then gets SelectedColor and a dashed pen.
                Color lineColour = LineColor;
                if (selection.SelectAll || (selection.LineSelected && selection.SelectedLineIndex == index))
                {
                    lineColour = SelectedColor;
                }

                // Example: font size 10 at zoom 4 gives a width factor of 10 / 2 * 0.6 = 3, so the
                // default LineWidth 0.1 strokes 0.3 page units wide.
                using (var pen = new Pen(lineColour, (float)(LineWidth * WidthScaleFactor)))
                {
                    if (selection.SelectAll || (selection.LineSelected && selection.SelectedLineIndex == index))
                    {
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    }
                    DrawLine(e, line, pen, lineColour, selection.DisplayText);
                }
            }
            // The preview starts at the selected path point when that index is in range; otherwise
            // it continues from the end of the last segment, or from the start point when the path
            // has no segments yet (last is -1).
            if (futurePoint != null)
            {
                if (selection.SelectedPointIndex != -1 && selection.SelectedPointIndex < Path.PathPoints.Count)
                {
                    var startFutureLine = Path.PathPoints[selection.SelectedPointIndex];
                    var endFutureLine = futurePoint;
                    DrawFutureLine(e, startFutureLine, endFutureLine, selection.DisplayText);
                }
                else
                {
                    int last = lines.Count - 1;
                    PagePoint startFutureLine = (last >= 0) ? (lines[last].EndPagePoint) : (Path.StartPagePoint);
                    PagePoint endFutureLine = futurePoint;
                    DrawFutureLine(e, startFutureLine, endFutureLine, selection.DisplayText);
                }
            }
        }
        /// <summary>
        /// Goes through DrawLine like a real segment, so the preview also gets a measurement label
        /// when displayText is set.
        /// </summary>
        public void DrawFutureLine(PaintEventArgs e, PagePoint startFutureLine, PagePoint endFutureLine, bool displayText)
        {
            using (var pen = new Pen(FutureColor, (float)(LineWidth * WidthScaleFactor)))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                DrawLine(e, new Line(startFutureLine, endFutureLine), pen, this.FutureColor, displayText);
            }
        }

        /// <summary>
        /// Label font size in page units. FontSize / sqrt(zoom) shows on screen as FontSize *
        /// sqrt(zoom), which is at least FontSize exactly when zoom &gt;= 1; then FontSize / zoom
        /// is used so the text keeps FontSize on screen. Example with FontSize 12: zoom 4 gives 3
        /// (12 on screen), zoom 0.25 gives 24 (6 on screen), so zooming out shrinks text more
        /// slowly than the page.
        /// </summary>
        protected double TextScaleFactor
        {
            get
            {
                double scaleFactor = Path.FontSettings.FontSize / Math.Sqrt(PDFView.ZoomFactor);
                double scaledHeight = scaleFactor * PDFView.ZoomFactor;
                if (scaledHeight >= Path.FontSettings.FontSize)
                {
                    scaleFactor = Path.FontSettings.FontSize / PDFView.ZoomFactor;
                }

                return scaleFactor;
            }
        }

        /// <summary>
        /// Shared stroke scale FontSize / sqrt(zoom) * 0.6; on screen it becomes FontSize *
        /// sqrt(zoom) * 0.6, so zooming in 4 times only doubles the drawn width.
        /// </summary>
        public static double GetWidthScaleFactor(IPDFView pdfView, Welretix.ElementData.Path path)
        {
            return (path.FontSettings.FontSize / Math.Sqrt(pdfView.ZoomFactor) * 0.6f);
        }

        protected double WidthScaleFactor
        {
            get
            {
                return GetWidthScaleFactor(PDFView, Path);
            }
        }

        private void DrawLine(PaintEventArgs e, Line line, Pen pen, Color color, bool displayText)
        {
            // The label is painted before the stroke, so the segment stays visible over the faded
            // label background.
            if (displayText)
            {
                DrawLineSegmentMeasurement(e, color, line, line.StartPagePoint, line.EndPagePoint, 1);
            }
            e.Graphics.DrawLine(pen, line.StartPagePoint.PointF, line.EndPagePoint.PointF);

            // Each end is checked on its own; only snapped ends draw a mark.
            DrawNormalIndicator(e, line, pen, line.StartPagePoint);
            DrawNormalIndicator(e, line, pen, line.EndPagePoint);
        }



        /// <summary>
        /// v runs along this segment into it (reversed at the end point) and snapVector along the
        /// snapped line, both scaled to 10 pen widths. Their dot product is that length squared
        /// times the cosine of the angle between them, so only nearly perpendicular lines pass the
        /// 0.02 test, and a wider pen narrows the allowed angle. The two strokes close a small
        /// square beside the point, forming a right-angle mark.
        /// </summary>
        private static void DrawNormalIndicator(PaintEventArgs e, Line line, Pen pen, PagePoint point)
        {
            if (point.SnappedLine != null)
            {
                var v = line.GetVector();
                v /= v.GetLength();
                v *= pen.Width * 10;
                if (point == line.EndPagePoint)
                {
                    v *= -1;
                }

                var snapVector = point.SnappedLine.GetVector();
                snapVector /= snapVector.GetLength();
                snapVector *= pen.Width * 10;

                var projection = snapVector.Dot(v);
                if (Math.Abs(projection) < 0.02)
                {
                    e.Graphics.DrawLine(pen, (point + snapVector).PointF, (point + snapVector + v).PointF);
                    e.Graphics.DrawLine(pen, (point + v).PointF, (point + snapVector + v).PointF);
                }
            }
        }

        protected virtual void DrawLineSegmentMeasurement(PaintEventArgs e, Color color, Line line, PagePoint pagePointA, PagePoint pagePointB, double extraTextScaleFactor)
        {
            // No label unless the page has a scale and the segment measures non-zero inches.
            if (!ShouldShowText(line))
            {
                return;
            }

            // The font size never drops below 1, however small the scale factors make it.
            float minFontSize = 1;

            using (var font = Path.FontSettings.Font(Math.Max(minFontSize, (float)(TextScaleFactor * extraTextScaleFactor))))
            {
                var clientA = PDFView.Page2Client(pagePointA);
                var clientB = PDFView.Page2Client(pagePointB);
                var measurementString = GetMeasurementString(line);

                var width = (e.Graphics.MeasureString(measurementString, font)).Width;
                // A label wider than the segment is redrawn once at a reduced size: length 50 and
                // text width 100 give factor 50 / 100 * 0.8 = 0.4. That factor is below 1, so the
                // extraTextScaleFactor >= 1 test stops a second shrink; zero-length segments are
                // never shrunk.
                if (width > line.MeasureInPageUnits() && extraTextScaleFactor >= 1 && line.MeasureInPageUnits() > 0)
                {
                    DrawLineSegmentMeasurement(e, color, line, pagePointA, pagePointB, line.MeasureInPageUnits() / width * 0.8);
                    return;
                }
                PointF page1;
                PointF page2;

                // Picks the label's origin from client positions so the rotated text is not drawn
                // upside down.
                OrientatePointsForText(pagePointA.PointF, pagePointB.PointF, clientA.X, clientB.X, clientA.Y, clientB.Y,
                                       out page1, out page2);

                // The rectangle starts at the origin with the segment's length as width, so after
                // the translate to page1 and the rotation toward page2 it lies along the segment,
                // and centred alignment puts the text at its middle.
                var rect = GetRectangle(e.Graphics, font, page1, page2);
                var angle = GetAngle(page1, page2);

                using var format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                // The translate and rotate below are made inside the GraphicsStateSaver's using
                // block.
                using (var graphicsState = new GraphicsStateSaver(e.Graphics))
                {
                    e.Graphics.TranslateTransform(page1.X, page1.Y);
                    e.Graphics.RotateTransform((float)angle);
                    if (!string.IsNullOrEmpty(measurementString))
                    {
                        rect = FadeBackgroundForText(e, font, rect, measurementString);
                    }
                    if (color == LineColor)
                    {
                        color = MeasurementColor;
                    }

                    // Text colour comes from the path's font settings, not from the line colour.
                    using (var brush = new SolidBrush(Path.FontSettings.FontColour))
                    {
                        e.Graphics.DrawString(measurementString, font, brush, rect, format);
                    }
                }
            }
        }

        private bool ShouldShowText(Line line)
        {
            // Requires a page scale and a non-zero measured value in inches.
            return (ScaleSettings.PageScale != null) && (line.GetMeasuredValueInInchs(ScaleSettings.PageScale.Value) != 0);
        }

        /// <summary>
        /// Fills translucent white (alpha 160) behind the text only: the rectangle keeps the label
        /// height but takes the measured text width, centred horizontally in pageRect. The
        /// rectangle passed in is returned unchanged.
        /// </summary>
        private static RectangleF FadeBackgroundForText(PaintEventArgs e, Font font, RectangleF pageRect, string text)
        {
            var textSize = e.Graphics.MeasureString(text, font);
            var baseRect = new RectangleF(pageRect.Location, pageRect.Size);
            baseRect.Width = textSize.Width;
            baseRect.X += (pageRect.Width - baseRect.Width) / 2;
            using (var brush = new SolidBrush(Color.FromArgb(160, Color.White)))
            {
                e.Graphics.FillRectangle(brush, baseRect);
            }
            return pageRect;
        }

        /// <summary>
        /// For a steep segment (vertical client span larger than horizontal) the first point is the
        /// one lower on screen, so text reads upward; otherwise it is the left one, so text reads
        /// rightward. Example: client A (0,0) and B (10,30) is steep with B lower, so B comes
        /// first. Equal X falls into the else branch, and an exact 45 degree slope counts as
        /// shallow.
        /// </summary>
        public static void OrientatePointsForText(PointF pagePointA, PointF pagePointB, float clientAX, float clientBX,
                                                  float clientAY, float clientBY, out PointF pagePoint1, out PointF pagePoint2)
        {
            if (clientAX < clientBX)
            {
                pagePoint1 = pagePointA;
                pagePoint2 = pagePointB;

                double xSpan = clientBX - clientAX;
                if (clientAY < clientBY)
                {
                    double ySpan = clientBY - clientAY;
                    if (ySpan > xSpan)
                    {
                        pagePoint1 = pagePointB;
                        pagePoint2 = pagePointA;
                    }
                }
            }
            else
            {
                pagePoint1 = pagePointB;
                pagePoint2 = pagePointA;
                double xSpan = clientAX - clientBX;
                if (clientBY < clientAY)
                {
                    double ySpan = clientAY - clientBY;
                    if (ySpan > xSpan)
                    {
                        pagePoint1 = pagePointA;
                        pagePoint2 = pagePointB;
                    }
                }
            }
        }

        /// <summary>
        /// Empty text when the page has no scale; otherwise the measurement formats itself with the
        /// scale settings.
        /// </summary>
        protected string GetMeasurementString(AbstractMeasurement line)
        {
            if (ScaleSettings.PageScale != null)
            {
                return line.GetMeasurementText(ScaleSettings, true);
            }
            return "";
        }

        /// <summary>
        /// Euclidean distance between the two points.
        /// </summary>
        private static double GetLength(PointF pointA, PointF pointB)
        {
            var horizontalLength = pointB.X - pointA.X;
            var verticalLength = pointB.Y - pointA.Y;

            return Math.Pow(Math.Pow(horizontalLength, 2) + Math.Pow(verticalLength, 2), 0.5);
        }

        /// <summary>
        /// Atan2 of A minus B gives the direction from B to A; adding 180 degrees turns it into the
        /// direction from A to B, in the range (0, 360]. Example: A (0,0) and B (10,0) give 180 +
        /// 180 = 360, the same as no rotation.
        /// </summary>
        private static double GetAngle(PointF pointA, PointF pointB)
        {
            var horizontalDistance = pointA.X - pointB.X;
            var verticalDistance = pointA.Y - pointB.Y;
            var radians = Math.Atan2(verticalDistance, horizontalDistance);
            var degrees = radians / (Math.PI * 2) * 360;
            degrees += 180;
            return degrees;
        }

        private RectangleF GetRectangle(Graphics graphics, Font font, PointF pointA, PointF pointB)
        {
            var width = GetLength(pointA, pointB);

            // The height of "M" sets the label band height and, through SetFontClientHeight, the
            // padding used by the bounding rectangles.
            float height = (graphics.MeasureString("M", font)).Height;
            SetFontClientHeight(height);
            var size = new SizeF((float)width, height);
            var point = new PointF(0.0f, 0.0f);

            return new RectangleF(point, size);
        }

        private void DrawPoints(PaintEventArgs e, ISelection selection, PagePoint futurePoint)
        {

            // Without a start point there is nothing to mark.
            if (Path.StartPagePoint == null)
            {
                return;
            }
            using (var pen = new Pen(LineColor, (float)(LineWidth * WidthScaleFactor)))
            {
                using (var selectedPen = new Pen(SelectedColor, (float)(LineWidth * WidthScaleFactor)))
                {

                    // When everything is selected, all vertices use the selected pen; otherwise
                    // they use the line colour.
                    Pen currentPen = selectedPen;
                    if (!selection.SelectAll)
                    {
                        currentPen = pen;
                    }

                    DrawPoint(e, Path.StartPagePoint.PointF, currentPen, false);
                    foreach (Line line in Path.Lines)
                    {
                        DrawPoint(e, line.EndPagePoint.PointF, currentPen, false);
                    }

                    if (selection.PointSelected)
                    {
                        // An index past the last path point is clamped to it by writing back into
                        // the selection, which for Selection raises its change event during
                        // painting.
                        if (selection.SelectedPointIndex > Path.PathPoints.Count - 1 && Path.PathPoints.Count > 0)
                        {
                            selection.SelectedPointIndex = Path.PathPoints.Count - 1;
                        }
                        // Index 0 is the start point and index k is the end of segment k - 1; the
                        // selected vertex is drawn filled.
                        var selectedPoint = (selection.SelectedPointIndex == 0) ? (Path.StartPagePoint.PointF) : (Path.Lines[selection.SelectedPointIndex - 1].EndPagePoint.PointF);
                        DrawPoint(e, selectedPoint, selectedPen, true);
                    }
                    if (futurePoint != null)
                    {
                        // The pending point's square uses a fixed 0.1 line width rather than
                        // LineWidth.
                        using (var penFuture = new Pen(FutureColor, (float)(0.1 * WidthScaleFactor)))
                        {
                            DrawPoint(e, futurePoint.PointF, penFuture, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The square's side is four stroke widths (GetPointRect), centred on the point, and it is
        /// drawn filled or outlined. Exceptions are shown in a message box rather than leaving the
        /// paint handler, and the point is returned unchanged.
        /// </summary>
        private PointF DrawPoint(PaintEventArgs e, PointF point, Pen pen, bool fill)
        {
            try
            {
                var pointRect = GetPointRect();

                if (fill)
                {
                    e.Graphics.FillRectangle(pen.Brush,
                                             point.X - pointRect / 2,
                                             point.Y - pointRect / 2,
                                             pointRect,
                                             pointRect);
                }
                else
                {
                    e.Graphics.DrawRectangle(pen,
                                             point.X - pointRect / 2,
                                             point.Y - pointRect / 2,
                                             pointRect,
                                             pointRect);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
            return point;
        }

        private float GetPointRect()
        {
            return (float)(LineWidth * 4 * WidthScaleFactor);
        }

        /// <summary>
        /// Client area to repaint for a selection; null when selectionOnly is false or nothing is
        /// selected. Segments before, at and after the index are joined, wrapping around the ends.
        /// Example with 3 segments and point 3: preline is 2, index 3 is skipped as out of range,
        /// and postline wraps to 0, giving segments 2 and 0.
        /// </summary>
        public Rectangle? GetBoundingRect(IModifierBase Modifier, int lineCount, bool selectionOnly)
        {
            if (selectionOnly && !Modifier.Selection.Empty)
            {
                if (Modifier.Selection.SelectAll)
                {
                    return GetBoundingRect();
                }

                int index = Modifier.Selection.SelectedLineIndex;
                if (Modifier.Selection.PointSelected)
                {
                    // A point on a path without segments falls back to the whole-path rectangle,
                    // which covers the start point.
                    if (lineCount == 0)
                    {
                        return GetBoundingRect();
                    }
                    index = Modifier.Selection.SelectedPointIndex;
                }

                var preline = index - 1;
                if (preline < 0)
                {
                    preline = lineCount - 1;
                }
                var postline = index + 1;
                if (postline >= lineCount)
                {
                    postline = 0;
                }

                Rectangle? rect = null;
                rect = GetUnion(rect, GetBoundingRect(preline));
                if (index < lineCount)
                {
                    rect = GetUnion(rect, GetBoundingRect(index));
                }
                rect = GetUnion(rect, GetBoundingRect(postline));
                return rect;
            }
            return null;
        }

        /// <summary>
        /// A union that treats null as empty; the result is null only when both inputs are null.
        /// </summary>
        private Rectangle? GetUnion(Rectangle? r1, Rectangle? r2)
        {
            if (r1 != null)
            {
                if (r2 == null)
                {
                    return r1;
                }
                return Rectangle.Union(r1.Value, r2.Value);
            }
            return r2;
        }

        /// <summary>
        /// Union of every segment's rectangle plus the start point's vertex square, inflated by
        /// half the square size and rounded outward with Ceiling.
        /// </summary>
        public Rectangle? GetBoundingRect()
        {
            Rectangle? rect = null;
            for (int i = 0; i < Path.Lines.Count; i++)
            {
                rect = GetUnion(rect, GetBoundingRect(i));
            }

            var startPoint = PDFView.Page2Client(Path.StartPagePoint);
            var pointRect = new RectangleF(new Point((int)startPoint.X, (int)startPoint.Y), new Size(1, 1));
            float inflate = GetPointRect() / 2;
            pointRect.Inflate(inflate, inflate);
            rect = GetUnion(rect, Rectangle.Ceiling(pointRect));

            return rect;
        }
        /// <summary>
        /// Client rectangle spanning the segment's ends, floored at the origin and ceiled in size,
        /// then grown on every side by the rounded-up label height so a label drawn along the line
        /// is included.
        /// </summary>
        public Rectangle? GetBoundingRect(int lineIndex)
        {
            var clientA = PDFView.Page2Client(Path.Lines[lineIndex].StartPagePoint);
            var clientB = PDFView.Page2Client(Path.Lines[lineIndex].EndPagePoint);

            using (var font = new Font("Arial", (float)TextScaleFactor))
            {
                int extraPad = (int)Math.Ceiling(FontClientHeight);
                var rect = new Rectangle((int)Math.Floor(Math.Min(clientA.X, clientB.X)),
                                                (int)Math.Floor(Math.Min(clientA.Y, clientB.Y)),
                                                (int)Math.Ceiling(Math.Abs(clientA.X - clientB.X)),
                                                (int)Math.Ceiling(Math.Abs(clientA.Y - clientB.Y)));
                rect.Inflate(extraPad, extraPad);
                return rect;
            }
        }

        /// <summary>
        /// Converts a page-unit height to client pixels by mapping (0,0) and (0,h) on this page and
        /// taking the larger axis difference, so a page shown rotated still yields the height.
        /// </summary>
        private void SetFontClientHeight(float pageHeight)
        {
            var start = PDFView.Page2Client(new PagePoint(Path.PageIndex, 0, 0));
            var end = PDFView.Page2Client(new PagePoint(Path.PageIndex, 0, pageHeight));
            FontClientHeight = Math.Max(Math.Abs(start.X - end.X), Math.Abs(start.Y - end.Y));
        }
    }
}

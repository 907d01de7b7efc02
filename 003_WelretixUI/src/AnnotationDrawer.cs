/*
 * Draws a two-point text annotation on its page and works out the client rectangles that must be
 * repainted around it. OnPaint builds a rectangle from the start point to the end point and always
 * draws the text into it, rotated by the annotation's angle. The dashed border and the corner
 * handles are drawn only when the selection covers the whole annotation or one of its points. Pen
 * widths, handle sizes and text sizes follow the font size and the view zoom through
 * WidthScaleFactor and TextScaleFactor. The GetBoundingRect overloads union per-point rectangles
 * and a handle-sized box at the start point.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public class AnnotationDrawer : IDrawer
    {
        /// <summary>
        /// Client-space height of the last measured text line, set by SetFontClientHeight; it stays
        /// 0 until that runs, so GetBoundingRect(int) then inflates by nothing.
        /// </summary>
        private float FontClientHeight { get; set; }
        protected Annotation Annotation { get; set; }
        protected IPDFView PDFView { get; set; }
        /// <summary>
        /// The linewidth in mmat 1.0x zoomFactor
        /// </summary>
        public float LineWidth { get; set; }

        /// <summary>
        /// Created on first use in DrawText and reused on later paints, with its Rtf replaced each
        /// time.
        /// </summary>
        private RichTextBoxDrawer _rtfDrawer;

        #region IDrawer Members
        public Color LineColor { private get; set; }
        public int FillTransparancy { get; set; }

        /// <summary>
        /// Colour of the dashed border and the handles; TextColor is changed only through
        /// SetColour.
        /// </summary>
        private Color SelectedColor { get; set; }
        private Color TextColor { get; set; }

        public AnnotationDrawer(Annotation annotation, IPDFView pdfView)
        {
            Annotation = annotation;
            PDFView = pdfView;

            LineColor = Color.Black;
            TextColor = Color.Red;
            SelectedColor = Color.Blue;

            LineWidth = 0.1F;
        }

        /// <summary>
        /// Other pages are skipped. Width and height may come out negative when the end point lies
        /// left of or above the start point.
        /// </summary>
        public void OnPaint(PaintEventArgs e, int pageIndex, ISelection selection, PagePoint futurePoint)
        {
            if (pageIndex != Annotation.PageIndex) return;
            RectangleF markerBoarder = new RectangleF(Annotation.StartPagePoint.PointF.X, Annotation.StartPagePoint.PointF.Y, Annotation.EndPagePoint.PointF.X - Annotation.StartPagePoint.PointF.X, Annotation.EndPagePoint.PointF.Y - Annotation.StartPagePoint.PointF.Y);
            var rotationAngle = Annotation.RotationAngle;

            DrawText(e, selection, markerBoarder, rotationAngle);

            if (selection.SelectAll || selection.PointSelected)
            {                
                DrawBoarder(e, selection, markerBoarder, rotationAngle);
                DrawPoints(e, selection, futurePoint, markerBoarder, rotationAngle);
            }
        }

        /// <summary>
        /// Origin moves to the start point and is rotated, so the border turns about that corner;
        /// Save/Restore keeps the transform from reaching later drawing. Errors while drawing are
        /// swallowed, so the text and handles still get painted.
        /// </summary>
        private void DrawBoarder(PaintEventArgs e, ISelection selection, RectangleF rect, int angle)
        {
            if (Annotation.StartPagePoint == null) return;
            try
            {
                using (Pen pen = new Pen(SelectedColor, (float)(LineWidth * WidthScaleFactor)))
                {
                    pen.DashCap = DashCap.Round;
                    pen.DashPattern = new float[] { 4.0F, 2.0F, 1.0F, 3.0F };
                    GraphicsState state = e.Graphics.Save();
                    e.Graphics.TranslateTransform(rect.Left, rect.Top);
                    e.Graphics.RotateTransform(angle);
                    e.Graphics.DrawRectangle(pen, 0, 0, rect.Width, rect.Height);
                    e.Graphics.Restore(state);
                }
            }
            catch { }
        }

        /// <summary>
        /// The start handle is drawn untransformed. The end handle is drawn at (Width, Height)
        /// after translating to the start point and rotating, so it lands on the far corner of the
        /// rotated border drawn by DrawBoarder.
        /// </summary>
        private void DrawPoints(PaintEventArgs e, ISelection selection, PagePoint futurePoint, RectangleF rect, int angle)
        {
            if (Annotation.StartPagePoint == null) return;
            using (Pen pen = new Pen(SelectedColor, (float)(LineWidth * WidthScaleFactor)))
            {
                this.DrawPoint(e, Annotation.StartPagePoint.PointF, pen, false);
                GraphicsState state = e.Graphics.Save();
                e.Graphics.TranslateTransform(Annotation.StartPagePoint.PointF.X, Annotation.StartPagePoint.PointF.Y);
                e.Graphics.RotateTransform(angle);

                // When the end point compares equal to the start point, only the start handle is
                // drawn.
                if (Annotation.StartPagePoint != Annotation.EndPagePoint)
                {
                    PagePoint pagePtB = new PagePoint(Annotation.EndPagePoint);
                    pagePtB.PageX = rect.Width;
                    pagePtB.PageY = rect.Height;
                    this.DrawPoint(e, pagePtB.PointF, pen, false);
                }
                e.Graphics.Restore(state);
            }
        }

        /// <summary>
        /// Text is drawn only with non-empty Material and a font family. The RTF path also needs
        /// non-empty AnnotationText, and it gets a box 15 units wider (and 15 taller when the
        /// height is positive).
        /// </summary>
        private void DrawText(PaintEventArgs e, ISelection selection, RectangleF rect, int angle)
        {
            if ((!string.IsNullOrEmpty(Annotation.Material)) && Annotation.FontSettings.FontFamily != null)
            {
                try
                {
                    RectangleF surroudings = rect;
                    surroudings.Width += 15;
                    if (rect.Height > 0) surroudings.Height += 15;

                    if (_rtfDrawer == null) _rtfDrawer = new RichTextBoxDrawer();
                    if (!string.IsNullOrEmpty(Annotation.AnnotationText))
                    {
                        _rtfDrawer.Rtf = Annotation.Material;
                        _rtfDrawer.Draw(e.Graphics, surroudings, 1, angle);
                    }
                }
                catch
                {
                    Font font = Annotation.FontSettings.Font(Annotation.FontSettings.FontSize);
                    StringFormat format = new StringFormat();
                    format.Alignment = Convert(Annotation.FontSettings.Justification);
                    format.LineAlignment = StringAlignment.Center;
                    Brush brush = new SolidBrush(Annotation.FontSettings.FontColour);
                    using (brush) e.Graphics.DrawString(Annotation.AnnotationText, font, brush, rect, format);
                }
            }
        }

        /// <summary>
        /// Left and any value not listed give Near, Center gives Center, Right gives Far.
        /// </summary>
        private StringAlignment Convert(HorizontalAlignment alignment)
        {
            StringAlignment ret = StringAlignment.Near;
            switch (alignment)
            {
                case HorizontalAlignment.Center:
                    ret = StringAlignment.Center;
                    break;
                case HorizontalAlignment.Left:
                    ret = StringAlignment.Near;
                    break;
                case HorizontalAlignment.Right:
                    ret = StringAlignment.Far;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Draws a square handle of side GetPointRect centred on the point, filled with the pen's
        /// brush or outlined. Errors are shown in a message box, and the point is returned
        /// unchanged.
        /// </summary>
        private PointF DrawPoint(PaintEventArgs e, PointF point, Pen pen, bool fill)
        {
            try
            {
                float rectangleSize = GetPointRect();
                if (fill)
                {
                    e.Graphics.FillRectangle(pen.Brush, point.X - (rectangleSize / 2), point.Y - (rectangleSize / 2), rectangleSize, rectangleSize);
                }
                else
                {
                    e.Graphics.DrawRectangle(pen, point.X - (rectangleSize / 2), point.Y - (rectangleSize / 2), rectangleSize, rectangleSize);
                }
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
            return point;
        }

        /// <summary>
        /// Empty hook that derived drawers may override.
        /// </summary>
        protected virtual void DrawLineSegmentMeasurement(PaintEventArgs e, Color color,PagePoint pagePointA, RectangleF marker, double extraTextScaleFactor) { }

        /// <summary>
        /// Measures the text, records its client height through SetFontClientHeight, and places the
        /// box right of and above centre; for a 40 by 20 marker the box corner is (25, -10).
        /// </summary>
        private RectangleF GetRectangle(Graphics graphics, Font font, PointF pointA, RectangleF marker, string text)
        {
            SizeF stringSize = graphics.MeasureString(text, font);
            float ypageHeight = graphics.MeasureString(text, font).Height;
            SetFontClientHeight(ypageHeight);
            SizeF size = new SizeF(stringSize.Width, ypageHeight);

            PointF point = new PointF((float)(1.25 * marker.Width / 2), -(marker.Height / 2));
            return new RectangleF(point, size);
        }

        /// <summary>
        /// Maps a vertical page length to the client and keeps the larger of the X and Y
        /// differences, so the length holds whether the page's vertical axis shows up vertical or
        /// horizontal on screen.
        /// </summary>
        private void SetFontClientHeight(float pageHeight)
        {
            PointF pStart = PDFView.Page2Client(new PagePoint(Annotation.PageIndex, 0.0, 0.0));
            PointF pHeight = PDFView.Page2Client(new PagePoint(Annotation.PageIndex, 0.0, pageHeight));
            this.FontClientHeight = Math.Max(Math.Abs(pStart.X - pHeight.X), Math.Abs(pStart.Y - pHeight.Y));
        }

        /// <summary>
        /// Null counts as empty: a value with null gives that value, and two nulls give null.
        /// </summary>
        private Rectangle? GetUnion(Rectangle? r1, Rectangle? r2)
        {
            if (r1.HasValue)
            {
                if (!r2.HasValue) return r1;
                return Rectangle.Union(r1.Value, r2.Value);
            }
            return r2;
        }

        /// <summary>
        /// Handle side is six line widths scaled by WidthScaleFactor; with FontSize 10, zoom 4 and
        /// LineWidth 0.1 it is 6 × 0.1 × 3 = 1.8.
        /// </summary>
        private float GetPointRect()
        {
            return ((float)(6 * this.LineWidth * WidthScaleFactor));
        }

        /// <summary>
        /// Starts from the union of the per-point rectangles, then adds a 1 by 1 box at the start
        /// point's truncated client position, grown by half a handle on each side and rounded
        /// outward.
        /// </summary>
        public Rectangle? GetBoundingRect()
        {
            Rectangle? rect = null;
            for (int i = 0; i < Annotation.Points.Count; i++)
            {
                rect = GetUnion(rect, GetBoundingRect(i));
            }

            PointF startPoint = PDFView.Page2Client(Annotation.StartPagePoint);

            RectangleF markerRectWithArrows = new RectangleF(new Point((int)startPoint.X, (int)startPoint.Y), new Size(1, 1));
            float pointSize = GetPointRect() / 2;
            markerRectWithArrows.Inflate(pointSize, pointSize);
            rect = GetUnion(rect, Rectangle.Ceiling(markerRectWithArrows));

            return rect;
        }

        /// <summary>
        /// Both client points come from the same page point, so the rectangle begins with zero size
        /// and gets all its extent from the inflation by FontClientHeight.
        /// </summary>
        public Rectangle? GetBoundingRect(int pointIndex)
        {
            PointF clientPoint = PDFView.Page2Client(Annotation.Points[pointIndex]);
            PointF clientPointB = PDFView.Page2Client(Annotation.Points[pointIndex]);
            using (Font font = new Font("Arial", (float)TextScaleFactor))
            {
                int inflateVal = (int)Math.Ceiling(FontClientHeight);
                Rectangle r = new Rectangle((int)Math.Floor(Math.Min(clientPoint.X, clientPointB.X)), (int)Math.Floor(Math.Min(clientPoint.Y, clientPointB.Y)), (int)Math.Ceiling(Math.Abs(clientPoint.X - clientPointB.X)), (int)Math.Ceiling(Math.Abs(clientPoint.Y - clientPointB.Y)));
                r.Inflate(inflateVal, inflateVal);
                return r;
            }
        }

        /// <summary>
        /// Returns null unless only the selection is asked for and it is non-empty. A selected
        /// point takes the place of the selected line. The previous and next indexes wrap round
        /// (lineCount 2, current 0 gives both as 1), and they index Annotation.Points, so lineCount
        /// must not exceed its count.
        /// </summary>
        public Rectangle? GetBoundingRect(IModifierBase Modifier, int lineCount, bool selectionOnly)
        {
            if (selectionOnly && !Modifier.Selection.Empty)
            {
                if (Modifier.Selection.SelectAll)
                {
                    return GetBoundingRect();
                }
                else
                {
                    int currline = Modifier.Selection.SelectedLineIndex;
                    if (Modifier.Selection.PointSelected)
                    {
                        // With no lines, neighbours can't be found, so the whole annotation's
                        // rectangle is used.
                        if (lineCount == 0) return GetBoundingRect();
                        currline = Modifier.Selection.SelectedPointIndex;
                    }
                    int previndex = currline - 1;
                    if (previndex < 0) previndex = lineCount - 1;
                    int nextindex = currline + 1;
                    if (nextindex >= lineCount) nextindex = 0;

                    Rectangle? rect = null;
                    rect = GetUnion(rect, GetBoundingRect(previndex));
                    if(currline < lineCount) rect = GetUnion(rect, GetBoundingRect(currline));
                    rect = GetUnion(rect, GetBoundingRect(nextindex));
                    return rect;
                }
            }
            return null;
        }

        public void SetColour(System.Drawing.Color colour)
        {
            TextColor = colour;
        }

        /// <summary>
        /// Converts tenths to units rounded to one decimal: 3 becomes 0.3.
        /// </summary>
        public void SetLineWidth(int width)
        {
            LineWidth = (float)Math.Round(width * 0.1, 1);
        }

        /// <summary>
        /// FontSize over the square root of the zoom, unless that value times the zoom reaches
        /// FontSize (zoom of 1 or more); then it is FontSize over the zoom. FontSize 12 at zoom 4
        /// gives 3, and at zoom 0.25 gives 24.
        /// </summary>
        protected double TextScaleFactor
        {
            get
            {
                double textSize = (Annotation.FontSettings.FontSize) / Math.Sqrt(PDFView.ZoomFactor);
                double transformed = textSize * PDFView.ZoomFactor;
                if (transformed >= Annotation.FontSettings.FontSize)
                {
                    textSize = Annotation.FontSettings.FontSize / PDFView.ZoomFactor;
                }
                return textSize;
            }
        }
        protected IScaleSettings ScaleSettings
        {
            get { return PDFView.ScaleSettings(Annotation.PageIndex); }
        }
        /// <summary>
        /// Scales line widths with FontSize over the square root of the zoom times 0.6: FontSize 10
        /// at zoom 4 gives 3.
        /// </summary>
        public static double GetWidthScaleFactor(IPDFView pdfView, Annotation annotation)
        {
            return annotation.FontSettings.FontSize / Math.Sqrt(pdfView.ZoomFactor) * 0.6F;
        }
        protected double WidthScaleFactor
        {
            get
            {
                return GetWidthScaleFactor(PDFView, Annotation);
            }
        }
        #endregion
    }
}

using System;
using Welretix.ElementData;
using System.Drawing;
using Welretix.ElementData.Interfaces;
using System.Windows.Forms;
using Orientation = Welretix.ElementData.Interfaces.Orientation;

namespace Welretix.UI
{
    public class CountDrawer : IDrawer
    {
        private float FontClientHeight
        { get; set; }


        #region Properties

        protected Count Count { get; set; }

        protected IPDFView PDFView { get; set; }

        public Color LineColor { private get; set; }
        private Color SelectedColor { get; set; }
        private Color MeasurementColor { get; set; }
        private Color FutureColor { get; set; }
        public int FillTransparancy { get; set; }
        public float LineWidth
        { get; set; }

        #endregion

        #region Lifecycle

        public CountDrawer(Count count, IPDFView pdfView)
        {
            Count = count;
            PDFView = pdfView;

            LineColor = Color.Black;
            MeasurementColor = Color.Red;
            SelectedColor = Color.Blue;
            FutureColor = Color.Purple;
            FillTransparancy = 100;
            LineWidth = 0.1f;
        }


        #endregion

        public virtual void SetColour(Color colour)
        {
            LineColor = colour;
        }

        #region Rendering
        /// <summary>
        /// When registered as a drawer, this method will be called every time the OnPaint method is called
        /// on the PDF viewer control.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pageIndex"></param>
        /// <param name="selection"></param>
        public virtual void OnPaint(PaintEventArgs e, int pageIndex, ISelection selection, PagePoint futurePoint)
        {
            if (pageIndex != Count.PageIndex)
                return;

            DrawPoints(e, selection, futurePoint);
        }
        /// <summary>
        /// Gets the scale settings of the count's page.
        /// </summary>
        protected IScaleSettings ScaleSettings
        {
            get
            {
                return PDFView.ScaleSettings(Count.PageIndex);
                
            }
        }
        /// <summary>
        /// Gets the text scaling factor to apply, with respect to zoom level.
        /// </summary>
        protected double TextScaleFactor
        {
            get
            {
                double factor = Count.FontSettings.FontSize / Math.Sqrt(PDFView.ZoomFactor);

                // Fixes text size jump when zoom hits 1.0
                double textSize = factor * PDFView.ZoomFactor;

                if (textSize >= Count.FontSettings.FontSize)
                {
                    factor = Count.FontSettings.FontSize / PDFView.ZoomFactor;
                }

                return factor;
            }
        }
        /// <summary>
        /// Gets the width scaling factor.
        /// </summary>
        protected double WidthScaleFactor
        {
            get
            {
                return GetWidthScaleFactor(PDFView, Count);
            }
        }
        /// <summary>
        /// Gets the width scaling factor.
        /// </summary>
        public static double GetWidthScaleFactor(IPDFView pdfView, Count count)
        {
            double factor = count.FontSettings.FontSize / Math.Sqrt(pdfView.ZoomFactor);

            return factor * 0.6f;
        }
        /// <summary>
        /// Used to draw the number of a count point
        /// based on the zoom factor
        /// </summary>
        /// <param name="e"></param>
        protected virtual void DrawLineSegmentMeasurement(PaintEventArgs e, Color color, PagePoint pagePointA, RectangleF marker, double extraTextScaleFactor)
        {
            // Smallest allowed zoom factor for text, ie text won't reach zero size
            float smallestZoomValue = 1.0F;

            using (Font font = Count.FontSettings.Font(Math.Max(smallestZoomValue, (float)(TextScaleFactor * extraTextScaleFactor))))
            {
                // convert point coordinates into page coordinates
                PagePoint markerStart = new PagePoint(pagePointA.PageIndex, marker.X, marker.Y);
                PagePoint markerEnd = new PagePoint(pagePointA.PageIndex, marker.X + marker.Width, marker.Y + marker.Height);

                // convert the point into client coordinates
                PDFView.Page2Client(markerStart);
                PDFView.Page2Client(markerEnd);

                string text = GetMeasurementString(pagePointA);

                // Get rectangle for line measurement point
                RectangleF textRect = GetRectangle(e.Graphics, font, pagePointA.PointF, marker, text);

                double offset;
                switch (PDFView.Orientation(pagePointA.PageIndex))
                {
                    case (Orientation.Portrait):
                        offset = 0;
                        break;
                    case (Orientation.Reverse):
                        offset = 180;
                        break;
                    case (Orientation.ReverseLandscape):
                        offset = 270;
                        break;
                    default:
                        offset = 90;
                        break;
                }

                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;

                using (new GraphicsStateSaver(e.Graphics))
                {
                    e.Graphics.TranslateTransform((float)pagePointA.PageX, (float)pagePointA.PageY);
                    e.Graphics.RotateTransform((float)offset);

                    if (!string.IsNullOrEmpty(text))
                    {
                        textRect = FadeBackgroundForText(e, font, textRect, text);
                    }

                    if (color == LineColor)
                    {
                        color = MeasurementColor;
                    }

                    using (Brush brush = new SolidBrush(color))
                    {
                        e.Graphics.DrawString(text, font, brush, textRect, stringFormat);
                    }
                }
            }
        }
        private static RectangleF FadeBackgroundForText(PaintEventArgs e, Font font, RectangleF pageRect, string text)
        {
            SizeF textSize = e.Graphics.MeasureString(text, font);

            RectangleF textRect = new RectangleF(pageRect.Location, pageRect.Size);
            textRect.Width = textSize.Width;
            textRect.X += (pageRect.Width - textRect.Width) / 2;

            using (Brush whiteTransparent = new SolidBrush(Color.FromArgb(160, Color.White)))
            {
                e.Graphics.FillRectangle(whiteTransparent, textRect);
            }

            return pageRect;
        }
        /// <summary>
        /// Gets the text measurement value for a point defined in the count's Points
        /// collection.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        protected string GetMeasurementString(PagePoint point)
        {
            int ndx = Count.Points.IndexOf(point);

            if (ndx == -1)
            {
                return "";
            }

            return (ndx + 1).ToString();
        }
        private RectangleF GetRectangle(Graphics graphics, Font font, PointF pointA,
                                RectangleF marker, string text)
        {
            SizeF textSize = graphics.MeasureString(text, font);

            float h = graphics.MeasureString(text, font).Height;

            SetFontClientHeight(h);

            SizeF size = new SizeF(new PointF(textSize.Width, h));

            PointF point = new PointF((float)(marker.Width * 1.25 / 2), -marker.Height / 2);

            return new RectangleF(point, size);
        }
        /// <summary>
        /// Paints each point of the count on the surface
        /// </summary>
        /// <param name="e"></param>
        /// <param name="selection"></param>
        /// <param name="futurePoint"></param>
        private void DrawPoints(PaintEventArgs e, ISelection selection, PagePoint futurePoint)
        {
            if (Count.StartPagePoint == null)
            {
                return;
            }

            RectangleF marker;

            using (Pen pen = new Pen(LineColor, (float)(LineWidth * WidthScaleFactor)))
            using (Pen selectPen = new Pen(SelectedColor, (float)(LineWidth * WidthScaleFactor)))
            {
                Pen currentPen = selection.SelectAll ? selectPen : pen;

                DrawPoint(e, Count.StartPagePoint.PointF, currentPen, false, false);

                foreach (PagePoint point in Count.Points)
                {
                    if (selection.SelectAll)
                    {
                        marker = DrawPoint(e, point.PointF, currentPen, true, true);
                    }
                    else
                    {
                        marker = DrawPoint(e, point.PointF, currentPen, false, false);
                    }

                    if (selection.DisplayText)
                    {
                        //Draws the measurement
                        if (LineWidth > 1)
                        {
                            DrawLineSegmentMeasurement(e, currentPen.Color, point, marker, 2);
                        }
                        else
                        {
                            DrawLineSegmentMeasurement(e, currentPen.Color, point, marker, 1);
                        }
                    }
                }

                // Draw Selected Point, so it is painted on top of others
                if (selection.PointSelected)
                {
                    if (selection.SelectedPointIndex > Count.Points.Count - 1 && Count.Points.Count > 0)
                    {
                        selection.SelectedPointIndex = Count.Points.Count - 1;
                    }

                    PointF drawPoint = selection.SelectedPointIndex == 0 ? Count.StartPagePoint.PointF : Count.Points[selection.SelectedPointIndex].PointF;

                    DrawPoint(e, drawPoint, selectPen, true, false);
                }

                // use future point to show where our cursor is
                if (futurePoint != null)
                {
                    using (Pen futurePen = new Pen(FutureColor, (float)(LineWidth * WidthScaleFactor)))
                    {
                        DrawPoint(e, futurePoint.PointF, futurePen, true, true);
                    }
                }
            }
        }
        /// <summary>
        /// Draws a handle at a point specified
        /// </summary>
        /// <param name="e"></param>
        /// <param name="point"></param>
        /// <param name="pen"></param>
        /// <returns></returns>
        private RectangleF DrawPoint(PaintEventArgs e, PointF point, Pen pen, bool fill, bool allSelected)
        {

            // leave a tad for when we are not selected, offset when we are.
            int transparency = FillTransparancy * 2;
            if (transparency > 250)
            {
                transparency = 250;
            }

            RectangleF newRect = RectangleF.Empty;

            Brush brush;
            if (allSelected)
            {
                brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DottedDiamond, Color.FromArgb(transparency, pen.Color), Color.FromArgb(FillTransparancy, pen.Color));
            }
            else
            {
                brush = new SolidBrush(Color.FromArgb(FillTransparancy, pen.Color));
            }

            // Draw measurement nodes
            try
            {
                float newSize = GetPointRect();

                newRect = new RectangleF(
                    point.X - (newSize) / 2,
                    point.Y - (newSize) / 2,
                    newSize, newSize);

                if (fill)
                {
                    using (brush)
                    {
                        e.Graphics.FillEllipse(brush, newRect);
                    }
                }
                else
                {
                    e.Graphics.DrawEllipse(pen, newRect.X, newRect.Y, newRect.Width, newRect.Height);
                    brush.Dispose();
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }

            return newRect;
        }

        private float GetPointRect()
        {
            return (float)(5 * LineWidth * WidthScaleFactor);
        }

        #endregion

        #region Bounding Rect

        /// <summary>
        /// Gets the bounding rectangle 
        /// </summary>
        /// <param name="selectionOnly">When true, the rect covers the selected point's rect and its
        /// two neighboring points rects, or the entire count when everything is selected. This is used to optimize
        /// refreshing during editing, as those are the points that change during editing. When false, null is returned.</param>
        /// <returns></returns>
        public Rectangle? GetBoundingRect(IModifierBase Modifier, int lineCount, bool selectionOnly)
        {
            if (selectionOnly && !Modifier.Selection.Empty)
            {
                if (Modifier.Selection.SelectAll)
                    return GetBoundingRect();

                int selectedIndex = Modifier.Selection.SelectedLineIndex;


                if (Modifier.Selection.PointSelected)
                {
                    if (lineCount == 0)
                        return GetBoundingRect();

                    selectedIndex = Modifier.Selection.SelectedPointIndex;
                }

                int previous = selectedIndex - 1;
                if (previous < 0)
                    previous = lineCount - 1;

                int next = selectedIndex + 1;
                if (next >= lineCount)
                    next = 0;



                Rectangle? rect = null;

                rect = GetUnion(rect, GetBoundingRect(previous));

                if (selectedIndex < lineCount)
                    rect = GetUnion(rect, GetBoundingRect(selectedIndex));

                rect = GetUnion(rect, GetBoundingRect(next));

                return rect;
            }
            else
                return null;

        }



        /// <summary>
        /// Gets the union of the two nullable rects.
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        private Rectangle? GetUnion(Rectangle? r1, Rectangle? r2)
        {
            if (r1.HasValue)
            {
                if (!r2.HasValue)
                {
                    return r1;
                }
                else
                {
                    return Rectangle.Union(r1.Value, r2.Value);
                }
            }
            else
            {
                return r2;
            }
        }

        /// <summary>
        /// Gets the drawn area, in screen coordinates, of all points of the count,
        /// including the start point.
        /// </summary>
        /// <returns></returns>
        public Rectangle? GetBoundingRect()
        {
            Rectangle? rect = null;
            for (int i = 0; i < Count.Points.Count; i++)
            {
                rect = GetUnion(rect, GetBoundingRect(i));
            }

            PointF startPoint = PDFView.Page2Client(Count.StartPagePoint);

            RectangleF startRect = new RectangleF(new Point((int)startPoint.X, (int)startPoint.Y), new Size(1, 1));
            float inflate = this.GetPointRect() / 2;
            startRect.Inflate(inflate, inflate);

            rect = GetUnion(rect, Rectangle.Ceiling(startRect));
            return rect;
        }
        /// <summary>
        /// Gets a bounding rect for the point at the given index, inflated by the font client height.
        /// </summary>
        /// <param name="pointIndex"></param>
        /// <returns></returns>
        public Rectangle? GetBoundingRect(int pointIndex)
        {

            PointF clientPoint = PDFView.Page2Client(Count.Points[pointIndex]);
            PointF clientPointB = PDFView.Page2Client(Count.Points[pointIndex]);

            Rectangle boundingRect;

            using (new Font("Arial", (float)TextScaleFactor))
            {
                int offset = (int)Math.Ceiling(FontClientHeight);


                boundingRect = new Rectangle(
                    (int)Math.Floor(Math.Min(clientPoint.X, clientPointB.X)),
                    (int)Math.Floor(Math.Min(clientPoint.Y, clientPointB.Y)),
                    (int)Math.Ceiling(Math.Abs(clientPoint.X - clientPointB.X)),
                    (int)Math.Ceiling(Math.Abs(clientPoint.Y - clientPointB.Y)));


                boundingRect.Inflate(offset, offset);
            }
            return boundingRect;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Processes the font clientheight
        /// </summary>
        /// <param name="pageHeight"></param>
        private void SetFontClientHeight(float pageHeight)
        {

            PointF start = PDFView.Page2Client(new PagePoint(Count.PageIndex, 0, 0));
            PointF end = PDFView.Page2Client(new PagePoint(Count.PageIndex, 0, pageHeight));

            FontClientHeight = Math.Max(Math.Abs(start.X - end.X), Math.Abs(start.Y - end.Y));
        }

        #endregion

        #region IModifier Implementation

        public virtual void SetLineWidth(int width)
        {
            LineWidth = (float)Math.Round(width * .1, 1);
        }
        #endregion
    }
}

/*
 * A PDF page viewer that adds Ctrl+wheel zooming about the cursor, conversion from client points
 * to document points and pages, edge auto-scrolling while the mouse is near the border, and a
 * sticky zoom mode. DisplayMode and OnResize reapply the chosen fit through updateDisplay, which
 * raises _suspendZoomModeUpdate so that its own zoom calls do not trip OnZoomFactorChanged; any
 * other zoom change drops the mode to Normal.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallComponents.Interaction.WinForms.Controls;
using TallComponents.PDF;

namespace Welretix
{
    internal class QSPagesViewer : StandardPagesViewer
    {
        public event PostPaintEventHandler OnPostPaint;
        public event EventHandler DisplayModeChanged;
        /// <summary>
        /// The viewer starts at actual size until DisplayMode is set.
        /// </summary>
        private ZoomMode _zoomMode = Welretix.ZoomMode.ActualSize;
        private bool _suspendZoomModeUpdate = false;

        public QSPagesViewer()
            : base()
        {
        }


        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (Control.ModifierKeys == Keys.Control)
            {                
                // The wheel position is mapped to document space first, so the zoom stays centred
                // on the point under the cursor.
                PointF mousePosition = Client2Page(new PointF(e.X, e.Y));
                if (e.Delta > 0)
                {
                    this.ZoomIn(mousePosition.X, mousePosition.Y);
                }
                else
                {
                    this.ZoomOut(mousePosition.X, mousePosition.Y);
                }
            }
            else
            {
                base.OnMouseWheel(e);
            }

        }
        /// <summary>
        /// Maps a client point into document coordinates by inverting the document-to-client
        /// matrix.
        /// </summary>
        internal PointF Client2Page(PointF pointf)
        {
            var points = new[] { pointf };
            using (var mtx = this.DocumentToClientTransform.CreateGdiMatrix())
            {
                mtx.Invert();
                mtx.TransformPoints(points);
            }
            return points[0];
        }

        /// <summary>
        /// Gets corresponding page from client point - note that PDF.NET has it's
        /// own mechanism (the MousePointToDefaultUserSpace method), but it doesn't
        /// update with scrolling, hence we use our own version here.
        /// </summary>
        public Page GetPageFromClientPoint(PointF clientPt)
        {
            var points = new[] { clientPt };
            using (var mtx = this.DocumentToClientTransform.CreateGdiMatrix())
            {
                mtx.Invert();
                mtx.TransformPoints(points);
            }

            // The point passed to FindPage is in document coordinates, because the matrix was
            // inverted before transforming.
            return this.FindPage(new TallComponents.Interaction.Point(points[0].X, points[0].Y));
        }

        public ZoomMode DisplayMode
        {
            get
            {
                return _zoomMode;
            }
            set
            {
                _zoomMode = value;
                // The zoom is applied before DisplayModeChanged fires, so handlers see the new
                // zoom factor.
                updateDisplay();
                if (DisplayModeChanged != null)
                    DisplayModeChanged(this, new EventArgs());
            }
        }
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Raised after the base paint, so subscribers draw over the rendered pages.
            if (OnPostPaint != null)
                OnPostPaint(e);   
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Fit-to-page and fit-to-width depend on the control size, so the zoom is recomputed
            // on every resize.
            updateDisplay();
        }

        protected override void OnZoomFactorChanged(EventArgs e)
        {
            if (!_suspendZoomModeUpdate)
            {
                // A zoom that updateDisplay did not start, such as Ctrl+wheel, is treated as a
                // manual zoom and switches the mode to Normal.
                DisplayMode = Welretix.ZoomMode.Normal;
            }

            base.OnZoomFactorChanged(e);
        }

        private void updateDisplay()
        {
            _suspendZoomModeUpdate = true;
            // Normal has no case here, so the current zoom factor is left unchanged.
            switch (_zoomMode)
            {
                case ZoomMode.FitEntirePage:
                    base.ZoomToFitPage();
                    break;
                case ZoomMode.FitPageWidth:
                    base.ZoomToWidth();
                    break;
                case ZoomMode.ActualSize:
                    base.ZoomToActualSize();
                    break;
            }
            _suspendZoomModeUpdate = false;
        }      

        internal bool DoAutoScrollIfNearEdge(MouseEventArgs e)
        {
            bool scrolled = false;

            double scrollStep = 5d;
            int scrollX = GetAutoScrollX(e.X);
            int scrollY = GetAutoScrollY(e.Y);

            if (scrollX != 0)
            {
                // Dividing by ZoomFactor keeps the on-screen scroll speed the same at every zoom
                // level, since the step is 5 times the edge strength returned by GetAutoScroll.
                VisibleLeft += scrollStep * scrollX / ZoomFactor;
                scrolled = true;
            }
            if (scrollY != 0)
            {
                VisibleTop += scrollStep * scrollY / ZoomFactor;
                scrolled = true;
            }

            return scrolled;
        }

        private int GetAutoScrollY(int mouseVal)
        {
            // Any visible horizontal scrollbar is subtracted, so the bottom hot zone sits above it
            // rather than under it.
            return GetAutoScroll(mouseVal, Height - (HideHorizontalScrollbar ? 0 : SystemInformation.HorizontalScrollBarHeight));
        }
        private int GetAutoScrollX(int mouseVal)
        {
            return GetAutoScroll(mouseVal, Width - (HideVerticalScrollbar ? 0 : SystemInformation.VerticalScrollBarWidth));
        }

        private int GetAutoScroll(int mouseVal, int size)
        {            
            int inflate = 15;
            // The hot zone is 15 pixels deep. At the near edge, mouseVal 0 gives -(15/5+1) = -4
            // and mouseVal 14 gives -1. At the far edge with size 500, mouseVal 499 gives 14/5+1 =
            // 3 and mouseVal 485 gives 1.
            if (mouseVal >= 0 && mouseVal < inflate)         
                return -1 * ((inflate - mouseVal) / 5 + 1);
            else if (mouseVal < size && mouseVal >= size - inflate)
                return ((inflate - (size - mouseVal)) / 5 + 1);
            else
                return 0;
        }

        internal void BringIntoView(int pageIndex, RectangleF pageViewRect)
        {            
            PointF[] viewPoints = new PointF[] { new PointF(pageViewRect.Left, pageViewRect.Top), 
                                                        new PointF(pageViewRect.Right, pageViewRect.Bottom) };

            // The rectangle is in page space, so it is first mapped into document space for that
            // page.
            TallComponents.PDF.Transforms.Transform trans = GetPageToDocumentTransform(this.Document.Pages[pageIndex]);
            using (Matrix m = trans.CreateGdiMatrix())
                m.TransformPoints(viewPoints);

            // Pads the rectangle by 5 client pixels so the target is not drawn flush against the
            // viewport edge.
            NormaliseDocumentPoints(ref viewPoints, 5);

            RectangleF bbox = new RectangleF(viewPoints[0].X, viewPoints[0].Y, viewPoints[1].X - viewPoints[0].X, viewPoints[1].Y - viewPoints[0].Y);

            EnsureVisible(new TallComponents.Interaction.Rectangle(bbox));
        }

        private void NormaliseDocumentPoints(ref PointF[] pts, int clientInflate)
        {
            //convert to client points
            using (Matrix m = this.DocumentToClientTransform.CreateGdiMatrix())
            {
                // Works in client space so the padding is in screen pixels at any zoom; it needs
                // at least two points in pts.
                m.TransformPoints(pts);

                //inflate each point by clientInflate
                float minX = Math.Min(pts[0].X, pts[1].X) - clientInflate;
                float maxX = Math.Max(pts[0].X, pts[1].X) + clientInflate;
                float minY = Math.Min(pts[0].Y, pts[1].Y) - clientInflate;
                float maxY = Math.Max(pts[0].Y, pts[1].Y) + clientInflate;
                pts[0].X = minX;
                pts[0].Y = minY;
                pts[1].X = maxX;
                pts[1].Y = maxY;

                //convert back to document points
                m.Invert();
                m.TransformPoints(pts);
            }
        }
    }
}

// Stand-in for the TallComponents PDF.NET WinForms viewer (commercial, not available here): viewer
// controls written from the program's callers. Pages lie in a document space in points; a viewer
// shows it at ZoomFactor client pixels per point, from (VisibleLeft, VisibleTop) on.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallComponents.PDF;
using TallComponents.PDF.Navigation;
using TallComponents.PDF.Transforms;
using Orientation = TallComponents.PDF.Orientation;

namespace TallComponents.Interaction
{
    /// <summary>A point in a viewer's document space.</summary>
    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; private set; }
        public double Y { get; private set; }
    }

    /// <summary>A rectangle in a viewer's document space.</summary>
    public struct Rectangle
    {
        public Rectangle(RectangleF r) { Left = r.Left; Top = r.Top; Width = r.Width; Height = r.Height; }
        public double Left { get; private set; }
        public double Top { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
    }

    public class Collection<T> : System.Collections.ObjectModel.Collection<T> { }
}

namespace TallComponents.Interaction.WinForms
{
    public static class Cursors
    {
        public static Cursor HandOpenCursor { get { return System.Windows.Forms.Cursors.Hand; } }
        public static Cursor HandClosedCursor { get { return System.Windows.Forms.Cursors.SizeAll; } }
    }

    /// <summary>
    /// What a pages viewer does with the mouse: Custom leaves it to the program (the Control mouse
    /// events); Default and PanGrab pan by dragging; ZoomInTool/ZoomOutTool zoom where clicked.
    /// </summary>
    public enum CursorMode { Default, Custom, PanGrab, ZoomInTool, ZoomOutTool }
}

namespace TallComponents.Interaction.WinForms.Controls
{
    using TallComponents.Interaction.WinForms;

    /// <summary>
    /// Shows a document's pages, laid out in document space (all pages one under the other here;
    /// the pages viewer shows its current page only). Scroll bars appear when the pages do not fit.
    /// </summary>
    public class DocumentViewer : System.Windows.Forms.Control
    {
        Document _document;
        double _zoom = 1, _left, _top;
        readonly HScrollBar _hBar = new HScrollBar { Visible = false };
        readonly VScrollBar _vBar = new VScrollBar { Visible = false };
        bool _syncing;

        /// <summary>Raised when the zoom, the scroll position or the laid out pages change.</summary>
        internal event EventHandler ViewChanged;
        public event EventHandler ZoomFactorChanged;

        public DocumentViewer()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.AppWorkspace;
            _hBar.Scroll += (s, e) => { if (!_syncing) VisibleLeft = _hBar.Value / _zoom; };
            _vBar.Scroll += (s, e) => { if (!_syncing) VisibleTop = _vBar.Value / _zoom; };
            Controls.Add(_hBar);
            Controls.Add(_vBar);
        }

        /// <summary>The document shown; the viewer follows its Open, Close and page rotations.</summary>
        public Document Document
        {
            get { return _document; }
            set
            {
                if (_document != null) _document.Changed -= DocumentChanged;
                _document = value;
                if (_document != null) _document.Changed += DocumentChanged;
                DocumentChanged(this, EventArgs.Empty);
            }
        }

        void DocumentChanged(object sender, EventArgs e)
        {
            DropImages();
            OnDocumentChanged();
            UpdateView();
        }

        internal virtual void OnDocumentChanged() { }

        /// <summary>Cursor shown while the mouse is over a page (none: the viewer leaves Cursor alone).</summary>
        public Cursor HoverCursor { get; set; }

        internal IEnumerable<Page> Pages { get { return _document == null ? new Page[0] : (IEnumerable<Page>)_document.Pages; } }

        /// <summary>The pages laid out, each with its (turned) slot in document space.</summary>
        internal virtual List<KeyValuePair<Page, RectangleF>> PageSlots()
        {
            var slots = new List<KeyValuePair<Page, RectangleF>>();
            float gap = Gap(), y = gap;
            foreach (var page in Pages)
            {
                SizeF size = ShownSize(page);
                slots.Add(new KeyValuePair<Page, RectangleF>(page, new RectangleF(gap, y, size.Width, size.Height)));
                y += size.Height + gap;
            }
            return slots;
        }

        internal float Gap()
        {
            double largest = 0;
            foreach (var page in Pages) largest = Math.Max(largest, Math.Max(page.Width, page.Height));
            return (float)(largest * 0.03);
        }

        /// <summary>Size of the page as shown, after its Orientation.</summary>
        internal static SizeF ShownSize(Page page)
        {
            bool turned = page.Orientation == Orientation.Rotate90 || page.Orientation == Orientation.Rotate270;
            return turned ? new SizeF((float)page.Height, (float)page.Width) : new SizeF((float)page.Width, (float)page.Height);
        }

        /// <summary>Extent of the document space: the slots and a gap around them.</summary>
        internal SizeF DocumentSize()
        {
            float gap = Gap(), right = 0, bottom = 0;
            foreach (var slot in PageSlots())
            {
                right = Math.Max(right, slot.Value.Right);
                bottom = Math.Max(bottom, slot.Value.Bottom);
            }
            return new SizeF(right + gap, bottom + gap);
        }

        internal RectangleF SlotOf(Page page)
        {
            foreach (var slot in PageSlots())
                if (slot.Key == page)
                    return slot.Value;
            SizeF size = ShownSize(page);
            return new RectangleF(Gap(), Gap(), size.Width, size.Height);
        }

        /// <summary>PDF user space (y up) to page space (points from the top-left of the MediaBox, y down).</summary>
        public static Transform GetPdfPageTransform(Page page)
        {
            using (var m = new Matrix(1, 0, 0, -1, -(float)page.MediaBox.Left, (float)page.MediaBox.Top))
                return new MatrixTransform(m);
        }

        /// <summary>Page space to document space: the page turned by its Orientation into its slot.</summary>
        public Transform GetPageToDocumentTransform(Page page)
        {
            RectangleF slot = SlotOf(page);
            float w = (float)page.Width, h = (float)page.Height;
            Matrix m;
            switch (page.Orientation)
            {
                case Orientation.Rotate90: m = new Matrix(0, 1, -1, 0, h, 0); break;
                case Orientation.Rotate180: m = new Matrix(-1, 0, 0, -1, w, h); break;
                case Orientation.Rotate270: m = new Matrix(0, -1, 1, 0, 0, w); break;
                default: m = new Matrix(); break;
            }
            m.Translate(slot.X, slot.Y, MatrixOrder.Append);
            using (m)
                return new MatrixTransform(m);
        }

        /// <summary>Document space to client pixels: scale ZoomFactor, then the visible origin at 0,0.</summary>
        public Transform DocumentToClientTransform
        {
            get
            {
                float z = (float)_zoom;
                using (var m = new Matrix(z, 0, 0, z, (float)(-_left * _zoom), (float)(-_top * _zoom)))
                    return new MatrixTransform(m);
            }
        }

        /// <summary>The page whose slot holds the document point; null if none.</summary>
        public Page FindPage(TallComponents.Interaction.Point point)
        {
            foreach (var slot in PageSlots())
                if (slot.Value.Contains((float)point.X, (float)point.Y))
                    return slot.Key;
            return null;
        }

        /// <summary>Client pixels per point.</summary>
        public double ZoomFactor
        {
            get { return _zoom; }
            set
            {
                var centre = ViewCentre();
                SetZoom(value, ClientToDocument(centre), centre);
            }
        }

        PointF ViewCentre() { return new PointF(ViewPixels().Width / 2f, ViewPixels().Height / 2f); }

        internal PointF ClientToDocument(PointF client)
        {
            return new PointF((float)(client.X / _zoom + _left), (float)(client.Y / _zoom + _top));
        }

        /// <summary>Zooms keeping the document point at the client point.</summary>
        internal void SetZoom(double zoom, PointF document, PointF client)
        {
            zoom = Math.Max(0.01, Math.Min(64, zoom));
            if (double.IsNaN(zoom) || double.IsInfinity(zoom))
                return;
            _zoom = zoom;
            _left = document.X - client.X / zoom;
            _top = document.Y - client.Y / zoom;
            UpdateView();
            OnZoomFactorChanged(EventArgs.Empty);
        }

        protected virtual void OnZoomFactorChanged(EventArgs e)
        {
            if (ZoomFactorChanged != null)
                ZoomFactorChanged(this, e);
        }

        /// <summary>Document coordinates of the view's top-left corner.</summary>
        public double VisibleLeft
        {
            get { return _left; }
            set { _left = value; UpdateView(); }
        }

        public double VisibleTop
        {
            get { return _top; }
            set { _top = value; UpdateView(); }
        }

        /// <summary>The view's extent in document units.</summary>
        public double VisibleWidth { get { return ViewPixels().Width / _zoom; } }
        public double VisibleHeight { get { return ViewPixels().Height / _zoom; } }

        public bool HideHorizontalScrollbar { get { return !_hBar.Visible; } }
        public bool HideVerticalScrollbar { get { return !_vBar.Visible; } }

        /// <summary>The client area less the scroll bars shown.</summary>
        Size ViewPixels()
        {
            return new Size(Math.Max(1, ClientSize.Width - (_vBar.Visible ? _vBar.Width : 0)),
                Math.Max(1, ClientSize.Height - (_hBar.Visible ? _hBar.Height : 0)));
        }

        /// <summary>Scrolls as little as needed to show the document rectangle.</summary>
        public void EnsureVisible(TallComponents.Interaction.Rectangle rect)
        {
            double left = _left, top = _top;
            if (rect.Left + rect.Width > left + VisibleWidth) left = rect.Left + rect.Width - VisibleWidth;
            if (rect.Left < left) left = rect.Left;
            if (rect.Top + rect.Height > top + VisibleHeight) top = rect.Top + rect.Height - VisibleHeight;
            if (rect.Top < top) top = rect.Top;
            _left = left; _top = top;
            UpdateView();
        }

        /// <summary>
        /// Shows the scroll bars that are needed and keeps the view on the document: centred in a
        /// direction where the document is smaller than the view.
        /// </summary>
        internal void UpdateView()
        {
            SizeF doc = DocumentSize();
            double w = doc.Width * _zoom, h = doc.Height * _zoom;
            const double slack = 0.5; // a fitted zoom must not bring scroll bars through rounding
            bool needH = w > ClientSize.Width + slack, needV = h > ClientSize.Height + slack;
            if (needH) needV = h > ClientSize.Height - _hBar.Height + slack;
            if (needV) needH = w > ClientSize.Width - _vBar.Width + slack;
            _syncing = true;
            _hBar.Visible = needH;
            _vBar.Visible = needV;
            _hBar.SetBounds(0, ClientSize.Height - _hBar.Height, ClientSize.Width - (needV ? _vBar.Width : 0), _hBar.Height);
            _vBar.SetBounds(ClientSize.Width - _vBar.Width, 0, _vBar.Width, ClientSize.Height - (needH ? _hBar.Height : 0));
            _left = Clamp(_left, doc.Width, VisibleWidth);
            _top = Clamp(_top, doc.Height, VisibleHeight);
            Sync(_hBar, _left, w, ViewPixels().Width);
            Sync(_vBar, _top, h, ViewPixels().Height);
            _syncing = false;
            Invalidate();
            if (ViewChanged != null)
                ViewChanged(this, EventArgs.Empty);
        }

        static double Clamp(double origin, double extent, double visible)
        {
            if (extent <= visible)
                return (extent - visible) / 2;
            return Math.Max(0, Math.Min(origin, extent - visible));
        }

        void Sync(ScrollBar bar, double origin, double extentPixels, int viewPixels)
        {
            if (!bar.Visible)
                return;
            bar.Minimum = 0;
            bar.Maximum = Math.Max(0, (int)Math.Ceiling(extentPixels) - 1);
            bar.LargeChange = Math.Max(1, viewPixels);
            bar.SmallChange = Math.Max(1, viewPixels / 10);
            bar.Value = Math.Max(0, Math.Min(bar.Maximum - bar.LargeChange + 1, (int)Math.Round(origin * _zoom)));
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateView();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            VisibleTop -= e.Delta / 120.0 * 48 / _zoom;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CanFocus && !Focused)
                Focus();
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (HoverCursor != null && !Capture)
            {
                var at = ClientToDocument(e.Location);
                Cursor = FindPage(new TallComponents.Interaction.Point(at.X, at.Y)) != null ? HoverCursor : System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>Paints the pages in view (the background is painted before), and leaves the Graphics as it was.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var state = g.Save();
            g.ResetTransform();
            var painted = new HashSet<Page>();
            using (var toClient = DocumentToClientTransform.CreateGdiMatrix())
            using (var shadow = new SolidBrush(Color.FromArgb(90, Color.Black)))
                foreach (var slot in PageSlots())
                {
                    var corners = new[] { slot.Value.Location, new PointF(slot.Value.Right, slot.Value.Bottom) };
                    toClient.TransformPoints(corners);
                    var onClient = RectangleF.FromLTRB(corners[0].X, corners[0].Y, corners[1].X, corners[1].Y);
                    var shown = System.Drawing.Rectangle.Intersect(System.Drawing.Rectangle.Round(onClient), ClientRectangle);
                    if (shown.Width <= 0 || shown.Height <= 0)
                        continue;
                    g.FillRectangle(shadow, onClient.X + 3, onClient.Y + 3, onClient.Width, onClient.Height);
                    g.DrawImage(PageImage(slot.Key, shown, toClient), shown.Location);
                    painted.Add(slot.Key);
                }
            foreach (var page in new List<Page>(_images.Keys))
                if (!painted.Contains(page))
                {
                    _images[page].Value.Dispose();
                    _images.Remove(page);
                }
            g.Restore(state);
            base.OnPaint(e);
        }

        // The part of each page last painted, kept while the view stays the same (the program
        // repaints on every mouse move while measuring). Painted off screen with no clip: libgdiplus
        // misplaces a clip once the transform changes.
        readonly Dictionary<Page, KeyValuePair<string, Bitmap>> _images = new Dictionary<Page, KeyValuePair<string, Bitmap>>();

        Bitmap PageImage(Page page, System.Drawing.Rectangle shown, Matrix toClient)
        {
            string key = string.Join(" ", page.Orientation, _zoom, _left, _top, shown);
            KeyValuePair<string, Bitmap> kept;
            if (_images.TryGetValue(page, out kept) && kept.Key == key)
                return kept.Value;
            if (kept.Value != null)
                kept.Value.Dispose();
            var image = new Bitmap(shown.Width, shown.Height);
            using (var g = Graphics.FromImage(image))
            {
                g.TranslateTransform(-shown.X, -shown.Y);
                g.MultiplyTransform(toClient);
                using (var toDocument = GetPageToDocumentTransform(page).CreateGdiMatrix())
                    g.MultiplyTransform(toDocument);
                page.DrawContent(g);
            }
            _images[page] = new KeyValuePair<string, Bitmap>(key, image);
            return image;
        }

        void DropImages()
        {
            foreach (var kept in _images.Values)
                kept.Value.Dispose();
            _images.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DropImages();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A viewer of one page at a time (the current page), with zoom commands, page selection and the
    /// cursor modes.
    /// </summary>
    public class PagesViewer : DocumentViewer
    {
        const double ZoomStep = 1.25;
        int _current = -1;
        CursorMode _cursorMode = CursorMode.Default;
        bool _panning;
        System.Drawing.Point _panStart;
        double _panLeft, _panTop;

        public event EventHandler CursorModeChanged;

        internal override void OnDocumentChanged()
        {
            int count = Document == null ? 0 : Document.Pages.Count;
            _current = count == 0 ? -1 : Math.Max(0, Math.Min(_current, count - 1));
        }

        internal override List<KeyValuePair<Page, RectangleF>> PageSlots()
        {
            var slots = new List<KeyValuePair<Page, RectangleF>>();
            if (_current >= 0)
            {
                Page page = Document.Pages[_current];
                SizeF size = ShownSize(page);
                slots.Add(new KeyValuePair<Page, RectangleF>(page, new RectangleF(Gap(), Gap(), size.Width, size.Height)));
            }
            return slots;
        }

        /// <summary>Index of the page shown; -1 when there is none.</summary>
        public int CurrentPageIndex { get { return _current; } }

        public Destination CurrentDestination
        {
            get { return _current < 0 ? null : new Destination(Document.Pages[_current]); }
        }

        /// <summary>Setting it shows the (first) page in it, from its top.</summary>
        public TallComponents.Interaction.Collection<Page> PageSelection
        {
            get
            {
                var selection = new TallComponents.Interaction.Collection<Page>();
                if (_current >= 0) selection.Add(Document.Pages[_current]);
                return selection;
            }
            set
            {
                if (value == null || value.Count == 0 || Document == null)
                    return;
                _current = value[0].Index;
                VisibleTop = 0;   // the top, once clamped (the view may be painted before: no MinValue)
            }
        }

        public CursorMode CursorMode
        {
            get { return _cursorMode; }
            set
            {
                if (_cursorMode == value)
                    return;
                _cursorMode = value;
                if (value == CursorMode.PanGrab)
                    Cursor = HoverCursor = TallComponents.Interaction.WinForms.Cursors.HandOpenCursor;
                if (CursorModeChanged != null)
                    CursorModeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Zooms in one step keeping the document point where it is on screen.</summary>
        public void ZoomIn(double x, double y) { ZoomAt(ZoomFactor * ZoomStep, x, y); }
        public void ZoomOut(double x, double y) { ZoomAt(ZoomFactor / ZoomStep, x, y); }

        void ZoomAt(double zoom, double x, double y)
        {
            var document = new PointF((float)x, (float)y);
            var client = new PointF((float)((x - VisibleLeft) * ZoomFactor), (float)((y - VisibleTop) * ZoomFactor));
            SetZoom(zoom, document, client);
        }

        /// <summary>Fits the current page in the client area.</summary>
        public void ZoomToFitPage()
        {
            SizeF doc = DocumentSize();
            if (_current < 0 || doc.Width <= 0 || doc.Height <= 0)
                return;
            ZoomFactor = Math.Min(ClientSize.Width / doc.Width, ClientSize.Height / (double)doc.Height);
        }

        /// <summary>Fits the current page's width (beside a vertical scroll bar).</summary>
        public void ZoomToWidth()
        {
            SizeF doc = DocumentSize();
            if (_current < 0 || doc.Width <= 0)
                return;
            double zoom = ClientSize.Width / (double)doc.Width;
            if (doc.Height * zoom > ClientSize.Height)
                zoom = (ClientSize.Width - SystemInformation.VerticalScrollBarWidth) / (double)doc.Width;
            ZoomFactor = zoom;
        }

        /// <summary>One pixel per point.</summary>
        public void ZoomToActualSize()
        {
            ZoomFactor = 1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            bool panMode = e.Button == MouseButtons.Left && (_cursorMode == CursorMode.Default || _cursorMode == CursorMode.PanGrab);
            if (panMode)
                Capture = false; // a press that the program's handlers capture is theirs (not a pan)
            base.OnMouseDown(e); // the program's handlers first: they may change the mode
            if (e.Button != MouseButtons.Left)
                return;
            PointF at = ClientToDocument(e.Location);
            switch (_cursorMode)
            {
                case CursorMode.Default:
                case CursorMode.PanGrab:
                    if (panMode && Capture)
                        break;
                    _panning = true;
                    _panStart = e.Location;
                    _panLeft = VisibleLeft;
                    _panTop = VisibleTop;
                    Capture = true;
                    Cursor = TallComponents.Interaction.WinForms.Cursors.HandClosedCursor;
                    break;
                case CursorMode.ZoomInTool:
                    ZoomIn(at.X, at.Y);
                    break;
                case CursorMode.ZoomOutTool:
                    ZoomOut(at.X, at.Y);
                    break;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_panning)
            {
                double left = _panLeft - (e.X - _panStart.X) / ZoomFactor;
                double top = _panTop - (e.Y - _panStart.Y) / ZoomFactor;
                if (left != VisibleLeft || top != VisibleTop)
                {
                    VisibleLeft = left;
                    VisibleTop = top;
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_panning)
            {
                _panning = false;
                Capture = false;
                Cursor = HoverCursor ?? TallComponents.Interaction.WinForms.Cursors.HandOpenCursor;
            }
        }
    }

    public class StandardPagesViewer : PagesViewer
    {
        public StandardPagesViewer() { }
    }

    /// <summary>All pages small, one under the other, as wide as the control; linked to a pages viewer.</summary>
    public class ThumbnailsViewer : DocumentViewer
    {
        PagesViewer _pagesViewer;

        public ThumbnailsViewer() { }

        /// <summary>The pages viewer these thumbnails follow (repainted when its view changes).</summary>
        public PagesViewer PagesViewer
        {
            get { return _pagesViewer; }
            set
            {
                if (_pagesViewer != null) _pagesViewer.ViewChanged -= PagesViewChanged;
                _pagesViewer = value;
                if (_pagesViewer != null)
                {
                    _pagesViewer.ViewChanged += PagesViewChanged;
                    if (Document == null) Document = _pagesViewer.Document;
                }
                Invalidate();
            }
        }

        void PagesViewChanged(object sender, EventArgs e) { Invalidate(); }

        internal override void OnDocumentChanged() { FitWidth(); }

        protected override void OnResize(EventArgs e)
        {
            FitWidth();
            base.OnResize(e);
        }

        void FitWidth()
        {
            SizeF doc = DocumentSize();
            if (doc.Width <= 0)
                return;
            double zoom = ClientSize.Width / (double)doc.Width;
            if (doc.Height * zoom > ClientSize.Height)
                zoom = (ClientSize.Width - SystemInformation.VerticalScrollBarWidth) / (double)doc.Width;
            if (zoom > 0 && Math.Abs(zoom - ZoomFactor) > 1e-9)
                SetZoom(zoom, new PointF(0, (float)VisibleTop), PointF.Empty);
        }
    }
}

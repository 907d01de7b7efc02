/*
 * Turns mouse input on the view into edits of a two-point annotation: its start point and the end
 * point that sets its box. A press on the annotation's page hit-tests the handles and box to
 * choose the selection. If nothing is selected and fewer than two points exist, the press adds
 * points, and on a first click it adds a second point offset on screen so the box has size. Moves
 * are applied only while the view holds capture, either dragging the selected handle or shifting
 * every point. Release records an undoable action from the positions saved at press and move, then
 * frees capture, so calls must run down, move, up.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Orientation = Welretix.ElementData.Interfaces.Orientation;

namespace Welretix.UI
{
    public class AnnotationModifier : IModifierBase
    {
        #region IModifierBase Members
        public event ModifierSelectionChanged OnSelectionChanged;
        public ISelection Selection { get; private set; }
        private IPDFView PDFView { get; set; }
        protected Annotation Annotation { get; set; }

        /// <summary>
        /// Position already applied during a whole-annotation drag, so each move adds only the step
        /// since the last one.
        /// </summary>
        private PointF m_currentPagePosition = new PointF();
        /// <summary>
        /// Page position of the press; RecordAction compares it with the last move to see whether
        /// anything moved.
        /// </summary>
        private PointF m_downPagePosition = new PointF();
        /// <summary>
        /// Latest page position seen while capture is held.
        /// </summary>
        private PointF m_movePagePosition = new PointF();

        /// <summary>
        /// Point value returned by the first MovePoint of a drag; reset to null at each press and
        /// used as the undo state for a handle move.
        /// </summary>
        private PagePoint m_initialPointPosition { get; set; }

        #endregion

        /// <summary>
        /// The Selection is given SelectionChangedHandler, so its changes are raised as
        /// OnSelectionChanged with this modifier as sender.
        /// </summary>
        public AnnotationModifier(Annotation annotation, IPDFView pdfView, ModifierSelectionChanged selectionChangedHandler)
        {
            Annotation = annotation;
            PDFView = pdfView;
            this.Selection = new Selection(new SelectionChanged(SelectionChangedHandler));
            OnSelectionChanged += selectionChangedHandler;
        }

        /// <summary>
        /// All three positions start at the press, so a press with no move records nothing on
        /// release.
        /// </summary>
        public void OnMouseDown(AccurateMouseEventArgs e, bool allowSelection)
        {
            PagePoint pagePoint = GetPageInfoFromCursor(e.Location);
            if (pagePoint.PageIndex != Annotation.PageIndex) return;

            m_initialPointPosition = null;
            m_downPagePosition = pagePoint.PointF;
            m_currentPagePosition = m_downPagePosition;
            m_movePagePosition = m_downPagePosition;

            if (allowSelection)
            {
                // An existing select-all is left alone, so a press anywhere keeps dragging the
                // whole annotation.
                if (!Selection.SelectAll)
                {
                    int point, line;
                    double dist;
                    // A hit inside the box returns with both indexes -1, so it counts as nothing
                    // selected here.
                    this.GetHitTestInfo(pagePoint, out point, out line, out dist);
                    bool somethingSelected = (point != -1 || line != -1);
                    if (somethingSelected && (Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        Selection.SelectAll = true;
                    }
                    else
                    {
                        Selection.SelectedPointIndex = point;
                        Selection.SelectedLineIndex = line;
                    }
                }
            }
            else
            {
                Selection.Clear();
            }

            // After AddPoint the new last point is selected, so after a first click the added
            // second point (index 1) is what the following drag moves.
            if (Selection.Empty && CanAddPoint())
            {
                this.AddPoint(e,pagePoint);
                //Dirty Hack to start position an new annotation 30px right from the first point    
                if (Annotation.StartPagePoint == Annotation.EndPagePoint)
                {
                    int x = 0;
                    int y = 0;
                    switch (PDFView.Orientation(Annotation.StartPagePoint.PageIndex))
                    {
                        // Offsets are in client pixels and turn with the page; in Portrait a click
                        // at (100, 100) puts the second point at (130, 120) before it is converted
                        // back to page space.
                        case Orientation.Portrait:
                            x = 30;
                            y = 20;
                            break;
                        case Orientation.Landscape:
                            x = -30;
                            y = 20;
                            break;
                        case Orientation.ReversePortrait:
                            x = -20;
                            y = 30;
                            break;
                        default:
                            x = 20;
                            y = -30;
                            break;
                    }

                    PointF newLocation = new PointF(e.Location.X + x, e.Location.Y + y);
                    PagePoint newPagePoint = GetPageInfoFromCursor(newLocation);
                    AddPoint(e, newPagePoint);
                }
            }

            // Capture is taken even when nothing was selected or added; OnMouseMove and OnMouseUp
            // act only while it is held.
            PDFView.Capture = true;
        }

        public void OnMouseMove(AccurateMouseEventArgs e)
        {
            PagePoint pagePoint = GetPageInfoFromCursor(e.Location);
            if (pagePoint.PageIndex != Annotation.PageIndex) return;
            if (PDFView.Capture)
            {
                m_movePagePosition = pagePoint.PointF;
                if (Selection.PointSelected)
                {
                    // The end point is kept in the annotation's unrotated frame, so the cursor is
                    // first turned back about the start point.
                    if (Selection.SelectedPointIndex == 1)
                    {                        
                        pagePoint = TranslatePointToVirtualPoint(pagePoint);                        
                    }
                    pagePoint.ToolModifiers = e.ToolModifiers;
                    pagePoint.SnappedLine = e.SnappedToLine;
                    PagePoint realPagePoint = Annotation.MovePoint(Selection.SelectedPointIndex, pagePoint);
                    if (m_initialPointPosition == null) m_initialPointPosition = realPagePoint;
                }
                else if (Selection.SelectAll)
                {
                    // The step is from the last applied position: current (10, 10) and move (13,
                    // 8) add (3, -2) to every point.
                    double dX = m_movePagePosition.X - m_currentPagePosition.X;
                    double dY = m_movePagePosition.Y - m_currentPagePosition.Y;
                    foreach (PagePoint pp in Annotation.Points)
                    {
                        pp.PageX += dX;
                        pp.PageY += dY;
                    }
                    m_currentPagePosition.X = m_movePagePosition.X;
                    m_currentPagePosition.Y = m_movePagePosition.Y;
                }                
            }
        }

        public void OnMouseUp(AccurateMouseEventArgs e)
        {
            PagePoint pagePoint = GetPageInfoFromCursor(e.Location);
            if (pagePoint.PageIndex != Annotation.PageIndex && !PDFView.Capture) return;   // a move let go over another page ends all the same
            if (PDFView.Capture)
            {
                // Recording happens before capture is released, while the selection and positions
                // still describe the drag.
                RecordAction();
                PDFView.Capture = false;
                PDFView.Invalidate();
            }
        }

        public void KeyPressed(Keys keys)
        {
        }

        #region Hit Testing
        /// <summary>
        /// Tolerance is the handle size (0.4 × FontSize client units) converted to a page length,
        /// times 1.2. Returns false with both indexes -1 when there is no start point or the end
        /// equals the start. A handle hit sets Selection.SelectedPointIndex directly. A hit inside
        /// the box gives distance 0 but leaves both indexes -1.
        /// </summary>
        public bool GetHitTestInfo(PagePoint pagePoint, out int pt_index, out int line_index, out double distance)
        {
            float markerSize = GetPointClientRect();
            PagePoint p1 = PDFView.Client2Page(this.Annotation.PageIndex, new PointF(0, 0));
            PagePoint p2 = PDFView.Client2Page(this.Annotation.PageIndex, new PointF(0, markerSize));
            double hitTestTolerence = 1.2 * Math.Max(Math.Abs(p1.PageX - p2.PageX), Math.Abs(p1.PageY - p2.PageY));

            pt_index = -1;
            line_index = -1;
            distance = double.MaxValue;

            if (Annotation.StartPagePoint == null || Annotation.EndPagePoint == Annotation.StartPagePoint) return false;

            if (PointHitTest(pagePoint, hitTestTolerence, out pt_index, out distance))
            {
                line_index = -1;
                this.Selection.SelectedPointIndex = pt_index;
                return true;
            }

            RectangleF markerBoarder = new RectangleF(Annotation.StartPagePoint.PointF.X, Annotation.StartPagePoint.PointF.Y, Annotation.EndPagePoint.PointF.X - Annotation.StartPagePoint.PointF.X, Annotation.EndPagePoint.PointF.Y - Annotation.StartPagePoint.PointF.Y);
            // Turns the unrotated extent to how it lies on the page: 90 maps (w, h) to (-h, w),
            // 180 to (-w, -h) and 270 to (h, -w). Start (0, 0) and end (10, 5) at 90 gives width
            // -5 and height 10.
            switch (Annotation.RotationAngle)
            {
                case 90:
                    float wid = markerBoarder.Width;
                    markerBoarder.Width = -markerBoarder.Height;
                    markerBoarder.Height = wid;
                    break;
                case 180:
                    markerBoarder.Width = markerBoarder.Width * -1;
                    markerBoarder.Height = -markerBoarder.Height;
                    break;
                case 270:
                    float width = markerBoarder.Width;
                    markerBoarder.Width = markerBoarder.Height;
                    markerBoarder.Height = -width;
                    break;
            }
            // Negative sizes are folded back by moving the origin, since Contains finds nothing in
            // a rectangle of negative size.
            if (markerBoarder.Height < 0)
            {
                markerBoarder.Y = markerBoarder.Y + markerBoarder.Height;
                markerBoarder.Height = Math.Abs(markerBoarder.Height);
            }
            if (markerBoarder.Width < 0)
            {
                markerBoarder.X = markerBoarder.X + markerBoarder.Width;
                markerBoarder.Width = Math.Abs(markerBoarder.Width);
            }
            if (markerBoarder.Contains(pagePoint.PointF))
            {
                distance = 0.0;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Index 0 is the start point, measured directly. Index 1 is the end point, measured
        /// against the cursor turned into the unrotated frame; it replaces the start only when
        /// strictly nearer. On a hit the distance is reduced by the tolerance, so it is negative:
        /// distance 1 with tolerance 2.4 gives -1.4.
        /// </summary>
        private bool PointHitTest(PagePoint pagePoint, double hitTestTolerence, out int pt_index, out double distance)
        {
            pt_index = -1;
            distance = double.MaxValue;
            if (pagePoint.PageIndex != this.Annotation.PageIndex)
            {
                return false;
            }
            if (Annotation.StartPagePoint == null)
            {
                return false;
            }
            double dist = PageDistance(pagePoint, Annotation.StartPagePoint);
            if (dist < distance && dist < hitTestTolerence)
            {
                distance = dist;
                pt_index = 0;
            }
            if (Annotation.EndPagePoint != null)
            {
                var virtualPoint = TranslatePointToVirtualPoint(pagePoint);
                dist = PageDistance(virtualPoint, Annotation.EndPagePoint);
                if (dist < distance && dist < hitTestTolerence)
                {
                    distance = dist;
                    pt_index = 1;
                }
            }
            if (pt_index != -1)
            {
                distance = distance - hitTestTolerence;
            }
            return (pt_index != -1);
        }

        private float GetPointClientRect()
        {
            return ((float)(0.4 * this.Annotation.FontSettings.FontSize));
        }

        private static double PageDistance(PagePoint pt1, PagePoint pt2)
        {
            double dX = pt1.PageX - pt2.PageX;
            double dY = pt1.PageY - pt2.PageY;
            return Math.Sqrt((dX * dX) + (dY * dY));
        }
        #endregion

        public void SelectionChangedHandler()
        {
            if (OnSelectionChanged != null) OnSelectionChanged(this);
        }

        /// <summary>
        /// Rotates the point about the start point into the frame the end point is stored in. At
        /// 90, start (0, 0) and cursor (0, 10) give xDiff 0 and yDiff -10, so xValue -10 and yValue
        /// 0, and the result is (10, 0). Any angle other than 0, 90, 180 or 270 leaves both factors
        /// 0 and returns the start point's position.
        /// </summary>
        private PagePoint TranslatePointToVirtualPoint(PagePoint pagePoint)
        {
            if(Annotation.RotationAngle == 0){
                return pagePoint;
            }

            int translatedXToAxis = 0;
            int translatedYToAxis = 0;

            switch (Annotation.RotationAngle)
            {
                case 90:
                    translatedYToAxis = 1;
                    translatedXToAxis = 0;
                    break;
                case 180:
                    translatedYToAxis = 0;
                    translatedXToAxis = -1;
                    break;
                case 270:
                    translatedYToAxis = -1;
                    translatedXToAxis = 0;
                    break;
            }

            float xDiff = Annotation.StartPagePoint.PointF.X - pagePoint.PointF.X;
            float yDiff = Annotation.StartPagePoint.PointF.Y - pagePoint.PointF.Y;

            float xValue = xDiff * translatedXToAxis + yDiff * translatedYToAxis;
            float yValue = -xDiff * translatedYToAxis + yDiff * translatedXToAxis;

            PagePoint newPagePoint = new PagePoint(Annotation.StartPagePoint);
            newPagePoint.PageX = Annotation.StartPagePoint.PointF.X - xValue;
            newPagePoint.PageY = Annotation.StartPagePoint.PointF.Y - yValue;

            return newPagePoint;
        }

        /// <summary>
        /// Scales the size by the zoom and adds it to the start point's client position, turned
        /// with the page. At zoom 2 a 50 by 20 size moves it by (100, 40) in Portrait and (-40,
        /// 100) in Landscape. The result replaces Points[1], so two points must already exist.
        /// </summary>
        public void SetTextBoxSize(Size size)
        {
            PointF pointChanging = GetCursorFromPageInfo(Annotation.StartPagePoint);

            size.Height = (int)(size.Height * PDFView.ZoomFactor);
            size.Width = (int)(size.Width * PDFView.ZoomFactor);

            int xValue;
            int yValue = 0;

            switch (PDFView.Orientation(Annotation.StartPagePoint.PageIndex)) {
                case Orientation.Portrait:
                    xValue = size.Width;
                    yValue = size.Height;
                    break;
                case Orientation.Landscape:
                    xValue = -size.Height;
                    yValue = size.Width;
                    break;
                case Orientation.ReversePortrait:
                    xValue = -size.Width;
                    yValue = -size.Height;
                    break;
                default:
                    xValue = size.Height;
                    yValue = -size.Width;
                    break;
            }

            PointF newLocation = new PointF(pointChanging.X + xValue, pointChanging.Y + yValue);
            PagePoint newPagePoint = GetPageInfoFromCursor(newLocation);
            Annotation.Points[1] = newPagePoint;
        }

        /// <summary>
        /// A position outside every page falls back to the current page, so a page point is always
        /// returned.
        /// </summary>
        private PagePoint GetPageInfoFromCursor(PointF clientLocation)
        {
            int pageIndex = PDFView.GetPageIndexFromClientPt(clientLocation);
            if (pageIndex < 0)
            {
                pageIndex = PDFView.GetCurrentPageIndex();
            }
            return PDFView.Client2Page(pageIndex, clientLocation);
        }

        private PointF GetCursorFromPageInfo(PagePoint pageLocation)
        {
            return PDFView.Page2Client(pageLocation);
        }

        /// <summary>
        /// Carries the event's tool modifiers and snapped line onto the point before adding it,
        /// then selects the new last point.
        /// </summary>
        protected virtual void AddPoint(AccurateMouseEventArgs e, PagePoint pagePoint)
        {
            pagePoint.ToolModifiers = e.ToolModifiers;
            pagePoint.SnappedLine = e.SnappedToLine;
            Annotation.Add(pagePoint, true);
            Selection.SelectedPointIndex = Annotation.Points.Count - 1;
        }

        /// <summary>
        /// Points may be added only while the annotation has fewer than two.
        /// </summary>
        protected virtual bool CanAddPoint()
        {
            if (Annotation.Points.Count > 1) return false;
            return true;
        }

        /// <summary>
        /// A handle move is recorded only when the cursor moved and MovePoint ran, with the point
        /// as it was after its first move. A whole move is recorded with the press and last move
        /// positions.
        /// </summary>
        private void RecordAction()
        {
            if (Selection.PointSelected)
            {
                if ((m_downPagePosition.X != m_movePagePosition.X) || (m_downPagePosition.Y != m_movePagePosition.Y))
                {
                    if (m_initialPointPosition != null)
                    {
                        PDFView.ActionRecorder.Add(new ActionPointMove(Annotation, m_initialPointPosition, Selection.SelectedPointIndex));
                    }
                }
            }
            else if (Selection.SelectAll)
            {
                if ((m_downPagePosition.X != m_movePagePosition.X) || (m_downPagePosition.Y != m_movePagePosition.Y))
                {
                    PDFView.ActionRecorder.Add(new ActionAnnotationMove(Annotation, m_downPagePosition, m_movePagePosition));
                }
            }
            m_downPagePosition = m_movePagePosition;   // recorded: a later call (Escape, a click off the page) records it no more
        }
    }
}

/*
 * Turns mouse and key input on a PDF view into edits of one Count's points: a press either selects
 * a point, selects every point (Shift on a hit), or adds a new point, and then captures the mouse.
 * While the mouse is captured, moves drag the selected point or shift all points. On release or
 * Escape the finished drag is recorded as one undoable action. The three page-position fields
 * carry the drag state from press through move to release, so OnMouseDown must run before moves
 * and the release are meaningful. Backspace deletes the selected point through the view's action
 * recorder and keeps the selection index in range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public class CountModifier : IModifierCount
    {
        private PagePoint m_initialPointPosition; // used to undo pointmove actions.

        protected Count Count { get; set; }
        #region Interfaces

        /// <summary>
        /// Gets or sets the PDF view.
        /// </summary>
        /// <value>
        /// The PDF view.
        /// </value>
        private IPDFView PDFView { get; set; }

        public event ModifierSelectionChanged OnSelectionChanged;

        #endregion

        #region Private Attributes

        /// <summary>
        /// Last position already applied in a select-all drag; each move shifts points only by the
        /// distance travelled since this position.
        /// </summary>
        private PointF m_currentPagePosition = new PointF();
        /// <summary>
        /// Page position of the press, compared with the latest move position to decide whether
        /// anything actually moved and is worth recording.
        /// </summary>
        private PointF m_downPagePosition = new PointF();
        /// <summary>
        /// Most recent page position seen while the mouse is captured.
        /// </summary>
        private PointF m_movePagePosition = new PointF();

        #endregion

        #region Public Functions

        /// <summary>
        /// The Selection is wired to this modifier's own SelectionChangedHandler, which raises
        /// OnSelectionChanged, so the handler passed in here hears every selection change with this
        /// modifier as the argument.
        /// </summary>
        public CountModifier(Count count, IPDFView pdfView, ModifierSelectionChanged selectionChangedHandler)
        {
            Count = count;
            PDFView = pdfView;
            Selection = new Selection(SelectionChangedHandler);
            OnSelectionChanged += selectionChangedHandler;
        }

        public ISelection Selection { get; private set; }

        /// <summary>
        /// Selections the changed handler.
        /// </summary>
        public void SelectionChangedHandler()
        {
            if (OnSelectionChanged != null) OnSelectionChanged(this);
        }

        /// <summary>
        /// Called when the mouse is pressed down on the PDF View control.
        /// </summary>
        /// <param name="e">The <see cref="AccurateMouseEventArgs"/> instance containing the event data.</param>
        /// <param name="allowSelection">if set to <c>true</c> [allow selection].</param>
        public virtual void OnMouseDown(AccurateMouseEventArgs e, bool allowSelection)
        {
            PagePoint pagePoint = GetPageInfoFromCursor(e.Location);
            // Clicks on a page other than the count's own page are ignored entirely; no selection
            // change and no capture.
            if (pagePoint.PageIndex != Count.PageIndex)
            {
                return;
            }

            // set pagePoint at initial point
            m_initialPointPosition = null;
            // Down, current and move positions all start at the press point, so a press with no
            // movement compares equal in RecordAction and records nothing.
            m_downPagePosition = pagePoint.PointF;
            m_currentPagePosition = m_downPagePosition;
            m_movePagePosition = m_downPagePosition;

            if (allowSelection)
            {
                if (!Selection.SelectAll)
                {
                    int pt_index;
                    int line_index;
                    double dummyDist;

                    GetHitTestInfo(pagePoint, out pt_index, out line_index, out dummyDist);

                    // Only points are hit-tested, so in practice this is true exactly when a point
                    // lies within the tolerance.
                    bool somethingSelected = (pt_index != -1 || line_index != -1);
                    bool shiftPressed = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);

                    if (somethingSelected && shiftPressed)
                    {
                        // Shift-clicking on an existing point switches to moving the whole count;
                        // otherwise the hit result replaces the selection, and a miss leaves -1 in
                        // both indexes.
                        Selection.SelectAll = true;
                    }
                    else
                    {
                        Selection.SelectedPointIndex = pt_index;
                        Selection.SelectedLineIndex = line_index;
                    }
                }
            }
            else
            {
                Selection.Clear();
            }

            // Add new point
            if (Selection.Empty && CanAddPoint())
            {
                AddPoint(e, pagePoint);
            }

            // Start move.. mouse capture
            PDFView.Capture = true;
        }

        protected virtual void AddPoint(AccurateMouseEventArgs e, PagePoint pagePoint)
        {
            pagePoint.ToolModifiers = e.ToolModifiers;
            pagePoint.SnappedLine = e.SnappedToLine;
            Count.Add(pagePoint, true);
            // The newly added point becomes the selection, so the same press can immediately drag
            // it.
            Selection.SelectedPointIndex = Count.Points.Count - 1;
        }

        /// <summary>
        /// Subclasses can override this to stop new points from being added; here every empty-spot
        /// click adds one.
        /// </summary>
        protected virtual bool CanAddPoint()
        {
            return true;
        }

        /// <summary>
        /// Called when the mouse is moved over the PDF View control.
        /// </summary>
        /// <param name="e">The <see cref="AccurateMouseEventArgs"/> instance containing the event data.</param>
        public void OnMouseMove(AccurateMouseEventArgs e)
        {
            PagePoint pagePoint = GetPageInfoFromCursor(e.Location);
            if (pagePoint.PageIndex != Count.PageIndex)
            {
                return;
            }
            if (PDFView.Capture)
            {
                m_movePagePosition = pagePoint.PointF;

                if (Selection.PointSelected)
                {
                    pagePoint.ToolModifiers = e.ToolModifiers;
                    pagePoint.SnappedLine = e.SnappedToLine;
                    // MovePoint returns a PagePoint that is kept as the undo position; only the
                    // first move of a drag stores it, because m_initialPointPosition was cleared
                    // on the press.
                    PagePoint initialPoint = Count.MovePoint(Selection.SelectedPointIndex, pagePoint);
                    if (m_initialPointPosition == null)
                    {
                        m_initialPointPosition = initialPoint;
                        return;
                    }
                }
                else if (Selection.SelectAll)
                {
                    // The delta is incremental: pressing at (10,10) and moving to (12,15) shifts
                    // every point by (2,5); a next move to (13,15) shifts by only (1,0) because
                    // the current position was advanced to (12,15).
                    double xDelta = m_movePagePosition.X - m_currentPagePosition.X;
                    double yDelta = m_movePagePosition.Y - m_currentPagePosition.Y;
                    foreach (PagePoint ptElementData in Count.Points)
                    {
                        ptElementData.PageX += xDelta;
                        ptElementData.PageY += yDelta;
                    }
                    m_currentPagePosition.X = m_movePagePosition.X;
                    m_currentPagePosition.Y = m_movePagePosition.Y;
                }

            }
        }

        private static void MoveLine(PointF startPosition, PointF endPosition, int lineIndex, Path Path)
        {
            double xDelta = endPosition.X - startPosition.X;
            double yDelta = endPosition.Y - startPosition.Y;
            Path.MoveLine(lineIndex, xDelta, yDelta);
        }

        /// <summary>
        /// Gets the invalidate rectangle.
        /// </summary>
        /// <param name="lineIndex">Index of the line.</param>
        /// <returns></returns>
        private Rectangle? GetInvalidateRectangle(int lineIndex)
        {
            return null;
        }

        /// <summary>
        /// Called when the mouse button is released over the PDF View control.
        /// </summary>
        /// <param name="e">The <see cref="AccurateMouseEventArgs"/> instance containing the event data.</param>
        public void OnMouseUp(AccurateMouseEventArgs e)
        {
            PagePoint pagePoint = GetPageInfoFromCursor(e.Location);
            // While a drag is captured, a release is handled even over another page so the capture
            // is always released and the move recorded.
            if (pagePoint.PageIndex != Count.PageIndex && !PDFView.Capture)   // a move let go over another page ends all the same
            {
                return;
            }

            if (PDFView.Capture)
            {
                RecordAction();

                // End move.. mouse capture
                PDFView.Capture = false;

                // Force redraw over whole page.
                PDFView.Invalidate();
            }
        }

        private void RecordAction()
        {
            // A point move is recorded only if the cursor moved and a first move actually captured
            // the point's starting position; the action receives that starting position and the
            // point index.
            if (Selection.PointSelected)
            {
                if (((m_downPagePosition.X != m_movePagePosition.X) || (m_downPagePosition.Y != m_movePagePosition.Y)) && (m_initialPointPosition != null))
                {
                    PDFView.ActionRecorder.Add(new ActionMovePoint(Count, m_initialPointPosition, Selection.SelectedPointIndex));
                }
            }
            else if (Selection.SelectAll)
            {
                // A whole-count move is recorded from the press position to the final position,
                // which together give the total offset of the drag.
                if ((m_downPagePosition.X != m_movePagePosition.X) || (m_downPagePosition.Y != m_movePagePosition.Y))
                {
                    PDFView.ActionRecorder.Add(new ActionMovePath(Count, m_downPagePosition, m_movePagePosition));
                }
            }
            m_downPagePosition = m_movePagePosition;   // recorded: a later call (Escape, a click off the page) records it no more
        }

        /// <summary>
        /// Called when [key pressed].
        /// </summary>
        /// <param name="keys">The keys.</param>
        public void KeyPressed(Keys keys)
        {
            switch (keys)
            {
                case Keys.Escape:
                    // Escape first records any drag in progress, then clears the selection and
                    // ends capture.
                    RecordAction();
                    Selection.Clear();

                    PDFView.Capture = false;
                    PDFView.Invalidate();
                    break;
                case Keys.Back:
                    DeleteSelectedPoint();
                    break;
            }

        }

        private void DeleteSelectedPoint()
        {
            // Only a single selected point can be deleted; with nothing or everything selected,
            // Backspace does nothing.
            if (!Selection.PointSelected) return;

            //Delete Point
            Rectangle? rectUnion;
            Rectangle? rectPrevious = null;
            Rectangle? rectNext = null;

            // The redraw area covers the segments on each side of the deleted point: the one
            // before it when it is not the first point and the one after it when it is not the
            // last.
            if (Selection.SelectedPointIndex > 0)
            {
                rectPrevious = GetInvalidateRectangle(Selection.SelectedPointIndex - 1);
            }
            if (Selection.SelectedPointIndex < Count.Points.Count - 1)
            {
                rectNext = GetInvalidateRectangle(Selection.SelectedPointIndex);
            }

            // Uses whichever neighbour rectangle exists, or their union when both do, so that both
            // adjoining segments are redrawn.
            rectUnion = ((rectPrevious == null) ? rectNext : rectPrevious);
            if ((rectPrevious != null) && (rectNext != null))
            {
                rectUnion = Rectangle.Union((Rectangle)rectPrevious, (Rectangle)rectNext);
            }

            PDFView.ActionRecorder.Add(new ActionDeletePoint(Count, Selection.SelectedPointIndex), true);

            // After the delete action is recorded, the selection index is clamped: with three
            // points and index 2 selected, two points remain and the selection becomes 1; with
            // none left it becomes -1.
            if (Count.Points.Count > 0)
            {
                if (Selection.SelectedPointIndex >= Count.Points.Count)
                {
                    Selection.SelectedPointIndex = Count.Points.Count - 1;
                }
            }
            else
            {
                Selection.SelectedPointIndex = -1;
            }

            PDFView.Invalidate(rectUnion);
        }

        #endregion

        #region Private Utilities

        /// <summary>
        /// Converts from client points to page points.
        /// </summary>
        /// <param name="clientLocation">The client point.</param>
        /// <returns>The location in page coordinates.</returns>
        private PagePoint GetPageInfoFromCursor(PointF clientLocation)
        {
            // A cursor that is not over any page (negative index) is mapped against the currently
            // displayed page instead.
            int pageIndex = PDFView.GetPageIndexFromClientPt(clientLocation);
            if (pageIndex < 0) pageIndex = PDFView.GetCurrentPageIndex();
            return PDFView.Client2Page(pageIndex, clientLocation);
        }

        /// <summary>
        /// Gets the hit test info.
        /// </summary>
        /// <param name="pagePoint">The page point.</param>
        /// <param name="pt_index">Index of the point.</param>
        /// <param name="line_index">Index of the line.</param>
        /// <param name="distance">The distance.</param>
        /// <returns></returns>
        public bool GetHitTestInfo(PagePoint pagePoint, out int pt_index, out int line_index, out double distance)
        {
            // The tolerance is a fixed client-space radius converted to page units by mapping
            // (0,0) and (0,radius) to the page and taking the larger axis difference, then padding
            // by 20 percent. With a font size of 10 the radius is 4 client units; if that maps to
            // 3 page units the tolerance is 3.6.
            float clientRectHalf = GetPointClientRect();
            PagePoint zeroPageCoord = PDFView.Client2Page(Count.PageIndex, new PointF(0, 0));
            PagePoint radiusPageCoord = PDFView.Client2Page(Count.PageIndex, new PointF(0, clientRectHalf));
            double hitTestTolerence = 1.2 * Math.Max(Math.Abs(zeroPageCoord.PageX - radiusPageCoord.PageX), Math.Abs(zeroPageCoord.PageY - radiusPageCoord.PageY));

            distance = 0;
            line_index = -1;
            pt_index = -1;

            double tempDist;
            bool hitPoint = PointHitTest(pagePoint, hitTestTolerence, out pt_index, out tempDist);

            if (hitPoint)
            {
                // Line hits are not tested here, so line_index is -1 in every case.
                line_index = -1;
                distance = tempDist;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Points the hit test.
        /// </summary>
        /// <param name="pagePoint">The page point.</param>
        /// <param name="hitTestTolerence">The hit test tolerence.</param>
        /// <param name="pt_index">Index of the pt.</param>
        /// <param name="distance">The distance.</param>
        /// <returns></returns>
        private bool PointHitTest(PagePoint pagePoint, double hitTestTolerence, out int pt_index, out double distance)
        {
            pt_index = -1;
            distance = double.MaxValue;

            // A point on another page, or a count with no start point yet, can never hit.
            if ((pagePoint.PageIndex != Count.PageIndex) || (Count.StartPagePoint == null))
            {
                return false;
            }

            // The start point and then each entry of Points are tested; only a distance below both
            // the best so far and the tolerance is kept, so the closest point within range wins.
            double tempDis = PageDistance(pagePoint, Count.StartPagePoint);
            if ((tempDis < distance) && (tempDis < hitTestTolerence))
            {
                distance = tempDis;
                pt_index = 0;
            }

            int pointIndex = 0;

            foreach (PagePoint ptElementData in Count.Points)
            {
                tempDis = PageDistance(pagePoint, ptElementData);
                if ((tempDis < distance) && (tempDis < hitTestTolerence))
                {
                    distance = tempDis;
                    pt_index = pointIndex;
                }
                pointIndex++;
            }

            if (pt_index != -1)
            {
                // The reported distance is relative to the tolerance and so is negative on a hit:
                // a point 2 units away with a tolerance of 5 reports -3.
                distance = distance - hitTestTolerence;
            }

            return (pt_index != -1);
        }

        /// <summary>
        /// Straight-line (Euclidean) distance in page coordinates.
        /// </summary>
        private static double PageDistance(PagePoint pt1, PagePoint pt2)
        {
            double deltaX = pt1.PageX - pt2.PageX;
            double deltaY = pt1.PageY - pt2.PageY;
            return Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
        }

        /// <summary>
        /// Gets the point client rect.
        /// </summary>
        /// <returns></returns>
        private float GetPointClientRect()
        {
            // Hit radius in client units, scaled with the count's font size: 0.4 times the font
            // size.
            return (float)(0.4 * Count.FontSettings.FontSize);
        }

        #endregion

        public Count GetCount()
        {
            return Count;
        }
    }
}

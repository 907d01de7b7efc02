using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using System;
using System.Drawing;
using Welretix.UI;

namespace Welretix.UI
{
    /// <summary>
    /// A modifier class for paths that only supports lines. 
    /// </summary>
    public class LineModifier : IModifier
    {
        PagePoint m_initialPointPosition;
        PointF m_currentPagePosition = new PointF();
        PointF m_downPagePosition = new PointF();
        PointF m_movePagePosition = new PointF();

        protected Path Path { get; set; } 
        private IPDFView PDFView { get; set; }
        
        /// <summary>
        /// Creates a new instance of the LineModifier
        /// </summary>
        /// <param name="line">The line that will be edited</param>
        /// <param name="pdfView">The View that the helper is working on</param>
        /// <param name="selectionChangedHandler">The handler for the ModifierSelectionChanged event</param>
        public LineModifier(Path line, IPDFView pdfView, ModifierSelectionChanged selectionChangedHandler)
        {
            Path = line;
            PDFView = pdfView;
            Selection = new Selection(new SelectionChanged(SelectionChangedHandler));
            OnSelectionChanged += selectionChangedHandler;
        }

        /// <summary>
        ///  The object that is holding the current selection
        /// </summary>
        public ISelection Selection { get; private set; }

        /// <summary>
        /// Raised when the selection has changed
        /// </summary>
        public event ModifierSelectionChanged OnSelectionChanged;
        /// <summary>
        /// Handles the selection changed event of the Selection by passing the 
        /// change onto the upper levels
        /// </summary>
        public void SelectionChangedHandler()
        {
            if (OnSelectionChanged != null) {
                OnSelectionChanged(this);
            }
        }

        /// <summary>
        /// Raised when the mouse button is pressed
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnMouseDown(AccurateMouseEventArgs e, bool allowSelection)
        {
            PagePoint p = GetPageInfoFromCursor(e.Location);
            
            if (p.PageIndex != Path.PageIndex) 
            {
                return;
            }

            m_initialPointPosition = null;
            m_downPagePosition = p.PointF;
            m_currentPagePosition = m_downPagePosition;
            m_movePagePosition = m_downPagePosition;

            if (allowSelection)
            {
                if (!Selection.SelectAll)
                {
                    int pt_index;
                    int line_index;
                    double distance;

                    bool foundHit = GetHitTestInfo(p, out pt_index, out line_index, out distance);
                    bool shiftPressed = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
                    if (foundHit && shiftPressed)
                    {
                        // shift pressed and hit inside object, enable select all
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

            if (Selection.Empty && CanAddPoint())
            {
                AddPoint(e, p);
            }

            PDFView.Capture = true;
        }

        /// <summary>
        /// Add's a point at the specified location, this method can be overridden
        /// in sub classes to alter the behaviour.
        /// </summary>
        /// <param name="pagePoint">The point to be added</param>
        protected virtual void AddPoint(AccurateMouseEventArgs e, PagePoint pagePoint)
        {
            pagePoint.ToolModifiers = e.ToolModifiers;
            pagePoint.SnappedLine = e.SnappedToLine;
            Path.Add(pagePoint, true);
            Selection.SelectedPointIndex = Path.Lines.Count;
        }

        /// <summary>
        /// Inserts a point at the specified location
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pagePoint"></param>
        /// <param name="index"></param>
        protected virtual void InsertPoint(AccurateMouseEventArgs e, PagePoint pagePoint, int index)
        {
            pagePoint.ToolModifiers = e.ToolModifiers;
            pagePoint.SnappedLine = e.SnappedToLine;
            Path.Insert(pagePoint, index);
            Selection.SelectedPointIndex = index + 1;
        }

        /// <summary>
        /// Whether we can add a new point to the path when clicked in next to it
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanAddPoint()
        {
            return true;
        }

        /// <summary>
        /// Raised when the mouse moves
        /// </summary>
        /// <param name="e"></param>
        public void OnMouseMove(AccurateMouseEventArgs e)
        {            
            PagePoint p = GetPageInfoFromCursor(e.Location);

            if (p.PageIndex != Path.PageIndex) 
            {
                return;
            }

            // We are on the first page with a captured mouse.
            if (PDFView.Capture)
            {
                // check if line selected, if so, move it
                // if nothing selected then it is the last point that is moving. 
                m_movePagePosition = p.PointF;

                if (Selection.PointSelected)
                {
                    p.ToolModifiers = e.ToolModifiers;                    
                    p.SnappedLine = e.SnappedToLine;

                    PagePoint oldPoint = Path.MovePoint(Selection.SelectedPointIndex, p);
                    
                    if (m_initialPointPosition == null)
                    {
                        m_initialPointPosition = oldPoint;
                    }
                }
                else if (Selection.LineSelected)
                {
                    MoveLine(m_currentPagePosition, m_movePagePosition, Selection.SelectedLineIndex, Path);
                    m_currentPagePosition.X = m_movePagePosition.X;
                    m_currentPagePosition.Y = m_movePagePosition.Y;
                }
                else if (Selection.SelectAll)
                {
                    // move all points
                    double dx = m_movePagePosition.X - m_currentPagePosition.X;
                    double dy = m_movePagePosition.Y - m_currentPagePosition.Y;

                    foreach (PagePoint pt in Path.PathPoints)
                    {
                        pt.PageX += dx;
                        pt.PageY += dy;
                    }
                    m_currentPagePosition.X = m_movePagePosition.X;
                    m_currentPagePosition.Y = m_movePagePosition.Y;                    
                }
            }
        }
        private static void MoveLine(PointF startPosition, PointF endPosition, int lineIndex, Path Path)
        {
            double dx = endPosition.X - startPosition.X;
            double dy = endPosition.Y - startPosition.Y;
            Path.MoveLine(lineIndex, dx, dy);
        }

        private Rectangle? GetInvalidateRectangle(int lineIndex)
        {
            return null;
        }

        /// <summary>
        /// Raised when the mouse button is released
        /// </summary>
        /// <param name="e"></param>
        public void OnMouseUp(AccurateMouseEventArgs e) 
        {
            PagePoint p = GetPageInfoFromCursor(e.Location);

            if (p.PageIndex != Path.PageIndex && !PDFView.Capture)   // a move let go over another page ends all the same
            {
                return;
            }

            if (PDFView.Capture)
            {
                RecordAction();
                PDFView.Capture = false;
                PDFView.Invalidate(null);
            }
        }

        private void RecordAction()
        {
            //record the action
            if (Selection.PointSelected)
            {
                // only if moves actually occur
                if (m_downPagePosition.X != m_movePagePosition.X || m_downPagePosition.Y != m_movePagePosition.Y)
                {
                    if (m_initialPointPosition != null)
                    {
                        // previous action added?
                        int prev = PDFView.ActionRecorder.Actions.Count - 1;
                        if ((prev > -1) && PDFView.ActionRecorder.Actions[prev] is AddPointAction)
                        {
                            AddPointAction p = (PDFView.ActionRecorder.Actions[prev] as AddPointAction);                            
                            PagePoint newPoint = p.Path.PathPoints[Selection.SelectedPointIndex];
                            if (newPoint.PageX != m_initialPointPosition.PageX || newPoint.PageY != m_initialPointPosition.PageY)
                            {
                                PDFView.ActionRecorder.Add(new MovePointAction(Path, m_initialPointPosition, Selection.SelectedPointIndex), false);
                            }

                            // If this is false the point has not moved, and it's unclear whether this is meant to be a 
                            // delete or a selection, so leaving be for now.
                        }
                        else
                        {
                            PDFView.ActionRecorder.Add(new MovePointAction(Path, m_initialPointPosition, Selection.SelectedPointIndex), false);
                        }
                    }
                }
            }
            else if (Selection.LineSelected) 
            {
                if (m_downPagePosition.X != m_movePagePosition.X || m_downPagePosition.Y != m_movePagePosition.Y)
                {
                    PDFView.ActionRecorder.Add(new MoveLineAction(Path, m_downPagePosition, m_movePagePosition, Selection.SelectedLineIndex), false);
                }
            }
            else if (Selection.SelectAll)
            {
                if (m_downPagePosition.X != m_movePagePosition.X || m_downPagePosition.Y != m_movePagePosition.Y)
                {
                    PDFView.ActionRecorder.Add(new MovePathAction(Path, m_downPagePosition, m_movePagePosition), false);
                }
            }
            m_downPagePosition = m_movePagePosition;   // recorded: a later call (Escape, a click off the page) records it no more
        }

        #region Extra behaviors
        /// <summary>
        /// Handles ESC, which ends the current edit, and BACKSPACE, which deletes the selected point or line
        /// </summary>
        public void KeyPressed(Keys keys) 
        {
            switch(keys)
            {
                case Keys.Escape:
                    RecordAction();
                    Selection.Clear();
                    PDFView.Capture = false;
                    PDFView.Invalidate(null);
                    break;

                case Keys.Back:
                    DeleteSelectedPoint();
                    DeleteSelectedLine();
                    break;
            }    
        }

        /// <summary>
        /// Deletes the selected line if there is one
        /// </summary>
        private void DeleteSelectedLine()
        {
            if (!Selection.LineSelected)
            {
                return;
            }

            int nLines = Path.Lines.Count;

            // only allow the first or the last
            if (Selection.SelectedLineIndex == 0 || Selection.SelectedLineIndex == (nLines - 1))
            {
                Rectangle? RectInvalid = GetInvalidateRectangle(Selection.SelectedLineIndex);

                PagePoint p;
                if (Selection.SelectedLineIndex != 0)
                    p = Path.EndPagePoint;
                else
                    p = Path.StartPagePoint;

                PDFView.ActionRecorder.Add(new DeleteLineAction(Path, ((Selection.SelectedLineIndex == 0) ? 0 : Path.PathPoints.Count - 1)), true);

                if (Path.Lines.Count > 0)
                {
                    if (Selection.SelectedLineIndex > 0)
                        Selection.SelectedLineIndex--;
                }
                else
                    Selection.SelectedLineIndex = -1;

                PDFView.Invalidate(RectInvalid);
            }
        }


        /// <summary>
        /// Deletes the selected point if there is one
        /// </summary>
        private void DeleteSelectedPoint()
        {
            if (!Selection.PointSelected)
            {
                return;
            }

            Rectangle? RectBefore = null;
            Rectangle? RectAfter = null;
            if (Selection.SelectedPointIndex > 0)
                RectBefore = GetInvalidateRectangle(Selection.SelectedPointIndex - 1);
            if (Selection.SelectedPointIndex < Path.PathPoints.Count - 1)
                RectAfter = GetInvalidateRectangle(Selection.SelectedPointIndex);

            Rectangle? RectInvalid = RectBefore ?? RectAfter;
            if (RectBefore.HasValue && RectAfter.HasValue)
                RectInvalid = Rectangle.Union(RectBefore.Value, RectAfter.Value);

            PDFView.ActionRecorder.Add(new DeletePointAction(Path, Selection.SelectedPointIndex), true);

            if (Path.PathPoints.Count > 0)
            {
                if (Selection.SelectedPointIndex >= Path.PathPoints.Count)
                    Selection.SelectedPointIndex = Path.PathPoints.Count - 1;
            }
            else
                Selection.SelectedPointIndex = -1;

            PDFView.Invalidate(RectInvalid);
        }
        #endregion Extra behaviors

        /// <summary>
        /// Get the pagepoint from the location 
        /// </summary>
        /// <param name="clientLocation"></param>
        /// <returns></returns>
        PagePoint GetPageInfoFromCursor(PointF clientLocation)
        {
            int page_index = PDFView.GetPageIndexFromClientPt(clientLocation);
            
            if (page_index < 0)
            {
                page_index = PDFView.GetCurrentPageIndex();
            }
            
            return PDFView.Client2Page(page_index, clientLocation);
        }

        /// <summary>
        /// Check if the pagepoint is close to one of the points or one of the lines in the pdf path. 
        /// </summary>
        /// <param name="pagePoint"></param>
        /// <param name="pt_index">-1 if no point is close. Index if a point is close</param>
        /// <param name="line_index">-1 if no point is close. Index of line if one is close</param>
        /// <param name="distance">0 if point is not close to anything. Else distance to the point or line that is close.</param>
        /// <returns>true if point is closer to a point or a line in path. false if it is too far from path</returns>
        public bool GetHitTestInfo(PagePoint pagePoint, out int pt_index, out int line_index, out double distance)
        {
            float clientRect = GetPointClientRect();
            
            PagePoint p1 = PDFView.Client2Page(Path.PageIndex, new PointF(0, 0));
            PagePoint p2 = PDFView.Client2Page(Path.PageIndex, new PointF(0, clientRect));
            
            double hitTestTolerence = 1.2 * Math.Max(Math.Abs(p1.PageX - p2.PageX),
                                                     Math.Abs(p1.PageY - p2.PageY));
           
            distance = 0;
            line_index = -1;
            pt_index = -1;

            double pt_distance;
            double line_distance;
            bool foundPoint = PointHitTest(pagePoint, hitTestTolerence, out pt_index, out pt_distance);
            bool foundLine = LineHitTest(pagePoint, hitTestTolerence, out line_index, out line_distance);
            
            // If both a point and a line are found, we must choose one.
            if (foundPoint)
            {
                if (foundLine)
                {
                    // If the point is at least as close as the line, Then we ignore the line.
                    if (pt_distance <= line_distance)
                        foundLine = false;
                    else
                        foundPoint = false;
                }
            }
            
            if (foundPoint)
            {
                line_index = -1;
                distance = pt_distance;
                return true;
            }

            if (foundLine)
            {
                pt_index = -1;
                distance = line_distance;
                return true;
            }

            return false;
        }

        /// <summary>
        /// HitTest the lines
        /// </summary>
        /// <param name="pagePoint"></param>
        /// <param name="hitTestTolerence"></param>
        /// <param name="line_index"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public bool LineHitTest(PagePoint pagePoint, double hitTestTolerence, out int line_index, out double distance)
        {
            distance = double.MaxValue;
            line_index = -1;

            if (pagePoint.PageIndex == Path.PageIndex && Path.Lines.Count > 0)
            {
                int i = 0;
                foreach (Line line in Path.Lines)
                {
                    double cur_distance = line.CaclulateNearestPoint(pagePoint).PageDistance;
                    if ((cur_distance < distance) && (cur_distance < hitTestTolerence))
                    {
                        distance = cur_distance;
                        line_index = i;
                    }
                    i++;
                }
            }

            return (line_index != -1);
        }

        private bool PointHitTest(PagePoint pagePoint, double hitTestTolerence, out int pt_index, out double distance)
        {
            pt_index = -1;
            distance = double.MaxValue;

            if ((pagePoint.PageIndex != Path.PageIndex) || Path.StartPagePoint == null)
            {
                return false;
            }

            double curDistance = PageDistance(pagePoint, Path.StartPagePoint);

            if (curDistance < distance && curDistance < hitTestTolerence)
            {
                distance = curDistance;
                pt_index = 0;
            }

            int currentIndex = 0;
            foreach (Line l in Path.Lines)
            {
                currentIndex++;
                curDistance = PageDistance(pagePoint, l.EndPagePoint);

                if ((curDistance < distance) && curDistance < hitTestTolerence)
                {
                    distance = curDistance;
                    pt_index = currentIndex;
                }
            }

            if (pt_index != -1)
            {
                // Make the distance relative to the hitTestTolerence.
                distance = distance - hitTestTolerence;
            }
            return (pt_index != -1);
        }

        private static double PageDistance(PagePoint pt1, PagePoint pt2)
        {
            double dx = pt1.PageX - pt2.PageX;
            double dy = pt1.PageY - pt2.PageY;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Calculates the size of the rectangle that represents the point
        /// </summary>
        /// <returns></returns>
        private float GetPointClientRect()
        {
            return (float)(0.4 * Path.FontSettings.FontSize);
        }

    
        /// <summary>
        /// Gets the path that is being dealt with
        /// </summary>
        /// <returns></returns>
        public Path GetPath()
        {
            return Path;
        }
    }
}

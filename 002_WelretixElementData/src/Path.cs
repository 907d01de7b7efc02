/*
 * Holds an ordered list of page points as a measurement, and every length, outline and bounding
 * box is derived from it. AddPoint and InsertPoint change the list directly and raise OnModified.
 * Add and Insert first check the page, then hand the change to the action recorder as an undoable
 * action when one exists, and otherwise fall back to AddPoint or InsertPoint. Lines is rebuilt
 * from PathPoints on each access; it adds a closing segment only when the object is a closed Area.
 * Points are mutable objects: MoveLine and RotatePoints change them in place, and the copy
 * constructors share the list itself.
 */
using Welretix.ElementData.Attributes;
using Welretix.ElementData.Interfaces;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Welretix.ElementData
{
    /// <summary>
    /// Represents a series of points on a page. Used for objects that can have an arbitrary shape, such as area, length and structure.
    /// </summary>
    [Serializable]
    [CustomXMLSerialzable]
    public class Path : AbstractMeasurement
    {
        public Color Colour { get; set; }

        /// <summary>
        /// Leaves PathPoints null and PageIndex at -1, so the list must be assigned before points
        /// are used or Lines is read.
        /// </summary>
        public Path()
        {
            PageIndex = -1;
        }
        public Path(int pageIndex)
        {
            PathPoints = new List<PagePoint>();
            PageIndex = pageIndex;
        }

        /// <summary>
        /// Shares the source's PathPoints list rather than copying it, so point edits through
        /// either object show in both; Colour keeps its default.
        /// </summary>
        public Path(Path path)
        {
            Category = path.Category;
            PageIndex = path.PageIndex;
            PathPoints = path.PathPoints;
            FontSettings = path.FontSettings;
            Description = path.Description;
            Material = path.Material;
            IsClosed = path.IsClosed;
            Height = path.Height;
        }

        /// <summary>
        /// List of page points that represent the path.
        /// </summary>
        [XmlArray("PathPoints")]
        [CustomXMLSerialisable(Order = 10)]
        [XmlArrayItem(typeof(PagePoint))]
        public List<PagePoint> PathPoints { get; set; }

        /// <summary>
        /// Indicates whether the path is closed, i.e. the last point can be connected to the
        /// first point.
        /// </summary>
        [CustomXMLSerialisable(Order = 11)]
        public bool IsClosed { get; set; }

        /// <summary>
        /// Point on the page that serves as the starting point for the path.
        /// </summary>
        public PagePoint StartPagePoint
        {
            get
            {
                // An empty path has no start or end point; BoundingRect tests for this null.
                if (PathPoints.Count > 0)
                {
                    return PathPoints[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Point on the page that serves as the ending point for the path.
        /// </summary>
        public PagePoint EndPagePoint
        {
            get
            {
                if (PathPoints.Count > 0)
                {
                    return PathPoints[PathPoints.Count - 1];
                }
                return null;
            }
        }

        /// <summary>
        /// Add a new point to either the start or the end of the path. This operation
        /// cannot be undone.
        /// </summary>
        /// <param name="point">Point to be added.</param>
        /// <param name="append">If True, the point will be added to the end of the path, otherwise
        /// the point will be added to the start.</param>
        public void AddPoint(PagePoint point, bool append)
        {
            // Index -1 tells ValidatePoint the point is new rather than replacing one; the base
            // hook accepts everything.
            ValidatePoint(-1, point);
            if (append)
            {
                PathPoints.Add(point);
            }
            else
            {
                PathPoints.Insert(0, point);
            }
            OnModified();
        }

        // For undo/redo use only.
        public void InsertPoint(PagePoint point, int index)
        {
            ValidatePoint(-1, point);
            PathPoints.Insert(index, point);
            OnModified();
        }

        /// <summary>
        /// Used to add a new point to the path. This schedules an undoable action.
        /// </summary>
        /// <param name="point">Point to be added.</param>
        /// <param name="append">If True will append a new point at the end of the path; if False a new point will be prepended at the
        /// start of the path.</param>
        public void Add(PagePoint point, bool append)
        {               
            // If the point within page bounds?
            if (point.PageIndex != PageIndex)
            {
                throw new ArgumentOutOfRangeException();
            }

            // If this is the very first point in the path, there is no point in creating an undoable action
            // and we can simply create an unmodifiable path.
            IActionRecorder recorder = GetActionRecorder();
            // Only once the path holds two points does an add go through the recorder; the first
            // and second points are added directly and leave no undoable action.
            if (recorder != null && PathPoints.Count > 1)
            {
                recorder.Add(new AddPointAction(this, point, append), true);
            }
            else
            {
                AddPoint(point, append);
            }
        }

        public void Insert(PagePoint point, int index)
        {
            // If the point within page bounds?
            if (point.PageIndex != PageIndex)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Can only insert between points.
            if (PathPoints.Count == 0 || PathPoints.Count < index - 1)
            {
                // Reached for an empty path or an index above Count + 1; e.g. with 3 points, index
                // 5 fails here.
                throw new ArgumentOutOfRangeException();
            }

            IActionRecorder recorder = GetActionRecorder();
            // Unlike Add, an insertion is recorded whenever a recorder exists, however many points
            // there are.
            if (recorder != null)
            {
                recorder.Add(new InsertPointAction(this, point, index), true);
            }
            else
            {
                InsertPoint(point, index);
            }
        }
        /// <summary>
        /// Receives the point before it enters the list, with pointIndex -1 for new points or the
        /// index being replaced; does nothing here.
        /// </summary>
        protected virtual void ValidatePoint(int pointIndex, PagePoint point)
        {
        }

        public void MoveLine(int lineIndex, double offsetPageX, double offsetPageY)
        {
            // On a closed Area, line Count - 1 is the closing segment from the last point to the
            // first, so it moves points Count - 1 and 0; e.g. with 4 points, lineIndex 3 moves
            // points 3 and 0. Elsewhere lineIndex + 1 must be a valid point index.
            if (IsClosed && (this as Area) != null && (lineIndex + 1) == PathPoints.Count)
            {
                // moving the final line on an area - also want to move the start of the area
                PathPoints[0].PageX += offsetPageX;
                PathPoints[0].PageY += offsetPageY;
                PathPoints[PathPoints.Count - 1].PageX += offsetPageX;
                PathPoints[PathPoints.Count - 1].PageY += offsetPageY;
            }
            else
            {
                PathPoints[lineIndex].PageX += offsetPageX;
                PathPoints[lineIndex].PageY += offsetPageY;
                PathPoints[lineIndex + 1].PageX += offsetPageX;
                PathPoints[lineIndex + 1].PageY += offsetPageY;
            }

            OnModified();
        }

        /// <summary>
        /// Returns the replaced point so the caller can restore it; for an index at or past Count
        /// nothing is replaced and null is returned, but OnModified is still raised.
        /// </summary>
        public PagePoint MovePoint(int pointIndex, PagePoint pagePoint)
        {
            if (pagePoint.PageIndex != PageIndex)
            {
                throw new ArgumentOutOfRangeException();
            }

            ValidatePoint(pointIndex, pagePoint);

            PagePoint oldPoint = null;
            if (pointIndex < PathPoints.Count)
            {
                oldPoint = PathPoints[pointIndex];

                PathPoints[pointIndex] = pagePoint;
            }

            OnModified();
            return oldPoint;
        }

        public override int GetDimensionality()
        {
            return 1;
        }

        /// <summary>
        /// Only an Area gets a closing segment from Lines, so a closed Path measures without one;
        /// fewer than two points give 0.
        /// </summary>
        public override double MeasureInPageUnits()
        {
            double length = 0.0;
            foreach (Line line in Lines)
            {
                length += line.MeasureInPageUnits();
            }

            return length;
        }

        public void Close()
        {
            if (PathPoints.Count <= 1)
            {
                return;
            }
            if (IsClosed)
            {
                return;
            }

            // If the last point is the same as the first, delete the last point,
            // so that storage size is minimized.
            if (EndPagePoint == StartPagePoint)
            {
                PathPoints.RemoveAt(PathPoints.Count-1);
            }
            IsClosed = true;
        }

        /// <summary>
        /// List.Remove drops the first equal entry; a point not in the list changes nothing, yet
        /// OnModified is raised.
        /// </summary>
        public void DeletePoint(PagePoint Point)
        {
            PathPoints.Remove(Point);

            OnModified();
        }

        public override RectangleF BoundingRect(bool initialPointOnly)
        {
            RectangleF boundingRect;

            if (initialPointOnly)
            {
                if (StartPagePoint != null)
                    boundingRect = new RectangleF((float)StartPagePoint.PageX, (float)StartPagePoint.PageY, 0, 0);
                else
                    boundingRect = RectangleF.Empty;
                return boundingRect;
            }

            // RectangleF.Empty means no line seen yet, so the first line's rectangle is taken as
            // is instead of being unioned with the origin; a single-point path has no lines and
            // returns Empty.
            boundingRect = RectangleF.Empty;
            foreach (Line line in Lines)
            {
                boundingRect = boundingRect == RectangleF.Empty ? line.BoundingRect(false) : RectangleF.Union(boundingRect, line.BoundingRect(false));
            }

            return boundingRect;
        }

        /// <summary>
        /// Gives a right-angle guide: the normal, at the constraint point, of the line that point
        /// snapped to, and only if it was placed with the SetSquare modifier.
        /// </summary>
        public override Line GetConstraintLine(ISelection selection, bool isMovingPoint)
        {
            if (selection.PointSelected && selection.SelectedPointIndex < PathPoints.Count)
            {
                // While moving, the guide comes from the previous point; otherwise from the
                // selected point. E.g. moving point 0 gives -1 and no guide.
                int constraintPointIndex = selection.SelectedPointIndex - (isMovingPoint ? 1 : 0);
                if (constraintPointIndex >= 0)
                {
                    PagePoint constraintPoint = PathPoints[constraintPointIndex];

                    if (constraintPoint.SnappedLine != null && ((constraintPoint.ToolModifiers & ToolModifiers.SetSquare) != 0))
                    {
                        return constraintPoint.SnappedLine.GetNormal(constraintPoint);
                    }
                }
            }
            return null;
        }

        [XmlIgnore]
        public ReadOnlyCollection<Line> Lines
        {
            get
            {
                // A new list on every access: line i joins points i and i+1, so 4 points give 3
                // lines.
                List<Line> lines_list = new List<Line>();

                for (int i = 0; i < PathPoints.Count - 1; ++i)
                {
                    lines_list.Add(new Line(PathPoints[i], PathPoints[i+1]));
                }

                // A closed Area whose ends differ gets a VirtualLine from last to first, making 4
                // points give 4 lines; ends at the same place add nothing.
                if (IsClosed && (this as Area) != null && StartPagePoint.PointF != EndPagePoint.PointF)
                {
                    VirtualLine vline = new VirtualLine();
                    vline.StartPagePoint = EndPagePoint;
                    vline.EndPagePoint = StartPagePoint;
                    lines_list.Add(vline);
                }
                return new ReadOnlyCollection<Line>(lines_list);
            }
        }
        
        public bool Contains(Line line)
        {
            foreach(Line ln in Lines)
            {
                if(ln.Same(line))
                {
                    return true;
                }
            }

            return false;
        }

        public override bool CanChangeDimensions
        {
            get
            {
                return true;
            }
        }

        public override void RotatePoints(double docWidth, double docHeight, eRotationType axis)
        {
            //rotation of lines 
            double theta = (Math.PI / 2);


            foreach (PagePoint pagePoint in PathPoints)
            {
                double oldY = pagePoint.PageY;
                double oldX = pagePoint.PageX;


                switch (axis)
                {
                    case eRotationType.ROTATE:
                        {

                            double x, y;
                            // With theta = π/2, sin is 1 and cos about 6e-17, so x takes oldY and
                            // y takes oldX; e.g. (2, 5) becomes about (5, 2).
                            x = (oldX * Math.Cos(theta)) + (oldY * Math.Sin(theta));
                            y = (oldX * Math.Sin(theta)) + (oldY * Math.Cos(theta));


                            pagePoint.PageX = x;
                            pagePoint.PageY = y;
                            break;
                        }
                    case eRotationType.ROTATE_FLIP_X:
                    case eRotationType.ROTATE_FLIP_Y:
                        {
                            double x, y;
                            x = (oldX * Math.Cos(theta)) + (oldY * Math.Sin(theta));
                            y = (oldX * Math.Sin(theta)) + (oldY * Math.Cos(theta));


                            pagePoint.PageX = x;
                            pagePoint.PageY = y;
                            break;
                        }
                }//end of switch

                // Reflections follow the swap: ROTATE_FLIP_Y on (2, 5) with docHeight 100 gives
                // about (5, 98). FLIP_X and FLIP_Y skip the switch and only reflect.
                if ((axis == eRotationType.FLIP_Y) || (axis == eRotationType.ROTATE_FLIP_Y))
                {
                    //compensate by taking off the height of the page document, so no pages are offset
                    pagePoint.PageY = docHeight - pagePoint.PageY;
                }
                if ((axis == eRotationType.FLIP_X) || (axis == eRotationType.ROTATE_FLIP_X))
                {
                    pagePoint.PageX = docWidth - pagePoint.PageX;
                }
            }//end of Pathpoints
        }
    }
}

/*
 * Models a count measurement whose value is the number of points placed on one page. The points
 * are kept in order, so the first and last entries act as start and end. Adding, moving, deleting,
 * closing and rotating all edit that one list in place. Add checks the page and then either passes
 * the change to the action recorder or stores it directly through AddPoint, which runs the
 * ValidatePoint hook first; MovePoint checks the page and runs the same hook. The measurement text
 * does not use the scale and shows only the point count.
 */
using Welretix.ElementData.Attributes;
using System;
using System.Collections.Generic;
using Welretix.ElementData.Interfaces;
using System.Xml.Serialization;
using System.Drawing;

namespace Welretix.ElementData
{
    public class Count : AbstractMeasurement
    {
        [XmlArray("Points"), XmlArrayItem(typeof(PagePoint))]
        [CustomXMLSerialisable(Order = 7)]
        public List<PagePoint> Points
        {
            get;
            set;
        }

        public Color Colour { get; set; }


        [CustomXMLSerialisable(Order = 12)]
        public bool IsClosed { get; set; }

        private string _unitText = string.Empty;

        //Required for XML serialization
        public Count()
        {
            // Points stays null here until it is assigned, for example by deserialization, and the
            // members below read Points without a null check.
            PageIndex = -1;
        }
        
        public Count(int pageIndex)
        {
            Points = new List<PagePoint>();
            PageIndex = pageIndex;
        }

        public Count(Count count)
        {
            PageIndex = count.PageIndex;
            // Copies each point into a list of its own, so the copy is edited and rotated apart
            // from the original.
            Points = count.Points.ConvertAll(p => new PagePoint(p) { ToolModifiers = p.ToolModifiers, SnappedLine = p.SnappedLine });
            Colour = count.Colour;
            IsClosed = count.IsClosed;
        }

        public PagePoint StartPagePoint
        {
            get
            {
                if (Points.Count > 0)
                {
                    return Points[0];
                }

                return null;
            }
        }

        public PagePoint EndPagePoint
        {
            get
            {
                if (Points.Count > 0)
                {
                    return Points[Points.Count - 1];
                }

                return null;
            }
        }

        public void AddPoint(PagePoint point, bool append)
        {
            // Passes -1 as the index because the point is new rather than replacing one; a derived
            // ValidatePoint may throw to reject it.
            ValidatePoint(-1, point);

            if (append)
            {
                Points.Add(point);
            }
            else
            {
                // Prepending makes the new point the StartPagePoint.
                Points.Insert(0, point);
            }
        }

        public void Add(PagePoint point, bool append)
        {
            // Rejects a point from another page before anything is stored.
            if (point.PageIndex != PageIndex)
            {
                throw new ArgumentOutOfRangeException();
            }

            IActionRecorder actionRecorder = GetActionRecorder();
            // The first point is always stored directly; later ones go to the recorder as an
            // AddCountAction when a recorder is available.
            if (actionRecorder != null && Points.Count > 0)
            {
                actionRecorder.Add(new AddCountAction(this, point, append), true);
            }
            else     // no action recorder...
            {
                AddPoint(point, append);
            }
        }

        
        public PagePoint MovePoint(int pointIndex, PagePoint pagePoint)
        {
            if (pagePoint.PageIndex != PageIndex)
            {
                throw new ArgumentOutOfRangeException();
            }

            ValidatePoint(pointIndex, pagePoint);

            PagePoint prevPoint = null;
                           
            // An index at or past the end leaves the list unchanged and returns null; a negative
            // index makes the list indexer throw.
            if (pointIndex < Points.Count)
            {
                prevPoint = Points[pointIndex];                
                Points[pointIndex] = pagePoint;
            }

            return prevPoint;
        }

        public override int GetDimensionality() { return 1; }

        public override double MeasureInPageUnits()
        {
            // Each point counts as one, so four points measure 4.0.
            return Points.Count;
        }

        public override string GetMeasurementText(IScaleSettings scaleSettings, bool showUnits)
        {
            // Returns only the count, such as "4", whatever scaleSettings and showUnits are.
            return Points.Count.ToString();
        }

        public string GetUnitText()
        {
            // Caches the configured text; a missing key yields null, so the lookup repeats on
            // every call.
            if(string.IsNullOrEmpty(_unitText))
            {
                _unitText = System.Configuration.ConfigurationManager.AppSettings["CountToolUnitText"];
            }
            return _unitText;
        }

        public void Close()
        {
            // Needs at least two points, and closing an already closed count does nothing.
            if (Points.Count <= 1)
            {
                return;
            }
            if (IsClosed)
            {
                return;
            }
            
            // A last point equal to the first is dropped so the closed shape does not repeat it,
            // e.g. A,B,C,A becomes A,B,C.
            if (EndPagePoint == StartPagePoint)
            {
                Points.RemoveAt(Points.Count - 1);
            }

            IsClosed = true;
        }

        public void DeletePoint(PagePoint Point)
        {
            // Removes only the first match and does nothing if the point is not in the list.
            Points.Remove(Point);
        }

        /// <summary>
        /// Hook for derived types to reject a point by throwing; pointIndex is -1 when the point is
        /// new.
        /// </summary>
        protected virtual void ValidatePoint(int pointIndex, PagePoint point)
        {
        }

        public override Line GetConstraintLine(ISelection selection, bool isMovingPoint)
        {
            if (true == selection.PointSelected && selection.SelectedPointIndex < Points.Count)
            {
                // While moving, the constraint comes from the previous point: moving selected
                // point 2 uses point 1, and moving point 0 gives -1 and so no line.
                int index = (selection.SelectedPointIndex - (isMovingPoint ? 1 : 0));

                if (index >= 0)
                {
                    PagePoint pagePoint = Points[index];
                    // A constraint exists only when the point snapped to a line with the SetSquare
                    // modifier set; the result is that line's normal at the point.
                    if (null != pagePoint.SnappedLine && 0 != (pagePoint.ToolModifiers & ToolModifiers.SetSquare))
                    {
                        return pagePoint.SnappedLine.GetNormal(pagePoint);
                    }
                }
            }

            return null;
        }

        public override RectangleF BoundingRect(bool initialPointOnly)
        {
            // Gives a zero-size rectangle at the first point, or Empty when there are no points;
            // the full bounds are widened from there to take in every point.
            RectangleF r= StartPagePoint == null ? RectangleF.Empty : new RectangleF((float) StartPagePoint.PageX, (float) StartPagePoint.PageY, 0, 0);
            if (!initialPointOnly)
            {
                foreach (PagePoint pPoint in Points)
                {
                    r = RectangleF.Union(r, new RectangleF((float) pPoint.PageX, (float) pPoint.PageY, 0, 0));
                }
            }
            return r;
        }
        public override bool CanChangeDimensions
        {
            get
            {
                return false;
            }
        }
        public override void RotatePoints(double docWidth, double docHeight, eRotationType axis)
        {

            // A quarter turn, applied to each point's page coordinates in place.
            double angle = Math.PI / 2;
            foreach (PagePoint pPoint in Points)
            {
                double y = pPoint.PageY;
                double x = pPoint.PageX;

                switch (axis)
                {
                    case eRotationType.ROTATE:
                    case eRotationType.ROTATE_FLIP_X:
                    case eRotationType.ROTATE_FLIP_Y:
                        // rotate allong z axis
                        double nx = (x * Math.Cos(angle) + y * Math.Sin(angle));
                        double ny = (x * Math.Sin(angle) + y * Math.Cos(angle));
                        pPoint.PageX = nx;
                        pPoint.PageY = ny;
                        break;
                }
                // Flips run after any rotation, so ROTATE_FLIP_Y rotates first and then mirrors Y
                // about the page height, e.g. y 30 on a page 100 high becomes 70.
                if (axis == eRotationType.FLIP_Y || axis == eRotationType.ROTATE_FLIP_Y)
                {
                    // flip allong z and y axis
                    pPoint.PageY = docHeight - pPoint.PageY;
                }
                if (axis == eRotationType.FLIP_X || axis == eRotationType.ROTATE_FLIP_X)
                {
                    // flip allong z and x axis
                    pPoint.PageX = docWidth - pPoint.PageX;
                }
            }
        }

    }
}

/*
 * Models a page annotation as an ordered list of page points, with text, a rotation angle, a
 * closed flag and an optional link to another takeoff item, all on top of AbstractMeasurement.
 * Points come in through Add, which passes the change to the action recorder when one is set and
 * otherwise calls AddPoint directly. MovePoint, DeletePoint and Close edit the list in place. The
 * measurement overrides report one dimension, the point count as the measure and Material as the
 * text, so annotations take the same measuring and XML-writing path as other measurements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welretix.ElementData.Interfaces;
using System.Drawing;
using System.Xml.Serialization;
using Welretix.ElementData.Attributes;

namespace Welretix.ElementData
{
    public class Annotation : AbstractMeasurement
    {
        private int _rotation;
        [CustomXMLSerialisable(Order=2)]
        public string AnnotationText { get; set; }

        [CustomXMLSerialisable(Order=3)]
        public int RotationAngle
        {
            get
            {
                return _rotation;
            }
            set
            {
                _rotation = value;
            }
        }

        /// <summary>
        /// The Order values here share numbering with the base class, so the base WriteXml
        /// interleaves them with base properties of equal Order. For example, Points and
        /// Description both have Order 1.
        /// </summary>
        [XmlArrayItem(typeof(PagePoint))]
        [XmlArray("Points")]
        [CustomXMLSerialisable(Order=1)]
        public List<PagePoint> Points { get; set; }

        [CustomXMLSerialisable(Order=4)]
        public bool IsClosed { get; set; }

        /// <summary>
        /// Gets or sets the ID of the associated takeoff item (area or line).
        /// </summary>
        /// <value>
        /// The ID of the associated takeoff item (area or line) which this annotation describes.
        /// </value>
        [CustomXMLSerialisable(Order=5)]
        public string LinkedID { get; set; }

        /// <summary>
        /// Leaves Points null. StartPagePoint, AddPoint and the other point members all dereference
        /// it, so Points must be assigned before any of them is used.
        /// </summary>
        public Annotation()
        {
            PageIndex = -1;
        }

        /// <summary>
        /// Starts with an empty list on the given page. Add and MovePoint later reject any point
        /// whose PageIndex differs from this value.
        /// </summary>
        public Annotation(int pageIndex)
        {
            Points = new List<PagePoint>();
            PageIndex = pageIndex;
        }

        /// <summary>
        /// Each point is rebuilt through the PagePoint constructor, and ToolModifiers and
        /// SnappedLine are carried over. ID, Material, Category and Height are not copied, so the
        /// copy reads a fresh GUID the first time its ID is read.
        /// </summary>
        public Annotation(Annotation annotation)
        {
            PageIndex = annotation.PageIndex;
            Points = annotation.Points.ConvertAll(p => new PagePoint(p) { ToolModifiers = p.ToolModifiers, SnappedLine = p.SnappedLine });
            this.FontSettings = annotation.FontSettings;
            Description = annotation.Description;
            LinkedID = annotation.LinkedID;
            AnnotationText = annotation.AnnotationText;
            RotationAngle = annotation.RotationAngle;
            IsClosed = annotation.IsClosed;
        }

        /// <summary>
        /// Returns null on an empty list. BoundingRect relies on this to detect an annotation with
        /// no points.
        /// </summary>
        public PagePoint StartPagePoint
        {
            get
            {
                if (Points.Count > 0)
                    return Points[0];
                return null;
            }
        }

        public PagePoint EndPagePoint
        {
            get
            {
                if (Points.Count > 0)
                    return Points[Points.Count - 1];
                return null;
            }
        }

        /// <summary>
        /// Calls ValidatePoint with index -1, meaning the point has no existing slot. Unlike Add
        /// and MovePoint, this method does not check the page index.
        /// </summary>
        public void AddPoint(PagePoint point, bool append)
        {
            ValidatePoint(-1, point);

            if (append)
            {
                Points.Add(point);
            }
            else
            {
                Points.Insert(0, point);
            }
        }

        /// <summary>
        /// Rejects points from another page. When a recorder is attached, the recorder receives an
        /// AddAnnotationAction and this method does not touch the list itself; without a recorder
        /// the point is added directly.
        /// </summary>
        public void Add(PagePoint point, bool append)
        {
            if (point.PageIndex != PageIndex)
                throw new ArgumentOutOfRangeException();

            IActionRecorder recorder = GetActionRecorder();

            if (recorder != null)
            {
                recorder.Add(new AddAnnotationAction(this, point, append), true);
            }
            else
            {
                AddPoint(point, append);
            }
        }

        /// <summary>
        /// Returns the point that was replaced. An index at or past Count leaves the list unchanged
        /// and returns null. A negative index passes ValidatePoint and then throws from the list
        /// indexer.
        /// </summary>
        public PagePoint MovePoint(int pointIndex, PagePoint pagePoint)
        {
            if (pagePoint.PageIndex != PageIndex)
                throw new ArgumentOutOfRangeException();

            ValidatePoint(pointIndex, pagePoint);

            PagePoint oldPoint = null;

            if (pointIndex < Points.Count)
            {
                oldPoint = Points[pointIndex];

                Points[pointIndex] = pagePoint;
            }
            return oldPoint;
        }

        public override int GetDimensionality()
        {
            return 1;
        }

        /// <summary>
        /// The measure is the number of points, so three points give 3. With one dimension the base
        /// class would read that as 3/72 inch, but GetMeasurementText below replaces the conversion
        /// by returning Material.
        /// </summary>
        public override double MeasureInPageUnits()
        {
            return Points.Count;
        }

        public override string GetMeasurementText(IScaleSettings scaleSettings, bool showUnits)
        {
            return (Material);
        }

        public string GetUnitText()
        {
            return "Annotation";
        }

        /// <summary>
        /// Does nothing with fewer than two points or when already closed. If the last point
        /// compares equal to the first, it is dropped, so the closed ring does not store the
        /// closing vertex twice.
        /// </summary>
        public void Close()
        {
            if (Points.Count <= 1)
                return;

            if (IsClosed)
                return;

            if (EndPagePoint == StartPagePoint)
            {
                Points.RemoveAt(Points.Count - 1);
            }

            IsClosed = true;
        }

        /// <summary>
        /// List.Remove drops only the first matching point and ignores a point that is absent.
        /// IsClosed is left as it was.
        /// </summary>
        public void DeletePoint(PagePoint Point)
        {
            Points.Remove(Point);
        }


        /// <summary>
        /// Called before a point enters the list. The default accepts every point; an override that
        /// throws stops the add or move before the list changes.
        /// </summary>
        protected virtual void ValidatePoint(int pointIndex, PagePoint point)
        {
        }

        /// <summary>
        /// When a point is being moved, the constraint comes from the point before it; otherwise it
        /// comes from the selected point itself. A line is returned only when that point has a
        /// SnappedLine and its modifiers include SetSquare. For example, moving point 2 uses
        /// Points[1], while moving point 0 gives index -1 and returns null.
        /// </summary>
        public override Line GetConstraintLine(ISelection selection, bool isMovingPoint)
        {
            if (selection.PointSelected)
            {
                if (selection.SelectedPointIndex < Points.Count)
                {
                    int constraintIndex = selection.SelectedPointIndex - (isMovingPoint ? 1 : 0);

                    if (constraintIndex >= 0)
                    {
                        PagePoint constraintPoint = Points[constraintIndex];

                        if (constraintPoint.SnappedLine != null && ((constraintPoint.ToolModifiers & ToolModifiers.SetSquare) != 0))
                        {
                            return constraintPoint.SnappedLine.GetNormal(constraintPoint);
                        }
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Uses only the first and last points, so middle points can fall outside the rectangle.
        /// For example, start (10,40) and end (30,20) give a rectangle at (10,20) with size 20 by
        /// 20.
        /// </summary>
        public override RectangleF BoundingRect(bool initialPointOnly)
        {
            RectangleF bounds;

            if (initialPointOnly || StartPagePoint == null)
            {
                if (StartPagePoint == null)
                {
                    bounds = RectangleF.Empty;
                }
                else
                {
                    bounds = new RectangleF((float)StartPagePoint.PageX, (float)StartPagePoint.PageY, 0, 0);
                }
            }
            else
            {
                bounds = new RectangleF((float)Math.Min(StartPagePoint.PageX, EndPagePoint.PageX), (float)Math.Min(StartPagePoint.PageY, EndPagePoint.PageY),
                                   (float)Math.Abs(StartPagePoint.PageX - EndPagePoint.PageX),
                                   (float)Math.Abs(StartPagePoint.PageY - EndPagePoint.PageY));
            }
            return bounds;
        }


        public override bool CanChangeDimensions
        {
            get { return false; }
        }

        /// <summary>
        /// With a 90-degree angle, sin is 1 and cos is about 6e-17, so the rotate step in effect
        /// swaps PageX and PageY in place. The flips then mirror the result within the document
        /// size. For example, (10,30) with ROTATE_FLIP_X and docWidth 100 becomes (30,10) and then
        /// (70,10).
        /// </summary>
        public override void RotatePoints(double docWidth, double docHeight, eRotationType axis)
        {
            double rad = Math.PI / 2;
            double x0, y0, x1, y1;

            foreach (PagePoint pagePoint in this.Points)
            {
                x0 = pagePoint.PageY;
                y0 = pagePoint.PageX;

                if ((axis == eRotationType.ROTATE) || (axis == eRotationType.ROTATE_FLIP_X) || (axis == eRotationType.ROTATE_FLIP_Y))
                {
                    x1 = y0 * Math.Cos(rad) + x0 * Math.Sin(rad);
                    y1 = y0 * Math.Sin(rad) + x0 * Math.Cos(rad);
                    pagePoint.PageX = x1;
                    pagePoint.PageY = y1;
                }
                if ((axis == eRotationType.FLIP_Y) || (axis == eRotationType.ROTATE_FLIP_Y))//flip top and bottom
                    pagePoint.PageY = docHeight - pagePoint.PageY;
                if ((axis == eRotationType.FLIP_X) || (axis == eRotationType.ROTATE_FLIP_X))//flip left and right
                    pagePoint.PageX = docWidth - pagePoint.PageX;
            }
        }
    }
}

/*
 * Models a straight segment between two PagePoints as a one-dimensional measurement whose size is
 * its Euclidean length. Intersection, nearest-point and normal calculations all start from the
 * direction vector End minus Start in page coordinates. Intersections use a cross-product
 * parametric solve that counts only crossings strictly inside both segments. RotatePoints edits
 * the endpoint objects in place rather than replacing them.
 */
using System;
using System.Linq;
using Welretix.ElementData;
using System.Drawing;
using Welretix.ElementData.Interfaces;
using Welretix.ElementData.Attributes;

namespace Welretix.ElementData
{
    [Serializable]
    [CustomXMLSerialzable]
    [System.Diagnostics.DebuggerDisplay("{StartPagePoint} - {EndPagePoint}")]
    public class Line : AbstractMeasurement
    {

        [CustomXMLSerialisable(Order = 1)]
        public PagePoint StartPagePoint { get; set; }
        [CustomXMLSerialisable(Order = 2)]
        public PagePoint EndPagePoint { get; set; }

        public Line()
        {
  
        }

        public Line(PagePoint startPagePoint, PagePoint endPagePoint)
        {
            StartPagePoint = startPagePoint;
            EndPagePoint = endPagePoint;
        }

        public override int GetDimensionality()
        {
            return 1;
        }

        /// <summary>
        /// Example: (0, 0) to (3, 4) gives dx = -3, dy = -4 and a length of 5; endpoint order does
        /// not change the result.
        /// </summary>
        public override double MeasureInPageUnits()
        {
            double dx = StartPagePoint.PageX - EndPagePoint.PageX;
            double dy = StartPagePoint.PageY - EndPagePoint.PageY;
            return Math.Sqrt(dx * dx + dy * dy);
        }


        public Vector GetVector()
        {
            return EndPagePoint - StartPagePoint;
        }

        /// <summary>
        /// Runs the intersection calculation once in its constructor and keeps both parameters;
        /// Intersection is null, and DoIntersect false, unless the segments cross strictly inside
        /// both.
        /// </summary>
        public class LineIntersectionInfo
        {
            public LineIntersectionInfo(Line line1, Line line2)
            {
                Line1 = line1;
                Line2 = line2;
                double u, v;
                PagePoint intersection;

                line1.CalcIntersectionWith(line2, out intersection, out u, out v);
                U = u;
                V = v;
                Intersection = intersection;
            }
            public Line Line1 { get; private set; }
            public Line Line2 { get; private set; }

            /// <summary>
            /// U is the fraction along Line1 and V the fraction along Line2; both stay -1 for
            /// parallel lines, and only U stays -1 when V fell outside (0, 1).
            /// </summary>
            public double U { get; private set; }
            public double V { get; private set; }
            public PagePoint Intersection { get; private set; }
            public bool DoIntersect
            {
                get
                {
                    return this.Intersection != null;
                }
            }
        }
        public static LineIntersectionInfo CalcIntersection(Line line1, Line line2)
        {
            return new LineIntersectionInfo(line1, line2);
        }

        public class NearestPointInfo
        {
            public PagePoint NearestPointOnLine;
            public double PageDistance;
            public Line ReferenceLine;
        }

        /// <summary>
        /// Projects p onto the segment: u is the dot product of (p - Start) with the direction,
        /// divided by the squared length, then clamped to [0, 1] so points beyond either end snap
        /// to that endpoint.
        /// </summary>
        public NearestPointInfo CaclulateNearestPoint(PagePoint p)
        {
            var px = this.EndPagePoint.PageX - this.StartPagePoint.PageX;
            var py = this.EndPagePoint.PageY - this.StartPagePoint.PageY;

            var norm = px*px + py*py;

            var u = ((p.PageX - this.StartPagePoint.PageX) * (this.EndPagePoint.PageX - this.StartPagePoint.PageX) + (p.PageY - this.StartPagePoint.PageY) * (this.EndPagePoint.PageY - this.StartPagePoint.PageY)) / norm;

            // A zero-length segment gives 0/0, which is NaN, and NaN < 0 is false, so the norm ==
            // 0 test is what sends it to u = 0; an interior u is raised by 0.00000001.
            if (u < 0 || norm == 0) u = 0.0;
            else if (u > 1) u = 1.0;
            else u += 0.00000001;

            // Example: Start (0, 0), End (10, 0) and p (4, 3) give u = 0.4, a nearest point of
            // about (4, 0) and a distance of about 3, while p (-2, 5) clamps to (0, 0) with
            // distance √29; the result takes p's page index.
            var x = this.StartPagePoint.PageX + u * (this.EndPagePoint.PageX - this.StartPagePoint.PageX);
            var y = this.StartPagePoint.PageY + u * (this.EndPagePoint.PageY - this.StartPagePoint.PageY);

            var dist =(Math.Sqrt((x - p.PageX) * (x - p.PageX) + (y - p.PageY) * (y - p.PageY)));

            return new NearestPointInfo() { PageDistance = dist, ReferenceLine = this, NearestPointOnLine = new PagePoint(p.PageIndex,x,y) };
            
        }

        public PagePoint GetIntersectionWith(Line other)
        {
            double u, v;
            PagePoint intersection;
            CalcIntersectionWith(other, out intersection, out u, out v);
            return intersection;
        }

        /// <summary>
        /// Solves Start + u·(End - Start) = other.Start + v·(other.End - other.Start); parallel,
        /// collinear or zero-length segments have a zero cross product and return false before any
        /// division.
        /// </summary>
        private bool CalcIntersectionWith(Line other, out PagePoint intersection, out double u, out double v)
        {
            intersection = null;
            u = -1;
            v = -1;
            Vector vectorA = GetVector();
            Vector vectorB = other.GetVector();

            double vectorCross = vectorA.Cross(vectorB);
            if (vectorCross == 0)
            {
                return false;
            }

            var thisdX = EndPagePoint.PageX - StartPagePoint.PageX;
            var thisdY = EndPagePoint.PageY - StartPagePoint.PageY;
            var startOffsetX = other.StartPagePoint.PageX - this.StartPagePoint.PageX;
            var startOffsetY = other.StartPagePoint.PageY - this.StartPagePoint.PageY;

            // v is the fraction along other; the strict bounds mean that touching or sharing an
            // endpoint does not count as an intersection.
            v = (thisdY * startOffsetX - thisdX * startOffsetY) / vectorCross;
            if (v <= 0 || v >= 1) return false;

            var otherdx = other.EndPagePoint.PageX - other.StartPagePoint.PageX;
            var otherdy = other.EndPagePoint.PageY - other.StartPagePoint.PageY;
            // u comes from the y equation, or from x when this segment is horizontal; a
            // zero-length segment already failed the cross-product test, so the divisor here is
            // never zero.
            if (thisdY != 0)
                u = (startOffsetY + v * otherdy) / thisdY;
            else
                u = (startOffsetX + v * otherdx) / thisdX;

            if (u <= 0 || u >= 1) return false;

            intersection = new PagePoint(this.StartPagePoint.PageIndex, this.StartPagePoint.PageX + (this.EndPagePoint.PageX - this.StartPagePoint.PageX) * u, this.StartPagePoint.PageY + (this.EndPagePoint.PageY - this.StartPagePoint.PageY) * u);

            return true;
        }

        public bool IntersectsWith(Line other)
        {
            double u, v;
            PagePoint intersection;
            return CalcIntersectionWith(other, out intersection, out u, out v);
        }

        public override Line GetConstraintLine(ISelection selection, bool isMovingPoint)
        {
            return null;
        }
        
        /// <summary>
        /// Returns a long segment through pointOnLine, perpendicular to this one: the direction
        /// becomes (dY, -dX), scaled to 100000 page units on each side. Example: (0, 0)–(2, 0)
        /// gives dv = (0, -2) and scale 50000, so the ends sit at offsets (0, -100000) and (0,
        /// 100000). A zero-length line makes magnitude 0 and the scale infinite.
        /// </summary>
        public Line GetNormal(PagePoint pointOnLine)
        {
            var v = GetVector();
            var dv = new Vector();
            dv.dX = v.dY;
            dv.dY = -v.dX;

            var magnitude = Math.Sqrt(dv.dX * dv.dX + dv.dY * dv.dY);
            var scale = 100000 / magnitude;
            var p1 = pointOnLine + (dv * scale);
            var p2 = pointOnLine - (dv * scale);
            return new Line(p1, p2);
        }

        /// <summary>
        /// True when each end of line equals one of this line's ends in either direction; both ends
        /// matching the same end of this line also count, with equality decided by the PagePoint ==
        /// operator.
        /// </summary>
        internal bool Same(Line line)
        {
            if (line.StartPagePoint == this.StartPagePoint || line.StartPagePoint == EndPagePoint)
            {
                if (line.EndPagePoint == this.StartPagePoint || line.EndPagePoint == EndPagePoint)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The rectangle starts at the smaller x and y and uses absolute sizes, so reversed
        /// endpoints give the same box and a horizontal line has height 0.
        /// </summary>
        public override System.Drawing.RectangleF BoundingRect(bool initialPointOnly)
        {
            var x1 = (float)this.StartPagePoint.PageX;
            var x2 = (float)this.EndPagePoint.PageX;
            var y1 = (float)this.StartPagePoint.PageY;
            var y2 = (float)this.EndPagePoint.PageY;

            return new RectangleF(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x1- x2), Math.Abs(y1-y2));
        }

        public override bool CanChangeDimensions
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// With a quarter-turn angle the rotate cases compute x' = y and y' = x up to
        /// floating-point residue, so (3, 7) becomes about (7, 3). The flip cases then mirror
        /// against docHeight or docWidth, and the ROTATE_FLIP values do both, rotating first.
        /// </summary>
        public override void RotatePoints(double docWidth, double docHeight,  eRotationType axis )
        {
            double angleRadians = Math.PI * 0.5;
            PagePoint p = StartPagePoint;
            // The old coordinates are copied into locals first because the new Y still needs the
            // old X after PageX is overwritten.
            double pY = p.PageY;
            double pX = p.PageX;
            switch (axis)
            {
                case eRotationType.ROTATE:
                case eRotationType.ROTATE_FLIP_X:
                case eRotationType.ROTATE_FLIP_Y:
                    {
                        double pXNew = pX * Math.Cos(angleRadians) + pY * Math.Sin(angleRadians);
                        double pYNew = pX * Math.Sin(angleRadians) + pY * Math.Cos(angleRadians);
                        StartPagePoint.PageX = pXNew;
                        StartPagePoint.PageY = pYNew;
                    }
                    break;
            }
            if (axis == eRotationType.FLIP_Y || axis == eRotationType.ROTATE_FLIP_Y)
                StartPagePoint.PageY = docHeight - StartPagePoint.PageY;
            if (axis == eRotationType.FLIP_X || axis == eRotationType.ROTATE_FLIP_X)
                StartPagePoint.PageX = docWidth - StartPagePoint.PageX;

            // The end point gets the same treatment; both endpoints are mutated in place, so other
            // holders of these PagePoint instances see the change.
            p = EndPagePoint;
            pY = p.PageY;
            pX = p.PageX;
            switch (axis)
            {
                case eRotationType.ROTATE:
                case eRotationType.ROTATE_FLIP_X:
                case eRotationType.ROTATE_FLIP_Y:
                    {
                        double pXNew = pX * Math.Cos(angleRadians) + pY * Math.Sin(angleRadians);
                        double pYNew = pX * Math.Sin(angleRadians) + pY * Math.Cos(angleRadians);
                        EndPagePoint.PageX = pXNew;
                        EndPagePoint.PageY = pYNew;
                    }
                    break;
            }
            if (axis == eRotationType.FLIP_Y || axis == eRotationType.ROTATE_FLIP_Y)
                EndPagePoint.PageY = docHeight - EndPagePoint.PageY;
            if (axis == eRotationType.FLIP_X || axis == eRotationType.ROTATE_FLIP_X)
                EndPagePoint.PageX = docWidth - EndPagePoint.PageX;
        }
    }
}

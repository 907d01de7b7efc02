/*
 * Holds a page index and double coordinates, with equality, the == and != operators, and hashing
 * all based on those three values only, so SnappedLine and ToolModifiers never affect comparison.
 * Subtracting two points gives the Vector from the right point to the left one.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using Welretix.ElementData.Attributes;
using Welretix.ElementData.Interfaces;

namespace Welretix.ElementData
{
    [Serializable]
    [DebuggerDisplay("({PageX}, {PageY}) on {PageIndex}")]
    [CustomXMLSerialzable]
    public class PagePoint
    {
        public ToolModifiers ToolModifiers;

        public int PageIndex { get; set; }

        public double PageX { get; set; }

        public double PageY { get; set; }

        public Line SnappedLine { get; set; }

        public PagePoint()
        {
            // A point made this way gets page index -1 and coordinates 0, 0.
            PageIndex = -1;
        }

        public PagePoint(int pageIndex, PointF sourcePoint)
        {
            PageIndex = pageIndex;
            PageX = sourcePoint.X;
            PageY = sourcePoint.Y;
        }

        public PagePoint(int pageIndex, double pageX, double pageY)
        {
            PageIndex = pageIndex;
            PageX = pageX;
            PageY = pageY;
        }

        /// <summary>
        /// Copies only the page index and coordinates, so the new point has no SnappedLine and
        /// default ToolModifiers.
        /// </summary>
        public PagePoint(PagePoint other)
        {
            PageIndex = other.PageIndex;
            PageX = other.PageX;
            PageY = other.PageY;
        }

        public PointF PointF
        {
            // Casting to float can lose precision in large or finely fractional coordinates.
            get { return new PointF((float)PageX, (float) PageY); }
        }


        public override bool Equals(System.Object obj)
        {

            //Check for the null and compare the run-time types.
            if (obj is PagePoint == false)
            {
                return false;
            }
            // Exact runtime types must match, so an instance of a derived type never equals a
            // plain PagePoint.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            PagePoint p = obj as PagePoint;
            // Compares doubles exactly, with no tolerance.
            return (p.PageX == PageX && p.PageY == PageY && p.PageIndex == PageIndex);
        }


        public static bool operator ==(PagePoint left, PagePoint right)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(null, left) &&
                ReferenceEquals(null, right))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (ReferenceEquals(null, left) ||
                ReferenceEquals(null, right))
            {
                return false;
            }

            return left.Equals(right);

        }

        public override int GetHashCode()
        {
            // Halving the PageY hash makes the result depend on which value is X and which is Y,
            // so swapping them usually gives a different hash.
            return (PageIndex.GetHashCode() ^ PageX.GetHashCode() ^ (PageY.GetHashCode() / 2));
        }
        public static bool operator !=(PagePoint left, PagePoint right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.AppendFormat("({0}, {1}) on {2}", PageX, PageY, PageIndex);
            return result.ToString();
        }

        public static Vector operator -(PagePoint left, PagePoint right)
        {
            // Page indexes are not checked; for example, (5, 3) minus (2, 1) gives dX 3 and dY 2.
            return new Vector() {dX = left.PageX - right.PageX, dY = left.PageY - right.PageY};

        }
    }
}

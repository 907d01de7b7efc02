/*
 * Treats the points as a closed outline and measures what it encloses. Coordinates are scaled to
 * integers, and Clipper unions the outline with itself under even-odd filling, so self-crossings
 * are resolved before the areas of the resulting polygons are summed. GetAllLines supplies the
 * outline with a closing segment even for an open path; AreaDecomposer reads it.
 */
using ClipperLib;
using Welretix.ElementData.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Welretix.ElementData
{
    /// <summary>
    /// Represents an area on a page.
    /// </summary>
    public class Area : Path
    {
        // For generating integer coordinates.
        private int _scale = 100000;
        public Area(int pageIndex) : base(pageIndex)
        {
        }

        /// <summary>
        /// Shares the source's point list, like Path's copy constructor.
        /// </summary>
        public Area(Path path)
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

        public Area()
        {
    }

        public override int GetDimensionality()
        {
            return 2;
        }

        public override double MeasureInPageUnits()
        {

            // Two points on a closed Area give one line plus the virtual closing line, which
            // passes this test but encloses nothing.
            if(Lines.Count < 2)
            {
                return 0.0;
            }

            double area = 0;

            List<List<IntPoint>> paths = new List<List<IntPoint>>();
            List<IntPoint> vertices = new List<IntPoint>();

            List<List<IntPoint>> result = new List<List<IntPoint>>();

            bool first = true;

            // The ring is the first line's start, then every line's end; on a closed Area the
            // virtual line ends at the first point, so the ring repeats its start.
            foreach (Line line in Lines)
            {
                if(first)
                {
                    vertices.Add(GeneratePoint(line.StartPagePoint.PageX, line.StartPagePoint.PageY));
                    first = false;
                }

                vertices.Add(GeneratePoint(line.EndPagePoint.PageX, line.EndPagePoint.PageY));

            }

            paths.Add(vertices);

            Clipper c = new Clipper();
            c.AddPaths(paths, PolyType.ptSubject, true);
            c.AddPaths(new List<List<IntPoint>>(), PolyType.ptClip, true);

            result.Clear();

            // A union with an empty clip set turns a figure-eight outline into one polygon per
            // lobe, so lobes drawn in opposite directions no longer cancel.
            bool succeeded = c.Execute(ClipType.ctUnion, result, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);

            if(succeeded)
            {
                foreach(List<IntPoint> r in result)
                {
                    area += Clipper.Area(r);
                }

                // Undoes the scaling on both axes; e.g. a 1 by 1 square measures 10^10 scaled and
                // 1 here. A failed Execute returns 0.
                area /= Math.Pow(_scale, 2);                
            }

            return area;

        }

        /// <summary>
        /// Keeps five decimals by scaling by 100000 and rounding; e.g. 1.234567 becomes 123457.
        /// Coordinates beyond about 21474 exceed the int cast.
        /// </summary>
        private IntPoint GeneratePoint(double x, double y)
        {
            IntPoint p = new IntPoint();
            p.X = (int)Math.Round(x * _scale, 0);
            p.Y = (int)Math.Round(y * _scale, 0);

            return p;
        }


        /// <summary>
        /// An open area gets an explicit Line from last point to first, so the result is always a
        /// closed outline.
        /// </summary>
        public ReadOnlyCollection<Line> GetAllLines()
        {
            if (IsClosed)
            {
                return Lines;
            }
            List<Line> lines = new List<Line>(Lines);
            lines.Add(new Line(EndPagePoint, StartPagePoint));
            return new ReadOnlyCollection<Line>(lines);
        }

        /// <summary>
        /// Fans triangles from the first vertex: currVector reaches the start of line i, and half
        /// its cross with line i is a signed triangle area. A unit square adds 0.5, 0.5 and 0,
        /// giving 1.
        /// </summary>
        private double MeasureArea()
        {
            Vector currVector = Lines[0].GetVector();
            double currArea = 0.0;
            for (int i = 1; i < Lines.Count; i++)
            {
                currArea += currVector.Cross(Lines[i].GetVector()) / 2;
                currVector += Lines[i].GetVector();

            }
            return Math.Abs(currArea);
        }

        private double CrossProduct(Line line, Line line_2)
        {
            Vector v1 = line.GetVector();
            Vector v2 = line_2.GetVector();
            return v1.Cross(v2);
        }

        protected override void ValidatePoint(int pointIndex, PagePoint point)
        {
            base.ValidatePoint(pointIndex, point);
        }
    }
}

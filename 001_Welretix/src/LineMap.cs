/*
 * Indexes a page's lines in a grid that splits into four quadrants and answers two queries about a
 * point: which line is nearest, and which chain of end-to-end joined lines contains it. Lines are
 * added while a node is still a leaf. The first nearest-line query on a leaf holding over 100
 * lines splits it, so all Add calls must come before queries. The enclosing-path query reuses the
 * nearest-line search, then walks joining lines through the whole tree from both ends, caching the
 * last path built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Welretix
{
	/// <summary>
	/// Maintains a 2D grid of lines 
	/// </summary>
    class LineMap
    {
        /// <summary>
        /// Lines held while this node is a leaf; emptied once it subdivides, after which only the
        /// sub-nodes hold lines.
        /// </summary>
        List<Welretix.ElementData.Line> m_lines = new List<ElementData.Line>();

        /// <summary>
        /// Null until DivideIntoSubNodes runs; indexed [column,row], so [0,0] is the quadrant at
        /// the area's Left/Top corner.
        /// </summary>
        LineMap[,] m_subNodes;
        RectangleF m_area;
        int m_pageNum;

        /// <summary>
        /// Edges of the area grown by a small margin, used only to test whether a line reaches into
        /// this node.
        /// </summary>
        List<ElementData.Line> m_boundingLines;

        public LineMap(TallComponents.PDF.Rectangle rcArea, int pageNum)
        {
			// The PDF rectangle's Bottom becomes the RectangleF's Y, so this Top equals
			// rcArea.Bottom.
			m_area = new RectangleF((float)rcArea.Left,
			                        (float)rcArea.Bottom,
			                        (float)rcArea.Width,
			                        (float)rcArea.Height);

			m_pageNum = pageNum;
            Initialize();
        }
        
        private void Initialize()
        {
            // The margin is at most 10 and at most an eighth of either side; for a 40 by 200 area
            // it is min(10, 25, 5) = 5.
            Single maxMargin = 10;
            maxMargin = Math.Min(maxMargin, m_area.Height/8);
			maxMargin = Math.Min(maxMargin, m_area.Width/8);
			RectangleF adjustedArea = RectangleF.Inflate(m_area, maxMargin, maxMargin);
			
			m_boundingLines = new List<ElementData.Line>();
			
			ElementData.PagePoint topleft = new ElementData.PagePoint(m_pageNum,
			                                                          adjustedArea.Location);
			ElementData.PagePoint topRight = topleft + new ElementData.Vector(adjustedArea.Width, 0);
			ElementData.PagePoint bottomRight = topRight + new ElementData.Vector(0, adjustedArea.Height);
			ElementData.PagePoint bottomLeft = topleft + new ElementData.Vector(0,adjustedArea.Height);
		
			m_boundingLines.Add(new ElementData.Line(topleft, topRight));
			m_boundingLines.Add(new ElementData.Line(bottomLeft, bottomRight));
			m_boundingLines.Add(new ElementData.Line(topleft, bottomLeft));
			m_boundingLines.Add(new ElementData.Line(topRight, bottomRight));
        }

        public LineMap(RectangleF rcArea, int pageNum)
        {
            this.m_area = rcArea;
            this.m_pageNum = pageNum;
            Initialize();
        }

		
		int count;
        public int Count {
            get { return count; }
            private set { count = value; }
        }
        public void Add(ElementData.Line l)
        {
            // Once split, queries go only to the children, so a line added here would never be
            // found.
            if (m_subNodes != null)
                throw new InvalidOperationException("Adding line to map when it is already subdivided is not supported");
            m_lines.Add(l);
            Count++;
        }

        public ElementData.Line.NearestPointInfo FindNearestLine(ElementData.PagePoint point)
        {
            //subdivide if too many lines
            if (m_lines.Count > 100 && m_area.Width > 36) //but don't subdivide if too small
                DivideIntoSubNodes();

            if (m_subNodes != null)
                return FindInSubNodes(point);
            else
            {
                // An empty leaf returns null.
                ElementData.Line.NearestPointInfo best = null;
                foreach (var item in m_lines)
                {
                    var candidate = item.CaclulateNearestPoint(point);
                    if (best == null || candidate.PageDistance < best.PageDistance)
                        best = candidate;
                }
                return best;
            }
        }
		
		void DivideIntoSubNodes()
		{
			m_subNodes = new LineMap[2, 2];
			float width = m_area.Width/2;
			float height = m_area.Height/2;
			
			// One rectangle is moved right, down, then left to cover the four quarters; a 200 by
			// 200 area gives 100 by 100 children.
			RectangleF quarter = new RectangleF(m_area.Left, m_area.Top, width, height);
			
			m_subNodes[0, 0] = new LineMap(new RectangleF(quarter.Location, quarter.Size), this.m_pageNum);
			quarter.Offset(width, 0);
			m_subNodes[1, 0] = new LineMap(new RectangleF(quarter.Location, quarter.Size), this.m_pageNum);
			quarter.Offset(0, height);
			m_subNodes[1, 1] = new LineMap(new RectangleF(quarter.Location, quarter.Size), this.m_pageNum);
			quarter.Offset(-width, 0);
			m_subNodes[0, 1] = new LineMap(new RectangleF(quarter.Location, quarter.Size), this.m_pageNum);
			
			//redistribute lines
			foreach (var l in m_lines) {
				foreach (LineMap item in m_subNodes) {
					// A line crossing several quadrants is added to each of them.
					if (item.ContainsPartOf(l))
						item.Add(l);
				}
			}
			
			m_lines.Clear();
		}
		
		
		bool ContainsPartOf(ElementData.Line l)
		{

			//test point contains
			if (ContainsPoint(l.StartPagePoint))
				return true;
			if (ContainsPoint(l.EndPagePoint))
				return true;
			
			foreach (var item in m_boundingLines) {
				// Because the bounding lines are inflated, a line passing just outside this area
				// also counts; a 100 by 100 child has a margin of 10.
				if (item.IntersectsWith(l)) {
					return true;
				}
			}
			return false;
		}
		
        ElementData.Line.NearestPointInfo FindInSubNodes(ElementData.PagePoint pp)
        {
            foreach (LineMap item in m_subNodes)
            {
                // Only the first quadrant containing the point is searched, so a closer line held
                // only by a neighbour is not compared. RectangleF.Contains excludes the right and
                // bottom edges, so points there or outside give null.
                if (item.ContainsPoint(pp))
                    return item.FindNearestLine(pp);
            }
            return null;
        }

        bool ContainsPoint(ElementData.PagePoint pp)
        {
			return m_area.Contains(pp.PointF);
        }
		
		ElementData.Path latestEnclosingPath;
		ElementData.Path LatestEnclosingPath {
			get { return latestEnclosingPath; }
			set { latestEnclosingPath = value; }
		}


		internal ElementData.Path GetEnclosingPath(ElementData.PagePoint pagePoint)
		{
			ElementData.Line.NearestPointInfo nr = this.FindNearestLine(pagePoint);
			if (nr == null)
				return null;
			else {
				if (LatestEnclosingPath != null)
				{
					// Clicking any line of the cached path returns the same object without
					// rebuilding.
					if (LatestEnclosingPath.Contains(nr.ReferenceLine))
						return LatestEnclosingPath;
				}
				LatestEnclosingPath = new ElementData.Path(m_pageNum);
				
				ElementData.Line currentLine = nr.ReferenceLine;
				ElementData.PagePoint theStart = currentLine.StartPagePoint;
				ElementData.PagePoint theEnd = currentLine.EndPagePoint;
				LatestEnclosingPath.Add(theStart, true);
				LatestEnclosingPath.Add(theEnd, true);
				
				List<ElementData.Line> foundLines = new List<Welretix.ElementData.Line>();
				foundLines.Add(currentLine);

				// Walks forward from the end appending, then back from the start prepending;
				// sharing foundLines, a closed loop stops the first walk when it returns to the
				// start line and the second at once.
				AddConnectingLines(ref foundLines, LatestEnclosingPath, currentLine, theEnd, true);
				AddConnectingLines(ref foundLines, LatestEnclosingPath, currentLine, theStart, false);
				return LatestEnclosingPath;
			}
		}
		
		void AddConnectingLines(ref List<ElementData.Line> lines, ElementData.Path path, ElementData.Line nextLine, ElementData.PagePoint nextPoint, bool append)
		{
            do
            {
                var nexts = GetJoiningLine(nextLine, nextPoint);
                // At a junction only the first joining line found is followed.
                nextLine = nexts.Count > 0 ? nexts[0] : null;
                if (nextLine != null)
                {
                    nextPoint = (nextLine.StartPagePoint == nextPoint) ? nextLine.EndPagePoint : nextLine.StartPagePoint;
                    // A line seen before means the chain has closed; returning here keeps its
                    // point from being added twice.
                    if (lines.Contains(nextLine))
                        return;
                    path.Add(nextPoint, append);
                    lines.Add(nextLine);
                }
            } while (nextLine!=null);
		}
		
		
		
		List<ElementData.Line> GetJoiningLine(ElementData.Line currentLine, ElementData.PagePoint nextPoint)
		{
			List<ElementData.Line> toReturn = new List<Welretix.ElementData.Line>();
            foreach (var item in m_lines)
            {
                // The line just walked along is skipped by reference so the walk cannot step back
                // onto it.
                if (!object.ReferenceEquals(item, currentLine) && (item.StartPagePoint == nextPoint || item.EndPagePoint == nextPoint))
                    toReturn.Add(item);
            }
            if (m_subNodes != null)
            {
                foreach (var item in m_subNodes)
                {
                    // Every sub-node is searched regardless of position, so a line held by several
                    // quadrants can appear more than once.
                    var tmp = item.GetJoiningLine(currentLine, nextPoint);
                    if(tmp != null)
                        toReturn.AddRange(tmp);
                }
            }
            return toReturn;

		}
    }
}

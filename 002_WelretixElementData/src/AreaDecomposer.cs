/*
 * Splits the closed boundary of an area at the places where it crosses itself. CalcCrossingInfo
 * tests every pair of edges and records each crossing under its position along the boundary; its
 * result is the input for BuildExpandedPointList. That method walks the boundary in order, inserts
 * the crossings as extra nodes and pairs the two nodes that share one location. The point list and
 * pair map are fields that only grow, so each build appends to them.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Welretix.ElementData.Attributes;
using Welretix.ElementData;

namespace Welretix.ElementData
{
    /// <summary>
    /// Provides methods to divide an area into a set of triangles.
    /// </summary>
    class AreaDecomposer
    {
        private enum Direction
        {
            forwards,
            reverse,
        }
	
        ReadOnlyCollection<Line> m_boundary;
        Area m_parentArea;
        List<PagePoint> expandedPointList = new List<PagePoint>();
        Dictionary<int, int> newNodePairMap = new Dictionary<int, int>();

        public AreaDecomposer(Area parentArea)
        {
            m_parentArea = parentArea;
            m_boundary = parentArea.GetAllLines();
        }

        private void BuildExpandedPointList(
            Dictionary<double, Line.LineIntersectionInfo> crossings)
        {
            // Sorting puts crossings in boundary order; key i.f lies on edge i at fraction f.
            var sortedKeys = new List<double>(crossings.Keys);
            sortedKeys.Sort();

            int k = 0;
            Dictionary<Line.LineIntersectionInfo, int> crossIdxMap = new Dictionary<Line.LineIntersectionInfo, int>();
            for (int i = 0; i < m_boundary.Count; )
            {
                expandedPointList.Add(m_boundary[i].StartPagePoint);
                // Takes the keys below i + 1, which are those on edge i, after that edge's start
                // point.
                while (k < sortedKeys.Count && sortedKeys[k] < (i + 1))
                {
                    Line.LineIntersectionInfo isect = crossings[sortedKeys[k]];
                    expandedPointList.Add(isect.Intersection);
                    k++;
                    if (crossIdxMap.ContainsKey(isect))
                    {
                        // This is the second time this intersection point has been found.
                        // Make the two nodes report each other, as we know that there are
						// two edges between them; one in each direction.
                        newNodePairMap.Add(expandedPointList.Count - 1, crossIdxMap[isect]);
                        newNodePairMap.Add(crossIdxMap[isect], expandedPointList.Count - 1);
                    }
                    else
                    {
                        crossIdxMap.Add(isect, expandedPointList.Count - 1);
                    }
                }
                i++;
            }
            // Closes the list on the first point. E.g. a four-edge boundary crossing between edge
            // 0 and edge 2, both at 0.5, gives P0, X, P1, P2, X, P3, P0, with nodes 1 and 4
            // paired.
            expandedPointList.Add(m_boundary[0].StartPagePoint);
        }

        private Dictionary<double, Line.LineIntersectionInfo> CalcCrossingInfo()
        {
            Dictionary<double, Line.LineIntersectionInfo> crossings = new Dictionary<double, Line.LineIntersectionInfo>();
            for (int i = 0; i < m_boundary.Count; i++)
            {
                for (int j = i+1; j < m_boundary.Count; j++)
                {
                    Line.LineIntersectionInfo info = Line.CalcIntersection(m_boundary[i], m_boundary[j]);
                    if (info.DoIntersect)
                    {
                        // Each crossing is stored once per edge, under that edge's index plus its
                        // fraction; equal keys from two crossings make Dictionary.Add throw.
                        crossings.Add(i + info.U, info);
                        crossings.Add(j + info.V, info);
                    }
                }
            }
            return crossings;
        }
    }
}

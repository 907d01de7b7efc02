/*
 * Finds the loaded line nearest a page point among tools, skipping one excluded tool, and the path
 * enclosing a point.
 */
using System.Collections.Generic;
using ClipperLib;

namespace Welretix.ElementData.Interfaces 
{ 
    public interface INearestLineFinder
    {
        int GetLineCount();
        void LoadLines();
        Line.NearestPointInfo GetNearestLine(PagePoint pt, List<ITool> tools, ITool excludeTool);
        Path GetEnclosingPath(PagePoint pagePoint);
    }
}

/*
 * Pulls the straight line segments out of a PDF page's shapes, maps them into page coordinates,
 * and keeps those longer than a minimum length in a LineMap that answers nearest-line and
 * enclosing-path queries. The constructor builds the map once. Setting MinimumLineLength marks the
 * map stale, so the next query rebuilds it. Line and freehand shapes are found by walking nested
 * shape collections recursively, and each one's transform is stored in a field that ProcessLine
 * reads, so that field must be set before converting the shape. Nearest-line queries also check
 * the lines of path tools, skipping one excluded tool and any lines the tool has already selected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using TallComponents.PDF;
using TallComponents.PDF.Shapes;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using TallComponents.PDF.Transforms;

using Welretix.UI;

using PDF = TallComponents.PDF;

namespace Welretix
{
  internal class NearestLineFinder : ElementData.Interfaces.INearestLineFinder
  {

    Page m_page;
    LineMap m_lineMap;
    /// <summary>
    /// Holds the transform of the shape currently being converted; while it is null, only the
    /// PDF-to-page matrix is applied.
    /// </summary>
    PDF.Transforms.Transform currentTransform = null;

    Matrix m_pdfToPageMatrix;

    #region MinimumLineLength
    double m_minimumLineLength;

    public double MinimumLineLength
    {
      get { return m_minimumLineLength; }
      set 
      { 
        m_minimumLineLength = value;
        // An existing map is not trimmed here; it is rebuilt from scratch the next time a query
        // calls GetLines.
        m_linesValid = false;
      }
    }
    #endregion

    public NearestLineFinder(Page page, Matrix pdfToPageMatrix)
    {
      // This is set before GetLines so the first build uses the default threshold; going through
      // the property also leaves m_linesValid false, so GetLines really builds.
      MinimumLineLength = 25.0;
      m_page = page;
      m_pdfToPageMatrix = pdfToPageMatrix;
      GetLines();
    }

    #region GetLineCount

    public int GetLineCount()
    {
      return m_lineMap.Count;
    }

    #endregion

    #region GetLines

    bool m_linesValid = false;
    private void GetLines()
    {
      if (m_linesValid)
        return;

      m_linesValid = true;

      // A fresh map replaces the old one, so lines kept under an earlier threshold do not linger
      // after a rebuild.
      m_lineMap = new LineMap(m_page.MediaBox, m_page.Index);

      ProcessPathShapeCollection(m_page.CreateShapes());
    }

    private void ProcessPathShapeCollection(TallComponents.PDF.Shapes.ShapeCollection shps)
    {
      foreach (TallComponents.PDF.Shapes.Shape shp in shps)
      {
        if (shp is TallComponents.PDF.Shapes.ShapeCollection)
        {
          ProcessPathShapeCollection(shp as TallComponents.PDF.Shapes.ShapeCollection);
        }
        else if (shp is TallComponents.PDF.Shapes.LineShape)
        {
          LineShape lineShape = shp as TallComponents.PDF.Shapes.LineShape;
          currentTransform = lineShape.Transform;
          Convert(lineShape);
        }
        else if (shp is TallComponents.PDF.Shapes.FreeHandShape)
        {
          FreeHandShape freeHandShape = shp as TallComponents.PDF.Shapes.FreeHandShape;
          currentTransform = freeHandShape.Transform;
          Convert(freeHandShape);
        }
        else
        {
          Trace.WriteLine("Unhandled shape type : " + shp.GetType().ToString() + " maybe it is all curves?");
        }
      }
    }

    #region FreeHandShape

    private void Convert(FreeHandShape freeHandShape)
    {
      ProcessFreehandPathCollection(freeHandShape.Paths);
    }

    private void ProcessFreehandPathCollection(TallComponents.PDF.Shapes.FreeHandPathCollection freeHandPathCollection)
    {
      foreach (FreeHandPath freeHandPath in freeHandPathCollection)
      {
        // NaN means no point has been seen yet; if a line segment arrives before any start
        // segment, ProcessLine throws rather than record a line with an unknown end.
        double currentX = double.NaN;
        double currentY = double.NaN;
        double firstX = double.NaN;
        double firstY = double.NaN;
        

        foreach (FreeHandSegment segment in freeHandPath.Segments)
        {
          if (segment is TallComponents.PDF.Shapes.FreeHandStartSegment)
          {
            FreeHandStartSegment startSegment = segment as TallComponents.PDF.Shapes.FreeHandStartSegment;
            
            firstX = currentX = startSegment.X;
            firstY = currentY = startSegment.Y;

            // We ignore the case of a Path starting at 0,0 as Adobe creates this at the beginning of a path.
            // We still want to work out if a path is closed, though.
          }
          else if (segment is TallComponents.PDF.Shapes.FreeHandLineSegment)
          {
            FreeHandLineSegment lineSegment = segment as TallComponents.PDF.Shapes.FreeHandLineSegment;
            double thisX = lineSegment.X1;
            double thisY = lineSegment.Y1;

            // Example: a start at (0,0) followed by a line to (10,0) adds nothing, but the next
            // line from (10,0) to (10,50) is processed because the current point has moved off the
            // origin.
            if (currentX != 0.0 || currentY != 0.0)
            {
              ProcessLine(currentX, currentY, thisX, thisY);
            }

            currentX = thisX;
            currentY = thisY;
          }
          else if (segment is TallComponents.PDF.Shapes.FreeHandBezierSegment)
          {
            // Curves add no lines; only their end point becomes the current point, so a following
            // straight segment starts from where the curve ends.
            FreeHandBezierSegment curveSegment = segment as TallComponents.PDF.Shapes.FreeHandBezierSegment;
            currentX = curveSegment.X3;
            currentY = curveSegment.Y3;
          }
          else
          {
            Trace.WriteLine("Unhandled freehand segment type : " + segment.GetType().ToString());
          }
        }

        // For a closed path, a line is added from the first point to the last. Example: a start at
        // (10,10) with lines to (110,10) and (110,60) adds a closing line from (10,10) to
        // (110,60), unless the first point is the origin.
        if (freeHandPath.Closed)
        {
          if (firstX != 0.0 || firstY != 0.0)
          {
            ProcessLine(firstX, firstY, currentX, currentY);
          }
        }
      }
    }

    private void ProcessLine(double x1, double y1, double x2, double y2)
    {
      if (double.IsNaN(x1) || double.IsNaN(y1) || double.IsNaN(x2) || double.IsNaN(y2))
      {
        throw new InvalidOperationException("Haven't got both ends of the line");
      }

      // GetCurrentTransformMatrix returns a new Matrix on each call, either a clone or one created
      // from the transform, so disposing it here leaves m_pdfToPageMatrix intact.
      using (Matrix matrix = GetCurrentTransformMatrix())
      {
        System.Drawing.PointF[] floatPoints = new System.Drawing.PointF[2];
        floatPoints[0] = new System.Drawing.PointF((float)x1, (float)y1);
        floatPoints[1] = new System.Drawing.PointF((float)x2, (float)y2);

        matrix.TransformPoints(floatPoints);

        // Require this so that we don't end up adding zero length lines, nor any up to the minimum length
        Welretix.ElementData.Line newLine = new Welretix.ElementData.Line(
                                    new ElementData.PagePoint(m_page.Index, floatPoints[0]),
                                    new ElementData.PagePoint(m_page.Index, floatPoints[1]));

        // The test is strict, so under the default threshold a line exactly 25 units long is
        // dropped.
        if (newLine.GetVector().GetLength() > MinimumLineLength)
        {
          m_lineMap.Add(newLine);
        }
      }
    }

    Matrix GetCurrentTransformMatrix()
    {
      if (currentTransform == null)
        return (m_pdfToPageMatrix.Clone());
      else
      {
        Matrix currentPdfToWinMatrix = currentTransform.CreateGdiMatrix();
        // Append applies the shape's own transform first and the PDF-to-page mapping second,
        // turning shape space into page space.
        currentPdfToWinMatrix.Multiply(m_pdfToPageMatrix, MatrixOrder.Append);
        return (currentPdfToWinMatrix);
      }
    }
    #endregion

    #region LineShape
    private void Convert(TallComponents.PDF.Shapes.LineShape lineShape)
    {
      ProcessLine(lineShape.X, lineShape.Y, lineShape.EndX, lineShape.EndY);
    }

    #endregion

    #endregion
    #region GetNearestLine

    public ElementData.Line.NearestPointInfo GetNearestLine(ElementData.PagePoint point, List<ElementData.Interfaces.ITool> tools, ElementData.Interfaces.ITool excludeTool)
    {
      GetLines();
      // The map's result is the starting candidate; a tool's line replaces it only when it is
      // strictly closer, or when the map returned null.
      ElementData.Line.NearestPointInfo retl = m_lineMap.FindNearestLine(point);

      if (tools != null)
      {
        foreach (ElementData.Interfaces.ITool tool in tools)
        {
          if (tool == excludeTool)
            continue;

          ElementData.Line.NearestPointInfo l = GetNearestLine(point, tool);

          if (l != null)
          {
            if (retl == null || l.PageDistance < retl.PageDistance)
              retl = l;
          }
        }
      }

      return retl;
    }

    /// <summary>
    /// Tools that are not PathTool contribute nothing and return null.
    /// </summary>
    private ElementData.Line.NearestPointInfo GetNearestLine(ElementData.PagePoint point, ElementData.Interfaces.ITool tool)
    {
      PathTool pathTool = tool as PathTool;

      if (pathTool == null)
        return null;

      ElementData.Line.NearestPointInfo retl = null;

      foreach (Welretix.ElementData.Line line in pathTool.Measurement.Lines)
      {
        ElementData.Line.NearestPointInfo l = line.CaclulateNearestPoint(point);

        // On equal distances the earlier line is kept, and a closer line that the tool has already
        // selected is skipped, so the search continues past it.
        if (retl == null || l.PageDistance < retl.PageDistance)
        {
          // Need to do this check last for efficiency as it's an O(N) operation
          if (!pathTool.AlreadySelected(line))
            retl = l;
        }
      }
      return retl;
    }

    #endregion
    #region GetEnclosingLine

    public ElementData.Path GetEnclosingPath(ElementData.PagePoint pagePoint)
    {
      // A stale map is rebuilt before the search, so the result reflects the current
      // MinimumLineLength.
      GetLines();
      return m_lineMap.GetEnclosingPath(pagePoint);
    }

    #endregion

    /// <summary>
    /// Lets callers build the map ahead of the first query; it does nothing while the map is still
    /// valid.
    /// </summary>
    public void LoadLines()
    {
      GetLines();
    }
  }
}

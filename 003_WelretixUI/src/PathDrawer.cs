/*
 * Paints a path measurement only on its own page, leaving the segments to the base drawer, then
 * adds a cursor preview segment when an inner point is selected.
 */
using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
  public class PathDrawer : LineDrawer
  {

    public PathDrawer(Path path, IPDFView pdfView) : base(path, pdfView)
    {
    }

    public override void OnPaint(PaintEventArgs e, int pageIndex, ISelection selection, PagePoint futurePoint)
    {
      if (pageIndex != Path.PageIndex)
      {
        return;
      }
      base.OnPaint(e, pageIndex, selection, futurePoint);
      // With four points, only indices 1 and 2 qualify; index 0 has no preceding point, and the
      // last index is excluded.
      if ((Path.Lines.Count > 0) && (futurePoint != null) && (selection.SelectedPointIndex > 0) &&
          (selection.SelectedPointIndex != Path.PathPoints.Count - 1))
      {
        PagePoint previousPoint = Path.PathPoints[selection.SelectedPointIndex - 1];

        DrawFutureLine(e, previousPoint, futurePoint, selection.DisplayText);
      }
    }
  }
}

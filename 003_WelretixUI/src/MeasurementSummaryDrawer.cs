/*
 * Supplies the drawing side of a measurement summary, which has no visible shape. Painting, colour
 * and line-width calls do nothing, and the constructor keeps neither the summary nor the view. The
 * bounding-rectangle methods and the LineWidth property throw NotImplementedException, so callers
 * must not ask this drawer for geometry or width.
 */
using System;
using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using System.Drawing;

namespace Welretix.UI
{
    internal class MeasurementSummaryDrawer : IDrawer
    {
        public MeasurementSummaryDrawer(MeasurementSummary summary, IPDFView pdfView)
        {

        }

        #region IDrawer Members

        public void OnPaint(System.Windows.Forms.PaintEventArgs e, int pageIndex, Welretix.ElementData.Interfaces.ISelection selection, PagePoint futurePoint)
    {
    }

    public Rectangle? GetBoundingRect(int lineIndex)
    {
      throw new NotImplementedException();
    }

    public Rectangle? GetBoundingRect()
    {
      throw new NotImplementedException();
    }

    public Rectangle? GetBoundingRect(IModifierBase Modifier, int lineCount, bool selectionOnly)
    {
      throw new NotImplementedException();
    }

    public void SetColour(Color colour)
    {
    }

    public void SetLineWidth(int width)
    {
    }

    public float LineWidth
    {
      get
      {
        throw new NotImplementedException();
      }
      set
      {
        throw new NotImplementedException();
      }
    }

    #endregion
  }
}

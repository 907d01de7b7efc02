/*
 * Serves as the modifier for a measurement summary. It holds the summary and the view, and owns a
 * Selection whose change callback raises OnSelectionChanged with this modifier as sender. Mouse
 * and key input is ignored, and hit testing never reports a hit.
 */
using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
  internal class MeasurementSummaryModifier : IModifierBase
  {
    public MeasurementSummaryModifier(MeasurementSummary summary, IPDFView pdfView, ModifierSelectionChanged selectionChangedHandler)
    {
      _summary = summary;
      PDFView = pdfView;
      Selection = new Selection(new SelectionChanged(SelectionChangedHandler));
      // Assigning the event from inside the class makes the caller's handler its sole subscriber
      // at construction. The Selection callback built on the line above forwards every change to
      // it.
      OnSelectionChanged = selectionChangedHandler;
    }

    MeasurementSummary _summary = null;

    #region External Events
    public event ModifierSelectionChanged OnSelectionChanged;
    #endregion

    #region Properties
    public ISelection Selection { get; private set; }
    private IPDFView PDFView { get; set; }
    #endregion

    #region Private Events
    /// <summary>
    /// Passed to Selection as its change callback. The null check keeps a change from throwing when
    /// no handler is subscribed.
    /// </summary>
    public void SelectionChangedHandler()
    {
      if (OnSelectionChanged != null)
        OnSelectionChanged(this);
    }

    #endregion

    #region IModifierBase Members


    public void OnMouseDown(AccurateMouseEventArgs e, bool AllowSelection)
    {
    }

    public void OnMouseMove(AccurateMouseEventArgs e)
    {
    }

    public void OnMouseUp(AccurateMouseEventArgs e)
    {
    }

    public void KeyPressed(Keys keys)
    {
    }

    /// <summary>
    /// Nothing here can be hit. Both indexes come back as -1 and the distance as double.MaxValue,
    /// the largest possible value, together with false.
    /// </summary>
    public bool GetHitTestInfo(PagePoint pagePoint, out int pt_index, out int line_index, out double distance)
    {
      pt_index = -1;
      distance = double.MaxValue;
      line_index = -1;
      return false;
    }

    #endregion
  }
}

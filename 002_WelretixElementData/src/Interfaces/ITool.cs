/*
 * Contract for an interactive drawing tool on one page. It paints itself, handles mouse and keys,
 * hit-tests points and lines, and reports whether it is empty, complete or hidden.
 */
using System.Windows.Forms;
using TallComponents.PDF;

namespace Welretix.ElementData.Interfaces 
{ 
    public interface ITool
    {
        int PageIndex { get; }
        void OnPaint(PaintEventArgs e, int pageIndex, PagePoint futurePoint, bool displayText);
        void OnMouseDown(AccurateMouseEventArgs e);
        void OnMouseMove(AccurateMouseEventArgs e);
        void OnMouseUp(AccurateMouseEventArgs e);
        void KeyPressed(Keys keys);
        void DeselectAll();
        bool GetHitTestInfo(PagePoint pagePoint, out int pt_index, out int line_index, out double distance);
        bool Empty { get; }
        bool IsComplete();
        bool Hidden { get; set; }
    }
}

/*
 * Shared contract for modifiers that edit a selection from mouse and key input and hit-test points
 * and lines on a page.
 */
using System.Windows.Forms;

namespace Welretix.ElementData.Interfaces 
{ 
    public interface IModifierBase
    {
        ISelection Selection { get; }
        void OnMouseDown(AccurateMouseEventArgs e, bool AllowSelection);
        void OnMouseMove(AccurateMouseEventArgs e);
        void OnMouseUp(AccurateMouseEventArgs e);
        void KeyPressed(Keys keys);
        bool GetHitTestInfo(PagePoint pagePoint, out int pt_index, out int line_index, out double distance);
    }
}

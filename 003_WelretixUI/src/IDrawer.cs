/*
 * Contract for objects that paint onto a page and report their on-screen bounds. OnPaint draws one
 * page, given the selection and a pending point. GetBoundingRect overloads give a nullable
 * rectangle for one line, for the whole, or for a modifier. Colour and line width can also be set.
 */
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public interface IDrawer
    {
        void OnPaint(PaintEventArgs e, int pageIndex, ISelection selection, PagePoint futurePoint);
        Rectangle? GetBoundingRect(int lineIndex);
        Rectangle? GetBoundingRect();
        Rectangle? GetBoundingRect(IModifierBase Modifier, int lineCount, bool selectionOnly);
        void SetColour(Color colour);
        void SetLineWidth(int width);
        float LineWidth { get; set; }
    }
}

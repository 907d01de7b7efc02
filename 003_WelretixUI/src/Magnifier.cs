/*
 * Paints an enlarged view of the current PDF page around the mouse cursor, then outlines the
 * sampled area in red on top of it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public class Magnifier
    {
        internal static void OnPaint(PaintEventArgs e, IPDFView pdfView, List<ITool> Tools, bool displayText)
        {
            int currentPageIndex = pdfView.GetCurrentPageIndex();
            if (currentPageIndex < 0)
                return;

            // The cursor point is in screen coordinates and is grown by 50 pixels each way. For
            // example, a cursor at (300,200) gives the square from (250,150) to (350,250), whose
            // corners are then converted to the view's client coordinates.
            Rectangle CursorPosition = new Rectangle(System.Windows.Forms.Cursor.Position, new Size(0, 0));
            CursorPosition.Inflate(50, 50);
            Point TopLeft = pdfView.Screen2Client(new Point(CursorPosition.Left, CursorPosition.Top));
            Point BottomRight = pdfView.Screen2Client(new Point(CursorPosition.Right, CursorPosition.Bottom));
            Rectangle StartPosition = new Rectangle(TopLeft, new Size(BottomRight.X - TopLeft.X, BottomRight.Y - TopLeft.Y));

            pdfView.DrawImage(e.Graphics, currentPageIndex, StartPosition, StartPosition.Width, 4, Tools, displayText);

            e.Graphics.DrawRectangle(Pens.Red, StartPosition.X, StartPosition.Y, StartPosition.Width, StartPosition.Height);
        }
    }
}

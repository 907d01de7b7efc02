/*
 * Adds a Graphics extension that draws RTF text through one lazily created RichTextBoxDrawer
 * shared by all calls, reloading its Rtf before each draw.
 */
using System.Drawing;

namespace Welretix.UI
{
    public static class Graphics_DrawRtfText
    {
        static RichTextBoxDrawer rtfDrawer;

        public static void DrawRtfText(this Graphics graphics, string rtf, RectangleF layoutArea, float xFactor, int angle)
        {
            if (rtfDrawer == null)
            {
                rtfDrawer = new RichTextBoxDrawer();
            }
            rtfDrawer.Rtf = rtf;
            rtfDrawer.Draw(graphics, layoutArea, xFactor, angle);
        }
    }
}

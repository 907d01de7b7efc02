/*
 * Contract for the view that shows PDF pages. It converts between client, screen and page
 * coordinates. By page index it gives pages, orientation, scale settings and line finders. It
 * renders page images with tools drawn over them. It also exposes invalidation, mouse capture,
 * cursor, zoom and the shared action recorder.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallComponents.PDF;
using Welretix.ElementData.Interfaces;

namespace Welretix.ElementData.Interfaces 
{ 
    public interface IPDFView
    {
        int GetCurrentPageIndex();

        int GetPageIndexFromClientPt(PointF clientPt);

        Matrix Page2ClientTransform(Page page);

        /// <summary>
        /// This overload takes no page index, so the implementation picks the page; the next
        /// overload names it explicitly.
        /// </summary>
        PagePoint Client2Page(PointF point);

        PagePoint Client2Page(int pageIndex, PointF point);

        PointF Page2Client(PagePoint pagePoint);

        Point Screen2Client(Point screenPoint);

        Page GetPage(int pageIndex);

        Page GetCurrentPage();

        void Invalidate(Rectangle? rect);

        void Invalidate();

        bool Capture { get; set; }

        Cursor Cursor { get; set; }

        IWin32Window IWin32Window { get; }

        /// <summary>
        /// Two rendering overloads: this one takes a client rectangle, destination width and
        /// integer magnification, the other an explicit page rectangle with DPI values.
        /// </summary>
        void DrawImage(Graphics graphics, 
                       int pageIndex, 
                       Rectangle clientRect, 
                       int destWidth, 
                       int magnification, 
                       List<ITool> Tools,
                       bool displayText);

        void DrawImage(Graphics graphics, 
                       int pageIndex, 
                       RectangleF pageRect,
                       Rectangle clientRect,  
                       float dpiX, 
                       float dpiY, 
                       List<ITool> Tools,
                       bool displayText);

        Orientation Orientation(int pageIndex);

        IScaleSettings ScaleSettings(int pageIndex);

        IActionRecorder ActionRecorder { get; }

        double ZoomFactor { get; }

        INearestLineFinder GetLineFinderForPage(int pageIndex);
    }
}

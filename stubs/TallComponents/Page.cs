// Stand-in for TallComponents PDF.NET (commercial, not available here): a page of a PDF document.
namespace TallComponents.PDF
{
    /// <summary>A page's display rotation (the PDF /Rotate entry), in clockwise quarter turns.</summary>
    public enum Orientation
    {
        Rotate0 = 0,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3,
        OrientationRotated90Cw = Rotate90,
        OrientationRotated180Cw = Rotate180,
        OrientationRotated270Cw = Rotate270
    }

    public class Page
    {
        /// <summary>Display rotation of the page.</summary>
        public Orientation Orientation { get; set; }
    }
}

namespace TallComponents.PDF.Controls.WinForms
{
    /// <summary>Marks the namespace, which the program imports but takes nothing from.</summary>
    public static class NamespaceMarker { }
}

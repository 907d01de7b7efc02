// Stand-in for TallComponents PDF.NET (commercial, not available): a PDF page.
namespace TallComponents.PDF
{
    public class Page
    {
    }
}

namespace TallComponents.PDF.Controls.WinForms
{
    /// <summary>Marks the namespace, which the program imports but takes nothing from.</summary>
    public static class NamespaceMarker { }
}

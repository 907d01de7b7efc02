/*
 * Holds one visibility flag per kind of drawn element, so each layer can be shown or hidden on its
 * own.
 */
namespace Welretix.UI.Classes
{
    class ViewOptions
    {
        public bool ShowAnnotations { get; set; }
        public bool ShowMeasurments { get; set; }
        public bool ShowCounts { get; set; }
        public bool ShowLines { get; set; }
        public bool ShowPaths { get; set; }
        public bool ShowAreas { get; set; }
    }
}

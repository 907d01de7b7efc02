// Stand-in for DevComponents DotNetBar (commercial, not available here): the styling types that
// Welretix.UI's summary tree (ucDimensionSummaryView) sets. Written from the program's own calls only.
using System.ComponentModel;
using System.Drawing;

namespace DevComponents.DotNetBar
{
    public enum eCornerType
    {
        Square
    }

    /// <summary>A named look (text colour, corners) that AdvTree applies to its nodes or background.</summary>
    public class ElementStyle : Component
    {
        public string Name { get; set; }

        /// <summary>The name of a predefined style this one is based on.</summary>
        public string Class { get; set; }

        public eCornerType CornerType { get; set; }

        public Color TextColor { get; set; }
    }
}

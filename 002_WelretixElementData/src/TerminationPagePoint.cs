/*
 * A PagePoint subclass with no members of its own: each constructor forwards to the matching
 * PagePoint constructor, so the distinct type is what sets these points apart.
 */
using System;
using System.Drawing;
using Welretix.ElementData.Attributes;

namespace Welretix.ElementData
{
    [Serializable]
    [CustomXMLSerialzable]
    [System.Diagnostics.DebuggerDisplay("({PageX}, {PageY}) on {PageIndex}")]
    public class TerminationPagePoint : PagePoint
    {
        public TerminationPagePoint()
        {
            // The parameterless form starts with PageIndex -1 rather than the default 0.
            PageIndex = -1;
        }
        public TerminationPagePoint(int pageIndex, PointF sourcePoint)
            : base(pageIndex, sourcePoint)
        {

        }
        public TerminationPagePoint(int pageIndex, double pageX, double pageY)
            : base(pageIndex, pageX, pageY)
        {

        }
        public TerminationPagePoint(PagePoint other)
            : base(other)
        {

        }

    }
}

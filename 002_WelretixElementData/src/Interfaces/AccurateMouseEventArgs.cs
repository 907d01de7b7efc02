/*
 * Carries mouse event data with fractional coordinates. An instance is built from a Windows Forms
 * MouseEventArgs, from another instance with a new location, or from a location alone. Button,
 * Clicks and Delta are fixed at construction, while Location, SnappedToLine and ToolModifiers can
 * be set afterwards; X and Y read straight from Location.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Welretix.ElementData.Interfaces
{
    /// <summary>
    /// Wrapper class for MouseEventArgs, provides floating point coordinates in place of
    /// MouseEventArgs.X and .Y. Also provides new properties ToolModifiers and SnappedToLine
    /// </summary>
    [CoverageExclude]
    public class AccurateMouseEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of AccurateMouseEventArgs, base on an existing object
        /// of the same class. The provided updatedLocation replaces the current accurate location.
        /// </summary>
        /// <param name="other"></param>
        /// <param name="updatedLocation"></param>
        public AccurateMouseEventArgs(AccurateMouseEventArgs other, PointF updatedLocation)
        {
            // Copies only the button, clicks and delta; the location is replaced, and
            // SnappedToLine and ToolModifiers start at their defaults.
            Button = other.Button;
            Clicks = other.Clicks;
            Delta = other.Delta;
            Location = updatedLocation;
        }

        public AccurateMouseEventArgs(MouseEventArgs baseArgs)
        {
            Button = baseArgs.Button;
            Clicks = baseArgs.Clicks;
            Delta = baseArgs.Delta;
            // Integer pixel coordinates convert exactly, e.g. (120, 45) becomes (120.0, 45.0).
            Location = new PointF(baseArgs.X, baseArgs.Y);
        }
        public AccurateMouseEventArgs(MouseEventArgs baseArgs, PointF accurateLocation)
        {
            Button = baseArgs.Button;
            Clicks = baseArgs.Clicks;
            Delta = baseArgs.Delta;
            Location = accurateLocation;
        }

        /// <summary>
        /// Facilitates creating an object with only a location (and no mouse button info)
        /// </summary>
        /// <param name="accurateLocation"></param>
        public AccurateMouseEventArgs(PointF accurateLocation)
        {
            // Reports a left button with zero clicks and no wheel movement.
            Button = MouseButtons.Left;
            Clicks = 0;
            Delta = 0;
            Location = accurateLocation;
        }

        /// <summary>
        /// Return the MouseButtons value to match the corresponding property of MouseEventArgs
        /// </summary>
        public MouseButtons Button { get; private set; }

        /// <summary>
        /// Return the click count value to match the corresponding property of MouseEventArgs
        /// </summary>
        public int Clicks { get; private set; }

        /// <summary>
        /// Return the mouse wheel rotation value to match the corresponding property of MouseEventArgs
        /// </summary>
        public int Delta { get; private set; }
        /// <summary>
        /// Return the floating-point location of the mouse pointer
        /// </summary>
        public PointF Location { get; set; }

        /// <summary>
        /// Return the mouse coordinates, floating-point X value
        /// </summary>
        public float X
        {
            // Reads through Location, so setting Location later changes X and Y as well.
            get { return Location.X; }
        }

        /// <summary>
        /// Return the mouse coordinates, floating-point Y value
        /// </summary>
        public float Y
        {
            get { return Location.Y; }
        }

        /// <summary>
        /// Return the part, if any, of the mouse location that is to be snapped, given the current editing context
        /// </summary>
        public Line SnappedToLine { get; set; }

        /// <summary>
        /// A settable set of flags that no constructor fills in.
        /// </summary>
        public ToolModifiers ToolModifiers { get; set; }
    }
}

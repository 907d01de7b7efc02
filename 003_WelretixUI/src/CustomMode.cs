namespace Welretix.UI
{
    public enum CustomMode
    {
        /// <summary>
        /// Create a line with the mouse.  User must click beginning and click at end.
        /// </summary>
        PathTool = 0,

        /// <summary>
        /// Create a line by making straight vertical/horizontal lines
        /// or by using the keyboard input to type the length and angle.
        /// </summary>
        LineTool = 1,

        CalibrationTool = 2,

        /// <summary>
        /// Allows use to select, move, and edit existing tools and annotations.
        /// </summary>
        SelectTool = 3,

        /// <summary>
        /// Create an area with the mouse.  User must click beginning and click at end.
        /// </summary>
        AreaTool = 4,

        /// <summary>
        /// Count the number of times an item occurs.
        /// </summary>
        CountTool = 5,

        /// <summary>
        /// Write notes overlayed on top of the PDF
        /// </summary>
        Annotation = 6,

        /// <summary>
        /// No tool: the mode on leaving the print view.
        /// </summary>
        MovementTool = 8,

        // The names the main form uses for the modes above.
        Path = PathTool,
        Line = LineTool,
        Calibration = CalibrationTool,
        Selection = SelectTool,
        // No tool: the mode after a file is loaded or once no tool is active, in which a drag on
        // an empty spot pans (MainForm.EnterPanMode).
        Zoom = SelectTool,
        Area = AreaTool,
        Count = CountTool
    }

}

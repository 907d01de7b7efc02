/*
 * Delegate types for sub-item edit and sub-item events, tool completion, and a tool about to
 * complete.
 */
namespace Welretix.UI
{
    public delegate void SubItemEndEditingEventHandler(object sender, SubItemEndEditingEventArgs e);

    public delegate void SubItemEventHandler(object sender, SubItemEventArgs e);

    public delegate void ToolCompletedEvent(CustomMode mode);

    public delegate void ToolCompleting(IMeasurementTool tool);

}

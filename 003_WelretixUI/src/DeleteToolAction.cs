/*
 * Undoable removal of one or more measurement tools from the controller's tool list. Both
 * constructors copy the tools into a list of their own, so later changes to the caller's list have
 * no effect. Execute removes each tool and repaints its area, and Undo adds the tools back.
 */
using System.Collections.Generic;
using System.Drawing;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public class DeleteToolAction : IAction
    {
        private Controller Controller { get; set; }

        public List<IMeasurementTool> MeasurementTools { get; private set; }

        public DeleteToolAction(Controller controller, List<IMeasurementTool> tools)
        {
            Controller = controller;
            MeasurementTools = new List<IMeasurementTool>();
            foreach (IMeasurementTool tool in tools)
            {
                MeasurementTools.Add(tool);
            }
        }
        public DeleteToolAction(Controller controller, IMeasurementTool tool)
        {
            Controller = controller;
            MeasurementTools = new List<IMeasurementTool>();
            MeasurementTools.Add(tool);
        }

        public void Execute()
        {   
            foreach (IMeasurementTool tool in MeasurementTools)
            {
                // The bounds are taken before removal so that only the area the tool covered is
                // repainted; deselecting first leaves no selection on a removed tool.
                Rectangle? dirty = tool.GetBoundingRectangle(false);
                tool.DeselectAll();
                Controller.Tools.Tools.Remove(tool);
                Controller.PDFView.Invalidate(dirty);
            }
        }

        public void Undo()
        {
            foreach (IMeasurementTool tool in MeasurementTools)
            {
                Controller.Tools.Tools.Add(tool);
            }
        }
    }
}

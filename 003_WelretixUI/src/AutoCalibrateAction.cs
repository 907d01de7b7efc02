/*
 * Undoable change to the controller's tool list. Execute labels each new tool's measurement with
 * the tool's name and adds the tool, then removes the listed old tools. Undo reverses both steps:
 * it removes the new tools and puts the old ones back. The lists are kept by reference, so
 * changing them after construction changes what Execute and Undo do.
 */
using Welretix.ElementData.Interfaces;
using System.Collections.Generic;

namespace Welretix.UI
{
    public class AutoCalibrateAction : IAction
    {
        private Controller Controller { get; set; }

        public List<IMeasurementTool> MeasurementToolsToAdd { get; private set; }

        public List<IMeasurementTool> MeasurementToolsToRemove { get; private set; }

        public AutoCalibrateAction(Controller controller, List<IMeasurementTool> toolsToAdd, List<IMeasurementTool> toolsToRemove)
        {
            Controller = controller;
            MeasurementToolsToAdd = toolsToAdd;
            MeasurementToolsToRemove = toolsToRemove;
        }

        public void Execute()
        {
            foreach (IMeasurementTool tool in MeasurementToolsToAdd)
            {
                tool.IMeasurement.Description = tool.GetName();
                Controller.Tools.Tools.Add(tool);
            }
            foreach (IMeasurementTool tool in MeasurementToolsToRemove)
            {
                Controller.Tools.Tools.Remove(tool);
            }            
        }

        public void Undo()
        {
            foreach (IMeasurementTool tool in MeasurementToolsToAdd)
            {
                Controller.Tools.Tools.Remove(tool);
            }
            foreach (IMeasurementTool tool in MeasurementToolsToRemove)
            {
                // Restored tools get their description set from GetName again, the same as added
                // tools in Execute.
                tool.IMeasurement.Description = tool.GetName();
                Controller.Tools.Tools.Add(tool);
            }     
        }
    }
}

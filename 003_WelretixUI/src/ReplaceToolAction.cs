/*
 * Swaps one measurement tool for another in the controller's tool collection as an undoable
 * action. Execute removes the old tool and adds the new one, Undo does the reverse, and each then
 * redraws the PDF view.
 */
using System.Collections.Generic;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public class ReplaceToolAction : IAction
    {
        private Controller Controller { get; set; }

        public IMeasurementTool OldMeasurementTool { get; private set; }
        public IMeasurementTool NewMeasurementTool { get; private set; }

        public ReplaceToolAction(Controller controller, IMeasurementTool oldTool, IMeasurementTool newTool)
        {
            Controller = controller;
            OldMeasurementTool = oldTool;
            NewMeasurementTool = newTool;
        }

        public void Execute()
        {
            // Removing before adding means the old and new tools are never in the collection at
            // the same time.
            Controller.Tools.Tools.Remove(OldMeasurementTool);
            Controller.Tools.Tools.Add(NewMeasurementTool);
            Controller.PDFView.Invalidate();
        }

        public void Undo()
        {
            Controller.Tools.Tools.Remove(NewMeasurementTool);
            Controller.Tools.Tools.Add(OldMeasurementTool);
            Controller.PDFView.Invalidate();
        }
    }
}

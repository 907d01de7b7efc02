/*
 * Undoable height change for a group of measurement tools. The constructor records each tool's
 * current measurement height, Execute sets all of them to one new height, and Undo writes each
 * recorded height back, with both steps repainting the PDF view.
 */
using System.Collections.Generic;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public class ChangeHeightAction : IAction
    {
        private Controller Controller { get; set; }

        public Dictionary<IMeasurementTool, double> MeasurementTools = new  Dictionary<IMeasurementTool, double>();

        private double _newHeight;

        public ChangeHeightAction(Controller controller, List<IMeasurementTool> tools, double newHeight)
        {
            Controller = controller;
            _newHeight = newHeight;
            foreach (IMeasurementTool tool in tools)
            {
                // Keyed by tool, so a tool listed twice is stored once and changed once.
                MeasurementTools[tool] = tool.IMeasurement.Height;
                (tool.IMeasurement as Welretix.ElementData.Interfaces.AbstractMeasurement).OnModified();
            }
        }

        public void Execute()
        {
            foreach (IMeasurementTool item in MeasurementTools.Keys)
            {   
                item.IMeasurement.Height = _newHeight;                
            }
            Controller.PDFView.Invalidate();
        }

        public void Undo()
        {
            foreach (var item in MeasurementTools)
            {
                item.Key.IMeasurement.Height = item.Value;
            }
            Controller.PDFView.Invalidate();
        }
    }
}

/*
 * Undoable line-width change for a group of measurement tools. The constructor records each tool's
 * current width, Execute applies one new width to every tool, and Undo restores each recorded
 * width. After each tool changes, its measurement is notified through OnModified, and the PDF view
 * is repainted once at the end.
 */
using System.Collections.Generic;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    public class ChangeLineWidthAction : IAction
    {
        private Controller Controller { get; set; }

        private Dictionary<IMeasurementTool, int> MeasurementTools = new  Dictionary<IMeasurementTool, int>();

        private int _newLineWidth;

        public ChangeLineWidthAction(Controller controller, List<IMeasurementTool> tools, int newLineWidth)
        {
            Controller = controller;
            _newLineWidth = newLineWidth;
            foreach (IMeasurementTool tool in tools)
            {
                MeasurementTools[tool] = tool.LineWidth;
            }
        }

        public void Execute()
        {
            foreach (IMeasurementTool item in MeasurementTools.Keys)
            {   
                // A measurement that is not an AbstractMeasurement makes the cast below yield null
                // and the OnModified call throw.
                item.LineWidth = _newLineWidth;                
                (item.IMeasurement as Welretix.ElementData.Interfaces.AbstractMeasurement).OnModified();
            }
            Controller.PDFView.Invalidate();
        }

        public void Undo()
        {
            foreach (var item in MeasurementTools)
            {
                item.Key.LineWidth = item.Value;
                (item.Key.IMeasurement as Welretix.ElementData.Interfaces.AbstractMeasurement).OnModified();
            }
            Controller.PDFView.Invalidate();
        }
    }
}

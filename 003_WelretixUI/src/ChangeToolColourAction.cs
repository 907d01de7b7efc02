/*
 * Undoable colour change for a group of measurement tools. The constructor records each tool's
 * current colour, Execute sets one new colour on all of them, and Undo puts each recorded colour
 * back. Each pass notifies every measurement through OnModified and repaints the PDF view once.
 */
using System.Collections.Generic;
using Welretix.ElementData.Interfaces;
using System.Drawing;

namespace Welretix.UI
{
    class ChangeToolColourAction : IAction
    {
        private Controller Controller { get; set; }

        private Dictionary<IMeasurementTool, Color> MeasurementTools = new Dictionary<IMeasurementTool, Color>();

        private Color _newColour;

        public ChangeToolColourAction(Controller controller, List<IMeasurementTool> tools, Color newColour)
        {
            Controller = controller;
            _newColour = newColour;
            foreach (IMeasurementTool tool in tools)
            {
                // Colour is read through Value, so every tool must already have a colour; a tool
                // without one throws here.
                MeasurementTools[tool] = tool.Colour.Value;
            }
        }

        public void Execute()
        {
            foreach (IMeasurementTool item in MeasurementTools.Keys)
            {   
                item.Colour = _newColour;                
                (item.IMeasurement as Welretix.ElementData.Interfaces.AbstractMeasurement).OnModified();
            }
            Controller.PDFView.Invalidate();
        }

        public void Undo()
        {
            foreach (var item in MeasurementTools)
            {
                item.Key.Colour = item.Value;
                (item.Key.IMeasurement as Welretix.ElementData.Interfaces.AbstractMeasurement).OnModified();
            }
            Controller.PDFView.Invalidate();
        }
    }
}

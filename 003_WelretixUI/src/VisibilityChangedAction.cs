/*
 * Undoable action that hides or shows a set of measurement tools. The constructor records each
 * tool's current Hidden flag. Execute applies the one requested flag to all of them, and Undo puts
 * each recorded flag back. Both repaint the PDF view afterwards.
 */
using System.Collections.Generic;
using Welretix.ElementData.Interfaces;
using Welretix.ElementData;
using Welretix.UI;

namespace Welretix.UI
{
    class VisibilityChangedAction : IAction
    {
        Controller Controller { get; set; }
        /// <summary>
        /// Maps each tool to its Hidden value at construction; a tool listed twice keeps one entry.
        /// </summary>
        public Dictionary<IMeasurementTool, bool> MeasurementTools = new Dictionary<IMeasurementTool, bool>();
        bool _hidden;

        public VisibilityChangedAction(Controller controller, List<IMeasurementTool> tools, bool hidden)
        {
            this.Controller = controller;
            _hidden = hidden;

            foreach (var tool in tools)
            {
                MeasurementTools[tool] = tool.Hidden;
            }
        }

        public void Execute()
        {
            foreach (var tool in MeasurementTools.Keys)
            {
                tool.Hidden = _hidden;
            }
            Controller.PDFView.Invalidate(null);
        }

        /// <summary>
        /// Restores each tool's own earlier state, not the opposite of the requested flag, so mixed
        /// visibility comes back intact.
        /// </summary>
        public void Undo()
        {
            foreach (var item in MeasurementTools)
            {
                item.Key.Hidden = item.Value;
            }
            Controller.PDFView.Invalidate(null);
        }

    }
}

/*
 * Relinks a set of measurement tools to one new link ID as an undoable action. The constructor
 * records each tool's current measurement ID. Execute passes the new ID to every tool's
 * CreateLink, and Undo passes each recorded ID back. Both then redraw the PDF view.
 */
using Welretix.ElementData.Interfaces;
using System.Collections.Generic;

namespace Welretix.UI
{
    class LinkToolAction : IAction
    {
        private Controller Controller { get; set; }
        public Dictionary<IMeasurementTool, string> MeasurementTools = new Dictionary<IMeasurementTool, string>();
        private string _newLinkID;
        public LinkToolAction(Controller controller, List<IMeasurementTool> tools, string linkID)
        {
            Controller = controller;
            _newLinkID = linkID;
            foreach (var measurementTool in tools)
            {
                // The dictionary is keyed by tool, so a tool listed twice is stored once. The ID
                // is captured here, before Execute runs, so Undo restores the value from
                // construction time.
                MeasurementTools[measurementTool] = measurementTool.IMeasurement.ID;
                (measurementTool.IMeasurement as AbstractMeasurement).OnModified();

            }
        }

        public void Execute()
        {
            foreach (IMeasurementTool measurementTool in MeasurementTools.Keys)
            {
                (measurementTool as AnnotationTool).CreateLink(_newLinkID);
            }
            Controller.PDFView.Invalidate();
        }

        public void Undo()
        {
            foreach (KeyValuePair<IMeasurementTool, string> lastlink in MeasurementTools)
            {
                (lastlink.Key as AnnotationTool).CreateLink(lastlink.Value);
            }
            Controller.PDFView.Invalidate();
        }
    }
}

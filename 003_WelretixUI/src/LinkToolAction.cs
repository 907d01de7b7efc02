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
                MeasurementTools[measurementTool] = measurementTool.IMeasurement.ID;
                var measurement = measurementTool.IMeasurement as AbstractMeasurement;
                measurement.OnModified();

            }
        }

        public void Execute()
        {
            foreach (IMeasurementTool measurementTool in MeasurementTools.Keys)
            {
                var tool = measurementTool as AnnotationTool;
                tool.CreateLink(_newLinkID);
            }
            Controller.PDFView.Invalidate();
        }

        public void Undo()
        {
            foreach (KeyValuePair<IMeasurementTool, string> lastlink in MeasurementTools)
            {
                var tool = lastlink.Key as AnnotationTool;
                tool.CreateLink(lastlink.Value);
            }
            Controller.PDFView.Invalidate();
        }
    }
}

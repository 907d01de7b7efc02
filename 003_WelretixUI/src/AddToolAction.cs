using System.Collections.Generic;

namespace Welretix.UI
{
    /// <summary>
    /// This class is added to the undo log when a tool is created.
    /// </summary>
    public class AddToolAction : Welretix.ElementData.Interfaces.IAction
    {
        private Controller Controller { get; set; }
        public IMeasurementTool MeasurementTool { get; private set; }
        public AddToolAction(Controller controller, IMeasurementTool tool)
        {
            this.Controller = controller;
            this.MeasurementTool = tool;
        }
        ///<summary>
        ///<para>Run the undoable command.</para>
        ///</summary>
        public void Execute()
        {
            this.MeasurementTool.IMeasurement.Description = BuildDescription();
            this.Controller.Tools.Tools.Add(
               this.MeasurementTool);
        }

        private string BuildDescription()
        {
            return this.MeasurementTool.GetName();
        }

        ///<summary>
        ///<para>Undo the command by reversing the execution effects.</para>
        ///</summary>
        public void Undo()
        {
            this.Controller.Tools.Tools.Remove(this.MeasurementTool);
        }
    }
}

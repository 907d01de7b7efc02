/*
 * Holds a page scale the user picks directly, rather than one derived from a drawn line. Mouse
 * input and painting are suppressed, and the tool counts as complete from the start.
 * SetCalibration stores the given scale as Scale without changing it, and pushes it with the units
 * into the page's ScaleSettings. GetPageScale returns that stored Scale instead of a ratio of
 * lengths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Welretix.ElementData;
using Welretix.ElementData.Attributes;
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    [Serializable]
    public class CalibrationToolUserDefined : CalibrationTool
    {
        //used for serialization
        public CalibrationToolUserDefined()
        {
            EnteredUnits = LengthUnits.Millimetres;
        }

        public CalibrationToolUserDefined(IPDFView PDFView, int pageIndex, ModifierSelectionChanged selectionChangedHandler,
                               FontSettings fontSettings, Color colour, int version)
            : base(PDFView, pageIndex, selectionChangedHandler, fontSettings, colour, version, 1)
        {
        }

        public override void OnPaint(PaintEventArgs e, int pageIndex, PagePoint futurePoint, bool displayText)
        {
            //stop scale from being drawn
        }

        #region ITool Members
        protected override IDrawer ConstructDrawer(IPDFView PDFView)
        {
            return new LineDrawer(Measurement, PDFView);
        }


        private double MeasuredLengthOnDown { get; set; }

        public override void OnMouseDown(AccurateMouseEventArgs e)
        {

        }

        public override void OnMouseUp(AccurateMouseEventArgs e)
        {
        }

        /// <summary>
        /// Hides the base SetCalibration rather than overriding it, so a call made through a
        /// CalibrationTool reference runs the line-based version instead.
        /// </summary>
        public void SetCalibration(double measurement, LengthUnits units)
        {
            Scale = measurement;
            EnteredUnits = units;
            PDFView.ScaleSettings(PageIndex).SetPageScale(measurement);
            PDFView.ScaleSettings(PageIndex).LengthUnits = units;
            PDFView.ScaleSettings(PageIndex).RaiseChangedEvent();

        }

        /// <summary>
        /// Serialized with Order 12, the same order the base class gives DefaultCalibration.
        /// </summary>
        [CustomXMLSerialisable(Order = 12)]
        public double Scale { get; set; }


        public override bool IsComplete()
        {
            return true;
        }

        public override string GetName()
        {
            return "Selected by user";
        }

        public override double GetPageScale()
        {
            return Scale;
        }
        #endregion
    }
}

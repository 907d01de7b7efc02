/*
 * Lets the user draw one line on a PDF page and, once the drawing has changed it, asks through
 * CustomCalibrationForm for the line's real length, then turns that into the page's scale and
 * units. OnMouseDown records the line's measured length. OnMouseUp compares it again after the
 * base tool has handled the release, and opens the dialog only for a complete line whose length
 * changed. SetCalibration writes the scale and units into the view's ScaleSettings for this page
 * and raises its change event. The entered length and units are kept on the tool and serialized,
 * the units by name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Welretix.ElementData;
using Welretix.ElementData.Attributes;
using Welretix.ElementData.Interfaces;
using ChangedEventHandler = Welretix.ElementData.Interfaces.ChangedEventHandler;

namespace Welretix.UI
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [Serializable]
    public class CalibrationTool : SingleLineTool
    {
        /// <summary>
        /// Raised from OnMouseUp when the user closes the calibration dialog with anything other
        /// than OK; the mouse event args are passed as the event data.
        /// </summary>
        public event ChangedEventHandler CalibrationCancelled;

        [CustomXMLSerialisable(Order = 10)]
        public double EnteredLengthInInches { get; set; }
        
        [XmlIgnore()]
        public LengthUnits EnteredUnits { get; set;}

        /// <summary>
        /// Persists EnteredUnits by name; a tool saved with no units is written as null and reads
        /// back as millimetres, matching the parameterless constructor.
        /// </summary>
        [CustomXMLSerialisable(Order = 11)]
        public string LengthUnitNameForSerialization
        {
            get
            {
                if (EnteredUnits != null)
                    return EnteredUnits.Name;
                return null; //This is for version 2.4.9 backwards compatibility. Emmitting this property from the xml results in no change.
            }
            set
            {
                if (value != null)
                    EnteredUnits = LengthUnits.FromName(value);
                else //When loading a old report it will be null so lets fall back on mm. 
                    EnteredUnits = LengthUnits.Millimetres;
            }
        }

        //used for serialization
        public CalibrationTool() {
            EnteredUnits = LengthUnits.Millimetres;
        }

		
        public CalibrationTool(IPDFView PDFView, int pageIndex, ModifierSelectionChanged selectionChangedHandler,
                               FontSettings fontSettings, Color colour, int version, float lineWidth)
            : base(PDFView, pageIndex, selectionChangedHandler, fontSettings, colour, version, lineWidth, 0d)
        {
        }
		
        [CustomXMLSerialisable(Order = 12)]
        public bool DefaultCalibration { get; set; } //never read, but used on upgrade only

        /// <summary>
        /// The first entry is NaN, which compares unequal to every value including itself, so
        /// equality searches over this array never match it.
        /// </summary>
        public static double[] Scales =
            {
                double.NaN,
                1,
                2,
                5,
                10,
                20,
                50,
                100,
                200,
                250,
                500,
                1000,
                1250,
                2500
            };

        #region ITool Members
        protected override IDrawer ConstructDrawer(IPDFView PDFView)
        {
            return new LineDrawer(Measurement, PDFView);
        }


        private double MeasuredLengthOnDown { get; set; }

        public override void OnMouseDown(AccurateMouseEventArgs e)
        {
            // Taken before the base tool processes the press, so OnMouseUp can tell whether this
            // press and release actually changed the line.
            MeasuredLengthOnDown = Measurement.GetMeasuredValueInInchs(1);
            base.OnMouseDown(e);
        }

        public override void OnMouseUp(AccurateMouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A click that leaves a complete line unchanged opens no dialog.
            if (IsComplete() && MeasuredLengthOnDown != Measurement.GetMeasuredValueInInchs(1))
            {
                LengthUnits units = PDFView.ScaleSettings(PageIndex).LengthUnits;

                double measuredlength = Measurement.GetMeasuredValueInInchs(1);
                CustomCalibrationForm calibratForm = new CustomCalibrationForm(units, measuredlength,
                                                                               PDFView.ScaleSettings(PageIndex).
                                                                                   PageScale);
                if (calibratForm.ShowDialog(PDFView.IWin32Window) == DialogResult.OK)
                {
                    SetCalibration(calibratForm.Length, calibratForm.Units);
                }
                else
                {
                    if (CalibrationCancelled != null)
                    {
                        CalibrationCancelled(this, e);
                    }
                }
                calibratForm.Dispose();
            }
        }

        public void SetCalibration(double measurement, LengthUnits units)
        {
            // Example: a line measuring 2 here, entered as 1000 mm, converts to about 39.37 inches
            // and gives a scale of 19.685; EnteredLengthInInches becomes 2 × 19.685, which is the
            // entered length in inches again.
            double baseLength = Measurement.GetMeasuredValueInInchs(1);
            double scale = units.ConvertLength(measurement, LengthUnits.Inches)/baseLength;
            EnteredLengthInInches = baseLength*scale;
            EnteredUnits = units;
            DefaultCalibration = true;
            // Scale and units are both set before the change event is raised, so listeners see the
            // new pair together.
            PDFView.ScaleSettings(PageIndex).SetPageScale(scale);
            PDFView.ScaleSettings(PageIndex).LengthUnits = units;
            PDFView.ScaleSettings(PageIndex).RaiseChangedEvent();
        }

        public override bool IsComplete()
        {
            return Measurement.Lines.Count.Equals(1);
        }

        public override string GetName()
        {
            return "Calibration Line";
        }

        public virtual double GetPageScale()
        {
            return EnteredLengthInInches/IMeasurement.GetMeasuredValueInInchs(1);
        }

        #endregion
    }
}

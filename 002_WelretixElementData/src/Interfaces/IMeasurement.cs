/*
 * Contract for a measurement drawn on a PDF page. It holds description, material, category, ID,
 * height and font settings. It reports its value and label from scale settings and gives a
 * constraint line for editing. Edits are recorded through an attached action recorder. It reads
 * and writes itself as XML and can rotate or flip its points within the given page size. Events
 * tell listeners about modifications and serialisation errors.
 */
using System.Drawing;
using System.Xml;
using System.Xml.Schema;
using ClipperLib;
using TallComponents.PDF;
using TallComponents.PDF.Controls.WinForms;

namespace Welretix.ElementData.Interfaces 
{ 
    public delegate void MeasurementModificationHandler(object sender);
    /// <summary>
    /// Serialisation errors pass the property name, the value that could not be handled and a
    /// message.
    /// </summary>
    public delegate void SerialisationErrorHandler(object sender, string propertyName, string value, string errMsg);

    public interface IMeasurement
    {
        event MeasurementModificationHandler OnMeasurementModified;
        event SerialisationErrorHandler OnSerialisationError;

        string Description { get; set; }
        double GetMeasuredValueInInchs(double scaleFactor);
        string Material { get; set; }
        string GetMeasurementText(IScaleSettings scaleSettings, bool showUnits);
        Line GetConstraintLine(ISelection selection, bool isMovingPoint);
        int PageIndex { get; set; }
        IActionRecorder GetActionRecorder();
        void SetActionRecorder(IActionRecorder actionRecorder);
        int GetDimensionality();
        RectangleF BoundingRect(bool initialPointOnly);
        FontSettings FontSettings { get; set; }
        string Category { get; set; }
        string ID { get; set; }
        double Height { get; set; }

        #region Serialisation

        XmlSchema GetSchema();
        void ReadXml(XmlReader reader);
        void WriteXml(XmlWriter writer);
        #endregion

        void RotatePoints(double docWidth, double docHeight, eRotationType axis);
    }
}

/*
 * Per-page scale settings: page number, PDF alpha, length units, a nullable page scale and the
 * source of that scale. Calibrations are added or removed from tools, and the Changed event can
 * also be raised by hand.
 */
using System.Collections.Generic;

namespace Welretix.ElementData.Interfaces 
{ 
    public interface IScaleSettings
    {
        event ChangedEventHandler Changed;

        int PageNo { get; set; }

        int PdfAlpha { get; set; }

        /// <summary>
        /// PageScale has no setter here; it is changed only through SetPageScale.
        /// </summary>
        double? PageScale { get; }

        void SetPageScale(double? value);

        LengthUnits LengthUnits { get; set; }

        bool HasTriedAutoCalc { get; set; }

        ScaleSource ScaleSource {get;}

        void Clear();

        // Calibration

        CalibrationStatus GetCalibrationStatus();

        List<CalibrationInfo> GetCalibrationInfo();

        void RemoveCalibration(object removedTool);

        void AddCalibration(object addedTool);

        void RaiseChangedEvent();

        void RemoveScaleSource(CalibrationInfo calibrationInfo);

        string DescribeStatus();

        void IgnoreSetScale(bool ignore);
    }
}

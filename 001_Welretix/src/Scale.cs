using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Welretix.Properties;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using Welretix.UI;
using TallComponents.PDF;

namespace Welretix
{
	/// <summary>
	/// To bind to object data grid view 
	/// </summary>
	internal class ScaleComboBoxItem
	{
		public double ActualScaleFactor { get; set; }
		public override string ToString()
		{
			if (double.IsNaN(ActualScaleFactor))
				return "<Not Set>";
			else
				return FormatScale(ActualScaleFactor);
		}

		public static string FormatScale(double scale)
		{
			if (scale >= 1)
				return "1:" + (Math.Round(scale, 0)).ToString();
			else
				return "1:" + scale.ToString("F2");
		}

		public static double FormatDoubleScale(double scale)
		{
			if (scale >= 1)
				return Math.Round(scale, 0);
			else
				return Math.Round(scale, 2);
		}

		public double ActualScaleFactorFormated
		{
			get
			{
				if (ActualScaleFactor >= 1)
					return (Math.Round(ActualScaleFactor, 0));
				else
					return (Math.Round(ActualScaleFactor, 2));
			}
		}
	}

	/// <summary>
	/// This is the 'model' class for a Scale (eg 1:100) on a page. It is owned by the document, as is the CalibrationStore. The modal pull-data
	/// from the Calibrations Store.
	/// 
	/// Therefore, one calibration store governs the model where there are multiple calibrations with Scale data. 
	/// For example one plan dimensions based scale, and one dimension drawn on an image using the CalibrationTool.
	/// 
	/// The choice is made by the user which scale to use.
	/// </summary>
	[Serializable]
	public class ScaleSettings : IScaleSettings
	{
		public event ChangedEventHandler Changed;

		protected virtual void OnChanged(EventArgs e)
		{
            m_bFiringUpdateEvent = true;

			if (Changed != null)
				Changed(this, e);

            m_bFiringUpdateEvent = false;
		}

		public ScaleSettings()
		{
		}

		public ScaleSettings(LengthUnits units)
		{

			m_pageScale = null;
			LengthUnits = units;
			PdfAlpha = 100;
		}

		public int PageNo { get; set; }

		public double? NonCalibrationScale { get; set; }

		public ScaleSource NonCalibrationSource { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public bool HasTriedAutoCalc { get; set; }
        
        int m_fontSize = 100;

		int m_pdfAlpha = 100;
		public int PdfAlpha
		{
			get
			{
				return m_pdfAlpha;
			}
			set
			{
				m_pdfAlpha = value;
			}
		}

        /// <summary>
        /// To enable binary serialization - ie watch out for code that uses this directly for properties
        /// </summary>
        double? m_pageScale = null;
		public double? PageScale
		{
			get
			{
				return m_pageScale;
			}
            set
            {                
                var assembly = System.Reflection.Assembly.GetCallingAssembly();
                if (!assembly.FullName.Contains(@"XmlSerializers"))
                    throw new InvalidOperationException("PageScale setter only for serialization use");

                m_pageScale = value;                
            }
		}


        LengthUnits m_lengthUnits = null;
        [System.Xml.Serialization.XmlIgnore]
		public LengthUnits LengthUnits
		{
			get
			{
				return m_lengthUnits;
			}
			set
			{
				if (m_lengthUnits == value)	// xmlserializer complains (says it won't serialize our Property) if this isn't here
					return;

				m_lengthUnits = value;
				OnChanged(EventArgs.Empty);
			}
		}

        string m_lengthUnitsName;
		// we need to add this to allow serialization - it's more efficient to serialize a name than all the fields
		public string LengthUnitNameForSerialization
        {
            get
            {
                return m_lengthUnits != null ? m_lengthUnits.Name : null;
            }
            set
            {
                m_lengthUnitsName = value;
                if (value != null)
                    LengthUnits = LengthUnits.FromName(value);
            }
        }

		public void Clear()
		{
			NonCalibrationScale = null;
            NonCalibrationSource = ScaleSource.None;
			SetPageScale(null);
		}

        /// <summary>
        /// Indicates whether the computed scale is based on a single source/calibration, whether there are multiple sources and 
        /// whether the multiple sources are consistent. If so its more likely they're correct.
        /// </summary>
        /// <returns></returns>
        public CalibrationStatus GetCalibrationStatus()
        {
            if (PageScale.HasValue)
            {
                return GetCalibrationConsistency();
            }
            return CalibrationStatus.NothingSet;
        }


        List<CalibrationTool> calibrations = new List<CalibrationTool>();
        private CalibrationStatus GetCalibrationConsistency()
        {
            if (calibrations.Count == 0)
                return CalibrationStatus.OneScale;

            if (calibrations.Count == 1 && NonCalibrationSource == ScaleSource.None)
                return CalibrationStatus.OneScale;

            List<double> allScales = GetAllScales();
            
            if (allScales.Count == 1)
                return CalibrationStatus.OneScale;
            
            double minValue = GetMinValue(allScales);
            double maxValue = GetMaxValue(allScales);

            if (minValue == 0 && maxValue == 0)
                return CalibrationStatus.NothingSet;

            if (minValue == 0 || maxValue == 0)
                return CalibrationStatus.Conflicting;

            // allow 5% discrepancy
            if (((maxValue / minValue) > 1.05))
                return CalibrationStatus.Conflicting;

            return CalibrationStatus.OKMulipleScales;
        }

        private double GetMaxValue(List<double> scales)
        {
            double maxResult = double.MinValue;
            foreach (var scale in scales)
            { 
                maxResult = Math.Max(maxResult, scale);
            }
            return maxResult;
        }

        private double GetMinValue(List<double> scales)
        {
            double minResult = double.MaxValue;
            foreach (var scale in scales)
            {
                minResult = Math.Min(minResult, scale);
            }
            return minResult;
        }

        private List<double> GetAllScales()
        {
            List<double> result = new List<double>();
            if (NonCalibrationSource != ScaleSource.None && NonCalibrationScale.HasValue)
                result.Add(NonCalibrationScale.Value); // if its set we need to add it - even if ==NoScale now
            foreach (var ct in calibrations)
            {
                if (ct.IsComplete())
                    result.Add(ct.GetPageScale());
            }
            return result;
        }

        /// <summary>
        /// this is called after a calibration is removed from a model
        /// </summary>
        /// <param name="removedTool"></param>
        public void RemoveCalibration(object removedTool)
        {
            CalibrationTool ct = removedTool as CalibrationTool;
            
            calibrations.Remove(ct);
            ct.IMeasurement.OnMeasurementModified -= IMeasurement_OnMeasurementModified;
            UpdateMasterScale();
        }

        public void AddCalibration(object addedTool)
        {
            CalibrationTool ct = addedTool as CalibrationTool;
            if (calibrations.Contains(ct))
                return; // counted already (an autosave's tools are loaded twice): one source is not two

            calibrations.Add(ct);
            ct.IMeasurement.OnMeasurementModified += IMeasurement_OnMeasurementModified;
            
            if (ct.IsComplete())
            {
                if (addedTool is CalibrationToolUserDefined)
                {
                    SetPageScale(ct.GetPageScale());
                }
                else
                {
                    SetPageScale(ct.GetPageScale());
                }
            }
            OnChanged(System.EventArgs.Empty);
        }

        private void IMeasurement_OnMeasurementModified(object sender)
        {
            OnChanged(System.EventArgs.Empty);
        }

        /// <summary>
        /// updates the scale and fires the changed event
        /// </summary>
        /// <param name="value"></param>
        public void SetPageScale(double? value)
        {
			if (m_bFiringUpdateEvent)	// this assumes its only the float value that might want to be different
			{
				return;
			}

			if (m_pageScale == value)
			{
				return;
			}
			
			m_pageScale = value;
            OnChanged(System.EventArgs.Empty);
        }

        ScaleSource m_scaleSource = ScaleSource.None;
        /// <summary>
        /// This should only be set by serialization code.  
        /// If you change this its when changes the state of the calibration but the values dont change (so they wont be serialized) - for example because its read from the doc
        /// </summary>
        public ScaleSource ScaleSource
        {
            get
            {
                return m_scaleSource;
            }
            set
            {
                var assembly = System.Reflection.Assembly.GetCallingAssembly();
                if (!assembly.FullName.Contains(@"XmlSerializers"))
                    throw new InvalidOperationException("PageScale setter only for serialization use");

                m_scaleSource = value;
                OnChanged(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// used to tell the model things HAVE changed but not worth launching an event up to the container
        /// to make sure the running text is made up by the pdfdoc
        /// </summary>
        public void RaiseChangedEvent()
        {
            OnChanged(System.EventArgs.Empty);
        }

        public List<CalibrationInfo> GetCalibrationInfo()
        {
            List<CalibrationInfo> cis = new List<CalibrationInfo>();
            if (NonCalibrationSource == ScaleSource.AutoDetect && NonCalibrationScale.HasValue)
                cis.Add(new CalibrationInfo() { Scale = NonCalibrationScale.Value, Source = ScaleSource.AutoDetect,
                    Info = "Auto-detected from text on plan" });
            foreach (CalibrationTool calibrationTool in calibrations)
            {
                if (calibrationTool is CalibrationToolUserDefined)
                {
                    cis.Add(new CalibrationInfo() { Scale = calibrationTool.GetPageScale(), Tag = calibrationTool, Info = calibrationTool.GetName(), 
                        Source = ScaleSource.UserTypedBoundingBox });
                }
                else
                {
                    cis.Add(new CalibrationInfo() { Scale = calibrationTool.GetPageScale(), Tag = calibrationTool, Info = BuildInfo(calibrationTool), 
                        Source = ScaleSource.UserDrawnScale });
                }
            }
            return cis;
        }

        private string BuildInfo(CalibrationTool ct)
        {
            if (ct == null || ct.EnteredUnits == null)
                return "Unspecified callibration";
            return "Calibration with length of " + ct.EnteredUnits.Format(LengthUnits.Inches.ConvertLength(ct.EnteredLengthInInches, 
                ct.EnteredUnits), 1, false);
        }

        public void RemoveScaleSource(CalibrationInfo calibrationInfo)
        {
            if (calibrationInfo.Source == ScaleSource.AutoDetect)
            {
                NonCalibrationScale = null;
                NonCalibrationSource = ScaleSource.None;
                UpdateMasterScale();
            }
            else
            {
                RemoveCalibration(calibrationInfo.Tag);
                UpdateMasterScale();
            }
            
        }

        private void UpdateMasterScale()
        {
            var allScales = GetAllScales();
            if (!(PageScale.HasValue && allScales.Contains(PageScale.Value)))
            {
                if (allScales.Count == 0)
                {
                    m_pageScale = null;
                    m_scaleSource = ScaleSource.None;
                }
                else
                {
                    m_pageScale = allScales[0];
                    if (PageScale == NonCalibrationScale)
                    {
                        m_scaleSource = NonCalibrationSource;
                    }
                    else
                    {
                        m_scaleSource = ScaleSource.UserDrawnScale;
                    }
                }
            }
            OnChanged(System.EventArgs.Empty);
        }

        public string DescribeStatus()
        {
            switch (GetCalibrationStatus())
            {
                case CalibrationStatus.OKMulipleScales:
                   return "The scale calibration of this page is <b>confirmed</b> at a scale of " + ScaleComboBoxItem.FormatScale(PageScale.Value) + ".<br/>This is because there are " 
                       + GetAllScales().Count.ToString() + " sources of this scale that are all in good agreement.";
                case CalibrationStatus.NothingSet:
                    return "There is no scale calibration information yet for this page.";
                case CalibrationStatus.OneScale:
                    return "The scale calibration of this page is <b>provisionally</b> " + ScaleComboBoxItem.FormatScale( PageScale.Value) + ".<br/>To get a confirmed calibration you need at least one more calibration measurement that agrees with the existing scale.";
                case CalibrationStatus.Conflicting:
                    return "The scale calibration of this page is in <b>conflict</b>.<br/>This is because the different sources of the scale have significantly different values. You can remove incorrect values below.";
            }
            return "";
        }

		[System.Xml.Serialization.XmlIgnore]
		bool m_bFiringUpdateEvent = false;
        public void IgnoreSetScale(bool ignore)
        {
            m_bFiringUpdateEvent = ignore;
        }
    }
}

/*
 * Passes the selected measurement to a separate application through broadcast Windows messages.
 * Assigning Controller subscribes to tool changes, and ActiveToolChange then raises Handled,
 * telling listeners whether exactly one supported tool is selected. OnExportSelected reads that
 * tool's measurement and converts it to the page's length units. It then calls SendCount or
 * SendMeasurement, each of which registers its message name on first use and posts the value as
 * wParam with a unit code as lParam.
 */
using System;
using System.Collections.Generic;
using Welretix.UI;
using System.Runtime.InteropServices;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using System.Windows.Forms;

namespace Welretix.Classes
{
	class Dalvolio
	{
		/// <summary>
		/// Broadcast flag to the API, must send message to ALL applications in the system
		/// </summary>
		private const uint HWND_BROADCAST = 0xFFFF;

		/// <summary>
		/// Raised with whether the selected tool can be communicated to the Dalvolio application.
		/// </summary>
		public event DalvolioExportHandler Handled;

		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint RegisterWindowMessage(string msg);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern int PostMessage(uint hWnd, uint Msg, uint wParam, long lParam);

		private bool _initialised_Measurement = false;
		/// <summary>
		/// Lengths/areas and counts use two separately registered messages, each with its own id
		/// and initialised flag.
		/// </summary>
		private string _msg_Measurement = "Dalvolio Digi Length";
		private uint _msgId_Measurement;

		private string _msg_Count = "Dalvolio Digi Count";
		private uint _msgId_Count;
		private bool _initialised_Count = false;

		private Controller m_controller;
		public Controller Controller
		{
			private get
			{
				return m_controller;
			}
			set
			{
				m_controller = value;
				// From here on, each toolChange of this controller raises Handled through
				// ActiveToolChange.
				m_controller.toolChange += new ActiveToolChange(ActiveToolChange);
			}
		}

		public void ActiveToolChange(List<UI.IMeasurementTool> tools)
		{
			try
			{
				// Zero or several selected tools always report false; with exactly one, the loop
				// runs once.
				if (tools.Count == 1)
				{
					foreach (IMeasurementTool tool in tools)
					{
						if (Handled != null)
							Handled(SelectedToolHandled(tool)); // Tells the export list whether the selected tool can be communicated with the Dalvolio application.
					}
				}
				else
				{
					// Cant communicate with more than one tool at a time, even if they are measurement.
					if (Handled != null)
						Handled(false);
				}
			} catch { }
		}

		private string InitialiseMeasurement()
		{
			// Register the message with Windows, returning it's specific ID.
			_msgId_Measurement = RegisterWindowMessage(_msg_Measurement);
			if (_msgId_Measurement != 0)
				_initialised_Measurement = true;
			// The last Win32 error is returned even on success; callers show it only when the id
			// is still 0.
			return Marshal.GetLastWin32Error().ToString();
		}

		private string InitialiseCount()
		{
			// Register the message with Windows, returning it's specific ID.
			_msgId_Count = RegisterWindowMessage(_msg_Count);
			if (_msgId_Count != 0)
				_initialised_Count = true;
			return Marshal.GetLastWin32Error().ToString();
		}

		public void SendMeasurement(double measurement, LengthUnits unit, int dimensionality)
		{
			long lParamUnitType = 1;
			uint wParamValue = 0;
			string registrationError = String.Empty;

			// A unit name not listed here leaves wParam at 0 and lParam at 1.
			switch (unit.Name)
			{
				case "Metres":
					// Metres are sent as hundredths, rounded: 12.34 m gives 1234.
					wParamValue = (uint)System.Math.Round(measurement * 100, 0);
					lParamUnitType = 4;
					break;
				case "Millimetres":
					wParamValue = (uint)System.Math.Round(measurement, 0);
					lParamUnitType = 1;
					break;
				case "Centimeters":
					lParamUnitType = 1;
					// Centimetre lengths are scaled by 10 and areas by 100, rounded up: 3.25 gives
					// 33 as a length and 325 as an area.
					if (dimensionality == 1)
						wParamValue = (uint)System.Math.Ceiling(measurement * 10);
					else
						wParamValue = (uint)System.Math.Ceiling(measurement * 100);
					break;
				case "Inches":
					wParamValue = (uint)System.Math.Round(measurement, 0);
					lParamUnitType = 3;
					break;
				case "Feet":
					// Feet are sent as thousandths: 2.5 ft gives 2500.
					wParamValue = (uint)System.Math.Round(measurement * 1000, 0);
					lParamUnitType = 2;
					break;
			}

			// The flag stays false after a failed registration, so registration is tried again on
			// the next send.
			if (!_initialised_Measurement)
				registrationError = InitialiseMeasurement();

			if (_msgId_Measurement == 0)
			{
				MessageBox.Show("The following error occurred whilst registering communication with the Dalvolio application. Error No. " + registrationError);
				return;
			}

			// PostMessage queues the message without waiting for any reply; its return value is
			// not checked.
			PostMessage(HWND_BROADCAST, _msgId_Measurement, wParamValue, lParamUnitType);
		}

		public void SendCount(double measurement)
		{
			long lParamUnitType = 1;
			// A count of 7 points is sent as wParam 7 with lParam 1.
			uint wParamValue = (uint)System.Math.Round(measurement, 0);
			string registrationError = String.Empty;

			if (!_initialised_Count)
				registrationError = InitialiseCount();

			if (_msgId_Count == 0)
			{
				MessageBox.Show("The following error occurred whilst registering communication with the Dalvolio application. Error No. " + registrationError);
				return;
			}

			PostMessage(HWND_BROADCAST, _msgId_Count, wParamValue, lParamUnitType);
		}

		public bool SelectedToolHandled(IMeasurementTool tool)
		{
			bool result = false;
			// Calibration and any tool type not listed return false.
			if (tool is CalibrationTool)
				result = false;
			else if (tool is PathTool)
				result = true;
			else if (tool is AreaTool)
				result = true;
			else if (tool is CountTool)
				result = true;

			return result;
		}

		/// <summary>
		/// Sends the one selected path or area (in the page's units, at its scale) or count.
		/// </summary>
		public void OnExportSelected(object sender, EventArgs e)
		{
			// These are the same conditions ActiveToolChange reports through Handled, so export
			// only proceeds for one supported tool.
			if (Controller == null || Controller.ActiveTools.Count != 1 || !SelectedToolHandled(Controller.ActiveTool))
				return;

			IMeasurement measurement = Controller.ActiveTool.IMeasurement;
			// Counts are sent before the scale check, so they go out even on an unscaled page.
			if (measurement is Count)
			{
				SendCount(((Count)measurement).Points.Count);
				return;
			}

			IScaleSettings scaleSettings = Controller.PDFView.ScaleSettings(measurement.PageIndex);
			// Without a page scale, a length or area cannot be converted and nothing is sent.
			if (!scaleSettings.PageScale.HasValue)
				return;
			int dimensionality = measurement.GetDimensionality();
			double inches = measurement.GetMeasuredValueInInchs(scaleSettings.PageScale.Value);
			// Any dimensionality other than 1 is treated as an area, using the area conversions
			// rather than the length ones.
			double value = dimensionality == 1
				? scaleSettings.LengthUnits.ConvertLengthFromMM(LengthUnits.Inches.ConvertLengthToMM(inches))
				: scaleSettings.LengthUnits.ConvertAreaFromMM(LengthUnits.Inches.ConvertAreaToMM(inches));
			SendMeasurement(value, scaleSettings.LengthUnits, dimensionality);
		}
	}
}

using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;

namespace Welretix.Classes
{
	public class ExceptionHandler
	{
		#region "Exception Handler & Logging "
		[DllImport("qsRptErr.dll", EntryPoint = "Initialise")]
		public static extern void Initialise();

		[DllImport("qsRptErr.dll", EntryPoint = "ReportErrorA", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public static extern int ReportErrorA(string filename);

		[DllImport("qsRptErr.dll", EntryPoint = "DoReportA", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public static extern void DoReportA(string ErrorReport);

		[DllImport("qsRptErr.dll", EntryPoint = "DoReportW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public static extern void DoReportW([MarshalAs(UnmanagedType.BStr)]string ErrorReport);

		[DllImport("qsRptErrAnsi.dll", EntryPoint = "DoReport", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public static extern void DoReport(string ErrorReport);

		[DllImport("qsTrace.dll", EntryPoint = "StartLog")]
		public static extern void StartLog(string aLogName);

		[DllImport("qsTrace.dll", EntryPoint = "Log")]
		public static extern void Log(string Msg);

		[DllImport("qsTrace.dll", EntryPoint = "StopLog")]
		public static extern void StopLog();
		#endregion

		/// <summary>
		/// Default constructor, reports nothing.
		/// </summary>
		public ExceptionHandler()
		{

		}

		/// <summary>
		/// Construtor for singular objects (IE; Converter or BitmapMapper objects)
		/// </summary>
		/// <param name="ex"></param>
		public ExceptionHandler(Exception ex, string message, object instantiator)
		{
			ExceptionSerialiser exSer = new ExceptionSerialiser(message, ex, Application.ProductVersion);
			SerialiseException(exSer, instantiator);
		}

		/// <summary>
		/// Constructor mainly for controller objects
		/// </summary>
		/// <param name="sender">ie "this"</param>
		/// <param name="message"></param>
		public ExceptionHandler(object sender, string message, object instantiator)
		{
			ExceptionSerialiser exSer = new ExceptionSerialiser(message);
			exSer.StackTrace = sender.GetType().ToString();
			SerialiseException(exSer, instantiator);
		}

		/// <summary>
		/// Mirror construtor for singular objects (IE; Converter or BitmapMapper objects) with a boolean to choose between
		/// only logging the exception or serialising and reporting it.
		/// </summary>
		/// <param name="ex">Exception</param>
		public ExceptionHandler(Exception ex, string message, object instantiator, bool logOnly)
		{
			ExceptionSerialiser exSer = new ExceptionSerialiser(message, ex, Application.ProductVersion);
			if (logOnly == true)
				this.LogException(exSer, instantiator);
			else
				this.SerialiseException(exSer, instantiator);
		}

		/// <summary>
		/// Mirror construtor for controller objects with a boolean to choose between
		/// only logging the exception or serialising and reporting it.
		/// </summary>
		/// <param name="sender">ie "this"</param>
		/// <param name="message"></param>
		public ExceptionHandler(object sender, string message, object instantiator, bool logOnly)
		{
			ExceptionSerialiser exSer = new ExceptionSerialiser(message);
			exSer.StackTrace = sender.GetType().ToString();
			if (logOnly == true)
				this.LogException(exSer, instantiator);
			else
				this.SerialiseException(exSer, instantiator);
		}

		/// <summary>
		/// Called where a LogEvent switch (bool) is set to true
		/// </summary>
		/// <param name="exSer"></param>
		/// <param name="instantiator"></param>
		private void LogException(ExceptionSerialiser exSer, object instantiator)
		{
			try
			{
				ExceptionHandler.StartLog("Welretix");
				ExceptionHandler.Log(this.SerialiseException(exSer));
				ExceptionHandler.StopLog();
			}
			catch { } // Low level issue, leave no trace.
		}

		/// <summary>
		/// Perfroms serialisation of exception
		/// </summary>
		/// <param name="ex">Object to serialise</param>
		private string SerialiseException(ExceptionSerialiser ex)
		{
			XmlSerializer serialiser = new XmlSerializer(typeof(ExceptionSerialiser));
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			byte[] buffer;
			System.IO.MemoryStream memStream = new System.IO.MemoryStream();

			serialiser.Serialize(memStream, ex);
			buffer = memStream.ToArray();
			memStream.Close();
			return encoding.GetString(buffer, 0, buffer.Length);
		}

		/// <summary>
		/// Used to serialise and send a report to the exception handler service
		/// </summary>
		/// <param name="exSer"></param>
		/// <param name="instantiator"></param>
		private void SerialiseException(ExceptionSerialiser exSer, object instantiator)
		{
			try
			{
					if (instantiator is MainForm)
					{
                        try
						{
                        MainForm ins = (MainForm)instantiator;
                        exSer.ShapeData = ins.SerializedData;
                        exSer.Filename = ins.GetFileName();
                        }
                        catch
                        {
                        }
					}
				DoReportA(this.SerialiseException(exSer));
			}
			catch (AccessViolationException) 
			{
				MessageBox.Show("Access was denied when attempting to communicate with the exception handler");
			}
			catch (Exception ex)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Failed to communicate with the exception handler due to " + ex.Message);
				sb.AppendLine().AppendLine();
				sb.Append("Origional Error: " + exSer.Message);
				MessageBox.Show(sb.ToString());
			}
			finally
			{
				if (instantiator is MainForm)
				{
					MainForm ins = (MainForm)instantiator;
					ins.CloseFile();
				}
			}
		}
	}
}

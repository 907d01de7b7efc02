using System;

namespace Welretix.Classes
{
	/// <summary>
	/// An error report as ExceptionHandler serialises it to XML for the report library: the
	/// message shown to the user, the exception's details, the program version and, when the
	/// error came from the main form, the open file's name and its measurements.
	/// </summary>
	[Serializable]
	public class ExceptionSerialiser
	{
		public string Message { get; set; }

		/// <summary>
		/// The exception's stack trace, or the type of the object that reported the error.
		/// </summary>
		public string StackTrace { get; set; }

		/// <summary>
		/// The exception's type and message, followed by those of its inner exceptions.
		/// </summary>
		public string Exception { get; set; }

		public string Version { get; set; }

		/// <summary>
		/// The measurements of the open document (MainForm.SerializedData).
		/// </summary>
		public string ShapeData { get; set; }

		public string Filename { get; set; }

		public ExceptionSerialiser()
		{
		}

		public ExceptionSerialiser(string message)
		{
			Message = message;
		}

		public ExceptionSerialiser(string message, Exception ex, string appVersion)
			: this(message)
		{
			Version = appVersion;
			if (ex != null)
			{
				StackTrace = ex.StackTrace;
				string details = string.Empty;
				for (Exception e = ex; e != null; e = e.InnerException)
					details += e.GetType().FullName + ": " + e.Message + Environment.NewLine;
				Exception = details;
			}
		}
	}
}

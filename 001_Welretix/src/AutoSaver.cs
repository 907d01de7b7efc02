/*
 * Keeps an XML snapshot of the measurements beside the PDF under a changed extension, and restores
 * it on request. DoAutoSave serialises the controller and view into a hidden temporary file, then
 * swaps it in for the snapshot. DoAutoSaveRecovery checks that the snapshot parses as XML and asks
 * the user. It then either loads the snapshot's tools into the controller or deletes the snapshot.
 * Every method derives the snapshot path from the PDF file name given to the constructor.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Welretix.ElementData;
using System.Diagnostics;
using System.Xml;

namespace Welretix
{
	class AutoSaver
	{
		private Welretix.UI.Controller m_uiController;
		private string m_pdfFileName;
		private TallPdfView m_pdfView;
		private MainForm m_form;
		public AutoSaver(Welretix.UI.Controller uiController, string pdfFileName, TallPdfView pdfView, Form parentForm)
		{
			m_uiController = uiController;
			m_pdfFileName = pdfFileName;
			m_pdfView = pdfView;
			// The `as` cast leaves m_form null when parentForm is not a MainForm.
			m_form = parentForm as MainForm;
		}
		public bool IsAutoSaveAvailable() 
		{
			string FileName = CreateAutoSaveFileName();
			if (!File.Exists(FileName))
				return false;

			// Test if the file is complete Xml
			try
			{
				string xmlData = File.ReadAllText(FileName);
				XmlDocument doc = new XmlDocument();
				// With no resolver, LoadXml does not fetch external references; only
				// well-formedness is checked.
				doc.XmlResolver = null;
				doc.LoadXml(xmlData);
				// The parsed document is discarded; a truncated or partly written file fails
				// LoadXml and falls through to the catch.
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Autosave data is invalid : " + ex.ToString());
				return false;
			}
		}

		public void DoAutoSave()
		{
			string FileName = CreateAutoSaveFileName();
			// Writing to a ".tmp" sibling first means an interrupted write leaves the previous
			// snapshot untouched.
			string TempFileName = FileName + ".tmp";
			using (Stream writeStream = File.Open(TempFileName,
				FileMode.Create, FileAccess.ReadWrite, FileShare.None))
			{
				File.SetAttributes(TempFileName, FileAttributes.Hidden);
				using (StreamWriter writer = new StreamWriter
					(writeStream, Encoding.UTF8))
				{
                    DataSerializer dataSer = new DataSerializer(m_uiController, m_pdfView, Application.ProductVersion);
					writer.Write(dataSer.Serialize());
				}
			}
			// File.Delete does not throw for a missing file, so the first save works; the target
			// must be gone before File.Move can take its name.
			File.Delete(FileName);
			File.Move(TempFileName, FileName);
		}

		private string CreateAutoSaveFileName()
		{
			// For example, "plan.pdf" becomes "plan.qs~".
			return System.IO.Path.ChangeExtension(m_pdfFileName, ".qs~");
		}

		internal void DeleteAutoSaveData()
		{
			try
			{
				File.Delete(CreateAutoSaveFileName());
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Failed to delete the autosave data " + ex.ToString());
			}
		}

		// Return true if the user wants to load the autosave data
		internal bool OfferToLoadAutoSave()
		{
			if (MessageBox.Show(m_form, "Do you want to load auto-saved measurements for this plan?", MainForm.AppName, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				return true;
			}
			return false;
		}

 		internal bool DoAutoSaveRecovery()
		{
            if (IsAutoSaveAvailable())
			{
				if (OfferToLoadAutoSave())
				{
					// LoadTools takes these by ref; the values it returns are not used here.
					double? scale = null;
					LengthUnits displayLengths = LengthUnits.Metres;
                    DataSerializer dataSer = new DataSerializer();
					dataSer.Deserialize(File.ReadAllText(CreateAutoSaveFileName()));

					// Load the measurements saved by the previous session
					m_uiController.LoadTools(dataSer.Data.Tools, ref scale, ref displayLengths, dataSer.Data.DocumentCategoryID);
					// Make sure the measurement data is marked for saving
					m_uiController.IsDirty = true;
					return true;
				}
				
				// Delete the autosave data when the user declines it.
				DeleteAutoSaveData();
				return false;
			}
			return false;
		}
	}
}

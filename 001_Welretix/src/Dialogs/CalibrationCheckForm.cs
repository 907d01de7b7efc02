/*
 * The warning box's "Check..." dialog: the page's calibration status (ScaleSettings.DescribeStatus)
 * over the list of its scale sources (GetCalibrationInfo). Remove closes it with OK; callers read
 * SelectedSource, the source to remove.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Welretix.ElementData.Interfaces;

namespace Welretix.Dialogs
{
	/// <summary>
	/// Remove is enabled only while exactly one row is selected, and it closes the dialog with OK,
	/// so OK means SelectedSource held a source when Remove was clicked.
	/// </summary>
	public class CalibrationCheckForm : Form
	{
		private Label lblStatus;
		private ListView listSources;
		private Button btnRemove;
		private Button btnClose;

		/// <summary>
		/// Both arguments must be non-null: Regex.Replace throws on a null status and the loop
		/// throws on null sources.
		/// </summary>
		public CalibrationCheckForm(string status, List<CalibrationInfo> sources)
		{
			InitializeComponent();

			// The status is markup: <br/> breaks the line, other tags are dropped.
			lblStatus.Text = Regex.Replace(Regex.Replace(status, "<br/>", Environment.NewLine), "<[^>]*>", string.Empty);
			foreach (CalibrationInfo source in sources)
			{
				// Each row shows the formatted scale and the source's Info text, and keeps the
				// CalibrationInfo in Tag so that SelectedSource can hand it back without a lookup.
				ListViewItem item = new ListViewItem(new string[] { ScaleComboBoxItem.FormatScale(source.Scale), source.Info });
				item.Tag = source;
				listSources.Items.Add(item);
			}
		}

		public CalibrationInfo SelectedSource
		{
			// MultiSelect is off, so the count is one or zero; zero gives null.
			get { return listSources.SelectedItems.Count == 1 ? (CalibrationInfo)listSources.SelectedItems[0].Tag : null; }
		}

		private void listSources_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnRemove.Enabled = SelectedSource != null;
		}

		private void InitializeComponent()
		{
			this.lblStatus = new Label();
			this.listSources = new ListView();
			this.btnRemove = new Button();
			this.btnClose = new Button();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new Point(12, 9);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new Size(400, 60);
			// 
			// listSources
			// 
			this.listSources.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listSources.Columns.Add("Scale", 80);
			this.listSources.Columns.Add("Source", 300);
			this.listSources.FullRowSelect = true;
			this.listSources.HideSelection = false;
			this.listSources.Location = new Point(12, 72);
			this.listSources.MultiSelect = false;
			this.listSources.Name = "listSources";
			this.listSources.Size = new Size(400, 120);
			this.listSources.View = View.Details;
			this.listSources.SelectedIndexChanged += new EventHandler(this.listSources_SelectedIndexChanged);
			// 
			// btnRemove
			// 
			this.btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnRemove.DialogResult = DialogResult.OK;
			this.btnRemove.Enabled = false;
			this.btnRemove.Location = new Point(256, 202);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new Size(75, 23);
			this.btnRemove.Text = "&Remove";
			// 
			// btnClose
			// 
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new Point(337, 202);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(75, 23);
			this.btnClose.Text = "&Close";
			// 
			// CalibrationCheckForm
			// 
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(424, 237);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.listSources);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnClose);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CalibrationCheckForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Check the scale";
			this.ResumeLayout(false);
		}
	}
}

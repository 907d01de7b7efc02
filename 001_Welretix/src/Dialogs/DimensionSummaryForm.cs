/*
 * Asks for the name of a new measurement summary. OK is accepted only with a name; callers read
 * Description after OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Welretix.Dialogs
{
	public class DimensionSummaryForm : Form
	{
		private IContainer components;
		private Label lblDescription;
		private TextBox textBoxDescription;
		private Button btnOK;
		private Button btnCancel;

		public DimensionSummaryForm()
		{
			InitializeComponent();
		}

		public string Description
		{
			get { return textBoxDescription.Text.Trim(); }
		}

		/// <summary>
		/// btnOK carries no DialogResult (Mono closes the dialog on one): OK is set once there is a name.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Description is trimmed, so a name of only spaces counts as empty, and "  Hall " is
			// returned as "Hall".
			if (Description.Length == 0)
			{
				MessageBox.Show(this, "Please enter a name for the summary", Text);
				// Setting None keeps the form open after the message; any other result closes a
				// modal dialog, including the OK set below.
				DialogResult = DialogResult.None;
			}
			else
				DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				// components holds nothing but the container made in InitializeComponent.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.lblDescription = new Label();
			this.textBoxDescription = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new Point(13, 13);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new Size(278, 30);
			this.lblDescription.TabIndex = 3;
			this.lblDescription.Text = "Enter the name of the measurement summary:";
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxDescription.Location = new Point(12, 49);
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.Size = new Size(279, 20);
			this.textBoxDescription.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.Location = new Point(135, 81);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(216, 81);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// DimensionSummaryForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(303, 116);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.textBoxDescription);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DimensionSummaryForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Measurement Summary";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

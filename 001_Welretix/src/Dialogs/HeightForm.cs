/*
 * Asks for the height (of a wall, from floor to ceiling) of the selected measurements. Heights are
 * kept in millimetres, as the ribbon's height box keeps them, and are shown and typed in the units
 * given. The text box starts with the height given, empty when there is none. OK checks the text
 * with the units' ValidateInput before closing; callers then read MeasurementHeight. The caller
 * places the dialog next to what was clicked, so it keeps the position it is given.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Welretix.ElementData;

namespace Welretix.Dialogs
{
	public class HeightForm : Form
	{
		private LengthUnits _units;

		private IContainer components;
		private Label lblHeight;
		private TextBox textBoxHeight;
		private Label lblUnits;
		private Button btnOK;
		private Button btnCancel;

		/// <param name="defaultHeight">The height in millimetres, or an empty string.</param>
		public HeightForm(LengthUnits units, string defaultHeight)
		{
			InitializeComponent();
			_units = units ?? LengthUnits.Millimetres;
			lblUnits.Text = _units.Name;
			double height;
			if (double.TryParse(defaultHeight, out height) && height != 0)
				textBoxHeight.Text = _units.Format(_units.ConvertLengthFromMM(height), 1, false);
			textBoxHeight.SelectAll();
		}

		/// <summary>
		/// The height entered, in millimetres.
		/// </summary>
		public double MeasurementHeight
		{
			get
			{
				double result;
				_units.ValidateInput(textBoxHeight.Text.Trim(), out result);
				return _units.ConvertLengthToMM(result);
			}
		}

		/// <summary>
		/// btnOK carries no DialogResult (Mono closes the dialog on one): OK is set once the input is valid.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			double result;
			string text = textBoxHeight.Text.Trim();
			if (!_units.ValidateInput(text, out result) || result < 0)
			{
				if (_units == LengthUnits.Feet || _units == LengthUnits.Inches)
					MessageBox.Show(this, "Please enter the height using feet(') and inches(\")", Text);
				else
					MessageBox.Show(this, "Please enter the height as a numeric value", Text);
				DialogResult = DialogResult.None;
			}
			else
				DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.lblHeight = new Label();
			this.textBoxHeight = new TextBox();
			this.lblUnits = new Label();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblHeight
			// 
			this.lblHeight.Location = new Point(13, 13);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new Size(200, 18);
			this.lblHeight.TabIndex = 3;
			this.lblHeight.Text = "Height of the measurement:";
			// 
			// textBoxHeight
			// 
			this.textBoxHeight.Location = new Point(12, 37);
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.Size = new Size(120, 20);
			this.textBoxHeight.TabIndex = 0;
			// 
			// lblUnits
			// 
			this.lblUnits.Location = new Point(138, 40);
			this.lblUnits.Name = "lblUnits";
			this.lblUnits.Size = new Size(75, 18);
			this.lblUnits.TabIndex = 4;
			// 
			// btnOK
			// 
			this.btnOK.Location = new Point(57, 69);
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
			this.btnCancel.Location = new Point(138, 69);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// HeightForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(225, 104);
			this.Controls.Add(this.lblHeight);
			this.Controls.Add(this.textBoxHeight);
			this.Controls.Add(this.lblUnits);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HeightForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Height";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

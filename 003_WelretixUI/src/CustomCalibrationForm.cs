/*
 * Shows a small modal dialog that asks for the real length of a drawn calibration line, in a unit
 * chosen from a list. The constructor fills the unit list and picks a unit. It pre-fills the text
 * box and writes the caption from the drawn length and the optional scale. Each key press is
 * checked by the selected unit's ValidateInput against the text the key would produce. OK checks
 * the whole text again before closing, and callers then read Length and Units.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Welretix.ElementData;

#endregion

namespace Welretix.UI
{
	public class CustomCalibrationForm : Form {
		/// <summary>
		/// Raised by btnOK_Click when validation throws, with a message for the user.
		/// </summary>
		public event ErrorOccuredDelegate ErrorOccured;
		
        bool _ImperialMeasurement;

		private IContainer components;
		private Button btnOK;
		private Label lblExpectedMeasurement;
		private TextBox textBoxLength;
		private ComboBox comboBoxUnits;
		private ErrorProvider errorProvider1;
		private Button btnCancel;

		public CustomCalibrationForm(LengthUnits defaultUnits, double length, double? scale) 
        {
			InitializeComponent();
            AddUnitsToCombo();

			// If defaultUnits is not among the listed units, the selection stays empty, so the
			// first unit is chosen instead.
			comboBoxUnits.SelectedItem = defaultUnits;
            if (comboBoxUnits.SelectedItem == null)
                comboBoxUnits.SelectedIndex = 0;

			// The drawn length times the scale is passed through Inches.ConvertLength into the
			// selected unit and shown to one decimal place.
			if(scale != null){
				textBoxLength.Text = Units.Format(LengthUnits.Inches.ConvertLength(length*scale.Value, this.Units), 1, false);
			}
			else{
				textBoxLength.Text = defaultUnits.Format(length, 1, false);
			}

			// Selecting all the text lets the first key press replace it, because
			// textBoxLength_KeyDown treats a full selection as replacement.
			textBoxLength.Select(0,textBoxLength.Text.Length);
			lblExpectedMeasurement.Text = this.BuildMeasurementCaption(length, scale);
        }

        private void AddUnitsToCombo()
        {
            foreach (LengthUnits l in LengthUnits.AvailableUnits)
            {
                comboBoxUnits.Items.Add(l);
            }
        }

        /// <summary>
        /// The caption gives a range of ±1% around the expected length. For example, 120 becomes
        /// "between 118.8 and 121.2". A missing or NaN scale gives the generic prompt.
        /// </summary>
        private string BuildMeasurementCaption(double length, double? scale) {
			if ( scale == null || double.IsNaN(scale.Value)  ) 
			{
				return "Enter the actual measured length of the calibration line";
			}

			double u = LengthUnits.Inches.ConvertLength(length * scale.Value, Units);
			StringBuilder sb = new StringBuilder();
			sb.Append("Measurement expected to be between ");
			sb.Append(this.Units.Format(u * .99, 1, false));
			sb.Append(" and ");
			sb.Append(this.Units.Format(u * 1.01, 1, false));

			return sb.ToString();
		}

		/// <summary>
		/// The result of ValidateInput is not checked here, so read this after OK has accepted the
		/// text.
		/// </summary>
		public double Length
        {
			get 
			{
                double result = 0;

                Units.ValidateInput(textBoxLength.Text, out result);

			    return result;
			}
		}

        public LengthUnits Units
        { 
          get { return this.comboBoxUnits.SelectedItem as LengthUnits; }
        } 
      
		/// <summary>
		/// btnOK carries no DialogResult (Mono closes the dialog on one): OK is set once the text
		/// is valid.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
        {
			// Ensure that textBoxLength contains a valid value
			try
			{
				double result = 0;

                if(Units.ValidateInput(textBoxLength.Text, out result))
				{
					DialogResult = DialogResult.OK;
					this.Close();
				}
				else
				{
                    if(Units == LengthUnits.Feet || Units == LengthUnits.Inches){
						MessageBox.Show("Please enter the distance using feet(') and inches(\")");
					}
					else{
						MessageBox.Show("Please enter the dimension as a numeric value");
					}
					
					DialogResult = DialogResult.None;
				}
			}
			catch(Exception ex)
			{
				this.ErrorOccured( this, ex, 
					"An error has occurred " +
					" preventing your custom calibration information from being saved");
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
        {
			DialogResult = DialogResult.Cancel;
			this.Close();
        }

		private void textBoxLength_KeyDown(object sender, KeyEventArgs e){
           	switch(e.KeyCode){
				case Keys.Back:
				case Keys.Delete:
					e.Handled = false;
					return;
			}

			// The key is turned into a character and joined to the text to test what the box would
			// hold.
			char c = KeyCodeToAscii.GetAsciiCharacter((uint)e.KeyValue);
			// A key that types no character (an arrow, Home, End, a Ctrl shortcut) is left to the box.
			if (char.IsControl(c))
				return;

			String candidate;
			// When all the text is selected, the character replaces it. Otherwise it is tested as
			// typed at the caret, over any selected text, so "12" with the caret before the '2'
			// plus '3' is checked as "132".
			if(((TextBox)sender).SelectionLength == ((TextBox)sender).Text.Length){
				candidate = c.ToString();
			}
			else{
				TextBox box = (TextBox)sender;
				candidate = box.Text.Remove(box.SelectionStart, box.SelectionLength).Insert(box.SelectionStart, c.ToString());
			}

            LengthUnits u = (LengthUnits)this.comboBoxUnits.SelectedItem;
          	
            double result = 0;
            
            // Invalid candidates are suppressed, so the key never reaches the box.
            if ( !u.ValidateInput(candidate, out result) )
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
						
		}

        private bool ValidUnitEntered(string value)
        {
            bool bRetVal = true;
			
			string sPatternFtIn = @"^[0-9]*(\'{0,1})[ ]{0,1}[0-9]{0,2}""[ ]{0,1}[0-9]{0,2}/[0-9]{0,2}?$";
			string sPatternIn = @"^[0-9]*(\" + 
				CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + 
				"[0-9]{0,4})?$";

            if(!Regex.IsMatch(value, sPatternIn)){
                LengthUnits u = (LengthUnits)this.comboBoxUnits.SelectedItem;
	            if(u == LengthUnits.Feet){
                    if(Regex.IsMatch(value, sPatternFtIn)){
					}
				}
                else if(u != LengthUnits.Inches){
					bRetVal = false;
				}
			}
            return bRetVal;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Enter triggers btnOK_Click through AcceptButton, and errorProvider1 is owned by
		/// components, which Dispose releases.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.btnOK = new Button();
			this.lblExpectedMeasurement = new Label();
			this.textBoxLength = new TextBox();
			this.comboBoxUnits = new ComboBox();
			this.errorProvider1 = new ErrorProvider(this.components);
			this.btnCancel = new Button();
			((ISupportInitialize)this.errorProvider1).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.Location = new Point(123, 81);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// lblExpectedMeasurement
			// 
			this.lblExpectedMeasurement.Location = new Point(13, 13);
			this.lblExpectedMeasurement.Name = "lblExpectedMeasurement";
			this.lblExpectedMeasurement.Size = new Size(278, 36);
			this.lblExpectedMeasurement.TabIndex = 2;
			this.lblExpectedMeasurement.Text = "Enter the actual measured length of the calibration line";
			// 
			// textBoxLength
			// 
			this.textBoxLength.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxLength.Location = new Point(12, 53);
			this.textBoxLength.Name = "textBoxLength";
			this.textBoxLength.Size = new Size(152, 20);
			this.textBoxLength.TabIndex = 0;
			this.textBoxLength.Text = "0.0";
			this.textBoxLength.KeyDown += new KeyEventHandler(this.textBoxLength_KeyDown);
			// 
			// comboBoxUnits
			// 
			this.comboBoxUnits.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.comboBoxUnits.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxUnits.FormattingEnabled = true;
			this.comboBoxUnits.Location = new Point(170, 52);
			this.comboBoxUnits.Name = "comboBoxUnits";
			this.comboBoxUnits.Size = new Size(121, 21);
			this.comboBoxUnits.TabIndex = 1;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// btnCancel
			// 
			this.btnCancel.CausesValidation = false;
			this.btnCancel.Location = new Point(216, 81);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// CustomCalibrationForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(303, 116);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.comboBoxUnits);
			this.Controls.Add(this.textBoxLength);
			this.Controls.Add(this.lblExpectedMeasurement);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomCalibrationForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Calibration";
			((ISupportInitialize)this.errorProvider1).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
    }
}

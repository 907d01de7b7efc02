using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Welretix.ElementData;

namespace Welretix.UI
{
    /// <summary>
    /// Control for entering a user defined measurement with custom precision.
    /// </summary>
    public class ucMeasurementInput : UserControl
    {
        private LengthUnits _lengthUnit;
		/// <summary>Gets or sets the length unit.</summary>
		/// <value>The length unit.</value>
        public LengthUnits LengthUnit
        {
            get { return _lengthUnit; }
            set
            {
                _lengthUnit = value;
                if (value != null)
                {
                    _initialising = true;
                    DisplayHeight();
                    _initialising = false;
                }
            }
        }

        private bool ValidUnitEntered(string value)
        {
            bool isValid = true;
            const string regexFeetInch = @"^[0-9]*(\'{0,1})[ ]{0,1}[0-9]{0,2}""?$";

            string regexDecimal;

            // Without a unit the text is read as millimetres (textBox1_TextChanged).
            switch ((_lengthUnit ?? LengthUnits.Millimetres).Precision) // Different precision limits base on the support precision 
            {
                case 5:
                    regexDecimal = @"^[0-9]*(\" + _decSep + "[0-9]{0,5})?$";
                    break;
                case 4:
                    regexDecimal = @"^[0-9]*(\" + _decSep + "[0-9]{0,4})?$";
                    break;
                case 3:
                    regexDecimal = @"^[0-9]*(\" + _decSep + "[0-9]{0,3})?$";
                    break;
                case 2:
                    regexDecimal = @"^[0-9]*(\" + _decSep + "[0-9]{0,2})?$";
                    break;
                case 1:
                    regexDecimal = @"^[0-9]*(\" + _decSep + "[0-9]{0,1})?$";
                    break;
                default:
                    regexDecimal = @"^[0-9]{0,5}?$";
                    break;
            }
            if (!Regex.IsMatch(value, regexDecimal))
            {
                if (_lengthUnit != null && _lengthUnit == LengthUnits.Feet)  // Feet can have inch
                {
                    if (!Regex.IsMatch(value, regexFeetInch))
                    {
                        isValid = false;
                    }
                }
                else
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        private double _measurementHeight;

        private IContainer components;
        private TextBox textBox1;

        public ucMeasurementInput()
        {
            this.InitializeComponent();
            _initialising = true;
            _initialising = false;
        }

        public double MeasurementHeight
        {
            get { return _measurementHeight; }
            set
            {
                _measurementHeight = value;
                _initialising = true;
                DisplayHeight();
                _initialising = false;
            }
        }

        public bool ReadOnly { get { return textBox1.ReadOnly; } set { textBox1.ReadOnly = value; } }

        public event EventHandler Click;

        public event EventHandler TextChanged;

        #region Private Variables

        private string _decSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        private bool _initialising;
        private bool _processKey;

        #endregion

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.ReadOnly)
            {
                _processKey = false;
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Back:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Delete:
                    _processKey = false;
                    return;
            }
            _processKey = true;
        }
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {

            if (_processKey)
            {
                string value;
                string newKey = e.KeyChar.ToString();
                if (((TextBox)sender).SelectionLength == ((TextBox)sender).Text.Length)
                {
                    value = newKey;
                }
                else
                {
                    value = ((TextBox)sender).Text;
                    value = value.Remove(this.textBox1.SelectionStart, this.textBox1.SelectionLength).Insert(this.textBox1.SelectionStart, newKey);
                }
                if (!ValidUnitEntered(value))
                {
                    e.Handled = true;
                }
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (!_initialising)
            {
                if (string.IsNullOrEmpty(this.textBox1.Text.Trim()))
                {
                    _measurementHeight = 0;
                }
                else
                {
                    // Convert input value to mm
                    LengthUnits inputUnit = _lengthUnit ?? LengthUnits.Millimetres; // reads feet and inches too
                    double inputHeight = inputUnit.ConvertFromFeetInch(this.textBox1.Text);

                    if (_lengthUnit != null)
                    {
                        _measurementHeight = _lengthUnit.ConvertLengthToMM(inputHeight);
                    }
                    else
                    {
                        _measurementHeight = inputHeight;
                    }
                }
                if (this.TextChanged != null)
                    this.TextChanged(this, e);
            }
        }

        private void textBox1_Click(object sender, EventArgs e)
        {
            if (this.Click != null)
                this.Click(this, e);
        }

        /// <summary>
        /// Display the height formatted using the length unit.
        /// </summary>
        private void DisplayHeight()
        {
            if (_measurementHeight == 0)
            {
                this.textBox1.Text = string.Empty;
            }
            else
            {
                if (_lengthUnit != null)
                {
                    double convertedHeight = _lengthUnit.ConvertLengthFromMM(_measurementHeight);
                    this.textBox1.Text = LengthUnit.Format(convertedHeight, 1, false);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.textBox1.Location = new System.Drawing.Point(0, 0);
            this.textBox1.Name = "textBox1";
            this.textBox1.ShortcutsEnabled = false;
            this.textBox1.Size = new System.Drawing.Size(150, 20);
            this.textBox1.TabIndex = 0;
            this.textBox1.TabStop = false;
            this.textBox1.TextChanged += new System.EventHandler(textBox1_TextChanged);
            this.textBox1.Click += new System.EventHandler(textBox1_Click);
            this.textBox1.KeyDown += new KeyEventHandler(textBox1_KeyDown);
            this.textBox1.KeyPress += new KeyPressEventHandler(textBox1_KeyPress);
            // 
            // ucMeasurementInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBox1);
            this.Name = "ucMeasurementInput";
            this.Size = new System.Drawing.Size(150, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

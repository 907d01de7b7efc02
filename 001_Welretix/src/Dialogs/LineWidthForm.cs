/*
 * Lets the user pick a line width from a list that draws a line of each width. A double click or
 * OK takes the selected width; callers set LineWidth before showing the dialog and read it after
 * OK. The caller places the dialog under the ribbon's line weight box, so it keeps the position it
 * is given.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Welretix.Dialogs
{
	public class LineWidthForm : Form
	{
		/// <summary>
		/// The widths offered, in pixels.
		/// </summary>
		private const int MaxLineWidth = 10;

		private IContainer components;
		private ListBox listBoxWidths;
		private Button btnOK;
		private Button btnCancel;

		public LineWidthForm()
		{
			InitializeComponent();
			for (int width = 1; width <= MaxLineWidth; width++)
				listBoxWidths.Items.Add(width);
			listBoxWidths.SelectedIndex = 0;
		}

		/// <summary>
		/// The selected width; a width outside the list selects the nearest one.
		/// </summary>
		public int LineWidth
		{
			get { return (int)listBoxWidths.SelectedItem; }
			set { listBoxWidths.SelectedItem = Math.Max(1, Math.Min(MaxLineWidth, value)); }
		}

		private void listBoxWidths_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;

			e.DrawBackground();
			int width = (int)listBoxWidths.Items[e.Index];
			Color colour = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : SystemColors.ControlText;
			using (Brush brush = new SolidBrush(colour))
			using (Pen pen = new Pen(colour, width))
			{
				e.Graphics.DrawString(width.ToString(), e.Font, brush, e.Bounds.Left + 4, e.Bounds.Top + (e.Bounds.Height - e.Font.Height) / 2);
				int y = e.Bounds.Top + e.Bounds.Height / 2;
				e.Graphics.DrawLine(pen, e.Bounds.Left + 28, y, e.Bounds.Right - 6, y);
			}
			e.DrawFocusRectangle();
		}

		private void listBoxWidths_DoubleClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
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
			this.listBoxWidths = new ListBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// listBoxWidths
			// 
			this.listBoxWidths.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listBoxWidths.DrawMode = DrawMode.OwnerDrawFixed;
			this.listBoxWidths.IntegralHeight = false;
			this.listBoxWidths.ItemHeight = 18;
			this.listBoxWidths.Location = new Point(6, 6);
			this.listBoxWidths.Name = "listBoxWidths";
			this.listBoxWidths.Size = new Size(160, 186);
			this.listBoxWidths.TabIndex = 0;
			this.listBoxWidths.DrawItem += new DrawItemEventHandler(this.listBoxWidths_DrawItem);
			this.listBoxWidths.DoubleClick += new EventHandler(this.listBoxWidths_DoubleClick);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(10, 198);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(91, 198);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// LineWidthForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(172, 227);
			this.Controls.Add(this.listBoxWidths);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LineWidthForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Line Weight";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

/*
 * Asks for the password of a protected PDF. After a wrong password the caller opens it again with
 * retry set, and the prompt says the last password was wrong. Callers read Password after OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Welretix.Dialogs
{
	public class PasswordForm : Form
	{
		private IContainer components;
		private Label lblPrompt;
		private TextBox textBoxPassword;
		private Button btnOK;
		private Button btnCancel;

		/// <summary>
		/// retry changes only the prompt text; the text box of a new form starts empty.
		/// </summary>
		public PasswordForm(bool retry)
		{
			InitializeComponent();
			if (retry)
				lblPrompt.Text = "The password is not correct. Enter the password of this document:";
		}

		public string Password
		{
			// The text is not trimmed, so spaces are part of the password; an empty box returns an
			// empty string.
			get { return textBoxPassword.Text; }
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
		/// btnOK carries DialogResult.OK, so OK closes with any text, an empty one included.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.lblPrompt = new Label();
			this.textBoxPassword = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblPrompt
			// 
			this.lblPrompt.Location = new Point(13, 13);
			this.lblPrompt.Name = "lblPrompt";
			this.lblPrompt.Size = new Size(278, 30);
			this.lblPrompt.TabIndex = 3;
			this.lblPrompt.Text = "This document is protected. Enter its password:";
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxPassword.Location = new Point(12, 49);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.Size = new Size(279, 20);
			this.textBoxPassword.TabIndex = 0;
			this.textBoxPassword.UseSystemPasswordChar = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(135, 81);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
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
			// PasswordForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(303, 116);
			this.Controls.Add(this.lblPrompt);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PasswordForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Password";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

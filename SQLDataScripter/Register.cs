/*
 * A dialog that stores a customer name and a license key in the registry when OK is pressed, then
 * closes with DialogResult OK.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SQLDataScripter
{
	public class Register : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label customerLabel;
		private System.Windows.Forms.TextBox customerText;
		private System.Windows.Forms.Label keyLabel;
		private System.Windows.Forms.TextBox keyText;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		public Register()
		{
			InitializeComponent();
		}

		#region Design Code
		private void InitializeComponent()
		{
			this.customerLabel = new System.Windows.Forms.Label();
			this.customerText = new System.Windows.Forms.TextBox();
			this.keyLabel = new System.Windows.Forms.Label();
			this.keyText = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// customerLabel
			// 
			this.customerLabel.Location = new System.Drawing.Point(8, 16);
			this.customerLabel.Name = "customerLabel";
			this.customerLabel.Size = new System.Drawing.Size(96, 20);
			this.customerLabel.Text = "Customer Name:";
			// 
			// customerText
			// 
			this.customerText.Location = new System.Drawing.Point(112, 16);
			this.customerText.Name = "customerText";
			this.customerText.Size = new System.Drawing.Size(272, 20);
			this.customerText.TabIndex = 0;
			this.customerText.Text = "";
			// 
			// keyLabel
			// 
			this.keyLabel.Location = new System.Drawing.Point(8, 48);
			this.keyLabel.Name = "keyLabel";
			this.keyLabel.Size = new System.Drawing.Size(96, 20);
			this.keyLabel.Text = "License Key:";
			// 
			// keyText
			// 
			this.keyText.Location = new System.Drawing.Point(112, 48);
			this.keyText.Name = "keyText";
			this.keyText.Size = new System.Drawing.Size(272, 20);
			this.keyText.TabIndex = 1;
			this.keyText.Text = "";
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(228, 84);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(308, 84);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// Register
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(392, 120);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.customerLabel,
																		  this.customerText,
																		  this.keyLabel,
																		  this.keyText,
																		  this.okButton,
																		  this.cancelButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Register";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Register SQLDataScripter";
			this.ResumeLayout(false);
		}
		#endregion

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// CreateSubKey also opens an existing key, so registering again overwrites both
			// values. Without write access to HKEY_LOCAL_MACHINE it throws out of the handler, and
			// the dialog stays open.
			RegistryKey rk = Registry.LocalMachine.CreateSubKey("Software\\WelmeNia\\SQLDataScripter");
			rk.SetValue("Customer", customerText.Text);
			rk.SetValue("lk", keyText.Text);
			rk.Close();
			this.DialogResult = DialogResult.OK;
		}
	}
}

/*
 * A fixed-size About dialog; the caller must set the public _licensee before showing it, because
 * the Load handler copies it into the licensee label at that point.
 */
using System;
using System.Windows.Forms;

namespace SQLDataScripter
{
	public class About : System.Windows.Forms.Form
	{
		public string _licensee;
		private System.Windows.Forms.Label productLabel;
		private System.Windows.Forms.Label licenseeLabel;
		private System.Windows.Forms.Button okButton;

		public About()
		{
			InitializeComponent();
		}

		#region Design Code
		private void InitializeComponent()
		{
			this.productLabel = new System.Windows.Forms.Label();
			this.licenseeLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// productLabel
			// 
			this.productLabel.Location = new System.Drawing.Point(16, 16);
			this.productLabel.Name = "productLabel";
			this.productLabel.Size = new System.Drawing.Size(264, 20);
			this.productLabel.Text = "SQLDataScripter";
			// 
			// licenseeLabel
			// 
			this.licenseeLabel.Location = new System.Drawing.Point(16, 44);
			this.licenseeLabel.Name = "licenseeLabel";
			this.licenseeLabel.Size = new System.Drawing.Size(264, 20);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(108, 76);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 112);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.productLabel,
																		  this.licenseeLabel,
																		  this.okButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About SQLDataScripter";
			this.Load += new System.EventHandler(this.About_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void About_Load(object sender, System.EventArgs e)
		{
			licenseeLabel.Text = "Licensed to: " + _licensee;
		}
	}
}

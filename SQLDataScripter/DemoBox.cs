/*
 * A fixed dialog showing the trial-limit text; its only button, OK, closes it with DialogResult
 * OK.
 */
using System;
using System.Windows.Forms;

namespace SQLDataScripter
{
	public class DemoBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label demoLabel;
		private System.Windows.Forms.Button okButton;

		public DemoBox()
		{
			InitializeComponent();
		}

		#region Design Code
		private void InitializeComponent()
		{
			this.demoLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// demoLabel
			// 
			this.demoLabel.Location = new System.Drawing.Point(16, 16);
			this.demoLabel.Name = "demoLabel";
			this.demoLabel.Size = new System.Drawing.Size(296, 48);
			this.demoLabel.Text = "This is the 30-day trial of SQLDataScripter. It scripts at most 100 rows of each table. Register to remove these limits.";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(124, 76);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			// 
			// DemoBox
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 112);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.demoLabel,
																		  this.okButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "DemoBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SQLDataScripter Trial";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

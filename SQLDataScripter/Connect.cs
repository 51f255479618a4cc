/*
 * A modal dialog that tests the typed server and credentials by opening a SqlConnection. On
 * success it exposes that open connection and an SQLDMO.SQLServer object carrying the same
 * settings. Until OK succeeds, Server and Connection stay null.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace SQLDataScripter
{
	public class Connect : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label serverLabel;
		private System.Windows.Forms.TextBox serverText;
		private System.Windows.Forms.CheckBox loginSecureCB;
		private System.Windows.Forms.Label loginLabel;
		private System.Windows.Forms.TextBox loginText;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.TextBox passwordText;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private SQLDMO.SQLServer _server;
		private SqlConnection _connection;

		public Connect()
		{
			InitializeComponent();
		}

		public SQLDMO.SQLServer Server
		{
			get { return _server; }
		}

		public SqlConnection Connection
		{
			get { return _connection; }
		}

		#region Design Code
		private void InitializeComponent()
		{
			this.serverLabel = new System.Windows.Forms.Label();
			this.serverText = new System.Windows.Forms.TextBox();
			this.loginSecureCB = new System.Windows.Forms.CheckBox();
			this.loginLabel = new System.Windows.Forms.Label();
			this.loginText = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordText = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// serverLabel
			// 
			this.serverLabel.Location = new System.Drawing.Point(8, 16);
			this.serverLabel.Name = "serverLabel";
			this.serverLabel.Size = new System.Drawing.Size(72, 20);
			this.serverLabel.Text = "Server:";
			// 
			// serverText
			// 
			this.serverText.Location = new System.Drawing.Point(88, 16);
			this.serverText.Name = "serverText";
			this.serverText.Size = new System.Drawing.Size(192, 20);
			this.serverText.TabIndex = 0;
			this.serverText.Text = "localhost";
			// 
			// loginSecureCB
			// 
			this.loginSecureCB.Location = new System.Drawing.Point(88, 44);
			this.loginSecureCB.Name = "loginSecureCB";
			this.loginSecureCB.Size = new System.Drawing.Size(192, 24);
			this.loginSecureCB.TabIndex = 1;
			this.loginSecureCB.Text = "Windows Authentication";
			this.loginSecureCB.CheckedChanged += new System.EventHandler(this.loginSecureCB_CheckedChanged);
			// 
			// loginLabel
			// 
			this.loginLabel.Location = new System.Drawing.Point(8, 76);
			this.loginLabel.Name = "loginLabel";
			this.loginLabel.Size = new System.Drawing.Size(72, 20);
			this.loginLabel.Text = "Login:";
			// 
			// loginText
			// 
			this.loginText.Location = new System.Drawing.Point(88, 76);
			this.loginText.Name = "loginText";
			this.loginText.Size = new System.Drawing.Size(192, 20);
			this.loginText.TabIndex = 2;
			this.loginText.Text = "";
			// 
			// passwordLabel
			// 
			this.passwordLabel.Location = new System.Drawing.Point(8, 104);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new System.Drawing.Size(72, 20);
			this.passwordLabel.Text = "Password:";
			// 
			// passwordText
			// 
			this.passwordText.Location = new System.Drawing.Point(88, 104);
			this.passwordText.Name = "passwordText";
			this.passwordText.PasswordChar = '*';
			this.passwordText.Size = new System.Drawing.Size(192, 20);
			this.passwordText.TabIndex = 3;
			this.passwordText.Text = "";
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(124, 140);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(204, 140);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			// 
			// Connect
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(292, 176);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.serverLabel,
																		  this.serverText,
																		  this.loginSecureCB,
																		  this.loginLabel,
																		  this.loginText,
																		  this.passwordLabel,
																		  this.passwordText,
																		  this.okButton,
																		  this.cancelButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Connect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Connect to SQL Server";
			this.ResumeLayout(false);
		}
		#endregion

		private void loginSecureCB_CheckedChanged(object sender, System.EventArgs e)
		{
			// Integrated security uses no login or password, so both fields are disabled while the
			// box is checked.
			loginText.Enabled = !loginSecureCB.Checked;
			passwordText.Enabled = !loginSecureCB.Checked;
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder();
			csb.DataSource = serverText.Text;
			if(loginSecureCB.Checked)
				csb.IntegratedSecurity = true;
			else
			{
				csb.UserID = loginText.Text;
				csb.Password = passwordText.Text;
			}
			SqlConnection cn = new SqlConnection(csb.ConnectionString);
			// A failed Open shows the error and returns before DialogResult is set, so the dialog
			// stays open and Server and Connection keep their previous values.
			try
			{
				cn.Open();
			}
			catch(Exception e1)
			{
				MessageBox.Show(e1.Message,"Connection Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// The DMO object only receives the name and credentials here. Nothing in this form
			// connects it, and nothing here closes the connection handed out through Connection.
			_server = new SQLDMO.SQLServer();
			_server.Name = serverText.Text;
			_server.LoginSecure = loginSecureCB.Checked;
			_server.Login = loginText.Text;
			_server.Password = passwordText.Text;
			_connection = cn;
			this.DialogResult = DialogResult.OK;
		}
	}
}

/*
 * Connects to a SQL Server through SQLDMO, shows each database and its non-system tables in a
 * checkbox tree, and turns the rows of the checked tables into a T-SQL script of INSERT
 * statements. The script is shown in the rich text box or written to a file. The connect dialog
 * supplies two things: the SQLDMO server object, used to browse objects and script DROP/CREATE,
 * and a SqlConnection, used to read row data. BuildScript wraps the per-table output of
 * BuildInsertsForTable with optional steps that disable and re-enable constraints and triggers,
 * all driven by one shared Options instance. Options are read from options.xml in isolated storage
 * on Load and written back on Closing. The license read in the constructor decides trial limits,
 * the author in the script header and which menu items show.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using SQLDMO;
using System.Text;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;
using EvroRo;
using LicenseType = EvroRo.WelmeNiaLicenseProvider.LicType;

namespace SQLDataScripter
{
	/// <summary>
	/// Makes LicenseManager.Validate in the constructor consult WelmeNiaLicenseProvider; a failed
	/// check throws LicenseException out of the constructor, which Main catches.
	/// </summary>
	[LicenseProvider( typeof( EvroRo.WelmeNiaLicenseProvider ) )]
	public class SqlDataScripter : System.Windows.Forms.Form
	{
		/// <summary>
		/// Root nodes are databases whose Tag holds the SQLDMO database ID; child nodes are tables
		/// whose Tag holds the table ID. BuildScript uses these IDs to look the SQLDMO objects back
		/// up.
		/// </summary>
		private System.Windows.Forms.TreeView databaseTree;
		private System.Windows.Forms.ImageList databaseImages;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.MainMenu menuBar;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		/// <summary>
		/// Connection used by the data adapter in BuildInsertsForTable; replaced by the connect
		/// dialog's connection on each successful connect. The constructor creates an empty one so
		/// Disconnect can test State before any connect.
		/// </summary>
		private System.Data.SqlClient.SqlConnection cn;		
		private Connect _conBox;
		private System.Windows.Forms.StatusBarPanel leftStatusPanel;
		private System.Windows.Forms.StatusBarPanel midPanel;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.ToolBarButton Sep1;
		private System.Windows.Forms.ToolBarButton ConnectButton;
		private System.Windows.Forms.ToolBarButton clearButton;
		private System.Windows.Forms.ToolBarButton propertyButton;
		private System.Windows.Forms.ToolBarButton saveAs;
		private System.Windows.Forms.ToolBarButton buildButton;
		private System.Windows.Forms.ToolBarButton exit;
		private System.Windows.Forms.ToolBarButton buildToFileButton;
		private System.Windows.Forms.ToolBarButton sep2;
		private System.Windows.Forms.ToolBarButton DisconnectButton;
		private System.Windows.Forms.MenuItem menuItem12;
		/// <summary>
		/// Null until OpenConnect assigns it; GetDatabases and BuildScript dereference it, and the
		/// build commands stay disabled until a connect succeeds.
		/// </summary>
		private SQLServer _svr = null;
		/// <summary>
		/// Plain holder for script settings; each property reads and writes its field. When adding
		/// a setting, extend the copy code in menuItem7_Click and the XML read and write in
		/// SqlDataScripter_Load and FormClosing, which list the same fields by hand.
		/// </summary>
		internal class Options
		{
			/// <summary>
			/// Passed as the style argument of Convert(varchar(26), ...) for datetime and
			/// smalldatetime columns in the generated select.
			/// </summary>
			private int _dateFormat;
			private bool _removeConstraints;
			private bool _removeTriggers;
			private bool _replaceDecimal;
			private bool _dropDatabases;
			private bool _dropTables;
			private bool _identInsert;
			private string _author;
			private string _comments = "";
			/// <summary>
			/// None means neither DELETE nor TRUNCATE is emitted before the inserts.
			/// </summary>
			private OptionDialog.DeleteTrunc _existingData = OptionDialog.DeleteTrunc.None;
			private bool _scriptUses = true;
			private bool _scriptDatabases = false;
			private bool _scriptTables = false;
			/// <summary>
			/// When true, the select gets "top MaxResults", so at most that many rows are scripted
			/// per table.
			/// </summary>
			private bool _limitResults = false;
			private int _maxResults = 0;

			/// <summary>
			/// The name becomes the default author. Other defaults: identity values scripted,
			/// constraints and triggers disabled around the script, no drops.
			/// </summary>
			public Options(string name)
			{
				_author = name;
				_identInsert = true;
				_dropTables = false;
				_dropDatabases = false;
				_removeConstraints = true;
				_removeTriggers = true;
				_replaceDecimal = false;
				_dateFormat = 126;
			}
			public int DateFormat
			{
				get{ return _dateFormat; }
				set{ _dateFormat = value; }
			}

			public bool RemoveConstraints
			{
				get{ return _removeConstraints; }
				set{ _removeConstraints = value; }
			}

			public bool RemoveTriggers
			{
				get{ return _removeTriggers; }
				set{ _removeTriggers = value; }
			}

			public bool ReplaceDecimal
			{
				get{ return _replaceDecimal; }
				set{ _replaceDecimal = value; }
			}

			public bool DropDatabases
			{
				get{ return _dropDatabases; }
				set{ _dropDatabases = value; }
			}

			public bool DropTables
			{
				get{ return _dropTables; }
				set{ _dropTables = value; }
			}			

			public bool IdentInsert
			{
				get{ return _identInsert; }
				set{ _identInsert = value; }
			}

			public string Author
			{
				get{ return _author; }
				set{ _author = value; }
			}

			public string Comments
			{
				get{ return _comments; }
				set{ _comments = value; }
			}

			public OptionDialog.DeleteTrunc ExistingData
			{
				get{ return _existingData; }
				set{ _existingData = value; }
			}

			public bool ScriptUses
			{
				get{ return _scriptUses; }
				set{ _scriptUses = value; }
			}

			public bool ScriptDatabases
			{
				get{ return _scriptDatabases; }
				set{ _scriptDatabases = value; }
			}

			public bool ScriptTables
			{
				get{ return _scriptTables; }
				set{ _scriptTables = value; }
			}
			
			public bool LimitResults
			{
				get{ return _limitResults; }
				set{ _limitResults = value; }
			}
			
			public int MaxResults
			{
				get{ return _maxResults; }
				set{ _maxResults = value; }
			}
		}

		/// <summary>
		/// Single live settings instance read by the script builder and persisted across runs.
		/// </summary>
		private Options _opts;
		/// <summary>
		/// Reused across every options display, so its state carries over; Load sets EnableAuthor
		/// and may call DisableLimitRows on it.
		/// </summary>
		private OptionDialog _optsDlg;
		private System.Windows.Forms.MenuItem helpMenuItem;
		private System.Windows.Forms.ContextMenu contextMnu;
		private System.Windows.Forms.MenuItem copyMnuItem;
		private System.Windows.Forms.MenuItem cutMnuItem;
		private System.Windows.Forms.MenuItem pasteMnuItem;
		/// <summary>
		/// License data read throughout: Type picks features, Name labels output, StartDate drives
		/// the trial countdown.
		/// </summary>
		private WelmeNiaLicenseProvider.MyLicense _license;		

		/// <summary>
		/// Validate must run before Options is built, because Options takes its default author from
		/// _license.Name.
		/// </summary>
		public SqlDataScripter()
		{
			InitializeComponent();

			//licensing	
			_license = (WelmeNiaLicenseProvider.MyLicense) LicenseManager.Validate( typeof(SqlDataScripter), this );

			_opts = new Options(this._license.Name);
			_optsDlg = new OptionDialog();

			cn = new SqlConnection( );
			_conBox = new Connect();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed objects are released only when disposing is true; _svr is disconnected from
			// its SQLDMO session and cleared.
			if( disposing )
			{
				if( _license != null )
				{
					_license.Dispose(); 
					_license = null; 			
				}
				
				if(components != null)
				{
					components.Dispose();
				}
				if(_conBox != null)
					_conBox.Dispose();

				if(_svr != null)
				{
					_svr.DisConnect();
					_svr = null;
				}
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SqlDataScripter));
			this.databaseTree = new System.Windows.Forms.TreeView();
			this.databaseImages = new System.Windows.Forms.ImageList(this.components);
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.leftStatusPanel = new System.Windows.Forms.StatusBarPanel();
			this.midPanel = new System.Windows.Forms.StatusBarPanel();
			this.menuBar = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.helpMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.contextMnu = new System.Windows.Forms.ContextMenu();
			this.copyMnuItem = new System.Windows.Forms.MenuItem();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.ConnectButton = new System.Windows.Forms.ToolBarButton();
			this.DisconnectButton = new System.Windows.Forms.ToolBarButton();
			this.Sep1 = new System.Windows.Forms.ToolBarButton();
			this.saveAs = new System.Windows.Forms.ToolBarButton();
			this.buildToFileButton = new System.Windows.Forms.ToolBarButton();
			this.buildButton = new System.Windows.Forms.ToolBarButton();
			this.clearButton = new System.Windows.Forms.ToolBarButton();
			this.sep2 = new System.Windows.Forms.ToolBarButton();
			this.propertyButton = new System.Windows.Forms.ToolBarButton();
			this.exit = new System.Windows.Forms.ToolBarButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.cutMnuItem = new System.Windows.Forms.MenuItem();
			this.pasteMnuItem = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.leftStatusPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.midPanel)).BeginInit();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// databaseTree
			// 
			this.databaseTree.AllowDrop = true;
			this.databaseTree.CheckBoxes = true;
			this.databaseTree.Cursor = System.Windows.Forms.Cursors.Hand;
			this.databaseTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.databaseTree.HotTracking = true;
			this.databaseTree.ImageList = this.databaseImages;
			this.databaseTree.Name = "databaseTree";
			this.databaseTree.Size = new System.Drawing.Size(176, 399);
			this.databaseTree.Sorted = true;
			this.databaseTree.TabIndex = 0;
			this.databaseTree.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.ItemChecked);
			// 
			// databaseImages
			// 
			this.databaseImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.databaseImages.ImageSize = new System.Drawing.Size(16, 16);
			this.databaseImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("databaseImages.ImageStream")));
			this.databaseImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 424);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																																									 this.leftStatusPanel,
																																									 this.midPanel});
			this.statusBar1.Size = new System.Drawing.Size(904, 22);
			this.statusBar1.TabIndex = 3;
			// 
			// leftStatusPanel
			// 
			this.leftStatusPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.leftStatusPanel.MinWidth = 0;
			this.leftStatusPanel.Width = 10;
			// 
			// midPanel
			// 
			this.midPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.midPanel.MinWidth = 0;
			this.midPanel.Width = 10;
			// 
			// menuBar
			// 
			this.menuBar.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																							this.menuItem1,
																																							this.menuItem6,
																																							this.menuItem10});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																					this.menuItem2,
																																					this.menuItem3,
																																					this.menuItem4,
																																					this.menuItem5,
																																					this.menuItem8,
																																					this.menuItem9});
			this.menuItem1.Text = "File";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Connect...";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Enabled = false;
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "Build Script ";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Enabled = false;
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "Build Script to File...";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 3;
			this.menuItem5.Text = "Save As...";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Enabled = false;
			this.menuItem8.Index = 4;
			this.menuItem8.Text = "Disconnect";
			this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 5;
			this.menuItem9.Text = "Exit";
			this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																					this.menuItem7});
			this.menuItem6.Text = "Tools";
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 0;
			this.menuItem7.Text = "Options...";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 2;
			this.menuItem10.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																							 this.helpMenuItem,
																																							 this.menuItem12,
																																							 this.menuItem11});
			this.menuItem10.Text = "Help";
			// 
			// helpMenuItem
			// 
			this.helpMenuItem.Index = 0;
			this.helpMenuItem.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.helpMenuItem.Text = "Help";
			this.helpMenuItem.Click += new System.EventHandler(this.helpMenuItem_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 1;
			this.menuItem12.Text = "Resgister...";
			this.menuItem12.Click += new System.EventHandler(this.menuItem12_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 2;
			this.menuItem11.Text = "About SQLDataScripter...";
			this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click);
			// 
			// richTextBox1
			// 
			this.richTextBox1.ContextMenu = this.contextMnu;
			this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new System.Drawing.Size(725, 399);
			this.richTextBox1.TabIndex = 5;
			this.richTextBox1.Text = "";
			this.richTextBox1.WordWrap = false;
			// 
			// contextMnu
			// 
			this.contextMnu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																								this.cutMnuItem,
																																								this.copyMnuItem,
																																								this.pasteMnuItem});
			// 
			// copyMnuItem
			// 
			this.copyMnuItem.Index = 1;
			this.copyMnuItem.Text = "Copy";
			this.copyMnuItem.Click += new System.EventHandler(this.copyMnuItem_Click);
			// 
			// toolBar1
			// 
			this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																																								this.ConnectButton,
																																								this.DisconnectButton,
																																								this.Sep1,
																																								this.saveAs,
																																								this.buildToFileButton,
																																								this.buildButton,
																																								this.clearButton,
																																								this.sep2,
																																								this.propertyButton,
																																								this.exit});
			this.toolBar1.ButtonSize = new System.Drawing.Size(16, 16);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.databaseImages;
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(904, 25);
			this.toolBar1.TabIndex = 6;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// ConnectButton
			// 
			this.ConnectButton.ImageIndex = 2;
			this.ConnectButton.ToolTipText = "Connect";
			// 
			// DisconnectButton
			// 
			this.DisconnectButton.Enabled = false;
			this.DisconnectButton.ImageIndex = 3;
			this.DisconnectButton.ToolTipText = "Disconnect";
			// 
			// Sep1
			// 
			this.Sep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// saveAs
			// 
			this.saveAs.ImageIndex = 5;
			this.saveAs.ToolTipText = "Save As...";
			// 
			// buildToFileButton
			// 
			this.buildToFileButton.Enabled = false;
			this.buildToFileButton.ImageIndex = 9;
			this.buildToFileButton.ToolTipText = "Build to File...";
			// 
			// buildButton
			// 
			this.buildButton.Enabled = false;
			this.buildButton.ImageIndex = 7;
			this.buildButton.ToolTipText = "Build Script";
			// 
			// clearButton
			// 
			this.clearButton.ImageIndex = 4;
			this.clearButton.ToolTipText = "Clear Script Window";
			// 
			// sep2
			// 
			this.sep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// propertyButton
			// 
			this.propertyButton.ImageIndex = 6;
			this.propertyButton.ToolTipText = "Options";
			// 
			// exit
			// 
			this.exit.ImageIndex = 8;
			this.exit.ToolTipText = "Exit";
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																																this.databaseTree});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 25);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(176, 399);
			this.panel1.TabIndex = 7;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(176, 25);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 399);
			this.splitter1.TabIndex = 8;
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																																this.richTextBox1});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(179, 25);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(725, 399);
			this.panel2.TabIndex = 9;
			// 
			// cutMnuItem
			// 
			this.cutMnuItem.Index = 0;
			this.cutMnuItem.Text = "Cut";
			this.cutMnuItem.Click += new System.EventHandler(this.cutMnuItem_Click);
			// 
			// pasteMnuItem
			// 
			this.pasteMnuItem.Index = 2;
			this.pasteMnuItem.Text = "Paste";
			this.pasteMnuItem.Click += new System.EventHandler(this.pasteMnuItem_Click);
			// 
			// SqlDataScripter
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(904, 446);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																this.panel2,
																																this.splitter1,
																																this.panel1,
																																this.statusBar1,
																																this.toolBar1});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.menuBar;
			this.Name = "SqlDataScripter";
			this.Text = "SQLDataScripter";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClosing);
			this.Load += new System.EventHandler(this.SqlDataScripter_Load);
			((System.ComponentModel.ISupportInitialize)(this.leftStatusPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.midPanel)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// SQLDMO is a COM library and Windows Forms clipboard and dialogs need a single-threaded
		/// apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// If license validation fails while the form is being built, the Register dialog is
			// shown. On OK, Main runs again so the constructor validates afresh; otherwise the
			// application exits.
			try
			{
				Application.Run(new SqlDataScripter());
			}
			catch( LicenseException )
			{			
				Register rForm = new Register();			

				if( rForm.ShowDialog() == DialogResult.OK )
				{
					Main();
				}
				else
				{
					Application.Exit();
				}
			}
		}

		/// <summary>
		/// Clears the tree and reconnects _svr using the credentials it already holds, passing null
		/// login and password for integrated security. Each database whose tables can be enumerated
		/// becomes a root node, with only non-system tables as children. Returns true whenever it
		/// completes; an exception from Connect reaches the caller.
		/// </summary>
		private bool  GetDatabases()
		{
			databaseTree.Nodes.Clear();
			if(_svr.LoginSecure)
				_svr.Connect(_svr.Name,null,null);
			else
				_svr.Connect(_svr.Name,_svr.Login,_svr.Password);
			SQLDMO.Databases dbs = _svr.Databases;
			TreeNode dbNode;
			TreeNode childNode;
			foreach(SQLDMO.Database db in dbs)
			{
				dbNode = new TreeNode(db.Name);
				dbNode.ImageIndex = 0;
				dbNode.Tag = db.ID;
				// The database node is added inside the try, so a database whose Tables throws,
				// such as one the login cannot open, is left out of the tree.
				try
				{
					foreach(SQLDMO.Table tb in db.Tables)
					{
						if(!tb.SystemObject)
						{
							childNode = new TreeNode(tb.Name);
							childNode.ImageIndex = 1;
							childNode.Tag = tb.ID;
							dbNode.Nodes.Add(childNode);
							childNode.SelectedImageIndex = 1;
						}
					}
					databaseTree.Nodes.Add(dbNode);
				}
				catch{}
			}

			return true;
		}

		/// <summary>
		/// Runs only on the dialog's OK. It takes the server and connection from the dialog, fills
		/// the tree, and switches toolbar buttons and menu items to the connected state that
		/// Disconnect reverses. It then fills the status bar with server, workstation and license
		/// text.
		/// </summary>
		private void OpenConnect()
		{
			if(_conBox.ShowDialog(this) == DialogResult.OK)
			{
				_svr = _conBox.Server;
				cn = _conBox.Connection;
				if(this.GetDatabases())
				{
					ConnectButton.Enabled = false;
					DisconnectButton.Enabled = true;
					buildToFileButton.Enabled = true;
					buildButton.Enabled = true;

					menuItem2.Enabled = false;
					menuItem3.Enabled = true;
					menuItem4.Enabled = true;
					menuItem8.Enabled = true;

					leftStatusPanel.Text = cn.DataSource;
					statusBar1.ShowPanels = true;
					midPanel.Text = cn.WorkstationId;
					StatusBarPanel panel = new StatusBarPanel();
					panel.AutoSize = StatusBarPanelAutoSize.Contents;

					if( _license.Type == LicenseType.Trial ) 
					{ 
						// Example: with StartDate twelve days before today, ts.Days is 12 and the
						// panel reads "30 Day Trial - 18 Days Remaining".
						TimeSpan ts = DateTime.Today.Subtract( _license.StartDate ); 
					
						panel.Text = "30 Day Trial - " + (30 - ts.Days).ToString() + " Days Remaining"; 
					} 	

					if( _license.Type == LicenseType.Developer )     
					{               
						panel.Text = "Developer License - " + _license.Name;  
					}

					if( _license.Type == LicenseType.Enterprise ) 
					{ 			
						panel.Text = "Enterprise License"; 
					} 


					// The status bar starts with two panels, so the license panel is added on the
					// first connect only; later connects build a panel that is never added.
					if(statusBar1.Panels.Count < 3)
						statusBar1.Panels.Add(panel);

					Icon server = null;
					Icon client = null;
					// Icons come from an icons folder beside the executable; if either file fails
					// to load, neither icon is set.
					try
					{
						server = new Icon(Path.GetDirectoryName(Application.ExecutablePath) + "\\icons\\SERVER.ICO");
						client = new Icon(Path.GetDirectoryName(Application.ExecutablePath) + "\\icons\\CLIENT.ICO");
					}
					catch(Exception)
					{
						server = null;
						client = null;
					}
					if(server != null && client != null)
					{
						leftStatusPanel.Icon = server;
						midPanel.Icon = client;
					}
				}
			}
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			OpenConnect();
		}

		/// <summary>
		/// Handles BeforeCheck, so e.Node.Checked still holds the old state and each child is set
		/// to the inverse, which is the new state. Example: checking an unchecked database expands
		/// it and checks all its tables. A database without tables cannot be checked at all.
		/// Setting a child's Checked raises this event again, but table nodes have a parent and
		/// fall through unchanged.
		/// </summary>
		private void ItemChecked(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if(e.Node.Parent == null)
			{				
				if(e.Node.Nodes.Count > 0)
				{
					if(e.Node.Checked == false)
					{
						e.Node.Expand();
					}
					foreach(TreeNode tNode in e.Node.Nodes)
					{
						tNode.Checked = !e.Node.Checked;
					}
				}
				else
				{
					e.Cancel = true;
				}
				return;
			}
			
		}

		/// <summary>
		/// With build true the script is regenerated after the file is chosen, which may show the
		/// trial dialog; with false the current text box contents are saved. Closing the writer
		/// also closes the file stream.
		/// </summary>
		private void SaveScript(bool build)
		{
			SaveFileDialog fDlg = new SaveFileDialog();
			fDlg.Filter =  "sql files (*.sql)|*.sql|All files (*.*)|*.*";
			fDlg.FilterIndex = 0;
			fDlg.RestoreDirectory = true;
			if(fDlg.ShowDialog() == DialogResult.OK)
			{
				Stream stream;
				if((stream = fDlg.OpenFile()) != null)
				{
					string script;
					if(build == true)
						script = BuildScript();
					else
						script = richTextBox1.Text;
					StreamWriter writer = new StreamWriter(stream);
					writer.Write(script);
					writer.Close();
				}
			}
		}

		/// <summary>
		/// The returned type decides which formatting branch BuildInsertsForTable uses for a
		/// column. Datetime types map to string because the select already converts them to
		/// varchar. float and real become decimal, and bit and tinyint become Int16. bigint maps to
		/// Int64, which has no case in the formatting switch and so goes through its default
		/// branch. Unknown names map to Object.
		/// </summary>
		private System.Type GetSystemType(string strType)
		{
			/*Maps SQLServer Data Type to System Type for Datatable columns*/
			Type netType = null;

			switch(strType.ToLower())
			{
				case "varchar":netType = typeof(string);break;
				case "money":netType = typeof(decimal);break;
				case "smallmoney":netType = typeof(decimal);break;
				case "numeric":netType = typeof(decimal);break;
				case "decimal":netType = typeof(decimal);break;
				case "float":netType = typeof(decimal);break;
				case "real":netType = typeof(decimal);break;
				case "char":netType = typeof(string);break;
				case "datetime":netType = typeof(string);break;
				case "smalldatetime":netType = typeof(string);break;
				case "text":netType = typeof(string);break;
				case "nvarchar":netType = typeof(string);break;
				case "nchar":netType = typeof(string);break;
				case "ntext":netType = typeof(string);break;
				case "bit":netType = typeof(Int16);break;
				case "int":netType = typeof(Int32);break;
				case "bigint":netType = typeof(Int64);break;
				case "smallint":netType = typeof(Int16);break;
				case "tinyint":netType = typeof(Int16);break;
				case "image":netType = typeof(Byte[]);break;
				case "binary":netType = typeof(Byte[]);break;
				case "varbinary":netType = typeof(Byte[]);break;
				default:netType = typeof(Object);break;
            
			}
			return netType;
		}

		/// <summary>
		/// Creates one column per non-timestamp column, in table order, named like the select's
		/// output so Fill maps values by name. The upper-cased SQL type name is kept in
		/// ExtendedProperties["Datatype"] so string values can be given the N prefix later.
		/// </summary>
		private DataTable BuildDataTable(SQLDMO.Table table)
		{
			DataTable dt = new DataTable("Columns");
			/*Build Datatable from SQLDMO Table */
			DataColumn column;
			foreach(SQLDMO.Column col in table.Columns)
			{
				if(col.Datatype.ToUpper() != "TIMESTAMP")
				{
					column = new DataColumn(col.Name,GetSystemType(col.Datatype));
					column.ExtendedProperties["Datatype"] = col.Datatype.ToUpper();
					dt.Columns.Add(column);
				}
			}
			
			return dt;
		}

		/// <summary>
		/// Doubles closing brackets so a name stays inside [...]; for example a]b becomes a]]b.
		/// </summary>
		private static string EscapeName(string name)
		{
			return name.Replace("]", "]]");
		}

		/// <summary>
		/// Emits, in order: an optional use, a DROP and CREATE from SQLDMO, DELETE or TRUNCATE,
		/// identity_insert on, a header comment, one insert plus go per fetched row, and
		/// identity_insert off. The select list (sb2) and the insert column list (sb3) are built in
		/// parallel so each value lines up with its column.
		/// </summary>
		private StringBuilder BuildInsertsForTable(SQLDMO.Database database, SQLDMO.Table table)
		{
			bool identInsert = false;
			string identName = "";
			/*Are we scripting an identity column?*/
			foreach(SQLDMO.Column col in table.Columns)
			{
				if(col.Identity)
				{
					if(_opts.IdentInsert == true)
						identInsert = true;
					else
						identInsert = false;
					// Recorded even when IdentInsert is off, so the row loop can skip the identity
					// value.
					identName = col.Name;
					break;
				}
			}

			StringBuilder sb = new StringBuilder();
			/*Add a use statement for the proper database*/
			if(_opts.ScriptUses == true)
				sb.Append("use [" + database.Name + "]" + "\r" + "go" + "\r" + "\r");

			// SQLDMO produces the DROP text for the table; the Default type below produces its
			// CREATE text.
			if(_opts.DropTables == true)
				sb.Append( table.Script(SQLDMO.SQLDMO_SCRIPT_TYPE.SQLDMOScript_Drop,null,null,0));

			if(_opts.ScriptTables == true)
				sb.Append( table.Script(SQLDMO.SQLDMO_SCRIPT_TYPE.SQLDMOScript_Default,null,null,0));
				
			/*Are we deleting or truncating existing data?*/
			switch(_opts.ExistingData)
			{
				case OptionDialog.DeleteTrunc.Delete:
					sb.Append("\n\n" + "DELETE FROM ["+ table.Owner + "].[" + table.Name + "]\n");
					sb.Append("GO\n");
					break;
				case OptionDialog.DeleteTrunc.Truncate:
					sb.Append("\n\n" + "TRUNCATE TABLE ["+ table.Owner + "].[" + table.Name + "]\n");
					sb.Append("GO\n");
					break;
				
			}
			
			DataTable dt = BuildDataTable(table);

			// Turned on only when the table has an identity column and IdentInsert is set; the
			// matching off is written after the inserts.
			if(identInsert == true)
			{
				sb.Append("set identity_insert [" + table.Owner + "].[" + table.Name + "] on"
					+ "\r" + "go" + "\r" + "\r");
			}

			sb.Append("-- Building Inserts for " + table.Name + "\r"+"\r");
			/*Format an insert statement for the data*/
			StringBuilder sb1 = new StringBuilder();
			sb1.Append("select ");
			// Under a trial license Load forces this on with 100, giving for example "select top
			// 100 ...".
			if(_opts.LimitResults == true)
				sb1.Append("top " + _opts.MaxResults.ToString() + " ");
			StringBuilder sb2 = new StringBuilder();
			StringBuilder sb3 = new StringBuilder();
			// SQLDMO column collections are indexed from 1, hence the range 1 to Count.
			for(int i=1;i<=table.Columns.Count;i++)
			{
				if(table.Columns.Item(i).Datatype.ToUpper() != "TIMESTAMP")
				{
					if(table.Columns.Item(i).Identity == false || _opts.IdentInsert == true)
					{
						string conv;
						// Date columns are converted with the configured style and aliased back to
						// their own name, so Fill puts the text into the string DataTable column.
						if(table.Columns.Item(i).Datatype.ToUpper() == "DATETIME" ||
							table.Columns.Item(i).Datatype.ToUpper() == "SMALLDATETIME")
						{
							conv = "Convert(varchar(26), [" + EscapeName(table.Columns.Item(i).Name) + 
								"], " + _opts.DateFormat.ToString() + ") [" + EscapeName(table.Columns.Item(i).Name) + "]";
						}
						else
						{
							conv = "[" + EscapeName(table.Columns.Item(i).Name) + "]";
						}
						sb3.Append("[" + EscapeName(table.Columns.Item(i).Name) + "]");
						sb2.Append(conv);
						// A separator follows every column except the last index. If the last
						// column is skipped, the separator left by the previous one is trimmed
						// below.
						if(i < table.Columns.Count)
						{
							sb2.Append(", ");
							sb3.Append(", ");
						}

					}
					else
					{
						// Example: with IdentInsert off and an identity column last, the previous
						// entry's ", " is removed whole.
						if(table.Columns.Count == i)
						{
							sb2.Remove(sb2.Length - 2,2);
							sb3.Remove(sb3.Length - 2,2);
						}
					}
				}
				else if(i == table.Columns.Count)
				{
					// When the last column is a timestamp, only the comma at Length-2 is removed.
					// Example: "[Name], " becomes "[Name] ".
					if(sb2.Length > 1)
					{
						sb2 = sb2.Remove(sb2.Length - 2,1);
						sb3 = sb3.Remove(sb3.Length - 2,1);
					}
				}
			}
			// The select uses a three-part name with each part escaped, so it reads the right
			// database whatever database cn is set to.
			sb1.Append(sb2.ToString() + " from [" + EscapeName(database.Name) + "].[" + EscapeName(table.Owner) + "]" + 
				".[" + EscapeName(table.Name) + "]");
			/*Build datatable using sqldmo table*/
			SqlDataAdapter d = new SqlDataAdapter();
			// A SqlDataAdapter opens a closed connection for Fill and closes it again afterwards.
			d.SelectCommand = new SqlCommand(sb1.ToString(),cn);
			// On failure the message is shown and the method carries on with whatever rows dt
			// holds, so the table still gets its header and identity lines.
			try
			{
				d.Fill(dt);
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message,"Connection Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			// dt holds the identity column even when IdentInsert is off; the identName check below
			// skips it, so the values still match sb3.
			foreach(DataRow row in dt.Rows)
			{
				sb.Append("insert into " + "[" + table.Owner + "]" + ".[" + table.Name + "]" +
					" (" + sb3.ToString() + ")"  + " values(");
				foreach(DataColumn column in row.Table.Columns)
				{
					// Skips the identity value when IdentInsert is off; if that column is last,
					// the ", " already written is removed.
					if(column.ColumnName != identName ||  _opts.IdentInsert == true)
					{

					switch(column.DataType.ToString())
					{
						case "System.String":
						if(row[column] == DBNull.Value)
							sb.Append("NULL");
						else
						{
							/*nchar, nvarchar and ntext literals need the N prefix to keep their characters*/
							if(column.ExtendedProperties["Datatype"].ToString().StartsWith("N"))
								sb.Append("N");
							// Single quotes are doubled and the value trimmed; for example O'Brien
							// becomes 'O''Brien'. NCHAR, NVARCHAR and NTEXT values get the N
							// prefix.
							sb.Append("'" + row[column].ToString().Replace("'","''").Trim() + "'");
						}
						break;
						case "System.Int16":
						if(row[column] == DBNull.Value)
							sb.Append("NULL");
						else
							sb.Append(row[column].ToString());
						break;
						case "System.Int32":
						if(row[column] == DBNull.Value)
							sb.Append("NULL");
						else
							sb.Append(row[column].ToString());
						break;
						case "System.Decimal":
						if(row[column] == DBNull.Value)
							sb.Append("NULL");
						else
						{
							// ToString uses the current culture, so with ReplaceDecimal set a
							// value printed as 12,5 is written as 12.5.
							if(_opts.ReplaceDecimal == true)
								sb.Append(row[column].ToString().Replace(",","."));
							else
								sb.Append(row[column].ToString());
						}
						break;
						case "System.Byte[]":
						if(row[column] == DBNull.Value)
							sb.Append("NULL");
						else
						{
							// Each byte becomes two upper-case hex digits after 0x; for example
							// bytes 10 and 255 give 0x0AFF. An empty array appends nothing.
							Byte[] data = (Byte[])row[column];
							if(data.Length > 0)
							{
								sb.Append("0x");
								for(int index = 0; index < data.Length; index++)
								{
									byte item = data[index];
									sb.Append(item.ToString("X2"));
							
								}
							}
						}
						break;
						// Catches every type without a case, including Object and Int64, and
						// writes ToString in quotes.
						default:
						if(row[column] == DBNull.Value)
							sb.Append("NULL");
						else
							sb.Append("'" + row[column].ToString() + "'");
						break;
					}

						// A comma is written after every value except the one in the last
						// DataTable column.
						if(column.Ordinal + 1 < dt.Columns.Count)
							sb.Append(", ");
					}else if(column.Ordinal + 1 == dt.Columns.Count)
						sb.Remove(sb.Length-2,2);
				}
				// Each insert is closed and followed by its own go line.
				sb.Append(")" + "\r");
				sb.Append("go" + "\r");
			}
			if(identInsert == true)
				sb.Append("set identity_insert [" + table.Owner  + "].[" + table.Name + "]" + 
					" off" + "\r" + "go" + "\r" + "\r");
			

			return sb;
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			richTextBox1.Text = this.BuildScript();
		}

		/// <summary>
		/// Trial licenses see the DemoBox first. The header shows the Options author for Enterprise
		/// licenses and the license name otherwise. Comments are wrapped in a block comment.
		/// Constraint and trigger disabling come before all inserts and are undone after them, so
		/// rows can load in any table order without checks or triggers firing.
		/// </summary>
		private string BuildScript()
		{
			// Nag dialog
			if( _license.Type == LicenseType.Trial )
			{   
				DemoBox dForm = new DemoBox();            
				dForm.ShowDialog( this );
			}

			this.Cursor = Cursors.WaitCursor;
			StringBuilder sb = new StringBuilder();
			if( _license.Type == LicenseType.Enterprise )
				sb.Append("/********** Script Created By: " + _opts.Author + 
					" on " + DateTime.Today.ToShortDateString() +" *********/\n");
			else
				sb.Append("/********** Script Created By: " + _license.Name + 
					" on " + DateTime.Today.ToShortDateString() +" *********/\n");

			if(_opts.Comments.Length > 0)
			{
				string comment = _opts.Comments;
				comment = "/****************************************\n" + comment;
				comment = comment + "\n**************************************/\n\n";
				sb.Append(comment);
			}

			/*Are we removing constraints?*/
			if(_opts.RemoveConstraints == true)
			{
				sb.Append("exec sp_msforeachtable 'ALTER TABLE ? NOCHECK CONSTRAINT ALL'" +
					"\rGO\r\r");
			}

			/*Are we removing triggers?*/
			if(_opts.RemoveTriggers == true)
			{
				sb.Append("exec sp_msforeachtable 'ALTER TABLE ? DISABLE TRIGGER ALL'" + 
					"\rGO\r\r");
			}
			// Suppresses row-count messages for the many inserts; SET NOCOUNT OFF near the end
			// undoes it.
			sb.Append("SET NOCOUNT ON\r\r");

			// Every database node is visited. DROP and CREATE for a database are emitted only when
			// that database node is checked, and tables only when their own node is checked. A
			// table whose SQLDMO row count is zero gets a "--No data" comment instead of inserts.
			foreach(TreeNode dbNode in databaseTree.Nodes)
			{
				SQLDMO.Database db = (SQLDMO.Database)_svr.Databases.ItemByID((int)dbNode.Tag);
				if(dbNode.Checked && _opts.DropDatabases)
					sb.Append(db.Script(SQLDMO.SQLDMO_SCRIPT_TYPE.SQLDMOScript_Drop,null,0));
				if(dbNode.Checked && _opts.ScriptDatabases)
					sb.Append(db.Script(SQLDMO.SQLDMO_SCRIPT_TYPE.SQLDMOScript_Default,null,0));
				foreach(TreeNode tbNode in dbNode.Nodes)
				{
					SQLDMO.Table tb = (SQLDMO.Table)db.Tables.ItemByID((int)tbNode.Tag);
					if(tbNode.Checked)
					{
						if(tb.Rows > 0)
						{
							sb.Append(BuildInsertsForTable(db,tb).ToString());

							sb.Append("\r" + "\r");
						}
						else
						{
							sb.Append("--No data in " + tb.Name + "\r"+"\r");
						}
					}
				}
			}
			sb.Append("SET NOCOUNT OFF\r\r");
			/*Are we removing constraings?*/
			if(_opts.RemoveConstraints == true)
			{
				sb.Append("exec sp_msforeachtable 'ALTER TABLE ? CHECK CONSTRAINT ALL'" + 
					"\rGO\r\r");
			}
		
			/*Are we removing triggers?*/
			if(_opts.RemoveTriggers == true)
			{
				sb.Append("exec sp_msforeachtable 'ALTER TABLE ? ENABLE TRIGGER ALL'" + 
					"\rGO\r\r");
			}
			this.Cursor = Cursors.Default;

			return sb.ToString();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			this.SaveScript(true);
		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Uses the button's position in Buttons; separators sit at 2 and 7, so reordering
			// buttons in InitializeComponent means updating these numbers.
			switch(toolBar1.Buttons.IndexOf(e.Button))
			{
				case 0:
					OpenConnect();
					break;
				case 1:
					this.Disconnect();
					break;
				case 3:
					this.SaveScript(false);
					break;
				case 4:
					this.SaveScript(true);
					break;
				case 5:
					richTextBox1.Text = this.BuildScript();
					break;
				case 6:
						richTextBox1.Clear();
						break;
				case 8:
					// menuItem7_Click does not read its arguments, so null is passed.
					menuItem7_Click(sender, null);
					break;
				case 9:
					// Close raises Closing, which saves settings before the application exits.
					this.Close();
					this.Dispose();
					Application.Exit();
					break;
			}
		}

		/// <summary>
		/// Returns the controls to their pre-connect state, the reverse of what OpenConnect sets.
		/// </summary>
		private void Disconnect()
		{
			if(cn.State != ConnectionState.Closed)
				cn.Close();
			databaseTree.Nodes.Clear();
			statusBar1.ShowPanels = false;
			ConnectButton.Enabled = true;
			DisconnectButton.Enabled = false;
			buildToFileButton.Enabled = false;
			buildButton.Enabled = false;
			menuItem2.Enabled = true;
			menuItem3.Enabled = false;
			menuItem4.Enabled = false;
			menuItem8.Enabled = false;

		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			this.SaveScript(false);
		}

		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			this.Disconnect();
		}

		private void menuItem9_Click(object sender, System.EventArgs e)
		{			
			// Same exit path as the toolbar's last button: Closing saves settings first.
			this.Close();
			this.Dispose();
			Application.Exit();
		}

		/// <summary>
		/// Copies all fifteen settings into the dialog and back only on OK, so Cancel leaves _opts
		/// untouched. LimitResults and MaxResults map to the dialog's LimitRows and MaxRows.
		/// </summary>
		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			_optsDlg.ScriptTables = _opts.ScriptTables;
			_optsDlg.LimitRows = _opts.LimitResults;
			_optsDlg.MaxRows = _opts.MaxResults;
			_optsDlg.ScriptDatabases = _opts.ScriptDatabases;
			_optsDlg.ScriptUses = _opts.ScriptUses;
			_optsDlg.ExistingData = _opts.ExistingData;
			_optsDlg.Comments = _opts.Comments;
			_optsDlg.Author = _opts.Author;
			_optsDlg.IdentInsert = _opts.IdentInsert;
			_optsDlg.DropTables = _opts.DropTables;
			_optsDlg.DropDatabases = _opts.DropDatabases;
			_optsDlg.RemoveConstraints = _opts.RemoveConstraints;
			_optsDlg.RemoveTriggers = _opts.RemoveTriggers;
			_optsDlg.ReplaceDecimal = _opts.ReplaceDecimal;
			_optsDlg.DateFormat = _opts.DateFormat;

			if(_optsDlg.ShowDialog(this) == DialogResult.OK)
			{
				_opts.ScriptTables = _optsDlg.ScriptTables;
				_opts.LimitResults = _optsDlg.LimitRows;
				_opts.MaxResults = _optsDlg.MaxRows;
				_opts.ScriptDatabases = _optsDlg.ScriptDatabases;
				_opts.ScriptUses = _optsDlg.ScriptUses;
				_opts.ExistingData = _optsDlg.ExistingData;
				_opts.Comments = _optsDlg.Comments;
				_opts.Author = _optsDlg.Author;
				_opts.IdentInsert = _optsDlg.IdentInsert;
				_opts.DropTables = _optsDlg.DropTables;
				_opts.DropDatabases = _optsDlg.DropDatabases;
				_opts.RemoveConstraints = _optsDlg.RemoveConstraints;
				_opts.RemoveTriggers = _optsDlg.RemoveTriggers;
				_opts.ReplaceDecimal = _optsDlg.ReplaceDecimal;
				_opts.DateFormat = _optsDlg.DateFormat;
			}
		}

		private void menuItem11_Click(object sender, System.EventArgs e)
		{
			About aBox = new About();
			// The About box receives the license name through its _licensee field.
			aBox._licensee = _license.Name;
			aBox.ShowDialog(this);
		}

		private void menuItem12_Click(object sender, System.EventArgs e)
		{
			this.ShowRegistration();
		}

		private void ShowRegistration()
		{
			Register rBox = new Register();			
			rBox.ShowDialog(this);			
		}

		/// <summary>
		/// GetFileNames is read before the stream is opened with OpenOrCreate. On a first run the
		/// list is empty, so the freshly created empty file is never parsed. For each element whose
		/// name matches a setting, ReadString returns its text, which is parsed back into _opts.
		/// </summary>
		private void SqlDataScripter_Load(object sender, System.EventArgs e)
		{
			/* Laod User Settings */
			IsolatedStorageFile isfDefault = IsolatedStorageFile.GetUserStoreForDomain();
			string[] filenames = isfDefault.GetFileNames("options.xml");
			IsolatedStorageFileStream isfStream = new IsolatedStorageFileStream("options.xml",
				FileMode.OpenOrCreate,isfDefault);
			StreamReader reader = new StreamReader(isfStream);
			XmlTextReader xReader = new XmlTextReader(reader);
			// A null resolver keeps the reader from fetching external resources such as DTDs.
			xReader.XmlResolver = null;
			try
			{
				foreach(string file in filenames)
				{
					if(file == "options.xml")
					{
						while(xReader.Read())
						{
							switch(xReader.Name)
							{
								case "ScriptTables":
									_opts.ScriptTables = Boolean.Parse(xReader.ReadString());
									break;
								case "ScriptUses":
									_opts.ScriptUses = Boolean.Parse(xReader.ReadString());
									break;
								case "LimitRows":
									_opts.LimitResults = Boolean.Parse(xReader.ReadString());
									break;
								case "MaxRows":
									_opts.MaxResults = int.Parse(xReader.ReadString());
									break;
								case "ScriptDatabases":
									_opts.ScriptDatabases = Boolean.Parse(xReader.ReadString());
									break;
								case "ExistingData":
									_opts.ExistingData = (OptionDialog.DeleteTrunc)int.Parse(xReader.ReadString());
									break;
								case "Comments":
									_opts.Comments = xReader.ReadString();
									break;
								case "Author":
									_opts.Author = xReader.ReadString();
									break;
								case "IdentInsert":
									_opts.IdentInsert = Boolean.Parse(xReader.ReadString());
									break;
								case "DropTables":
									_opts.DropTables = Boolean.Parse(xReader.ReadString());
									break;
								case "DropDatabases":
									_opts.DropDatabases = Boolean.Parse(xReader.ReadString());
									break;
								case "RemoveConstraints":
									_opts.RemoveConstraints = Boolean.Parse(xReader.ReadString());
									break;
								case "RemoveTriggers":
									_opts.RemoveTriggers = Boolean.Parse(xReader.ReadString());
									break;
								case "ReplaceDecimal":
									_opts.ReplaceDecimal = Boolean.Parse(xReader.ReadString());
									break;
								case "DateFormat":
									_opts.DateFormat = int.Parse(xReader.ReadString());
									break;
							}
						}
					}
				}

				if( _license.Type == LicenseType.Enterprise )
				{
					_optsDlg.EnableAuthor = true;
				}
				else
				{
					_optsDlg.EnableAuthor = false;
				}


				// Trial licenses override the saved limit with 100 rows and disable the limit
				// control in the options dialog.
				if( _license.Type == LicenseType.Trial )
				{                
					_opts.LimitResults = true;
					_opts.MaxResults = 100;  
					_optsDlg.DisableLimitRows();				
				}                
				

				this.Text = this.Text + " - " + _license.Name;

				// The registration menu item is shown only for trial licenses.
				if( _license.Type != LicenseType.Trial  )
				{   
					menuItem12.Visible = false;
				}   

			}
			catch(Exception e1)
			{
				MessageBox.Show(e1.Message);
			}
			finally
			{
				xReader.Close();
				reader.Close();
				isfDefault.Close();
			}

			/*Set default author*/
			if(_optsDlg.Author == "")
			{
				_optsDlg.Author = _license.Name;
			}
			if(_opts.Author == "")
			{
				_opts.Author = _license.Name;
			}
		}

		/// <summary>
		/// FileMode.Create replaces the previous file. Each setting becomes a child of UserSettings
		/// under the names Load switches on; booleans are written as True or False, which
		/// Boolean.Parse reads back, and ExistingData as its integer enum value.
		/// </summary>
		private void FormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{

			/*Save User Settings*/
			IsolatedStorageFile isfDefault = IsolatedStorageFile.GetUserStoreForDomain();
			IsolatedStorageFileStream isfStream = new IsolatedStorageFileStream("options.xml",
				FileMode.Create,isfDefault);
			XmlTextWriter xWriter = new XmlTextWriter(isfStream,Encoding.UTF8);
			try
			{
				xWriter.Formatting = Formatting.Indented;
				xWriter.WriteStartDocument();
				xWriter.WriteStartElement("UserSettings");
				xWriter.WriteStartElement("ScriptTables");
				xWriter.WriteString(_opts.ScriptTables.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("ScriptUses");
				xWriter.WriteString(_opts.ScriptUses.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("LimitRows");
				xWriter.WriteString(_opts.LimitResults.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("MaxRows");
				xWriter.WriteString(_opts.MaxResults.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("ScriptDatabases");
				xWriter.WriteString(_opts.ScriptDatabases.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("ExistingData");
				xWriter.WriteString(((int)_opts.ExistingData).ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("Comments");
				xWriter.WriteString(_opts.Comments);
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("Author");
				xWriter.WriteString(_opts.Author);
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("IdentInsert");
				xWriter.WriteString(_opts.IdentInsert.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("DropTables");
				xWriter.WriteString(_opts.DropTables.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("DropDatabases");
				xWriter.WriteString(_opts.DropDatabases.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("RemoveConstraints");
				xWriter.WriteString(_opts.RemoveConstraints.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("RemoveTriggers");
				xWriter.WriteString(_opts.RemoveTriggers.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("ReplaceDecimal");
				xWriter.WriteString(_opts.ReplaceDecimal.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteStartElement("DateFormat");
				xWriter.WriteString(_opts.DateFormat.ToString());
				xWriter.WriteEndElement();
				xWriter.WriteEndElement();

			}
			catch(Exception e1)
			{
				MessageBox.Show(e1.Message);
			}
			finally
			{
				xWriter.Flush();
				xWriter.Close();
				isfStream.Close();
				isfDefault.Close();				
			}
		}

		private void helpMenuItem_Click(object sender, System.EventArgs e)
		{
			// The relative path resolves against the current working directory, not the executable
			// folder used for the icons.
			Help.ShowHelp(this,@".\Help\SQLDataScripter.chm");
		}

		private void copyMnuItem_Click(object sender, System.EventArgs e)
		{
			// Passing true keeps the copied text on the clipboard after the application exits.
			Clipboard.SetDataObject(this.richTextBox1.SelectedText,true);
		}

		private void cutMnuItem_Click(object sender, System.EventArgs e)
		{
			Clipboard.SetDataObject(this.richTextBox1.SelectedText,true);
			this.richTextBox1.SelectedText = "";
		}

		private void pasteMnuItem_Click(object sender, System.EventArgs e)
		{
			// Only string data is fetched; for non-text clipboard contents GetData returns null
			// and nothing is inserted.
			object text = Clipboard.GetDataObject().GetData(typeof(string));
			if(text != null)
				this.richTextBox1.SelectedText = text.ToString();
		}
	}
}

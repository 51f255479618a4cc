/*
 * Builds a modal options form for script generation, with settings spread over five tabs. A caller
 * sets properties before showing it and reads them after OK. Most properties read and write
 * control state directly instead of separate fields. The date format is the exception: it is kept
 * in _dateFormat and in step with ten radio buttons whose Tag strings hold format numbers. Event
 * handlers tie dependent controls together, such as drop options that are only enabled while the
 * matching script option is checked, and a row-count box that is only enabled while row limiting
 * is on.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace SQLDataScripter
{
	public class OptionDialog : System.Windows.Forms.Form
	{
		#region Member Variables
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage otherOptions;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.TabPage tableOptions;
		private System.Windows.Forms.TabPage database;
		private System.Windows.Forms.CheckBox limitRows;
		private System.Windows.Forms.TextBox maxRows;
		private System.Windows.Forms.CheckBox scriptDatabases;
		private System.Windows.Forms.CheckBox scriptUses;
		private System.Windows.Forms.GroupBox existingGroup;
		private System.Windows.Forms.RadioButton noDeleteRB;
		private System.Windows.Forms.RadioButton deleteRB;
		private System.Windows.Forms.RadioButton truncateRB;
		private System.Windows.Forms.TextBox commentsText;
		private System.Windows.Forms.Label commentsLabel;
		private System.Windows.Forms.TextBox authorText;
		private System.Windows.Forms.Label authorLabel;
		private System.Windows.Forms.CheckBox dropDBCB;
		private System.Windows.Forms.TabPage dataIntegrityOptions;
		private System.Windows.Forms.CheckBox removeConstraintsCB;
		private System.Windows.Forms.CheckBox removeTriggersCB;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox replaceCommaCB;
		private System.Windows.Forms.TabPage dateOpts;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton radioButton3;
		private System.Windows.Forms.RadioButton radioButton7;
		private System.Windows.Forms.RadioButton radioButton8;
		private System.Windows.Forms.RadioButton radioButton10;
		private System.Windows.Forms.RadioButton radioButton11;
		private System.Windows.Forms.RadioButton radioButton14;
		private System.Windows.Forms.RadioButton radioButton15;
		private System.Windows.Forms.RadioButton radioButton16;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox identInsertCk;
		private System.Windows.Forms.CheckBox scriptTableCheck;
		private System.Windows.Forms.CheckBox dropTablesCB;
		private System.Windows.Forms.GroupBox groupBox5;

		/// <summary>
		/// Values accepted and returned by ExistingData, one for each radio button in the Existing
		/// Data group.
		/// </summary>
		public enum DeleteTrunc
		{
			None,
			Delete,
			Truncate
		};
		private bool _scriptTables;
		/// <summary>
		/// Last format number stored through DateFormat; it starts at 0, which no radio Tag
		/// carries, so no date radio is checked until a format is set.
		/// </summary>
		private int _dateFormat;
		/// <summary>
		/// The date-format radio buttons that SetDateFormat searches by Tag.
		/// </summary>
		private ArrayList radioButtons;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Public Constructors
		/// <summary>
		/// InitializeComponent must run first because it creates the radio buttons; listing them
		/// earlier would store nulls.
		/// </summary>
		public OptionDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			radioButtons = new ArrayList(18);
			radioButtons.Add(this.radioButton1);
			radioButtons.Add(this.radioButton2);
			radioButtons.Add(this.radioButton3);
			radioButtons.Add(this.radioButton7);
			radioButtons.Add(this.radioButton8);
			radioButtons.Add(this.radioButton10);
			radioButtons.Add(this.radioButton11);
			radioButtons.Add(this.radioButton14);
			radioButtons.Add(this.radioButton15);
			radioButtons.Add(this.radioButton16);
		}

		/// <summary>
		/// Forces row limiting on at 100 rows and locks it. Checking the box raises
		/// limitRows_CheckedChanged, which enables the count box, so the box stays enabled but
		/// read-only.
		/// </summary>
		public void DisableLimitRows()
		{
			limitRows.Checked = true;
			limitRows.CheckState = CheckState.Checked;
			MaxRows = 100;
			this.limitRows.Enabled = false;
			this.maxRows.ReadOnly = true;
		}

		#endregion

		#region Public Properties
		public int DateFormat
		{
			get { return _dateFormat; }
			// SetDateFormat runs before _dateFormat is assigned. Checking a radio re-enters this
			// setter through dateFormat_CheckedChanged; that inner call finds the button already
			// checked and stops, and _dateFormat ends as value.
			set
			{
				if (value != _dateFormat)
					SetDateFormat(value);
				_dateFormat = value;
			}
		}
		
		/// <summary>
		/// Write-only; the author box starts disabled, so a caller must enable it before it can be
		/// edited.
		/// </summary>
		public bool EnableAuthor
		{
			set { this.authorText.Enabled = value; }
		}
	
		public string Author
		{
			get { return this.authorText.Text; }
			set { this.authorText.Text = value; }
		}

		public DeleteTrunc ExistingData
		{
			get
			{
				// Truncate is returned whenever neither of the first two buttons is checked.
				if (this.noDeleteRB.Checked)
					return DeleteTrunc.None;
				else if (this.deleteRB.Checked)
					return DeleteTrunc.Delete;
				else
					return DeleteTrunc.Truncate;
			}
			set
			{
				switch (value)
				{
					case DeleteTrunc.None:
						this.noDeleteRB.Checked = true;
						this.deleteRB.Checked = false;
						this.truncateRB.Checked = false;
						break;
					case DeleteTrunc.Delete:
						this.deleteRB.Checked = true;
						this.truncateRB.Checked = false;
						this.noDeleteRB.Checked = false;
						break;
					case DeleteTrunc.Truncate:
						this.truncateRB.Checked = true;
						this.noDeleteRB.Checked = false;
						this.deleteRB.Checked = false;
						break;
					// An integer cast to DeleteTrunc outside the three names is treated as None.
					default:
						this.noDeleteRB.Checked = true;
						this.deleteRB.Checked = false;
						this.truncateRB.Checked = false;
						break;
				}
			}
		}
		public bool RemoveTriggers
		{
			get { return removeTriggersCB.Checked; }
			set { removeTriggersCB.Checked = value; }
		}

		public bool ReplaceDecimal
		{
			get { return replaceCommaCB.Checked; }
			set { replaceCommaCB.Checked = value; }
		}

		public bool RemoveConstraints
		{
			get { return removeConstraintsCB.Checked; }
			set { removeConstraintsCB.Checked = value; }
		}

		public bool ScriptTables
		{
			get { return this.scriptTableCheck.Checked; }
			set { this.scriptTableCheck.Checked = value; }
		}

		public bool DropTables
		{
			get { return this.dropTablesCB.Checked; }
			set { this.dropTablesCB.Checked = value; }
		}

		public bool DropDatabases
		{
			get { return this.dropDBCB.Checked; }
			set { this.dropDBCB.Checked = value; }
		}

		public bool ScriptDatabases
		{
			get { return this.scriptDatabases.Checked; }
			set { this.scriptDatabases.Checked = value; }
		}

		public bool ScriptUses
		{
			get { return this.scriptUses.Checked; }
			set { this.scriptUses.Checked = value; }
		}

		public bool LimitRows
		{
			get { return this.limitRows.Checked; }
			set { this.limitRows.Checked = value; }
		}

		/// <summary>
		/// The text is parsed on every read, so reading throws if it is not a valid Int32. The key
		/// and Leave handlers below keep it mostly digits and non-empty.
		/// </summary>
		public int MaxRows
		{
			get { return int.Parse(this.maxRows.Text); }
			set { this.maxRows.Text = value.ToString(); }
		}

		public string Comments
		{
			get { return this.commentsText.Text; }
			set { this.commentsText.Text = value; }
		}

		public bool IdentInsert
		{
			get { return this.identInsertCk.Checked; }
			set { this.identInsertCk.Checked = value; }
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Design Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OptionDialog));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tableOptions = new System.Windows.Forms.TabPage();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.identInsertCk = new System.Windows.Forms.CheckBox();
			this.scriptTableCheck = new System.Windows.Forms.CheckBox();
			this.dropTablesCB = new System.Windows.Forms.CheckBox();
			this.existingGroup = new System.Windows.Forms.GroupBox();
			this.truncateRB = new System.Windows.Forms.RadioButton();
			this.deleteRB = new System.Windows.Forms.RadioButton();
			this.noDeleteRB = new System.Windows.Forms.RadioButton();
			this.database = new System.Windows.Forms.TabPage();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.dropDBCB = new System.Windows.Forms.CheckBox();
			this.scriptUses = new System.Windows.Forms.CheckBox();
			this.scriptDatabases = new System.Windows.Forms.CheckBox();
			this.dataIntegrityOptions = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.replaceCommaCB = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.removeConstraintsCB = new System.Windows.Forms.CheckBox();
			this.removeTriggersCB = new System.Windows.Forms.CheckBox();
			this.dateOpts = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.radioButton16 = new System.Windows.Forms.RadioButton();
			this.radioButton15 = new System.Windows.Forms.RadioButton();
			this.radioButton14 = new System.Windows.Forms.RadioButton();
			this.radioButton11 = new System.Windows.Forms.RadioButton();
			this.radioButton10 = new System.Windows.Forms.RadioButton();
			this.radioButton8 = new System.Windows.Forms.RadioButton();
			this.radioButton7 = new System.Windows.Forms.RadioButton();
			this.radioButton3 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.otherOptions = new System.Windows.Forms.TabPage();
			this.authorLabel = new System.Windows.Forms.Label();
			this.authorText = new System.Windows.Forms.TextBox();
			this.commentsLabel = new System.Windows.Forms.Label();
			this.commentsText = new System.Windows.Forms.TextBox();
			this.maxRows = new System.Windows.Forms.TextBox();
			this.limitRows = new System.Windows.Forms.CheckBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tableOptions.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.existingGroup.SuspendLayout();
			this.database.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.dataIntegrityOptions.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.dateOpts.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.otherOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.tableOptions,
																					  this.database,
																					  this.dataIntegrityOptions,
																					  this.dateOpts,
																					  this.otherOptions});
			this.tabControl1.Location = new System.Drawing.Point(8, 16);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(480, 280);
			this.tabControl1.TabIndex = 0;
			// 
			// tableOptions
			// 
			this.tableOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.groupBox4,
																					   this.existingGroup});
			this.tableOptions.Location = new System.Drawing.Point(4, 22);
			this.tableOptions.Name = "tableOptions";
			this.tableOptions.Size = new System.Drawing.Size(472, 254);
			this.tableOptions.TabIndex = 0;
			this.tableOptions.Text = "Tables";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.identInsertCk,
																					this.scriptTableCheck,
																					this.dropTablesCB});
			this.groupBox4.Location = new System.Drawing.Point(8, 16);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(456, 104);
			this.groupBox4.TabIndex = 4;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Table Options";
			// 
			// identInsertCk
			// 
			this.identInsertCk.Checked = true;
			this.identInsertCk.CheckState = System.Windows.Forms.CheckState.Checked;
			this.identInsertCk.Location = new System.Drawing.Point(8, 72);
			this.identInsertCk.Name = "identInsertCk";
			this.identInsertCk.Size = new System.Drawing.Size(240, 24);
			this.identInsertCk.TabIndex = 2;
			this.identInsertCk.Text = "Set Identity Insert On";
			// 
			// scriptTableCheck
			// 
			this.scriptTableCheck.Location = new System.Drawing.Point(8, 24);
			this.scriptTableCheck.Name = "scriptTableCheck";
			this.scriptTableCheck.Size = new System.Drawing.Size(240, 24);
			this.scriptTableCheck.TabIndex = 0;
			this.scriptTableCheck.Text = "Script Table DDL";
			this.scriptTableCheck.CheckedChanged += new System.EventHandler(this.scriptTableCheck_CheckedChanged);
			// 
			// dropTablesCB
			// 
			this.dropTablesCB.Enabled = false;
			this.dropTablesCB.Location = new System.Drawing.Point(8, 48);
			this.dropTablesCB.Name = "dropTablesCB";
			this.dropTablesCB.Size = new System.Drawing.Size(248, 24);
			this.dropTablesCB.TabIndex = 3;
			this.dropTablesCB.Text = "Drop Tables";
			// 
			// existingGroup
			// 
			this.existingGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.truncateRB,
																						this.deleteRB,
																						this.noDeleteRB});
			this.existingGroup.Location = new System.Drawing.Point(8, 136);
			this.existingGroup.Name = "existingGroup";
			this.existingGroup.Size = new System.Drawing.Size(456, 96);
			this.existingGroup.TabIndex = 1;
			this.existingGroup.TabStop = false;
			this.existingGroup.Text = "Existing Data";
			// 
			// truncateRB
			// 
			this.truncateRB.Location = new System.Drawing.Point(8, 64);
			this.truncateRB.Name = "truncateRB";
			this.truncateRB.Size = new System.Drawing.Size(184, 24);
			this.truncateRB.TabIndex = 2;
			this.truncateRB.Text = "Include Truncate Statements";
			// 
			// deleteRB
			// 
			this.deleteRB.Location = new System.Drawing.Point(8, 40);
			this.deleteRB.Name = "deleteRB";
			this.deleteRB.Size = new System.Drawing.Size(176, 24);
			this.deleteRB.TabIndex = 1;
			this.deleteRB.Text = "Include Delete Statements";
			// 
			// noDeleteRB
			// 
			this.noDeleteRB.Checked = true;
			this.noDeleteRB.Location = new System.Drawing.Point(8, 16);
			this.noDeleteRB.Name = "noDeleteRB";
			this.noDeleteRB.Size = new System.Drawing.Size(176, 24);
			this.noDeleteRB.TabIndex = 0;
			this.noDeleteRB.TabStop = true;
			this.noDeleteRB.Text = "No Delete/Trucate Statements";
			// 
			// database
			// 
			this.database.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.groupBox5});
			this.database.Location = new System.Drawing.Point(4, 22);
			this.database.Name = "database";
			this.database.Size = new System.Drawing.Size(472, 254);
			this.database.TabIndex = 2;
			this.database.Text = "Database";
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.dropDBCB,
																					this.scriptUses,
																					this.scriptDatabases});
			this.groupBox5.Location = new System.Drawing.Point(8, 16);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(456, 112);
			this.groupBox5.TabIndex = 3;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Database Options";
			// 
			// dropDBCB
			// 
			this.dropDBCB.Enabled = false;
			this.dropDBCB.Location = new System.Drawing.Point(8, 48);
			this.dropDBCB.Name = "dropDBCB";
			this.dropDBCB.Size = new System.Drawing.Size(192, 24);
			this.dropDBCB.TabIndex = 2;
			this.dropDBCB.Text = "Drop Databases";
			// 
			// scriptUses
			// 
			this.scriptUses.Checked = true;
			this.scriptUses.CheckState = System.Windows.Forms.CheckState.Checked;
			this.scriptUses.Location = new System.Drawing.Point(8, 72);
			this.scriptUses.Name = "scriptUses";
			this.scriptUses.Size = new System.Drawing.Size(232, 24);
			this.scriptUses.TabIndex = 1;
			this.scriptUses.Text = "Script Use [Database] Statements";
			// 
			// scriptDatabases
			// 
			this.scriptDatabases.Location = new System.Drawing.Point(8, 24);
			this.scriptDatabases.Name = "scriptDatabases";
			this.scriptDatabases.Size = new System.Drawing.Size(152, 24);
			this.scriptDatabases.TabIndex = 0;
			this.scriptDatabases.Text = "Script Database DDL";
			this.scriptDatabases.CheckedChanged += new System.EventHandler(this.ScriptDBCheckChanged);
			// 
			// dataIntegrityOptions
			// 
			this.dataIntegrityOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																							   this.groupBox2,
																							   this.groupBox1});
			this.dataIntegrityOptions.Location = new System.Drawing.Point(4, 22);
			this.dataIntegrityOptions.Name = "dataIntegrityOptions";
			this.dataIntegrityOptions.Size = new System.Drawing.Size(472, 254);
			this.dataIntegrityOptions.TabIndex = 3;
			this.dataIntegrityOptions.Text = "Data";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.replaceCommaCB});
			this.groupBox2.Location = new System.Drawing.Point(8, 136);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(456, 100);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Data Format";
			// 
			// replaceCommaCB
			// 
			this.replaceCommaCB.Location = new System.Drawing.Point(8, 16);
			this.replaceCommaCB.Name = "replaceCommaCB";
			this.replaceCommaCB.Size = new System.Drawing.Size(296, 24);
			this.replaceCommaCB.TabIndex = 0;
			this.replaceCommaCB.Text = "Replace comma as decimal separator ";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.removeConstraintsCB,
																					this.removeTriggersCB});
			this.groupBox1.Location = new System.Drawing.Point(8, 24);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(456, 100);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Data Integrity";
			// 
			// removeConstraintsCB
			// 
			this.removeConstraintsCB.Checked = true;
			this.removeConstraintsCB.CheckState = System.Windows.Forms.CheckState.Checked;
			this.removeConstraintsCB.Location = new System.Drawing.Point(8, 24);
			this.removeConstraintsCB.Name = "removeConstraintsCB";
			this.removeConstraintsCB.Size = new System.Drawing.Size(272, 24);
			this.removeConstraintsCB.TabIndex = 0;
			this.removeConstraintsCB.Text = "Disable Constraints";
			// 
			// removeTriggersCB
			// 
			this.removeTriggersCB.Location = new System.Drawing.Point(8, 56);
			this.removeTriggersCB.Name = "removeTriggersCB";
			this.removeTriggersCB.Size = new System.Drawing.Size(264, 24);
			this.removeTriggersCB.TabIndex = 1;
			this.removeTriggersCB.Text = "Disable Triggers";
			// 
			// dateOpts
			// 
			this.dateOpts.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.groupBox3});
			this.dateOpts.Location = new System.Drawing.Point(4, 22);
			this.dateOpts.Name = "dateOpts";
			this.dateOpts.Size = new System.Drawing.Size(472, 254);
			this.dateOpts.TabIndex = 4;
			this.dateOpts.Text = "Dates";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.radioButton16,
																					this.radioButton15,
																					this.radioButton14,
																					this.radioButton11,
																					this.radioButton10,
																					this.radioButton8,
																					this.radioButton7,
																					this.radioButton3,
																					this.radioButton1,
																					this.radioButton2});
			this.groupBox3.Location = new System.Drawing.Point(8, 8);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(456, 240);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Date Format";
			// 
			// radioButton16
			// 
			this.radioButton16.Location = new System.Drawing.Point(208, 88);
			this.radioButton16.Name = "radioButton16";
			this.radioButton16.Size = new System.Drawing.Size(240, 24);
			this.radioButton16.TabIndex = 16;
			this.radioButton16.Tag = "126";
			this.radioButton16.Text = "yyyy-mm-dd Thh:mm:ss:mmm(no spaces)";
			this.radioButton16.CheckedChanged += new System.EventHandler(this.dateFormat_CheckedChanged);
			// 
			// radioButton15
			// 
			this.radioButton15.Location = new System.Drawing.Point(208, 112);
			this.radioButton15.Name = "radioButton15";
			this.radioButton15.Size = new System.Drawing.Size(192, 24);
			this.radioButton15.TabIndex = 15;
			this.radioButton15.Tag = "121";
			this.radioButton15.Text = "yyyy-mm-dd hh:mi:ss.mmm(24h)";
			this.radioButton15.CheckedChanged += new System.EventHandler(this.dateFormat_CheckedChanged);
			// 
			// radioButton14
			// 
			this.radioButton14.Location = new System.Drawing.Point(8, 112);
			this.radioButton14.Name = "radioButton14";
			this.radioButton14.Size = new System.Drawing.Size(176, 24);
			this.radioButton14.TabIndex = 13;
			this.radioButton14.Tag = "120";
			this.radioButton14.Text = "yyyy-mm-dd hh:mi:ss(24h)";
			this.radioButton14.CheckedChanged += new System.EventHandler(this.dateFormat_CheckedChanged);
			// 
			// radioButton11
			// 
			this.radioButton11.Location = new System.Drawing.Point(8, 64);
			this.radioButton11.Name = "radioButton11";
			this.radioButton11.TabIndex = 9;
			this.radioButton11.Tag = "111";
			this.radioButton11.Text = "yy/mm/dd";
			this.radioButton11.CheckedChanged += new System.EventHandler(this.dateFormat_CheckedChanged);
			// 
			// radioButton10
			// 
			this.radioButton10.Location = new System.Drawing.Point(208, 64);
			this.radioButton10.Name = "radioButton10";
			this.radioButton10.TabIndex = 8;
			this.radioButton10.Tag = "110";
			this.radioButton10.Text = "mm-dd-yy";
			this.radioButton10.CheckedChanged += new System.EventHandler(this.dateFormat_CheckedChanged);
			// 
			// radioButton8
			// 
			this.radioButton8.Location = new System.Drawing.Point(8, 40);
			this.radioButton8.Name = "radioButton8";
			this.radioButton8.TabIndex = 7;
			this.radioButton8.Tag = "107";
			this.radioButton8.Text = "Mon dd, yy";
			this.radioButton8.CheckedChanged += new System.EventHandler(this.dateFormat_CheckedChanged);
			// 
			// radioButton7
			// 
			this.radioButton7.Location = new System.Drawing.Point(208, 40);
			this.radioButton7.Name = "radioButton7";
			this.radioButton7.TabIndex = 6;
			this.radioButton7.Tag = "106";
			this.radioButton7.Text = "dd mon yy";
			this.radioButton7.CheckedChanged += new System.EventHandler(this.dateFormat_CheckedChanged);
			// 
			// radioButton3
			// 
			this.radioButton3.Location = new System.Drawing.Point(208, 16);
			this.radioButton3.Name = "radioButton3";
			this.radioButton3.TabIndex = 2;
			this.radioButton3.Tag = "102";
			this.radioButton3.Text = "yy.mm.dd";
			this.radioButton3.CheckedChanged += new System.EventHandler(this.dateFormat_CheckedChanged);
			// 
			// radioButton1
			// 
			this.radioButton1.Location = new System.Drawing.Point(8, 88);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(176, 24);
			this.radioButton1.TabIndex = 11;
			this.radioButton1.Tag = "100";
			this.radioButton1.Text = "mon dd yyyy hh:miAM (or PM)";
			this.radioButton1.CheckedChanged += new System.EventHandler(this.dateFormat_CheckedChanged);
			// 
			// radioButton2
			// 
			this.radioButton2.Location = new System.Drawing.Point(8, 16);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(112, 24);
			this.radioButton2.TabIndex = 1;
			this.radioButton2.Tag = "101";
			this.radioButton2.Text = "mm/dd/yy";
			this.radioButton2.CheckedChanged += new System.EventHandler(this.dateFormat_CheckedChanged);
			// 
			// otherOptions
			// 
			this.otherOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.authorLabel,
																					   this.authorText,
																					   this.commentsLabel,
																					   this.commentsText,
																					   this.maxRows,
																					   this.limitRows});
			this.otherOptions.Location = new System.Drawing.Point(4, 22);
			this.otherOptions.Name = "otherOptions";
			this.otherOptions.Size = new System.Drawing.Size(472, 254);
			this.otherOptions.TabIndex = 1;
			this.otherOptions.Text = "Other";
			// 
			// authorLabel
			// 
			this.authorLabel.Location = new System.Drawing.Point(8, 176);
			this.authorLabel.Name = "authorLabel";
			this.authorLabel.Size = new System.Drawing.Size(48, 23);
			this.authorLabel.TabIndex = 5;
			this.authorLabel.Text = "Author:";
			// 
			// authorText
			// 
			this.authorText.Enabled = false;
			this.authorText.Location = new System.Drawing.Point(56, 176);
			this.authorText.Name = "authorText";
			this.authorText.Size = new System.Drawing.Size(400, 20);
			this.authorText.TabIndex = 4;
			this.authorText.Text = "";
			// 
			// commentsLabel
			// 
			this.commentsLabel.Location = new System.Drawing.Point(8, 72);
			this.commentsLabel.Name = "commentsLabel";
			this.commentsLabel.TabIndex = 3;
			this.commentsLabel.Text = "Comments:";
			// 
			// commentsText
			// 
			this.commentsText.Location = new System.Drawing.Point(8, 96);
			this.commentsText.Multiline = true;
			this.commentsText.Name = "commentsText";
			this.commentsText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.commentsText.Size = new System.Drawing.Size(456, 64);
			this.commentsText.TabIndex = 2;
			this.commentsText.Text = "";
			// 
			// maxRows
			// 
			this.maxRows.Enabled = false;
			this.maxRows.Location = new System.Drawing.Point(160, 8);
			this.maxRows.MaxLength = 11;
			this.maxRows.Name = "maxRows";
			this.maxRows.Size = new System.Drawing.Size(96, 20);
			this.maxRows.TabIndex = 1;
			this.maxRows.Text = "100";
			this.maxRows.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ValidateNumber);
			this.maxRows.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ValidateNumber);
			this.maxRows.Leave += new System.EventHandler(this.ValidateNumber);
			// 
			// limitRows
			// 
			this.limitRows.Location = new System.Drawing.Point(8, 8);
			this.limitRows.Name = "limitRows";
			this.limitRows.Size = new System.Drawing.Size(152, 24);
			this.limitRows.TabIndex = 0;
			this.limitRows.Text = "Limit max rows to script";
			this.limitRows.CheckedChanged += new System.EventHandler(this.limitRows_CheckedChanged);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(320, 304);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(400, 304);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			// 
			// OptionDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(496, 342);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cancelButton,
																		  this.okButton,
																		  this.tabControl1});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "OptionDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.Load += new System.EventHandler(this.OptionDialog_Load);
			this.VisibleChanged += new System.EventHandler(this.ResetTab);
			this.tabControl1.ResumeLayout(false);
			this.tableOptions.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.existingGroup.ResumeLayout(false);
			this.database.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.dataIntegrityOptions.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.dateOpts.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.otherOptions.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Events
		/// <summary>
		/// Drop Tables is only offered while table DDL is scripted, and unchecking also clears it
		/// so an earlier drop choice is not kept.
		/// </summary>
		private void scriptTableCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox ckBox = (CheckBox)sender;
			_scriptTables = ckBox.Checked;
			dropTablesCB.Enabled = ckBox.Checked;
			if (!ckBox.Checked)
				dropTablesCB.Checked = false;
		}

		/// <summary>
		/// The row-count box is editable only while limiting is on.
		/// </summary>
		private void limitRows_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox ckBox = (CheckBox)sender;
			maxRows.Enabled = ckBox.Checked;
		}

		/// <summary>
		/// The dialog closes through the button's DialogResult of OK, so this handler adds nothing.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Compares each Tag, parsed from text such as "120", with id. If nothing matches, for
		/// example 999, the radios are left as they are while DateFormat still stores 999.
		/// </summary>
		private void SetDateFormat(int id)
		{
			foreach (RadioButton rb in radioButtons)
				if (int.Parse(rb.Tag.ToString()) == id)
				{
					if (!rb.Checked)
						rb.Checked = true;
					break;
				}
		}

		/// <summary>
		/// Aligns the count box's enabled state with the checkbox when the form loads.
		/// </summary>
		private void OptionDialog_Load(object sender, System.EventArgs e)
		{
			this.maxRows.Enabled = this.limitRows.Checked;
		}

		/// <summary>
		/// Editing and navigation keys are left unhandled so they keep working; filtering of typed
		/// characters happens in the KeyPress overload.
		/// </summary>
		private void ValidateNumber(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Back:
					e.Handled = false;
					break;
				case Keys.Delete:
					e.Handled = false;
					break;
				case Keys.Left:
					e.Handled = false;
					break;
				case Keys.Right:
					e.Handled = false;
					break;
				case Keys.Tab:
					e.Handled = false;
					break;
				case Keys.Up:
					break;
			}
		}

		/// <summary>
		/// Runs on both showing and hiding, so the dialog always reopens on the Tables tab.
		/// </summary>
		private void ResetTab(object sender, System.EventArgs e)
		{
			this.tabControl1.SelectedIndex = 0;
		}

		/// <summary>
		/// Fires for both the button being unchecked and the one being checked. The unchecked one
		/// carries the current number, so its call changes nothing, and the checked one's call
		/// stores the new number.
		/// </summary>
		private void dateFormat_CheckedChanged(object sender, System.EventArgs e)
		{
			RadioButton rb = (RadioButton)sender;
			this.DateFormat = int.Parse(rb.Tag.ToString());
		}

		/// <summary>
		/// Same pattern as for tables: Drop Databases is enabled only with database DDL, and it is
		/// cleared when that is unchecked.
		/// </summary>
		private void ScriptDBCheckChanged(object sender, System.EventArgs e)
		{
			CheckBox ckBox = (CheckBox)sender;
			dropDBCB.Enabled = ckBox.Checked;
			if (!ckBox.Checked)
				dropDBCB.Checked = false;
		}

		/// <summary>
		/// On leaving the box, empty text is refilled with "100" so MaxRows can parse it.
		/// </summary>
		private void ValidateNumber(object sender, System.EventArgs e)
		{
			if (maxRows.Text.Length < 1)
				maxRows.Text = "100";
		}

		/// <summary>
		/// Digits pass. Letters, punctuation such as '-', symbols such as '+' and spaces are
		/// blocked. Control characters such as backspace fall in none of these groups and pass
		/// through.
		/// </summary>
		private void ValidateNumber(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{

			if (char.IsDigit(e.KeyChar))
			{
				e.Handled = false;
				return;
			}
			if (char.IsLetter(e.KeyChar) || char.IsPunctuation(e.KeyChar) || char.IsSymbol(e.KeyChar) || char.IsSeparator(e.KeyChar))
				e.Handled = true; 
		}

		#endregion

	}
}

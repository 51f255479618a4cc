/*
 * These end-to-end tests connect the main window, check the scripter_test database node,
 * optionally change the Options dialog, and compare the generated script or saved file with exact
 * expected strings. Build wraps that sequence and returns the script window's text, either after a
 * default build or after the build steps a test passes in. The expected strings fix the exact mix
 * of \r, \n and \r\n line ends, so any change to the output format must be matched here. Other
 * tests cover tree checking, file output and Disconnect.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SQLDataScripter;
using Xunit;

public class ScriptTests
{
	// Connects, checks scripter_test, sets options in the Options dialog, builds and returns the script window's text.
	static string Build(Action<Form> options = null, Action<SqlDataScripter> build = null)
	{
		string script = null;
		Ui.Data();
		Ui.Run(() =>
		{
			Ui.ClearOptions();
			SqlDataScripter form = Ui.Connected();
			// Single fails the test at once if scripter_test is missing from the tree or appears
			// twice.
			Tree(form).Nodes.Cast<TreeNode>().Single(n => n.Text == "scripter_test").Checked = true;
			if (options != null)
			{
				Ui.When(dialog => { options(dialog); Ui.Click(dialog, "okButton"); });
				Ui.Menu(form, "menuItem7");
			}
			// Without custom steps, the trial notice is answered with OK and menuItem3 builds into
			// the script window.
			if (build == null) { Demo(); Ui.Menu(form, "menuItem3"); } else build(form);
			script = Ui.Get<RichTextBox>(form, "richTextBox1").Text;
			form.Close();
		});
		return script;
	}

	static void Demo() => Ui.When(demo => Ui.Click(demo, "okButton"));
	static TreeView Tree(Form form) => Ui.Get<TreeView>(form, "databaseTree");
	static void Check(Form dialog, string name, bool value) => ((CheckBox)Ui.Find(dialog, name)).Checked = value;

	// Fills in the Save dialog with a new file's name and returns it.
	static string SaveAs(Form dialog)
	{
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sql");
		Control[] all = Descendants(dialog);
		// The file name goes into the editable (DropDown) combo box, and the Save button is found
		// by its text with any & accelerator removed.
		all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
		all.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
		return file;
	}

	/// <summary>
	/// This gives a depth-first list of every control below c, each followed by its own
	/// descendants; c itself is not included.
	/// </summary>
	static Control[] Descendants(Control c) => c.Controls.Cast<Control>().SelectMany(d => new[] { d }.Concat(Descendants(d))).ToArray();

	[Fact]
	public void CheckingADatabaseChecksItsTablesAndAnEmptyOneCannotBeChecked()
	{
		Ui.Data();
		Ui.Run(() =>
		{
			SqlDataScripter form = Ui.Connected();
			TreeNode test = Tree(form).Nodes.Cast<TreeNode>().Single(n => n.Text == "scripter_test");
			test.Checked = true;
			// Checking a database node must expand it and check each table, and unchecking must
			// clear them again. scripter_none, which has no tables, must refuse the check.
			Assert.True(test.IsExpanded);
			Assert.All(test.Nodes.Cast<TreeNode>(), n => Assert.True(n.Checked));
			test.Checked = false;
			Assert.All(test.Nodes.Cast<TreeNode>(), n => Assert.False(n.Checked));
			TreeNode none = Tree(form).Nodes.Cast<TreeNode>().Single(n => n.Text == "scripter_none");
			none.Checked = true;
			Assert.False(none.Checked);
			form.Close();
		});
	}

	[Fact]
	public void BuildScriptWritesTheInsertsOfTheCheckedTables()
	{
		string script = Build();
		// The header uses today's date in the current culture's short format, so the expected text
		// is built the same way. The default options disable constraints and triggers at the start
		// and re-enable them at the end.
		Assert.StartsWith("/********** Script Created By: Test Customer on " + DateTime.Today.ToShortDateString() + " *********/\n" +
			"exec sp_msforeachtable 'ALTER TABLE ? NOCHECK CONSTRAINT ALL'\rGO\r\rexec sp_msforeachtable 'ALTER TABLE ? DISABLE TRIGGER ALL'\rGO\r\rSET NOCOUNT ON\r\r", script);
		// With default options, the test expects a use line and identity_insert around the
		// inserts. Quotes inside strings are doubled, binary appears as 0x hex, national text gets
		// an N prefix, and empty columns appear as NULL.
		Assert.Contains("use [scripter_test]\rgo\r\rset identity_insert [dbo].[items] on\rgo\r\r-- Building Inserts for items\r\r" +
			"insert into [dbo].[items] ([id], [name], [price], [added], [data], [title]) values(1, 'O''Brien', 12.50, '2026-12-10T10:05:03.250', 0x0AFF, N'Zoë')\rgo\r" +
			"insert into [dbo].[items] ([id], [name], [price], [added], [data], [title]) values(2, NULL, NULL, NULL, NULL, NULL)\rgo\r" +
			"set identity_insert [dbo].[items] off\rgo\r\r", script);
		Assert.Contains("--No data in empty\r\r", script);
		// Exactly 100 inserts are expected for many, the trial's per-table limit.
		Assert.Equal(100, Regex.Matches(script, "insert into \\[dbo\\]\\.\\[many\\]").Count);
		Assert.EndsWith("SET NOCOUNT OFF\r\rexec sp_msforeachtable 'ALTER TABLE ? CHECK CONSTRAINT ALL'\rGO\r\rexec sp_msforeachtable 'ALTER TABLE ? ENABLE TRIGGER ALL'\rGO\r\r", script);
	}

	[Fact]
	public void OptionsAddTableAndDatabaseDdlTruncateAndReplaceTheDecimalComma()
	{
		string script = Build(dialog =>
		{
			// The German culture is set before the build so that decimals would format as 12,50;
			// replaceCommaCB must turn that back into 12.50.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			Check(dialog, "scriptTableCheck", true);
			Check(dialog, "dropTablesCB", true);
			Check(dialog, "scriptDatabases", true);
			Check(dialog, "dropDBCB", true);
			((RadioButton)Ui.Find(dialog, "truncateRB")).Checked = true;
			Check(dialog, "replaceCommaCB", true);
		});
		Assert.Contains("DROP DATABASE [scripter_test]\r\nGO\r\n\r\nCREATE DATABASE [scripter_test]\r\nGO\r\n", script);
		// The CREATE TABLE text uses \r\n line ends and the catalog's own type text, such as
		// int(11), unlike the \r ends around it.
		Assert.Contains("use [scripter_test]\rgo\r\rDROP TABLE [dbo].[items]\r\nGO\r\n\r\nCREATE TABLE [dbo].[items] (\r\n\t[id] int(11) IDENTITY (1, 1) NOT NULL,\r\n", script);
		// TRUNCATE must come before identity_insert and uses \n line ends.
		Assert.Contains("\n\nTRUNCATE TABLE [dbo].[items]\nGO\nset identity_insert [dbo].[items] on", script);
		Assert.Contains("values(1, 'O''Brien', 12.50, ", script);
	}

	[Fact]
	public void OptionsDropUseAndIdentityAndAddDeleteCommentsAndTheDateStyle()
	{
		string script = Build(dialog =>
		{
			Check(dialog, "scriptUses", false);
			Check(dialog, "identInsertCk", false);
			Check(dialog, "removeConstraintsCB", false);
			((RadioButton)Ui.Find(dialog, "deleteRB")).Checked = true;
			((RadioButton)Ui.Find(dialog, "radioButton14")).Checked = true;
			Ui.Find(dialog, "commentsText").Text = "nightly copy";
		});
		// With constraints left alone, the comment block must be followed directly by the trigger
		// line.
		Assert.Contains(" *********/\n/****************************************\nnightly copy\n**************************************/\n\nexec sp_msforeachtable 'ALTER TABLE ? DISABLE TRIGGER ALL'", script);
		Assert.DoesNotContain("use [", script);
		Assert.DoesNotContain("identity_insert", script);
		Assert.DoesNotContain("CONSTRAINT", script);
		// Without identity_insert, the identity column id is dropped from both the column list and
		// the values. radioButton14 gives the date with a space and without fractions.
		Assert.Contains("\n\nDELETE FROM [dbo].[items]\nGO\n-- Building Inserts for items\r\r" +
			"insert into [dbo].[items] ([name], [price], [added], [data], [title]) values('O''Brien', 12.50, '2026-12-10 10:05:03', 0x0AFF, N'Zoë')\rgo\r", script);
	}

	[Fact]
	public void BuildScriptToFileWritesTheScript()
	{
		string file = null;
		string script = Build(null, form =>
		{
			// The trial notice is confirmed before the Save dialog is filled in. Because this
			// build writes to the file, the script window is expected to stay empty.
			Ui.When(save => { Demo(); file = SaveAs(save); });
			Ui.Toolbar(form, 4);
		});
		Assert.Equal("", script);
		Assert.Contains("insert into [dbo].[items]", File.ReadAllText(file));
	}

	[Fact]
	public void SaveAsWritesTheScriptWindowAndClearEmptiesIt()
	{
		string file = null, saved = null;
		string script = Build(null, form =>
		{
			Demo();
			Ui.Menu(form, "menuItem3");
			saved = Ui.Get<RichTextBox>(form, "richTextBox1").Text;
			Ui.When(save => file = SaveAs(save));
			// Toolbar button 3 saves the window to the file and button 6 clears it, so the file
			// must match the text read before and the final text must be empty.
			Ui.Toolbar(form, 3);
			Ui.Toolbar(form, 6);
		});
		Assert.Contains("insert into [dbo].[items]", saved);
		Assert.Equal(saved, File.ReadAllText(file));
		Assert.Equal("", script);
	}

	[Fact]
	public void DisconnectClearsTheTreeAndResetsMenusAndButtons()
	{
		Ui.Data();
		Ui.Run(() =>
		{
			SqlDataScripter form = Ui.Connected();
			// menuItem8 disconnects: the tree must empty, the connect items must be enabled again
			// and the build items disabled. Logging in through menuItem2 must fill the tree again.
			Ui.Menu(form, "menuItem8");
			Assert.Empty(Tree(form).Nodes);
			Assert.True(Ui.Get<MenuItem>(form, "menuItem2").Enabled);
			Assert.False(Ui.Get<MenuItem>(form, "menuItem3").Enabled);
			Assert.False(Ui.Get<MenuItem>(form, "menuItem8").Enabled);
			Assert.True(Ui.Get<ToolBarButton>(form, "ConnectButton").Enabled);
			Assert.False(Ui.Get<ToolBarButton>(form, "buildButton").Enabled);
			Ui.When(d => Ui.Login(d));
			Ui.Menu(form, "menuItem2");
			Assert.NotEmpty(Tree(form).Nodes);
			form.Close();
		});
	}
}

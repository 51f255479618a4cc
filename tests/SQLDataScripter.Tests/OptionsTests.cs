/*
 * These xUnit tests drive the main SqlDataScripter window and its Options dialog. They set dialog
 * controls by their field names, confirm or cancel, and read the resulting options back by
 * property name from the form's _opts object. Together they pin down how each check box, radio
 * button and text field maps to an option value. They also check that Cancel discards edits and
 * that options are saved when the window closes. Further tests cover the Help, clipboard and Exit
 * menu items.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SQLDataScripter;
using Xunit;

public class OptionsTests
{
	/// <summary>
	/// A misspelt option name makes GetProperty return null, so the GetValue call throws and the
	/// test fails instead of comparing against nothing.
	/// </summary>
	static object Opt(SqlDataScripter form, string name)
	{
		object opts = Ui.Get<object>(form, "_opts");
		return opts.GetType().GetProperty(name).GetValue(opts);
	}

	static CheckBox Box(Form dialog, string name) => (CheckBox)Ui.Find(dialog, name);

	// Opens Tools > Options..., lets the user change it and confirms with the named button.
	static void Options(SqlDataScripter form, Action<Form> change, string button = "okButton")
	{
		Ui.When(dialog => { change(dialog); Ui.Click(dialog, button); });
		Ui.Menu(form, "menuItem7");
	}

	[Fact]
	public void OkCarriesEveryOptionAndCancelDropsTheChanges()
	{
		// The cancel callback fills this array, and the array is only asserted after Ui.Run has
		// returned.
		bool[] shown = null;
		Ui.Run(() =>
		{
			Ui.ClearOptions();
			SqlDataScripter form = Ui.Start();
			Options(form, d =>
			{
				Box(d, "scriptTableCheck").Checked = Box(d, "dropTablesCB").Checked = Box(d, "scriptDatabases").Checked = Box(d, "dropDBCB").Checked = true;
				Box(d, "scriptUses").Checked = Box(d, "identInsertCk").Checked = Box(d, "removeConstraintsCB").Checked = Box(d, "removeTriggersCB").Checked = false;
				Box(d, "replaceCommaCB").Checked = true;
				((RadioButton)Ui.Find(d, "deleteRB")).Checked = true;
				((RadioButton)Ui.Find(d, "radioButton7")).Checked = true;
				Ui.Find(d, "commentsText").Text = "kept";
			});
			// Expected values pair with the names by position. For example, deleteRB gives
			// ExistingData Delete and radioButton7 gives DateFormat 106. LimitResults true and
			// MaxResults 100 are expected even though the test never touches them.
			Assert.Equal(new object[] { true, true, true, true, false, false, false, false, true, OptionDialog.DeleteTrunc.Delete, 106, "kept", true, 100 },
				new[] { "ScriptTables", "DropTables", "ScriptDatabases", "DropDatabases", "ScriptUses", "IdentInsert", "RemoveConstraints", "RemoveTriggers",
					"ReplaceDecimal", "ExistingData", "DateFormat", "Comments", "LimitResults", "MaxResults" }.Select(n => Opt(form, n)).ToArray());
			Ui.When(d =>
			{
				// These are the control states on reopening. The expected values {true, true,
				// false, true} show that the dialog starts from the confirmed options, not from
				// defaults.
				shown = new[] { Box(d, "dropTablesCB").Checked, Box(d, "dropDBCB").Checked, Box(d, "scriptUses").Checked, ((RadioButton)Ui.Find(d, "radioButton7")).Checked };
				Box(d, "dropTablesCB").Checked = false;
				Ui.Find(d, "commentsText").Text = "dropped";
				Ui.Click(d, "cancelButton");
			});
			// The test expects toolbar button 8 to open the same dialog. After Cancel, Comments
			// and DropTables must still hold the values confirmed earlier.
			Ui.Toolbar(form, 8);
			Assert.Equal("kept", Opt(form, "Comments"));
			Assert.Equal(true, Opt(form, "DropTables"));
			form.Close();
		});
		Assert.Equal(new[] { true, true, false, true }, shown);
	}

	[Fact]
	public void DialogRulesForMaxRowsDdlDependenciesDateStyleAndTheTrial()
	{
		Ui.Run(() =>
		{
			SqlDataScripter form = Ui.Start();
			Options(form, d =>
			{
				OptionDialog dialog = (OptionDialog)d;
				// The test expects the trial state here: the row limit is checked and disabled,
				// maxRows is read-only at 100, and the author field is disabled.
				Assert.True(Box(d, "limitRows").Checked);
				Assert.False(Box(d, "limitRows").Enabled);
				Assert.True(((TextBox)Ui.Find(d, "maxRows")).ReadOnly);
				Assert.Equal(100, dialog.MaxRows);
				Assert.False(Ui.Find(d, "authorText").Enabled);

				Control maxRows = Ui.Find(d, "maxRows");
				// Only digits may pass: a letter's KeyPress must come back Handled, and a digit's
				// must not. Leaving maxRows empty must restore "100".
				KeyPressEventArgs letter = new KeyPressEventArgs('a'), digit = new KeyPressEventArgs('7');
				Ui.Invoke(maxRows, "OnKeyPress", letter);
				Ui.Invoke(maxRows, "OnKeyPress", digit);
				Assert.True(letter.Handled);
				Assert.False(digit.Handled);
				maxRows.Text = "";
				Ui.Invoke(maxRows, "OnLeave", EventArgs.Empty);
				Assert.Equal("100", maxRows.Text);

				// For each pair, the drop box is enabled only while its script box is checked.
				// Unchecking the script box also clears the drop box.
				foreach (string[] pair in new[] { new[] { "scriptTableCheck", "dropTablesCB" }, new[] { "scriptDatabases", "dropDBCB" } })
				{
					Box(d, pair[0]).Checked = true;
					Assert.True(Box(d, pair[1]).Enabled);
					Box(d, pair[1]).Checked = true;
					Box(d, pair[0]).Checked = false;
					Assert.False(Box(d, pair[1]).Enabled);
					Assert.False(Box(d, pair[1]).Checked);
				}
				((RadioButton)Ui.Find(d, "radioButton16")).Checked = true;
				Assert.Equal(126, dialog.DateFormat);
				((RadioButton)Ui.Find(d, "radioButton2")).Checked = true;
				Assert.Equal(101, dialog.DateFormat);
			}, "cancelButton");
			form.Close();
		});
	}

	[Fact]
	public void OptionsAreWrittenOnCloseAndReadAtTheNextStart()
	{
		object[] read = null;
		Ui.Run(() =>
		{
			Ui.ClearOptions();
			SqlDataScripter form = Ui.Start();
			Options(form, d =>
			{
				Ui.Find(d, "commentsText").Text = "between runs";
				((RadioButton)Ui.Find(d, "truncateRB")).Checked = true;
				((RadioButton)Ui.Find(d, "radioButton14")).Checked = true;
			});
			// The options are only expected to be stored once the form closes. A second Start must
			// then read them back, for example truncateRB as Truncate and radioButton14 as
			// DateFormat 120.
			form.Close();
			form = Ui.Start();
			read = new[] { Opt(form, "Comments"), Opt(form, "ExistingData"), Opt(form, "DateFormat") };
			form.Close();
		});
		Assert.Equal(new object[] { "between runs", OptionDialog.DeleteTrunc.Truncate, 120 }, read);
	}

	[Fact]
	public void HelpOpensTheHelpFileInTheViewer()
	{
		// The help viewer is pointed through MONO_HELP_VIEWER at a small shell script that writes
		// its arguments into the .txt record, so the test can see which file the Help item passed.
		string recorder = Path.Combine(Path.GetTempPath(), "help-viewer"), record = recorder + ".txt";
		File.Delete(record);
		File.WriteAllText(recorder, "#!/bin/sh\necho \"$@\" > " + record + "\n");
		File.SetAttributes(recorder, (FileAttributes)unchecked((int)0x80000000 | (0x1ED << 16)));
		Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", recorder);
		// The help path is expected to be relative, so File.Exists at the end only finds the file
		// because the current directory is set to the test's base directory here.
		Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
		Ui.Run(() =>
		{
			SqlDataScripter form = Ui.Start();
			Ui.Menu(form, "helpMenuItem");
			form.Close();
		});
		// The record may appear after the menu call has returned, so the test polls up to 50 times
		// at 100 ms, about 5 s. If the record never appears, ReadAllText throws and the test
		// fails.
		for (int i = 0; i < 50 && !File.Exists(record); i++) System.Threading.Thread.Sleep(100);
		string file = File.ReadAllText(record).Trim();
		Assert.Equal("./Help/SQLDataScripter.chm", file);
		Assert.True(File.Exists(file));
	}

	[Fact]
	public void CutCopyAndPasteInTheScriptWindow()
	{
		Ui.Run(() =>
		{
			SqlDataScripter form = Ui.Start();
			RichTextBox box = Ui.Get<RichTextBox>(form, "richTextBox1");
			// Trace: copying "insert " (7 characters) and pasting it at position 13, the end,
			// gives "insert into tinsert ". Cutting the first 7 characters leaves "into tinsert ",
			// and pasting the cut text at the end appends "insert " again.
			box.Text = "insert into t";
			box.Select(0, 7);
			Ui.Menu(form, "copyMnuItem");
			box.Select(13, 0);
			Ui.Menu(form, "pasteMnuItem");
			Assert.Equal("insert into tinsert ", box.Text);
			box.Select(0, 7);
			Ui.Menu(form, "cutMnuItem");
			Assert.Equal("into tinsert ", box.Text);
			box.Select(box.Text.Length, 0);
			Ui.Menu(form, "pasteMnuItem");
			Assert.Equal("into tinsert insert ", box.Text);
			form.Close();
		});
	}

	[Fact]
	public void ExitClosesTheProgramAndSavesTheOptions()
	{
		SqlDataScripter form = null;
		object comments = null;
		Ui.Run(() =>
		{
			Ui.ClearOptions();
			form = Ui.Start();
			Options(form, d => Ui.Find(d, "commentsText").Text = "saved on exit");
			Ui.When(main => Ui.Menu((SqlDataScripter)main, "menuItem9"), false);
			// Application.Run returns only once the form has closed, so the next line runs only if
			// menuItem9 ended the loop. A form closed this way is disposed, and a fresh Start must
			// then read the comment that was saved on exit.
			Application.Run(form);
			comments = Opt(Ui.Start(), "Comments");
		});
		Assert.True(form.IsDisposed);
		Assert.Equal("saved on exit", comments);
	}
}

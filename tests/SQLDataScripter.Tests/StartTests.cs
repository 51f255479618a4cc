/*
 * Drives the scripter's startup and main window from start to finish through the Ui helpers, with
 * each test body running on its own STA thread through Ui.Run. Licence tests write registry values
 * first and then construct the form or call its Main. Dialog tests queue Ui.When answers before
 * the action that opens the dialog, because an answer is only polled while that dialog's message
 * loop runs. Values captured inside Run are asserted after it returns.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvroRo;
using SQLDataScripter;
using Xunit;

public class StartTests
{
	/// <summary>
	/// The constructor turns the setup marker into a dated trial key. A key with one digit changed,
	/// or no key at all, makes the constructor throw.
	/// </summary>
	[Fact]
	public void TrialIsMadeFromTheSetupMarkerAndBadKeysAreRefused()
	{
		Ui.Run(() =>
		{
			Ui.Trial("Jane Doe");
			// Constructing the form is what replaces the marker, so the licence is read from the
			// new instance's private field.
			WelmeNiaLicenseProvider.MyLicense licence = Ui.Get<WelmeNiaLicenseProvider.MyLicense>(new SqlDataScripter(), "_license");
			Assert.Equal(WelmeNiaLicenseProvider.LicType.Trial, licence.Type);
			Assert.Equal(DateTime.Today, licence.StartDate);
			Assert.Equal("Jane Doe", licence.Name);
			string key = (string)Ui.Licence().GetValue("lk");
			Assert.Equal(licence.LicenseKey, key);
			Assert.NotEqual("WelmeNia", key);

			string[] parts = key.Split('-');
			// Shifts the leading digit of the fourth group so it always differs: 5 becomes 6, 8
			// becomes 9 and 9 wraps to 1.
			parts[3] = (char)('1' + (parts[3][0] - '0') % 9) + parts[3].Substring(1);
			Ui.Licence().SetValue("lk", string.Join("-", parts));
			Assert.Throws<LicenseException>(() => new SqlDataScripter());
			Ui.Licence().DeleteValue("lk");
			Assert.Throws<LicenseException>(() => new SqlDataScripter());
		});
	}

	/// <summary>
	/// With the key removed, Main shows the register dialog. Entering the marker there stores the
	/// customer, and startup then goes on to the main window.
	/// </summary>
	[Fact]
	public void RefusalLeadsToRegisterWhichStoresTheKeyAndStartsAgain()
	{
		string title = null;
		Ui.Run(() =>
		{
			// This runs before the delete because ClearOptions goes through Start, which writes
			// the trial marker again.
			Ui.ClearOptions();
			// Passing false keeps DeleteValue from throwing when lk is already missing.
			Ui.Licence().DeleteValue("lk", false);
			Ui.When(register =>
			{
				Ui.Find(register, "customerText").Text = "New Customer";
				Ui.Find(register, "keyText").Text = "WelmeNia";
				// Queued before OK so it is already polling when the non-modal main window opens;
				// closing that window lets Main return.
				Ui.When(main => { title = main.Text; main.Close(); }, false);
				Ui.Click(register, "okButton");
			});
			typeof(SqlDataScripter).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		});
		Assert.Equal("SQLDataScripter - New Customer", title);
		Assert.Equal("New Customer", Ui.Licence().GetValue("Customer"));
		Assert.Equal(WelmeNiaLicenseProvider.LicType.Trial, ((WelmeNiaLicenseProvider.MyLicense)new WelmeNiaLicenseProvider().GetLicense(LicenseManager.CurrentContext, typeof(SqlDataScripter), null, false)).Type);
	}

	[Fact]
	public void ConnectFillsTheTreeAndTheStatusBar()
	{
		// Builds the test databases once per process; later calls do nothing.
		Ui.Data();
		Ui.Run(() =>
		{
			SqlDataScripter form = Ui.Connected();
			TreeNodeCollection nodes = Ui.Get<TreeView>(form, "databaseTree").Nodes;
			TreeNode test = nodes.Cast<TreeNode>().Single(n => n.Text == "scripter_test");
			Assert.Equal(new[] { "empty", "items", "many" }, test.Nodes.Cast<TreeNode>().Select(n => n.Text));
			Assert.Empty(nodes.Cast<TreeNode>().Single(n => n.Text == "scripter_none").Nodes);
			StatusBar status = Ui.Get<StatusBar>(form, "statusBar1");
			Assert.Equal(Ui.Server, status.Panels[0].Text);
			// A marker converted today leaves the full 30 days.
			Assert.Equal("30 Day Trial - 30 Days Remaining", status.Panels[2].Text);
			// After connecting, the connect item is disabled and menuItem3 is enabled.
			Assert.False(Ui.Get<MenuItem>(form, "menuItem2").Enabled);
			Assert.True(Ui.Get<MenuItem>(form, "menuItem3").Enabled);
			form.Close();
		});
	}

	[Fact]
	public void AFailedLoginIsReportedAndTheTreeStaysEmpty()
	{
		string message = null;
		Ui.Run(() =>
		{
			SqlDataScripter form = Ui.Start();
			// Registered before the menu click so it answers the modal connect dialog. The inner
			// answer is registered before Login because the error box opens while the dialog is
			// handling OK.
			Ui.When(connect =>
			{
				Ui.When(box =>
				{
					message = Ui.Get<string>(box, "msgbox_text");
					box.Close();
					// Closing the error box brings the connect dialog back, and cancelling it ends
					// the connect attempt with no tree.
					Ui.When(again => Ui.Click(again, "cancelButton"));
				});
				Ui.Login(connect, "wrong");
			});
			Ui.Menu(form, "menuItem2");
			Assert.Empty(Ui.Get<TreeView>(form, "databaseTree").Nodes);
			form.Close();
		});
		Assert.Contains("Login failed", message);
	}

	[Fact]
	public void AboutShowsTheLicensee()
	{
		string text = null;
		Ui.Run(() =>
		{
			SqlDataScripter form = Ui.Start();
			// Expects the default customer that Start writes through Trial.
			Ui.When(about => { text = Ui.Find(about, "licenseeLabel").Text; about.Close(); });
			Ui.Menu(form, "menuItem11");
			form.Close();
		});
		Assert.Equal("Licensed to: Test Customer", text);
	}
}

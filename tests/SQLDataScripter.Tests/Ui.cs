/*
 * Gives the tests a UI thread, reflection access to the forms' private fields and handlers,
 * registry licence setup and a SQL connection to the test server. Run hosts each test on an STA
 * thread and rethrows its failure. When queues a timer that waits for the next form and answers
 * it. Start, Login and Connected build on each other in that order to reach a connected main
 * window. Data and Sql create the databases the tree tests expect, with a static flag so the setup
 * happens once.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SQLDataScripter;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Runs the program's forms on a UI thread and answers its dialogs as a user would.
static class Ui
{
	/// <summary>
	/// With SQLSERVER_PORT set to 1433 this gives "localhost,1433", the comma form SqlClient uses
	/// for a port.
	/// </summary>
	public static readonly string Server = "localhost" + (Environment.GetEnvironmentVariable("SQLSERVER_PORT") is string p ? "," + p : "");
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public static void Run(Action action)
	{
		Exception error = null;
		// Exceptions are caught on the worker thread so they can be rethrown on the test thread.
		Thread t = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
		// WinForms dialogs need an STA thread.
		t.SetApartmentState(ApartmentState.STA);
		t.Start();
		// Gives up after 120000 ms, two minutes, so a dialog nobody answers cannot hang the run.
		if (!t.Join(120000)) throw new TimeoutException();
		// Wrapping keeps the original exception and its stack as InnerException.
		if (error != null) throw new Exception(error.Message, error);
	}

	// Answers the next form that shows (a modal one unless said otherwise).
	public static void When(Action<Form> answer, bool modal = true)
	{
		// A WinForms timer ticks on this thread's message loop, so answers run on the UI thread
		// while a modal dialog or Application.Run is pumping messages.
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
		timer.Tick += (s, e) =>
		{
			Form shown = null;
			// If several forms match, the last visible one in OpenForms wins.
			foreach (Form f in Application.OpenForms)
				if (f.Visible && f.Modal == modal) shown = f;
			// Disposing the timer before answering makes each When call answer exactly one form.
			if (shown != null) { timer.Dispose(); answer(shown); }
		};
		timer.Start();
	}

	/// <summary>
	/// Passing a Type reads a static field; otherwise it reads an instance field of o's runtime
	/// type, public or not.
	/// </summary>
	public static T Get<T>(object o, string name) => (T)(o as Type ?? o.GetType()).GetField(name, All).GetValue(o is Type ? null : o);
	/// <summary>
	/// Searches nested controls too, and throws IndexOutOfRangeException when no control has the
	/// name.
	/// </summary>
	public static Control Find(Form f, string name) => f.Controls.Find(name, true)[0];
	public static void Click(Form f, string name) => ((Button)Find(f, name)).PerformClick();
	public static void Menu(Form f, string name) => Get<MenuItem>(f, name).PerformClick();
	public static void Invoke(object o, string method, params object[] args) => o.GetType().GetMethod(method, All).Invoke(o, args);

	// Clicks a toolbar button the way the toolbar calls its handler.
	public static void Toolbar(Form form, int button)
	{
		ToolBar bar = Get<ToolBar>(form, "toolBar1");
		Invoke(form, "toolBar1_ButtonClick", bar, new ToolBarButtonClickEventArgs(bar.Buttons[button]));
	}

	/// <summary>
	/// Opens the licence key under HKLM, creating it if absent, so the tests need write access
	/// there.
	/// </summary>
	public static RegistryKey Licence() => Registry.LocalMachine.CreateSubKey("Software\\WelmeNia\\SQLDataScripter");

	// The trial marker that the product's setup writes.
	public static void Trial(string customer = "Test Customer")
	{
		using (RegistryKey rk = Licence()) { rk.SetValue("Customer", customer); rk.SetValue("lk", "WelmeNia"); }
	}

	// Has the program write its default options to its own isolated storage.
	public static void ClearOptions()
	{
		// Start also writes the trial marker, so a licence is in place for the constructor.
		SqlDataScripter form = Start();
		FieldInfo opts = typeof(SqlDataScripter).GetField("_opts", All);
		// The replacement options object is built by its type's constructor that takes the
		// customer name.
		opts.SetValue(form, Activator.CreateInstance(opts.FieldType, "Test Customer"));
		form.Close();
	}

	public static SqlDataScripter Start()
	{
		Trial();
		SqlDataScripter form = new SqlDataScripter();
		form.Show();
		return form;
	}

	public static void Login(Form dialog, string password = "Scripter1")
	{
		Find(dialog, "serverText").Text = Server;
		Find(dialog, "loginText").Text = "sa";
		Find(dialog, "passwordText").Text = password;
		Click(dialog, "okButton");
	}

	public static SqlDataScripter Connected()
	{
		SqlDataScripter form = Start();
		When(d => Login(d));
		Menu(form, "menuItem2");
		return form;
	}

	/// <summary>
	/// Set once Data has run so later tests reuse the databases.
	/// </summary>
	static bool made;

	// The test's own data, made through the SQL Server stand-in.
	public static void Data()
	{
		if (made) return;
		// The items table gets one row with an apostrophe, a fractional price, milliseconds,
		// binary data and non-ASCII text, plus one all-NULL row. The many table is filled from
		// seq_1_to_101, while the empty table and scripter_none stay empty.
		Sql("drop database if exists scripter_test; create database scripter_test; " +
			"create table scripter_test.items (id int auto_increment primary key, name varchar(20), price decimal(10,2), added datetime(3), data varbinary(8), title nvarchar(20)); " +
			"insert into scripter_test.items (name, price, added, data, title) values ('O''Brien', 12.5, '2026-12-10 10:05:03.250', 0x0AFF, 'Zoë'), (NULL, NULL, NULL, NULL, NULL); " +
			"create table scripter_test.many (n int); insert into scripter_test.many select seq from scripter_test.seq_1_to_101; " +
			"create table scripter_test.empty (n int); drop database if exists scripter_none; create database scripter_none");
		made = true;
	}

	public static void Sql(string sql)
	{
		using (SqlConnection cn = new SqlConnection("Data Source=" + Server + ";User ID=sa;Password=Scripter1"))
		{
			cn.Open();
			// The whole batch runs as one command, and the connection is disposed even if it
			// fails.
			new SqlCommand(sql, cn).ExecuteNonQuery();
		}
	}
}

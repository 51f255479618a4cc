// Stand-in for Microsoft SQL-DMO (SQL Distributed Management Objects), a COM library that
// cannot be had here. Only the members that SQLDataScripter calls. The catalog is read once per
// Connect through a SqlConnection to the named server (the SQL Server stand-in in stubs/SqlServer).
// MariaDB's national character set (utf8mb3) stands for SQL Server's nchar, nvarchar and ntext.
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Text;

namespace SQLDMO
{
	public enum SQLDMO_SCRIPT_TYPE
	{
		SQLDMOScript_Default = 4,
		SQLDMOScript_Drop = 1
	}

	public class SQLServer
	{
		private string _name;
		private string _login;
		private string _password;
		private bool _loginSecure;
		private SqlConnection _cn;
		private Databases _databases = new Databases();

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Login
		{
			get { return _login; }
			set { _login = value; }
		}

		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		public bool LoginSecure
		{
			get { return _loginSecure; }
			set { _loginSecure = value; }
		}

		public Databases Databases
		{
			get { return _databases; }
		}

		public void Connect(string serverName, string login, string password)
		{
			DisConnect();
			SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder();
			csb.DataSource = serverName;
			if (_loginSecure)
				csb.IntegratedSecurity = true;
			else
			{
				csb.UserID = login;
				csb.Password = password;
			}
			_cn = new SqlConnection(csb.ConnectionString);
			_cn.Open();
			_databases = new Databases();
			SqlDataReader r = new SqlCommand("select schema_name from information_schema.schemata order by schema_name", _cn).ExecuteReader();
			while (r.Read())
				_databases.Add(new Database(this, r.GetString(0), _databases.Count + 1));
			r.Close();
			r = new SqlCommand("select c.table_schema, c.table_name, c.column_name, concat(if(c.character_set_name = 'utf8mb3', 'n', ''), c.data_type), c.column_type, c.is_nullable, c.extra " +
				"from information_schema.columns c join information_schema.tables t on t.table_schema = c.table_schema and t.table_name = c.table_name " +
				"where t.table_type = 'BASE TABLE' order by c.table_schema, c.table_name, c.ordinal_position", _cn).ExecuteReader();
			Table table = null;
			while (r.Read())
			{
				if (table == null || table.Database.Name != r.GetString(0) || table.Name != r.GetString(1))
				{
					Database db = _databases.Find(r.GetString(0));
					table = new Table(db, r.GetString(1), db.Tables.Count + 1);
					db.Tables.Add(table);
				}
				table.Columns.Add(new Column(r.GetString(2), r.GetString(3), r.GetString(4), r.GetString(5) == "YES", r.GetString(6).IndexOf("auto_increment") >= 0));
			}
			r.Close();
		}

		public void DisConnect()
		{
			if (_cn != null)
				_cn.Close();
			_cn = null;
		}

		internal int Count(string database, string table)
		{
			return Convert.ToInt32(new SqlCommand("select count(*) from [" + database.Replace("]", "]]") + "].[" + table.Replace("]", "]]") + "]", _cn).ExecuteScalar());
		}
	}

	public class Collection : IEnumerable
	{
		protected ArrayList _items = new ArrayList();

		public int Count
		{
			get { return _items.Count; }
		}

		public object ItemByID(int id)
		{
			return _items[id - 1];
		}

		internal void Add(object item)
		{
			_items.Add(item);
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	public class Databases : Collection
	{
		internal Database Find(string name)
		{
			foreach (Database db in _items)
				if (db.Name == name)
					return db;
			return null;
		}
	}

	public class Tables : Collection
	{
	}

	public class Columns : Collection
	{
		public Column Item(int index)
		{
			return (Column)_items[index - 1];
		}
	}

	public class Item
	{
		protected string _name;
		protected int _id;

		protected Item(string name, int id)
		{
			_name = name;
			_id = id;
		}

		public string Name
		{
			get { return _name; }
		}

		public int ID
		{
			get { return _id; }
		}
	}

	public class Database : Item
	{
		internal SQLServer Server;
		private Tables _tables = new Tables();

		internal Database(SQLServer server, string name, int id) : base(name, id)
		{
			Server = server;
		}

		public Tables Tables
		{
			get { return _tables; }
		}

		/// <summary>
		/// This stub ignores scriptFilePath and script2Type and only returns the text, whereas
		/// SQL-DMO's Script also writes the script to a file when scriptFilePath names one.
		/// </summary>
		public string Script(SQLDMO_SCRIPT_TYPE type, object scriptFilePath, int script2Type)
		{
			return (type == SQLDMO_SCRIPT_TYPE.SQLDMOScript_Drop ? "DROP" : "CREATE") + " DATABASE [" + _name + "]\r\nGO\r\n\r\n";
		}
	}

	public class Table : Item
	{
		internal Database Database;
		private Columns _columns = new Columns();

		internal Table(Database database, string name, int id) : base(name, id)
		{
			Database = database;
		}

		public string Owner
		{
			// This is always dbo in this stub, whatever schema the table belongs to; SQL-DMO's
			// Owner gives the table's actual owner.
			get { return "dbo"; }
		}

		public bool SystemObject
		{
			get
			{
				switch (Database.Name)
				{
					case "mysql": case "information_schema": case "performance_schema": case "sys": return true;
				}
				return false;
			}
		}

		public int Rows
		{
			get { return Database.Server.Count(Database.Name, _name); }
		}

		public Columns Columns
		{
			get { return _columns; }
		}

		/// <summary>
		/// This stub ignores scriptFilePath, newName and script2Type. SQL-DMO writes the script to
		/// the given file as well, and puts newName in place of the table's name.
		/// </summary>
		public string Script(SQLDMO_SCRIPT_TYPE type, object scriptFilePath, object newName, int script2Type)
		{
			if (type == SQLDMO_SCRIPT_TYPE.SQLDMOScript_Drop)
				return "DROP TABLE [" + Owner + "].[" + _name + "]\r\nGO\r\n\r\n";
			StringBuilder sb = new StringBuilder("CREATE TABLE [" + Owner + "].[" + _name + "] (\r\n");
			for (int i = 1; i <= _columns.Count; i++)
			{
				Column col = _columns.Item(i);
				sb.Append("\t[" + col.Name + "] " + col.FullType + (col.Identity ? " IDENTITY (1, 1)" : "") +
					(col.Nullable ? " NULL" : " NOT NULL") + (i < _columns.Count ? ",\r\n" : "\r\n"));
			}
			return sb.Append(")\r\nGO\r\n\r\n").ToString();
		}
	}

	public class Column
	{
		private string _name;
		private string _datatype;
		internal string FullType;
		internal bool Nullable;
		private bool _identity;

		internal Column(string name, string datatype, string fullType, bool nullable, bool identity)
		{
			_name = name;
			_datatype = datatype;
			FullType = fullType;
			Nullable = nullable;
			_identity = identity;
		}

		public string Name
		{
			get { return _name; }
		}

		public string Datatype
		{
			get { return _datatype; }
		}

		public bool Identity
		{
			get { return _identity; }
		}
	}
}

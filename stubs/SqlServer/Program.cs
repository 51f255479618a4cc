// Stand-in for Microsoft SQL Server. It listens on this machine (port SQLSERVER_PORT, default 1433)
// and speaks the part of TDS 7.4 that the SqlClient of Mono's System.Data uses: PRELOGIN (no
// encryption), LOGIN7 (its login and password open a MariaDB connection on MARIADB_HOST, default
// localhost) and SQL batches. MariaDB does the real work with sql_mode=MSSQL; only what MariaDB lacks
// of SQLDataScripter's SQL is rewritten: [db].[owner].[table], top N and Convert(varchar(n), x, style).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MySqlConnector;

/// <summary>
/// Each accepted connection runs on its own thread as a Session that reads whole TDS messages,
/// gathers its reply tokens in one buffer and sends them back as packets, and holds one MariaDB
/// connection for the whole session.
/// </summary>
class Program
{
	static void Main()
	{
		int port = int.Parse(Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433");
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("SQL Server stand-in listening on port " + port);
		while (true)
		{
			Session session = new Session(listener.AcceptTcpClient());
			new Thread(session.Run).Start();
		}
	}
}

class Session
{
	const string Name = "[^\\]]*(?:\\]\\][^\\]]*)*";
	static readonly Dictionary<string, string> DateStyles = new Dictionary<string, string>
	{
		{ "100", "DATE_FORMAT({0}, '%b %e %Y %l:%i%p')" }, { "101", "DATE_FORMAT({0}, '%m/%d/%Y')" },
		{ "102", "DATE_FORMAT({0}, '%Y.%m.%d')" }, { "106", "DATE_FORMAT({0}, '%d %b %Y')" },
		{ "107", "DATE_FORMAT({0}, '%b %d, %Y')" }, { "110", "DATE_FORMAT({0}, '%m-%d-%Y')" },
		{ "111", "DATE_FORMAT({0}, '%Y/%m/%d')" }, { "120", "DATE_FORMAT({0}, '%Y-%m-%d %H:%i:%s')" },
		{ "121", "LEFT(DATE_FORMAT({0}, '%Y-%m-%d %H:%i:%s.%f'), 23)" }, { "126", "LEFT(DATE_FORMAT({0}, '%Y-%m-%dT%H:%i:%s.%f'), 23)" }
	};
	readonly TcpClient client;
	readonly NetworkStream stream;
	MySqlConnection db;
	MemoryStream buffer = new MemoryStream();
	BinaryWriter w;

	public Session(TcpClient client)
	{
		this.client = client;
		stream = client.GetStream();
		w = new BinaryWriter(buffer, Encoding.Unicode);
	}

	public void Run()
	{
		try
		{
			byte[] payload;
			int type;
			while ((type = Read(out payload)) >= 0)
			{
				// Any other message type, such as an RPC request, gets only an empty DONE here and
				// runs nothing, whereas SQL Server would execute it; an attention gets the
				// DONE_ATTN status.
				if (type == 0x12) PreLogin();
				else if (type == 0x10) Login(payload);
				else if (type == 0x01) Batch(Encoding.Unicode.GetString(payload, BitConverter.ToInt32(payload, 0), payload.Length - BitConverter.ToInt32(payload, 0)));
				else Done(type == 0x06 ? 0x20 : 0, 0);
				Flush();
			}
		}
		catch (IOException) { }
		finally
		{
			if (db != null) db.Dispose();
			client.Close();
		}
	}

	int Read(out byte[] payload)
	{
		MemoryStream message = new MemoryStream();
		byte[] header = new byte[8];
		while (true)
		{
			if (!Fill(header)) { payload = null; return -1; }
			byte[] part = new byte[(header[2] << 8 | header[3]) - 8];
			if (!Fill(part)) { payload = null; return -1; }
			message.Write(part, 0, part.Length);
			if ((header[1] & 1) == 1) { payload = message.ToArray(); return header[0]; }
		}
	}

	bool Fill(byte[] data)
	{
		for (int n = 0, got; n < data.Length; n += got)
			if ((got = stream.Read(data, n, data.Length - n)) == 0) return false;
		return true;
	}

	void Flush()
	{
		byte[] data = buffer.ToArray();
		int id = 1;
		for (int at = 0; at < data.Length || at == 0; at += 4088, id++)
		{
			int len = Math.Min(4088, data.Length - at);
			stream.Write(new byte[] { 4, (byte)(at + len >= data.Length ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0, (byte)id, 0 }, 0, 8);
			stream.Write(data, at, len);
			if (len == 0) break;
		}
		buffer.SetLength(0);
	}

	void PreLogin()
	{
		// VERSION, ENCRYPTION (not supported), INSTOPT (instance matches), THREADID, MARS (off)
		byte[][] options = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0, 0, 0, 0 }, new byte[] { 0 } };
		int offset = options.Length * 5 + 1;
		for (int i = 0; i < options.Length; i++)
		{
			w.Write(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length });
			offset += options[i].Length;
		}
		w.Write((byte)0xFF);
		foreach (byte[] option in options) w.Write(option);
	}

	void Login(byte[] p)
	{
		byte[] password = new byte[BitConverter.ToUInt16(p, 46) * 2];
		for (int i = 0; i < password.Length; i++)
		{
			int b = p[BitConverter.ToUInt16(p, 44) + i] ^ 0xA5;
			password[i] = (byte)((b << 4 | b >> 4) & 0xFF);
		}
		MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder();
		csb.Server = Environment.GetEnvironmentVariable("MARIADB_HOST") ?? "localhost";
		csb.UserID = Text(p, 40);
		csb.Password = Encoding.Unicode.GetString(password);
		csb.Database = Text(p, 68);
		csb.TreatTinyAsBoolean = false;
		try
		{
			db = new MySqlConnection(csb.ConnectionString);
			db.Open();
			new MySqlCommand("SET sql_mode = 'MSSQL'", db).ExecuteNonQuery();
		}
		catch (MySqlException e)
		{
			Error(18456, 14, "Login failed for user '" + csb.UserID + "'. " + e.Message);
			return;
		}
		EnvChange(1, csb.Database, "master");
		// The packet size is fixed at 4096, which matches the split in Flush, whatever size the
		// client asked for in LOGIN7; SQL Server honours the requested size.
		EnvChange(4, "4096", "4096");
		w.Write((byte)0xAD);
		w.Write((ushort)(10 + 2 * "Microsoft SQL Server".Length + 1));
		w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
		BVarChar("Microsoft SQL Server");
		w.Write(new byte[] { 11, 0, 0, 0 });
		Done(0, 0);
	}

	static string Text(byte[] p, int at)
	{
		return Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, at), BitConverter.ToUInt16(p, at + 2) * 2);
	}

	void Batch(string sql)
	{
		sql = Regex.Replace(sql, "(\\[" + Name + "\\])\\.\\[" + Name + "\\]\\.(\\[" + Name + "\\])", "$1.$2");
		sql = Regex.Replace(sql, "Convert\\(varchar\\(\\d+\\),\\s*(\\[" + Name + "\\]),\\s*(\\d+)\\)", delegate (Match m)
		{
			return DateStyles.ContainsKey(m.Groups[2].Value) ? string.Format(DateStyles[m.Groups[2].Value], m.Groups[1].Value) : m.Value;
		}, RegexOptions.IgnoreCase);
		sql = Regex.Replace(sql, "^\\s*select\\s+top\\s+(\\d+)\\s+(.*)$", "select $2 limit $1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		try
		{
			using (MySqlDataReader r = new MySqlCommand(sql, db).ExecuteReader())
			{
				do
				{
					if (r.FieldCount > 0) Rows(r);
				} while (r.NextResult());
				Done(r.RecordsAffected > 0 ? 0x10 : 0, Math.Max(r.RecordsAffected, 0));
			}
		}
		catch (MySqlException e)
		{
			Error(e.Number, 16, e.Message);
		}
	}

	void Rows(MySqlDataReader r)
	{
		w.Write((byte)0x81);
		w.Write((ushort)r.FieldCount);
		char[] kinds = new char[r.FieldCount];
		int[] scales = new int[r.FieldCount];
		for (int i = 0; i < r.FieldCount; i++)
		{
			Type t = r.GetFieldType(i);
			w.Write(0);
			w.Write((ushort)1);
			// Column metadata differs from SQL Server's: every column is marked nullable with user
			// type 0, small integers widen to int, and any type not matched here, strings
			// included, is sent as nvarchar(max) with one fixed collation.
			if (t == typeof(bool)) { kinds[i] = 'b'; w.Write(new byte[] { 0x68, 1 }); }
			else if (t == typeof(sbyte) || t == typeof(byte) || t == typeof(short) || t == typeof(ushort) || t == typeof(int)) { kinds[i] = 'i'; w.Write(new byte[] { 0x26, 4 }); }
			else if (t == typeof(uint) || t == typeof(long) || t == typeof(ulong)) { kinds[i] = 'l'; w.Write(new byte[] { 0x26, 8 }); }
			else if (t == typeof(float) || t == typeof(double)) { kinds[i] = 'f'; w.Write(new byte[] { 0x6D, 8 }); }
			else if (t == typeof(DateTime)) { kinds[i] = 't'; w.Write(new byte[] { 0x6F, 8 }); }
			else if (t == typeof(byte[])) { kinds[i] = 'x'; w.Write(new byte[] { 0xA5, 0xFF, 0xFF }); }
			else if (t == typeof(decimal))
			{
				kinds[i] = 'd';
				System.Data.Common.DbColumn column = r.GetColumnSchema()[i];
				scales[i] = column.NumericScale ?? 0;
				w.Write(new byte[] { 0x6A, 17, (byte)Math.Min(38, column.NumericPrecision ?? 38), (byte)scales[i] });
			}
			else { kinds[i] = 's'; w.Write(new byte[] { 0xE7, 0xFF, 0xFF, 0x09, 0x04, 0xD0, 0x00, 0x34 }); }
			BVarChar(r.GetName(i));
		}
		int count = 0;
		while (r.Read())
		{
			count++;
			w.Write((byte)0xD1);
			for (int i = 0; i < r.FieldCount; i++)
			{
				object v = r.GetValue(i);
				bool plp = kinds[i] == 'x' || kinds[i] == 's';
				if (v is DBNull) { if (plp) w.Write(ulong.MaxValue); else w.Write((byte)0); continue; }
				switch (kinds[i])
				{
					case 'b': w.Write((byte)1); w.Write(Convert.ToBoolean(v)); break;
					case 'i': w.Write((byte)4); w.Write(Convert.ToInt32(v)); break;
					case 'l': w.Write((byte)8); w.Write(Convert.ToInt64(v)); break;
					case 'f': w.Write((byte)8); w.Write(Convert.ToDouble(v)); break;
					case 't':
						DateTime d = (DateTime)v;
						w.Write((byte)8);
						w.Write((d.Date - new DateTime(1900, 1, 1)).Days);
						w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
						break;
					case 'd':
						decimal scaled = (decimal)v;
						for (int s = 0; s < scales[i]; s++) scaled *= 10;
						int[] bits = decimal.GetBits(decimal.Truncate(scaled));
						w.Write((byte)17);
						w.Write((byte)(scaled < 0 ? 0 : 1));
						w.Write(bits[0]); w.Write(bits[1]); w.Write(bits[2]); w.Write(0);
						break;
					default:
						byte[] data = kinds[i] == 'x' ? (byte[])v : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
						w.Write((ulong)data.Length);
						if (data.Length > 0) { w.Write(data.Length); w.Write(data); }
						w.Write(0);
						break;
				}
			}
		}
		Done(0x11, count);
	}

	void BVarChar(string s)
	{
		w.Write((byte)s.Length);
		w.Write(Encoding.Unicode.GetBytes(s));
	}

	void EnvChange(byte type, string value, string old)
	{
		w.Write((byte)0xE3);
		w.Write((ushort)(3 + 2 * (value.Length + old.Length)));
		w.Write(type);
		BVarChar(value);
		BVarChar(old);
	}

	void Error(int number, byte severity, string message)
	{
		w.Write((byte)0xAA);
		w.Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 1 + 4));
		w.Write(number);
		w.Write((byte)1);
		w.Write(severity);
		w.Write((ushort)message.Length);
		w.Write(Encoding.Unicode.GetBytes(message));
		w.Write((byte)0);
		w.Write((byte)0);
		w.Write(0);
		Done(2, 0);
	}

	void Done(int status, long count)
	{
		w.Write((byte)0xFD);
		w.Write((ushort)status);
		w.Write((ushort)0xC1);
		w.Write(count);
	}
}

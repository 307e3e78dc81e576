/*
 * Base class for data access. It owns the open SQL connections, builds connection strings, creates
 * AsyncSqlCommand objects and converts values to and from SQL parameters. startIO stores the firm,
 * user and database path that connection strings are built from, and endIO closes every connection
 * and clears them, so commands belong between the two calls. Connections are kept one per ambient
 * transaction, the newest at the end of a list, and a transaction's connection is dropped when
 * that transaction completes. The file also holds a string-matching predicate and COM
 * structured-storage imports with their flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Transactions;
using System.Windows.Forms;
using zenvovia;

public class SQLConnector
{
	static public TimeSpan TransactionTimeSpan_ = TimeSpan.FromSeconds(0);

	// Need to check the framework version because of Transactions bindings bug
	static private bool s_checkFrameworkVersion = true;
	static private bool s_useTransactionBinding = true;

	private string m_firmID;
	private string m_user_name;
	private DBPath m_dbpath;
	public string user_name
	{
		get { return m_user_name; }
	}
	public DBPath dbpath
	{
		get { return m_dbpath; }
	}

	protected void startIO(string firmID, string user_name, string dbpath_string)
	{
		m_firmID = firmID;
		m_user_name = user_name;
		m_dbpath = new DBPath(dbpath_string, firmID);
	}

	protected void endIO()
	{
		// Works from the end, so RemoveAt never shifts an entry still to be visited.
		for (int i = m_connections.Count - 1; i >= 0; --i)
		{
			SqlConnection conn = m_connections[i].conn;
			m_connections.RemoveAt(i);
			conn.Close();
			conn.Dispose();
		}

		m_firmID = null;
		m_user_name = null;
		m_dbpath = null;
	}

	/// <summary>
	/// Pairs a connection with the LocalIdentifier of the transaction it was opened in; the
	/// identifier is null when no transaction was active.
	/// </summary>
	private struct TConnection
	{
		public SqlConnection conn;
		public string transactionIdentifier;
	}

	private List<TConnection> m_connections = new List<TConnection>();
	protected SqlConnection connection()
	{
		// The last connection is reused only when its transaction identifier matches the current
		// one, with null matching null outside a transaction. Example: outside any transaction
		// connection A is made; inside transaction T, B is added; after T completes B is removed,
		// so later calls outside T get A again.
		bool need_new_connection = (m_connections.Count == 0);
		if (!need_new_connection)
		{
			string currTransactionIdentifier = null;
			if (System.Transactions.Transaction.Current != null)
				currTransactionIdentifier = System.Transactions.Transaction.Current.TransactionInformation.LocalIdentifier;
			if (currTransactionIdentifier != m_connections[m_connections.Count - 1].transactionIdentifier)
				need_new_connection = true;
		}
		if (need_new_connection)
		{
			TConnection nc = new TConnection();
			nc.conn = new SqlConnection(ConnectionString());
			nc.conn.Open();
			if (System.Transactions.Transaction.Current != null)
			{
				nc.transactionIdentifier = System.Transactions.Transaction.Current.TransactionInformation.LocalIdentifier;
				System.Transactions.Transaction.Current.TransactionCompleted += new TransactionCompletedEventHandler(Current_TransactionCompleted);
			}
			m_connections.Add(nc);
		}
		return m_connections[m_connections.Count - 1].conn;
	}
	/// <summary>
	/// Removes and disposes only the first match found from the end; connections of other
	/// transactions stay.
	/// </summary>
	void Current_TransactionCompleted(object sender, TransactionEventArgs e)
	{
		for (int i = m_connections.Count - 1; i >= 0; --i)
		{
			// Transaction.Current doesn't exist at this point, so search by transactionIdentifier
			if (m_connections[i].transactionIdentifier == e.Transaction.TransactionInformation.LocalIdentifier)
			{
				SqlConnection conn = m_connections[i].conn;
				m_connections.RemoveAt(i);
				conn.Close();
				conn.Dispose();
				break;
			}
		}
	}
	public const string app_login = "APP_LOGIN_PLACEHOLDER";
	public const string app_login_pwd = "APP_LOGIN_PASSWORD_PLACEHOLDER";
	public const string dbcre_login = "DBCRE_LOGIN_PLACEHOLDER";
	public const string dbcre_login_pwd = "DBCRE_LOGIN_PASSWORD_PLACEHOLDER";
	public const int Max_Parameters_Per_Batch = 2000;						// Max # of param's accepted by CreateParameterSize

	/// <summary>
	/// The command binds to the connection of the transaction context current at this call.
	/// </summary>
	protected AsyncSqlCommand sqlcmd(string cmdtext)
	{
		return new AsyncSqlCommand(cmdtext, connection());
	}

	protected AsyncSqlCommand sqlproc(string cmdtext)
	{
		AsyncSqlCommand sqlcmd_ = sqlcmd(cmdtext);
		sqlcmd_.CommandType = CommandType.StoredProcedure;
		return sqlcmd_;
	}
	/// <summary>
	/// Returns the command it adds, so a caller can add and keep it in one expression.
	/// </summary>
	protected AsyncSqlCommand add_cmd(List<AsyncSqlCommand> l, AsyncSqlCommand c)
	{
		l.Add(c);
		return c;
	}
	/// <summary>
	/// Matches by command text through AsyncSqlCommand.Equals; when a match exists, the listed
	/// command is returned and c is not added.
	/// </summary>
	protected AsyncSqlCommand add_unique_cmd(List<AsyncSqlCommand> l, AsyncSqlCommand c)
	{
		int idx = l.FindIndex(new Predicate<AsyncSqlCommand>(c.Equals));
		if (-1 != idx)
			c = l[idx];
		else
			l.Add(c);
		return c;
	}
	/// <summary>
	/// The cast to object sends the call to the overload below instead of back into this one, with
	/// T kept for choosing the SQL type.
	/// </summary>
	protected static SqlParameter add_in_param<T>(AsyncSqlCommand command, string parameterName, T param)
	{
		return add_in_param<T>(command, parameterName, (object)param);
	}
	/// <summary>
	/// The parameter is added as Variant and then retyped from T. A string's Size is its length, so
	/// "abc" gives Size 3, and a string value must not be null. When T is object, a uint value
	/// still maps to BigInt.
	/// </summary>
	protected static SqlParameter add_in_param<T>(AsyncSqlCommand command, string parameterName, object param)
	{
		SqlParameter param_external = command.Parameters.Add(parameterName, SqlDbType.Variant);
		param_external.SqlDbType = typeToSqlParam<T>(param);
		if (typeof(T) == typeof(string))
			param_external.Size = param.ToString().Length;
		param_external.Value = param;
		return param_external;
	}
	protected static SqlParameter add_out_param<T>(AsyncSqlCommand command, string parameterName)
	{
		SqlParameter param_external = command.Parameters.Add(parameterName, SqlDbType.Variant);
		param_external.Direction = ParameterDirection.Output;
		param_external.SqlDbType = typeToSqlParam<T>();
		if (typeof(T) == typeof(string))
			param_external.Size = int.MaxValue;
		return param_external;
	}
	protected static T fromDb<T>(object db_value)
	{
		return (T)fromDb(typeof(T), db_value);
	}
	protected static T fromDb<T>(SqlParameter db_param)
	{
		return fromDb<T>(db_param.Value);
	}
	/// <summary>
	/// Null or DBNull becomes "" for string, which has no parameterless constructor, and
	/// Activator's default otherwise, such as 0 or DateTime.MinValue. A long becomes uint whenever
	/// t is not long, an int becomes uint for t uint, a Guid becomes a braced string for t string,
	/// and a bool becomes 1 or 0 for t sbyte. Anything else passes through unchanged, so the (T)
	/// cast in fromDb&lt;T&gt; needs the exact boxed type.
	/// </summary>
	protected static object fromDb(Type t, object db_value)
	{
		if ((null == db_value) || (db_value.GetType() == typeof(DBNull)))
		{
			if (t == typeof(string)) return "";
			return Activator.CreateInstance(t);
		}
		if ((db_value.GetType() == typeof(long)) && (db_value.GetType() != t))
			return (uint)(long)db_value;													// e.g. operation::id is a uint
		if ((db_value.GetType() == typeof(int)) && (t == typeof(uint)))
			return (uint)(int)db_value;
		if (t == typeof(string) && db_value.GetType() == typeof(Guid))
			return "{" + db_value.ToString() + "}";
		if (t == typeof(SByte) && db_value.GetType() == typeof(Boolean))
			return (SByte)((Boolean)db_value ? 1 : 0);
		return db_value;
	}
	protected static object fromDb(Type t, SqlParameter db_param)
	{
		return fromDb(t, db_param.Value);
	}

	private string ConnectionString()
	{
		return IndexConnectionString(m_dbpath);
	}
	/// <summary>
	/// Checks the runtime version once and caches the answer in the static flags: builds 2.0.50727
	/// below revision 3053 get false, all others true.
	/// </summary>
	public static bool canUseTransactionBinding()
	{
		if (s_checkFrameworkVersion)
		{
			s_checkFrameworkVersion = false;

			System.Version v = Environment.Version;
			if ((v.Major == 2) && (v.Minor == 0) && (v.Build == 50727) && (v.Revision < 3053))
				s_useTransactionBinding = false;
		}

		return s_useTransactionBinding;
	}
	/// <summary>
	/// Asynchronous Processing=true is what lets the BeginExecuteNonQuery and BeginExecuteReader
	/// calls in AsyncSqlCommand run on these connections.
	/// </summary>
	protected static string IndexConnectionString(DBPath dbpath)
	{
		// This MultipleActiveResultSets property is was introduced with SQL Server 2005
		string connstr = "Data Source=" + dbpath.instance() +
			";Initial Catalog=" + dbpath.index_database() +
			";MultipleActiveResultSets=True" +
			";Connection Reset=true" +
			";Asynchronous Processing=true" +
			";user id=" + app_login +
			";password=" + app_login_pwd +
			";" + (canUseTransactionBinding() ? "Transaction Binding=Explicit Unbind;" : "")
			;
		// Connections opened inside a transaction are not pooled; the string already ends with a
		// semicolon, so the extra key appends cleanly.
		if (System.Transactions.Transaction.Current != null)
			connstr += "pooling=false;";
		return connstr;
	}
	/// <summary>
	/// A null data_db selects data_database(0). Unlike the index connection, this one never
	/// enlists, never adds transaction binding or the pooling switch, and does not reset on reuse.
	/// </summary>
	public string ConnectionString_DataDB(string data_db)
	{
		return "Data Source=" + m_dbpath.instance() +
			";Initial Catalog=" + (null == data_db ? m_dbpath.data_database(0) : data_db) +
			";MultipleActiveResultSets=True" +
			";Connection Reset=false" +
			";Enlist=false" +			// Disable enlisting.  Operations that use multiple threads can't be part of transactions
			";user id=" + app_login +
			";password=" + app_login_pwd +
			";";
	}

	private static T objectToT<T>(object o) { return (T)o; }
	/// <summary>
	/// Casts each element to T; an element of another type throws InvalidCastException.
	/// </summary>
	public static T[] fromListToArray<T>(List<object> list)
	{
		return list.ConvertAll<T>(new Converter<object, T>(objectToT<T>)).ToArray();
	}
	/// <summary>
	/// The element type is taken from the first entry, so the list must not be empty; types other
	/// than the five listed give object[].
	/// </summary>
	public static object fromListToArray(List<object> list)
	{
		Type t = list[0].GetType();
		if (typeof(int) == t)
			return fromListToArray<System.Int32>(list);
		if (typeof(uint) == t)
			return fromListToArray<System.UInt32>(list);
		if (typeof(double) == t)
			return fromListToArray<System.Double>(list);
		if (typeof(string) == t)
			return fromListToArray<string>(list);
		if (typeof(DateTime) == t)
			return fromListToArray<DateTime>(list);

		return fromListToArray<object>(list);
	}
	/// <summary>
	/// Splits the list into runs of consecutive items of one runtime type. A single run becomes a
	/// typed array; several runs become an object[,] with one row per run, as wide as the longest
	/// run, short rows padded with null. Example: {1, 2, "a", 3} gives rows {1, 2}, {"a", null},
	/// {3, null}. An empty list gives a 0 by 0 array, and a null item throws at GetType.
	/// </summary>
	public static object fromList(List<object> list)
	{
		List<object> all_arrays = new List<object>();
		List<object> single_array = new List<object>();
		Type single_type = null;
		int max_length = 0;
		foreach (object o in list)
		{
			if (null == single_type)
				single_type = o.GetType();
			else if (single_type != o.GetType())
			{
				if (0 < single_array.Count)
				{
					all_arrays.Add(single_array.ToArray());
					if (single_array.Count > max_length) max_length = single_array.Count;
					single_array.Clear();
				}
				single_type = o.GetType();
			}
			single_array.Add(o);
		}
		if (0 < single_array.Count)
		{
			if (0 == all_arrays.Count)
				return fromListToArray(single_array);
			all_arrays.Add(single_array.ToArray());
			if (single_array.Count > max_length) max_length = single_array.Count;
		}

		object[,] result_list = new object[all_arrays.Count, max_length];
		int first_index = 0, second_index = 0;
		foreach (object o in all_arrays)
		{
			foreach (object o2 in (object[])o)
			{
				if (second_index < max_length) result_list[first_index, second_index++] = o2;
			}
			second_index = 0;
			++first_index;
		}

		return result_list;
	}

	/// <summary>
	/// Passes a plain object, so the uint check below never applies and T object maps to Variant.
	/// </summary>
	private static SqlDbType typeToSqlParam<T>()
	{
		return typeToSqlParam<T>(new object());
	}
	private static SqlDbType typeToSqlParam<T>(object o)
	{
		if (typeof(T) == typeof(string))
			return SqlDbType.VarChar;
		if (typeof(T) == typeof(DateTime))
			return SqlDbType.DateTime;
		if (typeof(T) == typeof(Guid))
			return SqlDbType.UniqueIdentifier;
		// UInt32 maps to BigInt because its values above Int32.MaxValue do not fit an Int column.
		if ((typeof(T) == typeof(Int64)) || (typeof(T) == typeof(UInt32)) || (typeof(T) == typeof(long)))
			return SqlDbType.BigInt;
		if (typeof(T) == typeof(Int32))
			return SqlDbType.Int;
		if ((typeof(T) == typeof(SByte)) || (typeof(T) == typeof(Boolean)))
			return SqlDbType.Bit;
		if (((typeof(T) == typeof(object)) && (o.GetType() == typeof(uint))))
			return SqlDbType.BigInt;
		if (typeof(T) == typeof(object))
			return SqlDbType.Variant;

		System.Diagnostics.Debug.Assert(false);
		return SqlDbType.Variant;
	}
}

/// <summary>
/// Equality test against one stored string; compare fits Predicate&lt;string&gt;, for example for
/// List.FindIndex.
/// </summary>
class StringMatch
{
	private string m_str_to_find;
	public StringMatch(string str_to_find)
	{
		m_str_to_find = str_to_find;
	}
	public bool compare(string list_str)
	{
		return list_str == m_str_to_find;
	}
}

// platform invoke
public class Ole32
{
	public const UInt32 S_OK = 0x00000000;
	public const UInt32 STG_S_CONVERTED = 0x00030200;
}
/// <summary>
/// Each import returns an HRESULT as int and hands the opened interface back through the out
/// parameter.
/// </summary>
public class Stg
{
	[System.Runtime.InteropServices.DllImport("ole32")]
	public static extern int StgCreateDocfile(
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
		  string pwcsName, UInt32 grfMode, UInt32 reserved,
		  out cabioifc.IStorage ppstgOpen);

	[System.Runtime.InteropServices.DllImport("ole32.dll")]
	public static extern int StgOpenStorage(
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
		  string pwcsName, cabioifc.IStorage pstgPriority, UInt32 grfMode, IntPtr snbExclude, UInt32 reserved,
		  out cabioifc.IStorage ppstgOpen);

	[System.Runtime.InteropServices.DllImport("shlwapi.dll")]
	public static extern int SHCreateStreamOnFile(
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
		  string pszFile, UInt32 grfMode,
		  out cabioifc.IStream ppstm);

	/// <summary>
	/// STGM flags combine with bitwise OR, at most one from each group: transaction mode, access,
	/// sharing, then the modifiers.
	/// </summary>
	public const UInt32 STGM_DIRECT = 0x00000000;
	public const UInt32 STGM_TRANSACTED = 0x00010000;
	public const UInt32 STGM_SIMPLE = 0x08000000;

	public const UInt32 STGM_READ = 0x00000000;
	public const UInt32 STGM_WRITE = 0x00000001;
	public const UInt32 STGM_READWRITE = 0x00000002;

	public const UInt32 STGM_SHARE_DENY_NONE = 0x00000040;
	public const UInt32 STGM_SHARE_DENY_READ = 0x00000030;
	public const UInt32 STGM_SHARE_DENY_WRITE = 0x00000020;
	public const UInt32 STGM_SHARE_EXCLUSIVE = 0x00000010;

	public const UInt32 STGM_PRIORITY = 0x00040000;
	public const UInt32 STGM_DELETEONRELEASE = 0x04000000;
	public const UInt32 STGM_NOSCRATCH = 0x00100000;

	public const UInt32 STGM_CREATE = 0x00001000;
	public const UInt32 STGM_CONVERT = 0x00020000;
	public const UInt32 STGM_FAILIFTHERE = 0x00000000;

	public const UInt32 STGM_NOSNAPSHOT = 0x00200000;
	public const UInt32 STGM_DIRECT_SWMR = 0x00400000;

	/// <summary>
	/// Origin values for IStream Seek.
	/// </summary>
	public const UInt32 STREAM_SEEK_SET = 0;
	public const UInt32 STREAM_SEEK_CUR = 1;
	public const UInt32 STREAM_SEEK_END = 2;
}

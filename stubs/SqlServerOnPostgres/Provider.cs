// Stand-in for SQL Server: an ADO.NET provider that runs T-SQL on PostgreSQL through Npgsql.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Npgsql;

namespace SqlServerOnPostgres
{
    /// <summary>Provider factory; register it under the invariant name "SqlServerOnPostgres".</summary>
    public sealed class PgSqlClientFactory : DbProviderFactory
    {
        public static readonly PgSqlClientFactory Instance = new PgSqlClientFactory();

        PgSqlClientFactory() { }

        public override DbConnection CreateConnection() { return new PgSqlConnection(); }
        public override DbCommand CreateCommand() { return new PgSqlCommand(); }
        public override DbParameter CreateParameter() { return new NpgsqlParameter(); }
    }

    /// <summary>Connection; the connection string is Npgsql's (Host=…;Port=…;Database=…;Username=…;Password=…).</summary>
    public sealed class PgSqlConnection : DbConnection
    {
        /// <summary>The version LINQ to SQL reads to choose its dialect: SQL Server 2008.</summary>
        public const string SqlServerVersion = "10.00.1600";

        readonly NpgsqlConnection inner;

        public PgSqlConnection() : this(null) { }

        public PgSqlConnection(string connectionString)
        {
            inner = new NpgsqlConnection();
            if (connectionString != null) inner.ConnectionString = connectionString;
            inner.StateChange += (s, e) => OnStateChange(e);
        }

        public NpgsqlConnection Inner { get { return inner; } }

        public override string ConnectionString
        {
            get { return inner.ConnectionString; }
            set { inner.ConnectionString = value; }
        }

        public override int ConnectionTimeout { get { return inner.ConnectionTimeout; } }
        public override string Database { get { return inner.Database; } }
        public override string DataSource { get { return inner.DataSource; } }
        /// <summary>
        /// Always reports this fixed version, whatever PostgreSQL server is connected;
        /// SqlConnection reports the real server's version.
        /// </summary>
        public override string ServerVersion { get { return SqlServerVersion; } }
        public override ConnectionState State { get { return inner.State; } }

        public override void ChangeDatabase(string databaseName) { inner.ChangeDatabase(databaseName); }
        public override void Open() { inner.Open(); }
        public override void Close() { inner.Close(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            var tx = isolationLevel == IsolationLevel.Unspecified
                ? inner.BeginTransaction()
                : inner.BeginTransaction(isolationLevel);
            return new PgSqlTransaction(this, tx);
        }


        protected override DbCommand CreateDbCommand() { return new PgSqlCommand { Connection = this }; }


        protected override DbProviderFactory DbProviderFactory { get { return PgSqlClientFactory.Instance; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Transaction whose Connection is the wrapper connection.</summary>
    public sealed class PgSqlTransaction : DbTransaction
    {
        readonly PgSqlConnection connection;
        readonly NpgsqlTransaction inner;

        internal PgSqlTransaction(PgSqlConnection connection, NpgsqlTransaction inner)
        {
            this.connection = connection;
            this.inner = inner;
        }

        public NpgsqlTransaction Inner { get { return inner; } }
        public new PgSqlConnection Connection { get { return connection; } }
        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return inner.IsolationLevel; } }
        public override void Commit() { inner.Commit(); }
        public override void Rollback() { inner.Rollback(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Command: rewrites T-SQL text for PostgreSQL and runs it through Npgsql.
    /// A stored procedure runs as SELECT * FROM name(arg => @arg, …).</summary>
    public sealed class PgSqlCommand : DbCommand
    {
        readonly PgSqlParameterCollection parameters = new PgSqlParameterCollection();
        PgSqlConnection connection;
        PgSqlTransaction transaction;
        int timeout = 30;

        public override string CommandText { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public override int CommandTimeout
        {
            get { return timeout; }
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException("value");
                timeout = value;
            }
        }

        public new PgSqlConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                if (value != null && !(value is PgSqlConnection))
                    throw new ArgumentException("The connection must be a " + typeof(PgSqlConnection).FullName + ".");
                connection = (PgSqlConnection)value;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                if (value != null && !(value is PgSqlTransaction))
                    throw new ArgumentException("The transaction must be a " + typeof(PgSqlTransaction).FullName + ".");
                transaction = (PgSqlTransaction)value;
            }
        }

        public new PgSqlParameterCollection Parameters { get { return parameters; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbParameter CreateDbParameter() { return new NpgsqlParameter(); }

        /// <summary>
        /// Does nothing in this stub; SqlCommand.Prepare prepares the statement on the server.
        /// </summary>
        public override void Prepare() { }

        /// <summary>
        /// Does nothing, so a running query is not stopped; SqlCommand.Cancel tries to cancel it on
        /// the server.
        /// </summary>
        public override void Cancel() { }

        public override int ExecuteNonQuery()
        {
            using (var cmd = BuildCommand()) return cmd.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (var cmd = BuildCommand()) return cmd.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var cmd = BuildCommand();
            try
            {
                return new PgSqlDataReader(cmd.ExecuteReader(behavior), cmd);
            }
            catch
            {
                cmd.Dispose();
                throw;
            }
        }

        // The parameters sent, by bare name; an untyped null is written into the text as NULL,
        // so that each place it is used takes its type from there (as "@p IS NULL OR col = @p" needs).
        string BuildText(out List<KeyValuePair<string, DbParameter>> args)
        {
            bool proc = CommandType == CommandType.StoredProcedure;
            args = new List<KeyValuePair<string, DbParameter>>();
            var names = new List<string>();
            var nulls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DbParameter p in parameters)
            {
                // Output and ReturnValue parameters are never sent, and no parameter's Value is
                // written back after execution. SqlClient, by contrast, fills output and return
                // values once the command has run.
                if (p.Direction == ParameterDirection.ReturnValue || p.Direction == ParameterDirection.Output) continue;
                // As with SqlClient, a procedure argument whose Value is null is not sent (the default applies).
                if (proc && p.Value == null) continue;
                string name = BareName(p.ParameterName);
                if (names.Contains(name, StringComparer.OrdinalIgnoreCase)) continue;
                names.Add(name);
                var np = p as NpgsqlParameter;
                if ((p.Value == null || p.Value is DBNull) && (np == null || np.NpgsqlDbType == NpgsqlTypes.NpgsqlDbType.Unknown))
                    nulls.Add(name);
                else
                    args.Add(new KeyValuePair<string, DbParameter>(name, p));
            }
            string text = CommandText ?? "";
            if (proc)
                text = "SELECT * FROM " + text.Trim() + "(" + string.Join(", ", names.Select(n => n + " => @" + n)) + ")";
            return TSqlRewriter.Rewrite(text, names, nulls);
        }

        NpgsqlCommand BuildCommand()
        {
            if (connection == null) throw new InvalidOperationException("The command has no connection.");
            List<KeyValuePair<string, DbParameter>> args;
            var cmd = new NpgsqlCommand(BuildText(out args), connection.Inner);
            // Nothing checks that a connection's open transaction is set on the command;
            // SqlCommand throws InvalidOperationException when it is missing.
            if (transaction != null) cmd.Transaction = transaction.Inner;
            cmd.CommandTimeout = timeout;
            foreach (var a in args)
            {
                NpgsqlParameter np;
                var source = a.Value as NpgsqlParameter;
                if (source != null)
                {
                    np = source.Clone();
                    np.ParameterName = a.Key;
                    np.Direction = ParameterDirection.Input;
                    if (np.Value == null) np.Value = DBNull.Value;
                }
                else np = new NpgsqlParameter(a.Key, a.Value.Value ?? DBNull.Value);
                cmd.Parameters.Add(np);
            }
            return cmd;
        }

        static string BareName(string name)
        {
            name = name ?? "";
            return name.StartsWith("@", StringComparison.Ordinal) || name.StartsWith(":", StringComparison.Ordinal)
                ? name.Substring(1) : name;
        }
    }

    /// <summary>Parameter collection that accepts any DbParameter (NpgsqlParameter, SqlParameter, …).
    /// Names are matched ignoring case and a leading '@'.</summary>
    public sealed class PgSqlParameterCollection : DbParameterCollection
    {
        readonly List<DbParameter> items = new List<DbParameter>();

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return ((ICollection)items).SyncRoot; } }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }

        public new DbParameter this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public new DbParameter this[string name]
        {
            get { return GetParameter(name); }
            set { SetParameter(name, value); }
        }

        static DbParameter Check(object value)
        {
            var p = value as DbParameter;
            if (p == null) throw new ArgumentException("Expected a DbParameter.", "value");
            return p;
        }

        public override int Add(object value) { items.Add(Check(value)); return items.Count - 1; }

        public override void AddRange(Array values)
        {
            foreach (var v in values) items.Add(Check(v));
        }

        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains(value as DbParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf(value as DbParameter); }

        public override int IndexOf(string parameterName)
        {
            string bare = Bare(parameterName);
            for (int i = 0; i < items.Count; i++)
                if (string.Equals(Bare(items[i].ParameterName), bare, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        static string Bare(string name)
        {
            name = name ?? "";
            return name.StartsWith("@", StringComparison.Ordinal) ? name.Substring(1) : name;
        }

        public override void Insert(int index, object value) { items.Insert(index, Check(value)); }
        public override void Remove(object value) { items.Remove(value as DbParameter); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }

        public override void RemoveAt(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0) throw new IndexOutOfRangeException(parameterName);
            items.RemoveAt(i);
        }

        protected override DbParameter GetParameter(int index) { return items[index]; }

        protected override DbParameter GetParameter(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0) throw new IndexOutOfRangeException(parameterName);
            return items[i];
        }

        protected override void SetParameter(int index, DbParameter value) { items[index] = value; }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            int i = IndexOf(parameterName);
            // Setting an unknown name appends the parameter here; SqlParameterCollection throws
            // IndexOutOfRangeException instead.
            if (i < 0) items.Add(value); else items[i] = value;
        }
    }

    /// <summary>Data reader that converts values on typed getters, as SqlClient's callers expect
    /// (PostgreSQL gives bigint for COUNT(*), integer for CASE … THEN 1 ELSE 0).</summary>
    public sealed class PgSqlDataReader : DbDataReader
    {
        readonly NpgsqlDataReader inner;
        readonly NpgsqlCommand command;

        internal PgSqlDataReader(NpgsqlDataReader inner, NpgsqlCommand command)
        {
            this.inner = inner;
            this.command = command;
        }

        static readonly IFormatProvider Inv = CultureInfo.InvariantCulture;

        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override int VisibleFieldCount { get { return inner.VisibleFieldCount; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override bool Read() { return inner.Read(); }
        public override bool NextResult() { return inner.NextResult(); }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override object GetValue(int ordinal) { return inner.GetValue(ordinal); }
        public override int GetValues(object[] values) { return inner.GetValues(values); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        public override bool GetBoolean(int ordinal)
        {
            var v = inner.GetValue(ordinal);
            return v is bool ? (bool)v : Convert.ToBoolean(v, Inv);
        }

        public override byte GetByte(int ordinal) { return Convert.ToByte(inner.GetValue(ordinal), Inv); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(inner.GetValue(ordinal), Inv); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(inner.GetValue(ordinal), Inv); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(inner.GetValue(ordinal), Inv); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(inner.GetValue(ordinal), Inv); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(inner.GetValue(ordinal), Inv); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(inner.GetValue(ordinal), Inv); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(inner.GetValue(ordinal), Inv); }

        public override string GetString(int ordinal)
        {
            var v = inner.GetValue(ordinal);
            // A database NULL returns an empty string here, because Convert.ToString gives that
            // for DBNull; SqlDataReader.GetString throws SqlNullValueException instead.
            return v as string ?? Convert.ToString(v, Inv);
        }

        public override char GetChar(int ordinal)
        {
            var v = inner.GetValue(ordinal);
            var s = v as string;
            // Returns the first character of a string column, and throws IndexOutOfRangeException
            // on an empty one; SqlDataReader.GetChar throws NotSupportedException.
            return s != null ? s[0] : Convert.ToChar(v, Inv);
        }

        public override Guid GetGuid(int ordinal)
        {
            var v = inner.GetValue(ordinal);
            if (v is Guid) return (Guid)v;
            var bytes = v as byte[];
            return bytes != null ? new Guid(bytes) : new Guid(Convert.ToString(v, Inv));
        }

        public override T GetFieldValue<T>(int ordinal)
        {
            var v = inner.GetValue(ordinal);
            if (v is T) return (T)v;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // A NULL gives default(T) for reference and Nullable types, where
            // SqlDataReader.GetFieldValue throws instead.
            if (v is DBNull && (!typeof(T).IsValueType || type != typeof(T))) return default(T);
            if (type == typeof(Guid)) return (T)(object)GetGuid(ordinal);
            return (T)Convert.ChangeType(v, type, Inv);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override void Close()
        {
            inner.Close();
            command.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
                command.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

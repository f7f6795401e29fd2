// Stand-in for SQL Server's command, parameters and data reader (System.Data.SqlClient): runs the
// command text, translated from T-SQL by TSql, on PostgreSQL through Npgsql. The parameter collection
// takes any DbParameter, so the callers' SqlParameter objects work unchanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public class StandInCommand : DbCommand
    {
        readonly StandInParameters parameters = new StandInParameters();

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection => parameters;
        protected override DbTransaction DbTransaction { get; set; }

        /// <summary>
        /// Both do nothing here, whereas SqlCommand.Cancel tries to stop a running command and
        /// SqlCommand.Prepare prepares the command on the server.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        /// <summary>
        /// Gives an NpgsqlParameter, where SqlCommand.CreateParameter gives a SqlParameter.
        /// </summary>
        protected override DbParameter CreateDbParameter() => new NpgsqlParameter();

        NpgsqlCommand Build()
        {
            // No connection check is made: an unset connection fails with a NullReferenceException
            // on its Inner, where SqlCommand throws InvalidOperationException.
            var connection = (StandInConnection)DbConnection;
            var sql = CommandType == CommandType.StoredProcedure
                ? TSql.Procedure(CommandText, parameters.Items.Select(p => p.ParameterName))
                : TSql.Translate(CommandText);
            var command = new NpgsqlCommand(sql, connection.Inner, (DbTransaction as StandInTransaction)?.Inner)
            {
                CommandTimeout = CommandTimeout
            };
            foreach (var p in parameters.Items)
                command.Parameters.Add(ToNpgsql(p));
            return command;
        }

        /// <summary>Text goes as PostgreSQL's "unknown", so that it is read as the column it meets, as SQL Server would.</summary>
        static NpgsqlParameter ToNpgsql(DbParameter p)
        {
            var value = p.Value ?? DBNull.Value;
            var np = new NpgsqlParameter { ParameterName = p.ParameterName.TrimStart('@'), Direction = p.Direction };
            if (value is string || value is char[])
                np.NpgsqlDbType = NpgsqlDbType.Unknown;
            else if (value == DBNull.Value)
            {
                if (p.DbType == DbType.String || p.DbType == DbType.AnsiString || p.DbType == DbType.StringFixedLength || p.DbType == DbType.AnsiStringFixedLength)
                    np.NpgsqlDbType = NpgsqlDbType.Unknown;
                else
                    np.DbType = p.DbType == DbType.Byte ? DbType.Int16 : p.DbType;
            }
            else if (value is byte b)
                value = (short)b;
            np.Value = value;
            return np;
        }

        /// <summary>
        /// SequentialAccess is dropped from the behavior, so columns may be read in any order,
        /// unlike SqlClient, which honours the flag.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) =>
            new StandInReader(Build().ExecuteReader(behavior & ~CommandBehavior.SequentialAccess));

        public override int ExecuteNonQuery()
        {
            using (var command = Build())
                return command.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (var reader = ExecuteDbDataReader(CommandBehavior.Default))
                return reader.Read() ? reader.GetValue(0) : null;
        }
    }

    public class StandInParameters : DbParameterCollection
    {
        internal readonly List<DbParameter> Items = new List<DbParameter>();

        public override int Count => Items.Count;
        public override object SyncRoot => Items;
        public override int Add(object value) { Items.Add((DbParameter)value); return Items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() => Items.Clear();
        public override bool Contains(object value) => Items.Contains((DbParameter)value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)Items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => Items.GetEnumerator();
        public override int IndexOf(object value) => Items.IndexOf((DbParameter)value);
        public override int IndexOf(string parameterName) =>
            Items.FindIndex(p => string.Equals(p.ParameterName.TrimStart('@'), parameterName.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => Items.Insert(index, (DbParameter)value);
        public override void Remove(object value) => Items.Remove((DbParameter)value);
        public override void RemoveAt(int index) => Items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => Items.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => Items[index];
        protected override DbParameter GetParameter(string parameterName) => Items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => Items[index] = value;
        protected override void SetParameter(string parameterName, DbParameter value) => Items[IndexOf(parameterName)] = value;
    }

    /// <summary>
    /// Hands EF the CLR types of SQL Server's answers: PostgreSQL's bigint (COUNT, SUM of int) comes as int,
    /// smallint (the stand-in for tinyint) as byte.
    /// </summary>
    public class StandInReader : DbDataReader
    {
        readonly NpgsqlDataReader inner;
        public StandInReader(NpgsqlDataReader inner) { this.inner = inner; }

        static Type Map(Type t) => t == typeof(long) ? typeof(int) : t == typeof(short) ? typeof(byte) : t;

        public override object GetValue(int ordinal)
        {
            // A bigint comes back as int and a smallint as byte, through checked casts, so a value
            // outside the narrower range (say 300 in a smallint) throws OverflowException, where
            // SqlDataReader gives long or short.
            var v = inner.GetValue(ordinal);
            if (v is long l) return checked((int)l);
            if (v is short s) return checked((byte)s);
            return v;
        }

        public override int GetValues(object[] values)
        {
            var n = Math.Min(values.Length, FieldCount);
            for (var i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override Type GetFieldType(int ordinal) => Map(inner.GetFieldType(ordinal));
        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(GetValue(ordinal));
        public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
        public override char GetChar(int ordinal) => Convert.ToChar(GetValue(ordinal));
        public override DateTime GetDateTime(int ordinal) => Convert.ToDateTime(GetValue(ordinal));
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));
        public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));
        public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));
        public override Guid GetGuid(int ordinal) => inner.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));
        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));
        public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));
        public override string GetString(int ordinal) => Convert.ToString(GetValue(ordinal));
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => inner.GetDataTypeName(ordinal);
        public override string GetName(int ordinal) => inner.GetName(ordinal);
        public override int GetOrdinal(string name) => inner.GetOrdinal(name);
        public override bool IsDBNull(int ordinal) => inner.IsDBNull(ordinal);
        public override int FieldCount => inner.FieldCount;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override int RecordsAffected => inner.RecordsAffected;
        public override bool HasRows => inner.HasRows;
        public override bool IsClosed => inner.IsClosed;
        public override int Depth => inner.Depth;
        public override bool NextResult() => inner.NextResult();
        public override bool Read() => inner.Read();
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override DataTable GetSchemaTable() => inner.GetSchemaTable();
        public override void Close() => inner.Close();
        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}

// Stand-in for SQL Server under Entity Framework 6: SQL Server cannot be had here, so the invariant
// System.Data.SqlClient is given this provider, which lets EF's own SQL Server generator write the SQL
// and runs it, translated by TSql, on PostgreSQL through Npgsql.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.SqlServer;
using Npgsql;

namespace SqlServerStandIn
{
    /// <summary>Named by Web.config's entityFramework codeConfigurationType.</summary>
    public class StandInConfiguration : DbConfiguration
    {
        public StandInConfiguration()
        {
            SetProviderFactory("System.Data.SqlClient", StandInFactory.Instance);
            SetProviderServices("System.Data.SqlClient", StandInServices.Instance);
        }
    }

    public class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();
        public override DbConnection CreateConnection() => new StandInConnection();
        public override DbCommand CreateCommand() => new StandInCommand();
        /// <summary>
        /// Gives an NpgsqlParameter, where SqlClientFactory.CreateParameter gives a SqlParameter.
        /// </summary>
        public override DbParameter CreateParameter() => new NpgsqlParameter();
    }

    /// <summary>EF's SQL Server generator writes the command; the stand-in command runs it.</summary>
    public class StandInServices : DbProviderServices
    {
        public static readonly StandInServices Instance = new StandInServices();
        static DbProviderServices Sql => SqlProviderServices.Instance;

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest manifest, DbCommandTree tree)
        {
            var prototype = Sql.CreateCommandDefinition(manifest, tree).CreateCommand();
            return new StandInCommandDefinition(prototype);
        }

        /// <summary>
        /// Fixed at "2012" without asking the server, unlike SqlProviderServices, which reads the
        /// token from the connected server's version.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection) => "2012";

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => Sql.GetProviderManifest(manifestToken);
    }

    class StandInCommandDefinition : DbCommandDefinition
    {
        readonly DbCommand prototype;
        public StandInCommandDefinition(DbCommand prototype) { this.prototype = prototype; }

        public override DbCommand CreateCommand()
        {
            var command = new StandInCommand { CommandText = prototype.CommandText, CommandType = prototype.CommandType };
            foreach (DbParameter p in prototype.Parameters)
                command.Parameters.Add(((ICloneable)p).Clone());
            return command;
        }
    }

    public class StandInConnection : DbConnection
    {
        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();

        public StandInConnection()
        {
            Inner.StateChange += (s, e) => OnStateChange(e);
        }

        public override string ConnectionString { get => Inner.ConnectionString; set => Inner.ConnectionString = value; }
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        /// <summary>
        /// Fixed here, where SqlConnection reports the version of the server it is connected to.
        /// </summary>
        public override string ServerVersion => "11.00.0000";
        public override ConnectionState State => Inner.State;
        protected override DbProviderFactory DbProviderFactory => StandInFactory.Instance;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Open() => Inner.Open();
        public override void Close() => Inner.Close();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) =>
            new StandInTransaction(this, Inner.BeginTransaction(isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : isolationLevel));
        protected override DbCommand CreateDbCommand() => new StandInCommand { Connection = this };
        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A thin wrapper, so that the transaction's connection is the stand-in's.</summary>
    public class StandInTransaction : DbTransaction
    {
        readonly StandInConnection connection;
        internal readonly NpgsqlTransaction Inner;
        public StandInTransaction(StandInConnection connection, NpgsqlTransaction inner) { this.connection = connection; Inner = inner; }
        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
        public override void Commit() => Inner.Commit();
        public override void Rollback() => Inner.Rollback();
        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}

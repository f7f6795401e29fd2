using System;
using Npgsql;

namespace WelnoMex.Tests
{
    /// <summary>
    /// The program's database, for the few rows that no job of the program writes. Its name comes from
    /// WELNOMEX_DB (as for scripts/start), default welnomex.
    /// </summary>
    public static class Db
    {
        public static readonly string ConnectionString = "Host=127.0.0.1;Port=5432;Database=" +
            (Environment.GetEnvironmentVariable("WELNOMEX_DB") ?? "welnomex") + ";Username=welnomex;Password=welnomex";

        /// <summary>Runs one statement with parameters @p0, @p1, ... in the order given.</summary>
        public static void Execute(string sql, params object[] values)
        {
            using (var c = new NpgsqlConnection(ConnectionString))
            using (var cmd = new NpgsqlCommand(sql, c))
            {
                for (var i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("p" + i, values[i]);
                c.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}

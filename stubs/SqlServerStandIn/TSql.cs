// Part of the SQL Server stand-in: translates the T-SQL that EF's SQL Server generator and the
// program's own queries write into PostgreSQL. Names go lower-case (the schema is created with
// unquoted names); T-SQL built-ins without a PostgreSQL twin are functions of the same name in db/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class TSql
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        /// <summary>A stored procedure runs as the PostgreSQL function of that name, its parameters in order.</summary>
        public static string Procedure(string name, IEnumerable<string> parameters) =>
            "SELECT * FROM " + Translate(name) + "(" + string.Join(", ", parameters.Select(p => "@" + p.TrimStart('@'))) + ")";

        public static string Translate(string sql)
        {
            // EF joins a string parameter into text as CASE WHEN (@p IS NULL) THEN N'' ELSE @p END; PostgreSQL
            // cannot type a parameter that is only tested for NULL, so it is read as text.
            sql = Regex.Replace(sql, @"CASE\s+WHEN\s+\((@\w+)\s+IS\s+NULL\)\s+THEN\s+N?''\s+ELSE\s+\1\s+END", "COALESCE(CAST($1 AS text), '')", I);
            // String literals are set aside, so that nothing below touches their text.
            var literals = new List<string>();
            sql = Regex.Replace(sql, @"(?<![\w@])N?'((?:[^']|'')*)'", m =>
            {
                literals.Add("'" + m.Groups[1].Value + "'");
                return "\u0001" + (literals.Count - 1) + "\u0001";
            });

            // EF's identity read-back after an INSERT becomes RETURNING, under the column names EF reads.
            sql = Regex.Replace(sql, @";?\s*SELECT\s+(?<cols>[^;]+?)\s+FROM\s+\S+(?:\s+AS\s+\S+)?\s+WHERE\s+@@ROWCOUNT\s*>\s*0\s+AND\s+.*?=\s*scope_identity\(\)\s*;?", m =>
                " RETURNING " + string.Join(", ", m.Groups["cols"].Value.Split(',').Select(c =>
                {
                    var name = Regex.Match(c, @"\[?(\w+)\]?\s*$").Groups[1].Value;
                    return "\"" + name.ToLowerInvariant() + "\" AS \"" + name + "\"";
                })), I);
            sql = Regex.Replace(sql, @"\bINSERT\s+(?!INTO\b)", "INSERT INTO ", I);
            // EF writes DELETE [dbo].[X] WHERE ...; PostgreSQL needs DELETE FROM.
            sql = Regex.Replace(sql, @"\bDELETE\s+(?!FROM\b)", "DELETE FROM ", I);

            // Types of CAST and CONVERT.
            sql = Regex.Replace(sql, @"(?<![\[\w""])n?varchar\s*\(\s*max\s*\)", "text", I);
            sql = Regex.Replace(sql, @"(?<![\[\w""])n(varchar|char)\b", "$1", I);
            sql = Regex.Replace(sql, @"(?<![\[\w""])datetime2?(?![\]\w])(\s*\(\s*\d+\s*\))?", "timestamp", I);
            sql = Regex.Replace(sql, @"(?<![\[\w""])bit(?![\]\w])", "boolean", I);
            sql = Regex.Replace(sql, @"(?<![\[\w""])tinyint(?![\]\w])", "smallint", I);

            // [Name] becomes "name".
            sql = Regex.Replace(sql, @"\[([^\]]+)\]", m => "\"" + m.Groups[1].Value.ToLowerInvariant() + "\"");

            // Date functions take their bare datepart word as text.
            sql = Regex.Replace(sql, @"\b(DATEPART|DATEDIFF|DATEADD|DATENAME)\s*\(\s*(\w+)\s*,", m => m.Groups[1].Value + "('" + m.Groups[2].Value.ToLowerInvariant() + "',", I);
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "COALESCE(", I);
            sql = Regex.Replace(sql, @"\bLEN\s*\(", "LENGTH(", I);
            sql = Regex.Replace(sql, @"\bSYSDATETIME\s*\(\s*\)", "LOCALTIMESTAMP", I);
            sql = Regex.Replace(sql, @"(?<!\bNOT\s+)\bLIKE\b", "ILIKE", I);
            sql = Regex.Replace(sql, @"\bNOT\s+LIKE\b", "NOT ILIKE", I);
            sql = Regex.Replace(sql, @"\bCROSS\s+APPLY\b", "CROSS JOIN LATERAL", I);
            sql = OuterApply(sql);
            sql = Top(sql);

            return Regex.Replace(sql, "\u0001(\\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>SELECT TOP (n) ... becomes SELECT ... LIMIT n at the end of that SELECT.</summary>
        static string Top(string sql)
        {
            var top = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(?:\(\s*(?<n>[^)]+?)\s*\)|(?<n>\d+))(?:\s+PERCENT)?", I);
            Match m;
            while ((m = top.Match(sql)).Success)
            {
                var end = ScopeEnd(sql, m.Index + m.Length);
                var rest = sql.Substring(m.Index + m.Length, end - m.Index - m.Length);
                sql = sql.Substring(0, m.Index) + "SELECT" + m.Groups[1].Value + rest.TrimEnd() + " LIMIT " + m.Groups["n"].Value + " " + sql.Substring(end);
            }
            return sql;
        }

        /// <summary>OUTER APPLY (subquery) AS x becomes LEFT JOIN LATERAL (subquery) AS x ON TRUE.</summary>
        static string OuterApply(string sql)
        {
            var apply = new Regex(@"\bOUTER\s+APPLY\s*\(", I);
            Match m;
            while ((m = apply.Match(sql)).Success)
            {
                var close = ScopeEnd(sql, m.Index + m.Length);
                var alias = new Regex(@"\G\)\s*AS\s+(""[^""]+""|\w+)", I).Match(sql, close);
                var after = alias.Success ? alias.Index + alias.Length : close + 1;
                sql = sql.Substring(0, m.Index) + "LEFT JOIN LATERAL (" + sql.Substring(m.Index + m.Length, after - m.Index - m.Length) + " ON TRUE" + sql.Substring(after);
            }
            return sql;
        }

        /// <summary>Where the scope that starts at from ends: the closing parenthesis of its level, a ';', or the end.</summary>
        static int ScopeEnd(string sql, int from)
        {
            var depth = 0;
            for (var i = from; i < sql.Length; i++)
            {
                var c = sql[i];
                if (c == '(') depth++;
                else if (c == ')' && --depth < 0) return i;
                else if (c == ';' && depth == 0) return i;
                else if (c == '"') i = sql.IndexOf('"', i + 1);
            }
            return sql.Length;
        }
    }
}

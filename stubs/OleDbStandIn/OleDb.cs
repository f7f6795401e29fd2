// Stand-in for System.Data.OleDb with the ACE/Jet Excel providers (Microsoft.ACE.OLEDB.12.0,
// Microsoft.Jet.OLEDB.4.0), which are Windows-only: just what BPSController calls. A connection is opened
// on the .xls/.xlsx file named by "Data Source=" of its connection string; GetSchema("Tables") gives one row
// per sheet, in workbook order, with TABLE_NAME "<sheet>$" as ACE writes it; an adapter fills a DataTable
// from "SELECT * FROM [<sheet>$]" with the first row as the column names (HDR=YES). The reading is done by
// the package ExcelDataReader. This file is compiled into the web project: a type in the project's own
// source is taken before the same-named type of net48's System.Data (warning CS0436), so the controller's
// `using System.Data.OleDb;` reaches these classes unchanged.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        readonly string path;
        internal List<KeyValuePair<string, List<object[]>>> Sheets;

        public OleDbConnection(string connectionString)
        {
            path = Regex.Match(connectionString, @"Data Source\s*=\s*([^;]+)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
        }

        /// <summary>Reads the whole workbook; a file that is not an Excel workbook throws, as the provider does.</summary>
        public void Open()
        {
            var sheets = new List<KeyValuePair<string, List<object[]>>>();
            using (var stream = File.OpenRead(path))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (var i = 0; i < row.Length; i++) row[i] = reader.GetValue(i);
                        rows.Add(row);
                    }
                    sheets.Add(new KeyValuePair<string, List<object[]>>(reader.Name, rows));
                } while (reader.NextResult());
            }
            Sheets = sheets;
        }

        public void Close() => Sheets = null;

        public void Dispose() => Close();

        /// <summary>The "Tables" collection: one row per sheet.</summary>
        public DataTable GetSchema(string collectionName)
        {
            var table = new DataTable(collectionName);
            table.Columns.Add("TABLE_NAME");
            table.Columns.Add("TABLE_TYPE");
            foreach (var sheet in Sheets) table.Rows.Add(sheet.Key + "$", "TABLE");
            return table;
        }
    }

    public class OleDbDataAdapter
    {
        readonly string sheet;
        readonly OleDbConnection connection;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            sheet = Regex.Match(selectCommandText, @"\[(.*)\]").Groups[1].Value.Trim('\'').TrimEnd('$');
            connection = selectConnection;
        }

        /// <summary>
        /// Adds the sheet's rows below its header row; the header cells name the columns (an empty one is F1, F2, ...,
        /// as the provider names it). Columns already in the table are reused; empty cells are DBNull; rows with no
        /// value at all are left out.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            var rows = connection.Sheets.First(s => s.Key == sheet).Value;
            if (rows.Count == 0) return 0;
            var names = rows[0].Select((v, i) => string.IsNullOrEmpty(Convert.ToString(v)) ? "F" + (i + 1) : Convert.ToString(v)).ToArray();
            foreach (var name in names)
                if (!dataTable.Columns.Contains(name)) dataTable.Columns.Add(name, typeof(object));
            var added = 0;
            foreach (var cells in rows.Skip(1))
            {
                if (cells.All(c => c == null || c as string == "")) continue;
                var row = dataTable.NewRow();
                for (var i = 0; i < names.Length; i++) row[names[i]] = cells[i] ?? DBNull.Value;
                dataTable.Rows.Add(row);
                added++;
            }
            return added;
        }
    }
}

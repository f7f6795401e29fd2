// Stand-in for ReportViewer's Microsoft.Reporting.WebForms (LocalReport, ReportDataSource, Warning), which is
// not served and does not run off Windows. It renders, whatever format is asked, one plain HTML document:
// for each dataset that the report file (.rdlc) declares, a table of the rows handed to it under that
// name, with the fields the report declares; and it says so through the mime type and extension it returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Reporting.WebForms
{
    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class Warning
    {
        public string Message { get; set; }
    }

    public class LocalReport
    {
        public string ReportPath { get; set; }
        public List<ReportDataSource> DataSources { get; } = new List<ReportDataSource>();

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding,
            out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            if (string.IsNullOrEmpty(ReportPath))
                throw new InvalidOperationException("The report definition for the report has not been specified.");
            var report = XDocument.Load(ReportPath);
            var html = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>")
                .Append(WebUtility.HtmlEncode(System.IO.Path.GetFileNameWithoutExtension(ReportPath)))
                .Append("</title></head><body>\n");
            foreach (var dataSet in report.Descendants().Where(e => e.Name.LocalName == "DataSet"))
            {
                var name = (string)dataSet.Attribute("Name");
                var source = DataSources.LastOrDefault(s => s.Name == name)
                    ?? throw new InvalidOperationException("A data source instance has not been supplied for the data source '" + name + "'.");
                var fields = dataSet.Descendants().Where(e => e.Name.LocalName == "Field")
                    .Select(f => f.Elements().FirstOrDefault(e => e.Name.LocalName == "DataField")?.Value ?? (string)f.Attribute("Name"))
                    .ToList();
                html.Append("<h2>").Append(WebUtility.HtmlEncode(name)).Append("</h2>\n<table border=\"1\">\n<tr>");
                foreach (var f in fields) html.Append("<th>").Append(WebUtility.HtmlEncode(f)).Append("</th>");
                html.Append("</tr>\n");
                foreach (var row in (IEnumerable)source.Value ?? new object[0])
                {
                    html.Append("<tr>");
                    foreach (var f in fields)
                    {
                        var value = row.GetType().GetProperty(f)?.GetValue(row);
                        html.Append("<td>").Append(WebUtility.HtmlEncode(Convert.ToString(value))).Append("</td>");
                    }
                    html.Append("</tr>\n");
                }
                html.Append("</table>\n");
            }
            html.Append("</body></html>\n");

            mimeType = "text/html";
            encoding = "utf-8";
            fileNameExtension = "html";
            streams = new string[0];
            warnings = new Warning[0];
            return Encoding.UTF8.GetBytes(html.ToString());
        }
    }
}

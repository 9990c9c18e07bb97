// Replacement for LINQtoCSV (namespace LINQtoCSV), a small working CSV reader: CsvContext.Read<DataRow> parses the text into rows of raw field values (quotes with "" escapes, separators and line breaks inside quotes, empty lines skipped).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LINQtoCSV
{
	public class CsvFileDescription
	{
		public char SeparatorChar { get; set; } = ',';
		public bool FirstLineHasColumnNames { get; set; } = true;
		// Raw rows hold text only, so the culture changes nothing here.
		public string FileCultureName { get; set; }
	}

	public class DataRowItem
	{
		public DataRowItem(string value) { Value = value; }
		public string Value { get; }
	}

	// One CSV line: its fields in order. An empty field is "".
	public class DataRow : List<DataRowItem> { }

	public class CsvContext
	{
		public IEnumerable<T> Read<T>(StreamReader stream, CsvFileDescription fileDescription) where T : DataRow, new()
		{
			bool skipHeader = fileDescription.FirstLineHasColumnNames;
			foreach (var fields in Rows(stream, fileDescription.SeparatorChar))
			{
				if (skipHeader) { skipHeader = false; continue; }
				var row = new T();
				foreach (var f in fields) row.Add(new DataRowItem(f));
				yield return row;
			}
		}

		static IEnumerable<List<string>> Rows(TextReader reader, char separator)
		{
			var fields = new List<string>();
			var field = new StringBuilder();
			bool quoted = false, lineHasText = false;
			int c;
			while ((c = reader.Read()) != -1)
			{
				char ch = (char)c;
				if (quoted)
				{
					if (ch != '"') field.Append(ch);
					else if (reader.Peek() == '"') { reader.Read(); field.Append('"'); }
					else quoted = false;
				}
				else if (ch == '"') { quoted = true; lineHasText = true; }
				else if (ch == separator) { fields.Add(field.ToString()); field.Clear(); lineHasText = true; }
				else if (ch == '\r' || ch == '\n')
				{
					if (ch == '\r' && reader.Peek() == '\n') reader.Read();
					if (lineHasText) { fields.Add(field.ToString()); yield return fields; fields = new List<string>(); }
					field.Clear(); lineHasText = false;
				}
				else { field.Append(ch); lineHasText = true; }
			}
			if (lineHasText) { fields.Add(field.ToString()); yield return fields; }
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public static class CSVToJson
{
	/// <summary>
	/// The first line is the header. Every later non-empty line becomes one JSON object string.
	/// Input with only a header gives an empty list.
	/// </summary>
	public static List<string> CsvToJson(string csv)
	{
		//Split lines
		string[] lines = csv.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		//Check if there are any lines
		if (lines.Length <= 0)
		{
			return new List<string>();
		}
		//set columns
		int columns = 0;
		for (int linecounter = 0; linecounter < lines.Length; linecounter++)
		{
			//split columns
			string[] line = SplitCsvLine(lines[linecounter]);
			//check if columns changed
			if (line.Length > columns)
			{
				columns = line.Length;
			}
		}
		//set columns legend
		string[] legend = SplitCsvLine(lines[0]);
		var jsons = new List<string>();
		//start reading data and conversion, starting on line 1 (0 = the legend)
		for (int linecounter = 1; linecounter < lines.Length; linecounter++)
		{
			//split columns
			string[] line = SplitCsvLine(lines[linecounter]);
			//build the row object
			var json = CsvRowToJsonObject(legend, line);
			jsons.Add(json);
		}

		return jsons;
	}

	/// <summary>
	/// Values are always written as JSON strings, without escaping. A row with more cells than the
	/// header throws IndexOutOfRangeException.
	/// </summary>
	static string CsvRowToJsonObject(string[] columns, string[] row)
	{
		string json = "{";
		for (int rowcounter = 0; rowcounter < row.Length; rowcounter++)
		{
			string columnName = columns[rowcounter] ?? string.Empty;
			string value = row[rowcounter] ?? string.Empty;
			string valueSeparator = rowcounter < row.Length - 1 ? "," : string.Empty;
			json += $"\"{columnName}\":\"{value}\"{valueSeparator}";
		}

		json += "}";
		return json;
	}

	/// <summary>
	/// Splits a CSV row 
	/// </summary>
	/// <param name="line"></param>
	/// <returns>A string array of the split values</returns>
	public static string[] SplitCsvLine(string line)
	{
		// ExplicitCapture drops the unnamed groups, so Groups[1] is the named group x. Doubled
		// quotes inside a quoted field stay doubled.
		return (from Match m in Regex.Matches(line,
			@"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
			RegexOptions.ExplicitCapture)
			select m.Groups[1].Value).ToArray();
	}
}

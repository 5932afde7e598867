// Stand-in for NGUI's Localization: texts from the Resources text "Localization" (CSV, first row KEY,English,Turkish).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static List<List<string>> rows;
	static Dictionary<string, List<string>> texts;

	/// <summary>The current language's column name; an unknown one reads the first language column.</summary>
	public static string language = "English";

	/// <summary>The text in the current language (English when that is empty); an unknown key gives the key back.</summary>
	public static string Get(string key)
	{
		if (texts == null)
		{
			rows = Parse((Resources.Load("Localization") as TextAsset)?.text ?? "KEY,English");
			texts = new();
			foreach (var r in rows) texts[r[0]] = r;
		}
		if (key == null || !texts.TryGetValue(key, out var row)) return key;
		int i = System.Math.Max(1, rows[0].IndexOf(language));
		return (i < row.Count && row[i] != "" ? row[i] : row[1]).Replace("\\n", "\n");
	}

	// Commas split fields; a quoted field may hold commas, line breaks and "" for a quote.
	static List<List<string>> Parse(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var f = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= text.Length; i++)
		{
			char c = i < text.Length ? text[i] : '\n';
			if (quoted)
			{
				if (c != '"') f.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') f.Append(text[i++]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',' || c == '\n')
			{
				row.Add(f.ToString().TrimEnd('\r'));
				f.Clear();
				if (c == ',') continue;
				if (row.Count > 1) rows.Add(row);
				row = new List<string>();
			}
			else f.Append(c);
		}
		return rows;
	}
}

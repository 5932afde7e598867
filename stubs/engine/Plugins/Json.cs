// Stand-in for Prime31's old Json helper: System.Text.Json read into Hashtable, ArrayList, string, double, bool (null for bad input).
using System.Collections;
using System.Text.Json;

namespace OldPrime31
{
	public static class Json
	{
		public static object jsonDecode(string json)
		{
			try
			{
				using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
			}
			catch { return null; }
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var table = new Hashtable();
					foreach (var p in e.EnumerateObject()) table[p.Name] = Read(p.Value);
					return table;
				case JsonValueKind.Array:
					var list = new ArrayList();
					foreach (var item in e.EnumerateArray()) list.Add(Read(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP GET or form POST in the background (GAME_API_URL replaces https://api.game.example).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new();
		public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value ?? ""));
		public void AddField(string name, int value) => AddField(name, value.ToString());
	}

	public sealed class WWW
	{
		const string ApiPrefix = "https://api.game.example";
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		Texture2D _texture;
		public string url { get; }
		public bool isDone => done;
		public string text { get; private set; } = "";
		/// <summary>null on success; else the failure's message or "code reason".</summary>
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public Texture2D texture => _texture ??= new Texture2D { name = url, bytes = bytes };

		/// <summary>Nothing native is held here; the texture stays usable after it.</summary>
		public void Dispose() { }
		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			string api = Environment.GetEnvironmentVariable("GAME_API_URL");
			if (!string.IsNullOrEmpty(api) && url.StartsWith(ApiPrefix)) url = api.TrimEnd('/') + url.Substring(ApiPrefix.Length);
			this.url = url;
			Task.Run(async () =>
			{
				try
				{
					var resp = form == null ? await http.GetAsync(url) : await http.PostAsync(url, new FormUrlEncodedContent(form.fields));
					bytes = await resp.Content.ReadAsByteArrayAsync();
					text = Encoding.UTF8.GetString(bytes);
					if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
				catch (Exception e) { error = e.Message; }
				done = true;
			});
		}
	}
}

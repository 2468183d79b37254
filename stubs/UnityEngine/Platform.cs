// Plain stand-in of the Unity engine's platform services: PlayerPrefs from PlayerPrefs.txt in the
// current folder, Application (platform from UNITY_PLATFORM), and WWW, whose requests block and go
// through .NET's HttpClient (which honours http_proxy) or read file:// paths from disk.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string Get(string key)
		{
			if (!File.Exists("PlayerPrefs.txt")) return null;
			string line = File.ReadAllLines("PlayerPrefs.txt").LastOrDefault(l => l.StartsWith(key + "="));
			return line?.Substring(key.Length + 1).Trim();
		}
		public static float GetFloat(string key, float defaultValue) =>
			float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
		public static int GetInt(string key, int defaultValue) => int.TryParse(Get(key), out int v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue) => Get(key) ?? defaultValue;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXDashboardPlayer, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform =>
			Enum.Parse<RuntimePlatform>(Environment.GetEnvironmentVariable("UNITY_PLATFORM") ?? "OSXPlayer");
		public static string dataPath =>
			Directory.GetCurrentDirectory() + (platform == RuntimePlatform.OSXEditor ? "/Assets" : "/Data");
		public static void LoadLevel(string name) => Engine.levelToLoad = name;
		/// <summary>
		/// Only prints the URL, while Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) => Engine.Print("open " + url);
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		string url;

		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		/// <summary>
		/// The request already finished in the constructor, so isDone is always true. Unity's WWW
		/// fetches in the background and starts out not done.
		/// </summary>
		public bool isDone => true;
		public float progress => 1;
		public string text => Encoding.UTF8.GetString(bytes);

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://")) { bytes = File.ReadAllBytes(url.Substring(7)); return; }
				HttpResponseMessage reply = form == null ? client.GetAsync(url).Result
					: client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				if (reply.IsSuccessStatusCode) bytes = reply.Content.ReadAsByteArrayAsync().Result;
				else error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = (e is AggregateException ? e.InnerException : e).Message;
			}
		}

		// A clip named after the URL's file, ready once its bytes came.
		public AudioClip audioClip => new AudioClip { name = Path.GetFileNameWithoutExtension(url), isReadyToPlay = error == null && bytes.Length > 0 };
	}
}

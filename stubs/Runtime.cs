// Stand-in for the engine's runtime services the game calls: Time, Debug, Application,
// SystemInfo, PlayerPrefs (kept in a file), coroutine waits, WWW (real http and file fetches)
// and Social's achievement reports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// Always LinuxPlayer here, whatever the machine, so checks for any other platform never
		/// pass.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static readonly List<string> openedUrls = new List<string>();
		public static void OpenURL(string url)
		{
			// Records and logs the url instead of handing it to the system as Unity does.
			openedUrls.Add(url);
			Debug.Log("Application: open " + url);
		}
	}

	// This machine: no graphics device, and its memory.
	public static class SystemInfo
	{
		public static int graphicsMemorySize { get { return 0; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
	}

	// Kept in a text file, one "key=i:number" or "key=s:text" line each; path is set by the host.
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values()
		{
			if (values == null)
			{
				values = new Dictionary<string, string>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int eq = line.IndexOf('=');
						if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
					}
			}
			return values;
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values().TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2)) : defaultValue;
		}
		public static void SetInt(string key, int value) { Values()[key] = "i:" + value; }
		public static string GetString(string key, string defaultValue = "")
		{
			return Values().TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
		}
		public static void SetString(string key, string value) { Values()[key] = "s:" + value; }
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values()) lines.Add(kv.Key + "=" + kv.Value.Replace("\n", "\\n"));
			File.WriteAllLines(path, lines);
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A coroutine waits while keepWaiting.
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> fetch;

		public WWW(string url)
		{
			this.url = url;
			fetch = Fetch(url);
		}

		static async Task<byte[]> Fetch(string url)
		{
			return url.StartsWith("file://") ? await File.ReadAllBytesAsync(new Uri(url).LocalPath) : await client.GetByteArrayAsync(url);
		}

		public string url { get; }
		public bool isDone { get { return fetch.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return fetch.IsFaulted ? fetch.Exception.GetBaseException().Message : null; } }
		public byte[] bytes { get { return fetch.IsCompletedSuccessfully ? fetch.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		// A PNG body gives a texture of its size; anything else gives none.
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return null;
				return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			}
		}
	}

	// The game service's achievements: what was reported, by id.
	public static class Social
	{
		public static readonly Dictionary<string, double> reported = new Dictionary<string, double>();
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			reported[achievementID] = progress;
			Debug.Log("Social: achievement " + achievementID + " at " + progress);
			callback(true);
		}
	}
}

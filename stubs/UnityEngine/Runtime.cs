// Stand-in for the Unity engine's runtime services: Time, Input, Screen, Application (the game runs
// as on Android; scene switching, URLs, screenshots), PlayerPrefs kept in a file, Resources loaded
// from PNG files, Debug, WWW and WWWForm over .NET's HttpClient (which honours http_proxy).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		static float s_level_load_time;
		public static float timeSinceLevelLoad { get { return time - s_level_load_time; } }

		internal static void advance(float dt)
		{
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void levelLoaded() { s_level_load_time = time; }
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static bool s_pointer_down;
		internal static List<Vector2> s_pending_touches = new List<Vector2>();
		static bool s_was_down, s_down;
		static Touch[] s_touches = new Touch[0];

		internal static void beginFrame()
		{
			s_was_down = s_down;
			s_down = s_pointer_down;
			s_touches = s_pending_touches.Select(p => new Touch { position = p }).ToArray();
			s_pending_touches.Clear();
		}

		/// <summary>
		/// Only button 0, fed by the pointer, ever reports pressed here, unlike Unity, which also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down && !s_was_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_down && s_was_down; }
		/// <summary>
		/// Only "Fire1" answers, read from the pointer, and any other name gives false, unlike
		/// Unity, which reads its input settings and throws for an undefined name.
		/// </summary>
		public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
		public static bool GetButtonUp(string name) { return name == "Fire1" && GetMouseButtonUp(0); }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return s_touches; } }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 320f;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string m_level;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0.9f; } }
	}

	public enum RuntimePlatform { Android, IPhonePlayer }

	public static class Application
	{
		static AsyncOperation s_pending_level;
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// Both are fixed to false here, unlike Unity, where genuine is true for a build that was
		/// not altered.
		/// </summary>
		public static bool genuineCheckAvailable { get { return false; } }
		public static bool genuine { get { return false; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("BOUNCE_DATA");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bounce");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			s_pending_level = new AsyncOperation { m_level = name };
			return s_pending_level;
		}

		internal static void activatePendingLevel()
		{
			AsyncOperation op = s_pending_level;
			if (op == null || !op.allowSceneActivation) return;
			s_pending_level = null;
			Engine.loadScene(op.m_level);
			op.isDone = true;
		}

		/// <summary>
		/// The address is only printed to the console; no browser opens.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }

		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			// The file holds a blank image of the screen's size, not the drawn frame.
			File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
		}

	}

	// Only what a placeholder needs: a blank PNG's bytes, and a PNG's size.
	internal static class Png
	{
		internal static byte[] Blank(int width, int height)
		{
			var raw = new MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			putInt(header, 0, width); putInt(header, 4, height);
			header[8] = 8; header[9] = 2;
			chunk(png, "IHDR", header);
			chunk(png, "IDAT", raw.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void putInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			putInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in head.Skip(4).Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			var tail = new byte[4];
			putInt(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}

		internal static Texture2D Read(byte[] bytes)
		{
			if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return null;
			Func<int, int> at = i => (bytes[i] << 24) | (bytes[i + 1] << 16) | (bytes[i + 2] << 8) | bytes[i + 3];
			return new Texture2D(at(16), at(20));
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;

		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, string> values
		{
			get
			{
				if (s_values == null)
					s_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				return s_values;
			}
		}

		public static void SetString(string key, string value) { values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value.ToString(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		/// <summary>
		/// A string value that parses as a number is returned as an int here, unlike Unity, where
		/// GetInt on a key saved with SetString gives the default.
		/// </summary>
		public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(values)); }
	}

	public static class Resources
	{
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			// Only a Sprite from a single PNG named by the path is loaded, unlike Unity, which
			// returns every asset of the type in that Resources folder.
			if (typeof(T) != typeof(Sprite) || !File.Exists(file)) return new T[0];
			Texture2D texture = Png.Read(File.ReadAllBytes(file));
			var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			sprite.name = path;
			return new[] { (T)(Object)sprite };
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return UnityHost.DevelopmentBuild; } }
		public static void Log(object message) { Console.WriteLine("[log] " + message); }
		public static void LogError(object message) { Console.WriteLine("[log] error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("[log] exception: " + e); }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { m_fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	/// <summary>A web request that runs in the background. A coroutine that yields it resumes on the
	/// next frame with the answer there: the frame waits for it, so runs don't depend on the
	/// network's speed.</summary>
	public class WWW
	{
		static HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		Task<byte[]> m_task;
		string m_error;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			m_task = Task.Run(async () =>
			{
				HttpResponseMessage response = form == null ? await s_client.GetAsync(url)
					: await s_client.PostAsync(url, new FormUrlEncodedContent(form.m_fields));
				if (!response.IsSuccessStatusCode) m_error = ((int)response.StatusCode) + " " + response.ReasonPhrase;
				return await response.Content.ReadAsByteArrayAsync();
			});
		}

		public bool isDone { get { return m_task.IsCompleted; } }
		internal bool finish() { ((IAsyncResult)m_task).AsyncWaitHandle.WaitOne(); return true; }
		public string error
		{
			get
			{
				if (!isDone) return null;
				if (m_task.IsFaulted) return m_task.Exception.GetBaseException().Message;
				return m_error;
			}
		}
		public byte[] bytes { get { return isDone && !m_task.IsFaulted ? m_task.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return Png.Read(bytes); } }
	}
}

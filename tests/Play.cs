using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

// The end-to-end tests start the ad server on one port: no two runs at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs ./play as a user does, with an input script and its own save folder.</summary>
public static class Play
{
	static readonly string Root = findRoot();

	static string findRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "play"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	/// <summary>A new save folder holding the given keys and values, written as the game writes
	/// them (its encrypted prefs, with the token the loading screen sets).</summary>
	public static string Saved(params string[] keysAndValues)
	{
		string data = NewDataFolder();
		Environment.SetEnvironmentVariable("BOUNCE_DATA", data);
		UnityEngine.PlayerPrefs.DeleteAll();
		NordeVex.Encryption.Encryption.SetToken(SetupScreenController.GAME_ID + "|YOUR_ENCRYPTION_TOKEN");
		for (int i = 0; i < keysAndValues.Length; i += 2)
			NordeVex.Encryption.Encryption.WriteEncrypted(keysAndValues[i], keysAndValues[i + 1]);
		UnityEngine.PlayerPrefs.Save();
		UnityEngine.PlayerPrefs.DeleteAll();
		return data;
	}

	/// <summary>Seeds the game and closes the promo on the loading screen.</summary>
	public const string Start = "seed 1\nwait 1\ntouch 900 540\nwait 1\n";

	/// <summary>Taps every half second (or as often as asked): the frog is pushed forward in the air.</summary>
	public static string Taps(int count, float every = 0.5f)
	{
		var script = new System.Text.StringBuilder();
		for (int i = 0; i < count; i++) script.Append("wait " + every.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\ntap\n");
		return script.ToString();
	}

	/// <summary>A round played until the frog dies, then a choice on the revive screen.</summary>
	public static string Round(string choice)
	{
		return "click Play\n" + Taps(30) + "wait 20\nclick " + choice + "\nwait 2\n";
	}

	/// <summary>The value NAME=N that the state command printed first, or last.</summary>
	public static int Value(string output, string name, bool last)
	{
		var found = System.Text.RegularExpressions.Regex.Matches(output, name + "=(\\d+)");
		return int.Parse(found[last ? found.Count - 1 : 0].Groups[1].Value);
	}

	public static string NewDataFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "bounce-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Run(string script, string data = null, string args = "", bool online = true)
	{
		var start = new ProcessStartInfo(online ? Path.Combine(Root, "play") : "dotnet")
		{
			Arguments = online ? args : Path.Combine(AppContext.BaseDirectory, "Example.dll") + " " + args,
			WorkingDirectory = Root,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		start.Environment["BOUNCE_DATA"] = data ?? NewDataFolder();
		start.Environment.Remove("http_proxy");
		using (Process process = Process.Start(start))
		{
			process.StandardInput.Write(script.Replace("\n", Environment.NewLine));
			process.StandardInput.Close();
			var error = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.True(process.ExitCode == 0, "exit " + process.ExitCode + ": " + error.Result + output);
			return output;
		}
	}

	/// <summary>Runs the example in this process with the billing stand-in paid: a fresh copy of the
	/// game in its own load context, since the game's statics allow one Game scene per process.
	/// Other TestSwitches are set as "Name=Value", e.g. "RewardedVideo=Skipped".</summary>
	public static string RunPaid(string script, string data = null, params string[] switches)
	{
		return runInProcess(new StringReader(script), data, game =>
		{
			Type testSwitches = game.GetType("Bounce.StandIns.TestSwitches");
			testSwitches.GetField("PurchasesPaid").SetValue(null, true);
			foreach (string[] pair in Array.ConvertAll(switches, s => s.Split('=')))
			{
				FieldInfo field = testSwitches.GetField(pair[0]);
				field.SetValue(null, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, pair[1]) : Convert.ChangeType(pair[1], field.FieldType));
			}
		}, null);
	}

	/// <summary>Runs the example in this process until the script ends and then kills it, as the
	/// system kills an app in the background: it never quits, so nothing more is saved. Gives the
	/// value that the game's saved data (its encrypted prefs) holds for the key at that moment.</summary>
	public static string Killed(string script, string key, out string saved)
	{
		string value = null;
		string output = runInProcess(new KilledAtEnd(script), null, game => { }, game =>
			value = (string)game.GetType("NordeVex.Encryption.Encryption").GetMethod("ReadEncrypted").MakeGenericMethod(typeof(string)).Invoke(null, new object[] { key, null }));
		saved = value;
		return output;
	}

	static string runInProcess(TextReader script, string data, Action<Assembly> before, Action<Assembly> after)
	{
		var context = new GameContext("Bounce", "Example");
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		var captured = new StringWriter();
		try
		{
			Assembly game = context.LoadFromAssemblyName(new AssemblyName("Bounce"));
			before(game);
			Environment.SetEnvironmentVariable("BOUNCE_DATA", data ?? NewDataFolder());
			Console.SetIn(script);
			Console.SetOut(captured);
			try { context.LoadFromAssemblyName(new AssemblyName("Example")).EntryPoint.Invoke(null, new object[] { new string[0] }); }
			catch (TargetInvocationException e) when (e.InnerException is KilledAtEnd.Kill) { }
			after?.Invoke(game);
		}
		finally
		{
			Console.SetIn(input);
			Console.SetOut(output);
			context.Unload();
		}
		return captured.ToString();
	}

	// Input that kills the app at its end instead of letting the host quit.
	class KilledAtEnd : StringReader
	{
		public class Kill : Exception { }
		public KilledAtEnd(string script) : base(script) { }
		public override string ReadLine() { return base.ReadLine() ?? throw new Kill(); }
	}

	/// <summary>The Game scene as the host builds it, in this process (the only one here: the
	/// in-process runs load their own copies), for tests of the game's rules.</summary>
	public static readonly Lazy<GameManager> Game = new Lazy<GameManager>(() =>
	{
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		Environment.SetEnvironmentVariable("BOUNCE_DATA", NewDataFolder());
		Console.SetIn(new StringReader("seed 4\nwait 2\n"));
		Console.SetOut(new StringWriter());
		try { Assembly.Load("Example").EntryPoint.Invoke(null, new object[] { new string[0] }); }
		finally { Console.SetIn(input); Console.SetOut(output); }
		return GameManager.Instance;
	});

	/// <summary>Points this process's web requests at a proxy until disposed. http_proxy alone is not
	/// enough in-process: HttpClient.DefaultProxy and WebRequest.DefaultWebProxy read it once per
	/// process, and the load contexts share System.Net, so both are set and put back.</summary>
	public static IDisposable Proxy(string address, Action stop = null)
	{
		string variable = Environment.GetEnvironmentVariable("http_proxy");
		IWebProxy client = HttpClient.DefaultProxy, request = WebRequest.DefaultWebProxy;
		Environment.SetEnvironmentVariable("http_proxy", address);
		HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(address);
		return new Undo(() =>
		{
			Environment.SetEnvironmentVariable("http_proxy", variable);
			HttpClient.DefaultProxy = client;
			WebRequest.DefaultWebProxy = request;
			stop?.Invoke();
		});
	}

	/// <summary>Starts the ad server stand-in as ./play does (on its port, which must be free) and
	/// proxies this process's requests to it until disposed.</summary>
	public static IDisposable AdServer()
	{
		string dll = Path.Combine(Root, "stubs/adserver/bin/Debug/net10.0/AdServer.dll");
		if (!File.Exists(dll)) Process.Start(new ProcessStartInfo("dotnet", "build -v q stubs/adserver") { WorkingDirectory = Root }).WaitForExit();
		Process server = Process.Start(new ProcessStartInfo("dotnet", dll) { WorkingDirectory = Root, RedirectStandardOutput = true, RedirectStandardError = true });
		string line;
		while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("ad server listening")) { }
		if (line == null) Assert.Fail("the ad server did not start: " + server.StandardError.ReadToEnd());
		return Proxy("http://127.0.0.1:8765", () => { server.Kill(); server.WaitForExit(); server.Dispose(); });
	}

	class Undo : IDisposable
	{
		readonly Action undo;
		public Undo(Action undo) { this.undo = undo; }
		public void Dispose() { undo(); }
	}

	/// <summary>A load context with fresh copies of the named assemblies (and so of their statics).</summary>
	internal class GameContext : AssemblyLoadContext
	{
		readonly string[] m_fresh;
		public GameContext(params string[] fresh) : base(isCollectible: true) { m_fresh = fresh; }

		protected override Assembly Load(AssemblyName name)
		{
			if (Array.IndexOf(m_fresh, name.Name) < 0)
				return null;
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}
}

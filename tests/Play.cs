using System;
using System.Diagnostics;
using System.IO;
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
	/// game in its own load context, since the game's statics allow one Game scene per process.</summary>
	public static string RunPaid(string script, string data = null)
	{
		var context = new GameContext();
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		var captured = new StringWriter();
		try
		{
			Assembly game = context.LoadFromAssemblyName(new AssemblyName("Bounce"));
			game.GetType("Bounce.StandIns.TestSwitches").GetField("PurchasesPaid").SetValue(null, true);
			Environment.SetEnvironmentVariable("BOUNCE_DATA", data ?? NewDataFolder());
			Console.SetIn(new StringReader(script));
			Console.SetOut(captured);
			context.LoadFromAssemblyName(new AssemblyName("Example")).EntryPoint.Invoke(null, new object[] { new string[0] });
		}
		finally
		{
			Console.SetIn(input);
			Console.SetOut(output);
			context.Unload();
		}
		return captured.ToString();
	}

	class GameContext : AssemblyLoadContext
	{
		public GameContext() : base(isCollectible: true) { }

		protected override Assembly Load(AssemblyName name)
		{
			if (name.Name != "Bounce" && name.Name != "Example")
				return null;
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}
}

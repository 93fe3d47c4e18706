using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using MiniJSON;
using NordeVex.Ads;
using NordeVex.Ads.Util;
using UnityEngine;
using Xunit;

// Job 11's skipped video, in-process with the ad server stand-in; then the ad rules under the jobs,
// each run in a fresh copy of the game, since the ad settings and the ad stand-ins keep statics.
public class AdTests
{
	// Without the video the 5th game over would show an interstitial (RoundTests). The video is
	// skipped at the 4th, so the count restarts there whether or not that game over counts.
	[Fact]
	public void ASkippedRewardedVideoEndsTheRoundAndRestartsTheInterstitialCount()
	{
		string output;
		using (Play.AdServer())
			output = Play.RunPaid(Play.Start + Play.Round("NoThanks") + Play.Round("NoThanks") + Play.Round("NoThanks") + Play.Round("WatchAd") + Play.Round("NoThanks"), null, "RewardedVideo=Skipped");
		string[] rounds = output.Split("[state] GAME_OVER");
		Assert.Equal(6, rounds.Length);
		Assert.Contains("[ads] unity ads rewarded video shown (rewardedVideoZone): skipped", rounds[3]);
		Assert.DoesNotContain("[state] RESUMED", output);
		Assert.DoesNotContain("[ads] unity ads video shown", output);
	}

	[Fact]
	public void AdSettingsTakeTheServersSectionsAndFallBackToDefaultsOnBadOrEmptyAnswers() { fresh(nameof(settingsFallbacks)); }

	[Fact]
	public void AdsShowTheFirstReadyNetworkInTheOrderingAndFallBackToTheNext() { fresh(nameof(ordering)); }

	[Fact]
	public void IterativeInterstitialShowsOnTheNthCallRetriesUntilShownAndCountsAgainAfterAReset() { fresh(nameof(iterativeCounting)); }

	// A promo that is no object, lacks a key or has a time that is no whole number is not shown, and
	// the game opens. (The in-process run has the store paid, which does not matter here.)
	[Fact]
	public void AMalformedPromoIsNotShownAndTheGameStillOpens()
	{
		using (var server = new FakeServer())
		using (Play.Proxy(server.Address))
			foreach (string promo in new[] { "\"soon\"", "{\"url\":\"http://promo.studio.example/promo.png\",\"time\":1}",
				"{\"url\":\"http://promo.studio.example/promo.png\",\"ex_ico_url\":null,\"store\":null,\"time\":1.5}" })
			{
				server.Answer = "{\"promo\":" + promo + "}";
				string output = Play.RunPaid("wait 1\nstate\n");
				Assert.Contains("[scene] Game", output);
				Assert.DoesNotContain("panels=Promo", output);
			}
	}

	static void settingsFallbacks()
	{
		string[] defaults = Array.ConvertAll(Settings.Defaults, text => JsonSerializer.Serialize(Json.Deserialize(text)));
		using (var server = new FakeServer())
		using (Play.Proxy(server.Address))
		{
			// A good answer's sections are taken; a section it leaves out keeps its default.
			server.Answer = "{\"banner\":{\"ordering\":[\"admob\"],\"admob\":{}},\"interstitial\":{\"ordering\":[\"vungle\"],\"vungle\":{}}}";
			init();
			Assert.True(DockyardAdSettings.HasNetworkConnection);
			Assert.Equal(new[] { "{\"ordering\":[\"admob\"],\"admob\":{}}", "{\"ordering\":[\"vungle\"],\"vungle\":{}}", defaults[2] }, settings());

			// Sections that are not objects; an empty answer, one that is not JSON, an error; no connection.
			foreach (var (check, status, answer) in new[] { (200, 200, "{\"banner\":[\"admob\"],\"interstitial\":\"vungle\",\"reward\":null}"),
				(200, 200, ""), (200, 200, "<html>"), (200, 500, "{\"banner\":{}}"), (503, 200, server.Answer) })
			{
				Settings.Forget();
				(server.Check, server.Status, server.Answer) = (check, status, answer);
				init();
				Assert.True(DockyardAdSettings.IsInit, answer);
				Assert.Equal(check == 200, DockyardAdSettings.HasNetworkConnection);
				Assert.Equal(defaults, settings());
			}
		}
	}

	static void ordering()
	{
		// AdColony is ready when given a video zone; Unity Ads always is. Apple never is on Android.
		string order = "{\"ordering\":[7,\"\",\"iad\",\"AdColony\",\"unityads\"],\"iad\":{},\"adcolony\":{},\"unityads\":{}}";
		Settings.Use(order, order);
		var ids = new InterstitialSettings { UnityAndroidGameID = "unity", AdColonyAndroidIDs = new[] { "v", "adcolony", "video", null } };
		Assert.Contains("[ads] adcolony video shown (video)", shown(() => Assert.True(new DockyardInterstitialAd(ids).show())));

		ids.AdColonyAndroidIDs = new[] { "v", "adcolony", null, "reward" };
		string output = shown(() => Assert.True(new DockyardInterstitialAd(ids).show()));
		Assert.Contains("[ads] unity ads video shown", output);
		Assert.DoesNotContain("adcolony video shown", output);

		// A rewarded video leaves the settings it is given whole: AdMob still shows from them after.
		Settings.Use(null, "{\"ordering\":[\"admob\"],\"admob\":{}}");
		ids.AdmobAndroidID = "admob";
		new DockyardRewardInterstitial(ids);
		Assert.Contains("[ads] admob interstitial shown (admob)", shown(() => Assert.True(new DockyardInterstitialAd(ids).show())));

		// A banner: Apple's is passed over for AdMob's, shown where it is asked.
		Settings.Use("{\"ordering\":[\"IAD\",3,\"AdMob\"],\"iad\":{},\"admob\":{}}", order);
		Assert.EndsWith("[ads] admob banner shown (Top)\n", shown(() =>
			Assert.True(new DockyardBannerAd(new BannerSettings { AdmobAndroidID = "banner", HasAppleSupport = true }, BannerPosition.TOP).show())));
	}

	static void iterativeCounting()
	{
		// Vungle caches its ad on the frame after init: until then a show fails.
		Settings.Use(null, "{\"ordering\":[\"vungle\"],\"vungle\":{}}");
		var ad = new DockyardIterativeInterstitial(new InterstitialSettings { VungleAndroidID = "vungle", VungleIOSID = "ios" }, 3);
		Func<int, string> calls = count =>
		{
			var results = new StringBuilder();
			for (int i = 0; i < count; i++) results.Append(ad.increaseCounter() ? 'S' : '-');
			return results.ToString();
		};
		string output = shown(() =>
		{
			Assert.Equal("---", calls(3));
			UnityHost.RunFrame();
			Assert.Equal("S--S-", calls(5));
			ad.resetCount();
			Assert.Equal("--S", calls(3));
		});
		Assert.Equal(3, output.Split("[ads] vungle video shown").Length - 1);
	}

	static void init()
	{
		IEnumerator steps = DockyardAdSettings.init("Bounce", null);
		while (steps.MoveNext())
			if (steps.Current is WWW www) while (!www.isDone) Thread.Sleep(1);
	}

	static string[] settings()
	{
		return new[] { DockyardAdSettings.getBannerSettings(), DockyardAdSettings.getInterstitialSettings(), DockyardAdSettings.getRewardSettings() }
			.Select(section => JsonSerializer.Serialize(section)).ToArray();
	}

	static string shown(Action action)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	// DockyardAdSettings' protected members, reached by deriving from it.
	class Settings : DockyardAdSettings
	{
		public static string[] Defaults { get { return new[] { BANNER_DEFAULT, INTERSTITIAL_DEFAULT, REWARD_DEFAULT }; } }

		public static void Forget() { m_init = false; HasNetworkConnection = false; useDefaultValues(); }

		public static void Use(string banner, string interstitial)
		{
			m_init = true;
			m_banner_settings = Json.Deserialize(banner ?? BANNER_DEFAULT) as System.Collections.Generic.Dictionary<string, object>;
			m_interstitial_settings = Json.Deserialize(interstitial) as System.Collections.Generic.Dictionary<string, object>;
		}
	}

	// The studio's server and the connectivity check as init sees them, through this process's proxy:
	// a GET is answered with status Check, the settings POST with Status and Answer.
	sealed class FakeServer : IDisposable
	{
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		public int Check = 200, Status = 200;
		public string Answer = "";

		public FakeServer() { listener.Start(); serve(); }

		public string Address { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

		async void serve()
		{
			while (true)
			{
				TcpClient client;
				try { client = await listener.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				using (client)
					try { answer(client.GetStream()); }
					catch (IOException) { }
			}
		}

		void answer(NetworkStream stream)
		{
			var reader = new StreamReader(stream, Encoding.ASCII);
			string request = reader.ReadLine(), header;
			int length = 0;
			while (!string.IsNullOrEmpty(header = reader.ReadLine()))
				if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15));
			reader.ReadBlock(new char[length], 0, length);
			bool post = request.StartsWith("POST");
			byte[] body = Encoding.UTF8.GetBytes(post ? Answer : "ok");
			stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + (post ? Status : Check) + " X\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
			stream.Write(body);
		}

		public void Dispose() { listener.Stop(); }
	}

	// Runs the named method of this class in a fresh copy of the game and of this class.
	static void fresh(string method)
	{
		var context = new Play.GameContext("Bounce", typeof(AdTests).Assembly.GetName().Name);
		try
		{
			Assembly tests = context.LoadFromAssemblyName(typeof(AdTests).Assembly.GetName());
			tests.GetType(nameof(AdTests)).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		}
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		finally { context.Unload(); }
	}
}

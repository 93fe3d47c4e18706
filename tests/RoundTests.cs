using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 3, 4, 9 and 12: the title screen, a round, death and game over.
public class RoundTests
{
	const string START = "seed 1\nwait 1\ntouch 900 540\nwait 1\n";

	// Taps every half second: the frog is pushed forward in the air.
	static string taps(int count)
	{
		var script = new StringBuilder();
		for (int i = 0; i < count; i++) script.Append("wait 0.5\ntap\n");
		return script.ToString();
	}

	// The value NAME=N shown by the state command: the first, or the last.
	static int value(string output, string name, bool last = false)
	{
		MatchCollection found = Regex.Matches(output, name + "=(\\d+)");
		return int.Parse(found[last ? found.Count - 1 : 0].Groups[1].Value);
	}

	[Fact]
	public void PlayingScoresLandingsAndTheCameraFollows()
	{
		string output = Play.Run(START + "click Play\nwait 1\nstate\n" + taps(20) + "state\n");
		Assert.Contains("[state] RUNNING", output);
		Assert.Contains("screen: state=RUNNING score=0", output);
		Assert.True(value(output, "score", true) > 1, output);
	}

	[Fact]
	public void DeathPausesOnTheReviveScreenAndNoThanksEndsTheRound()
	{
		string output = Play.Run(START + "click Play\n" + taps(30) + "wait 20\nstate\nclick NoThanks\nwait 1\nstate\n");
		Assert.Contains("[state] PAUSED", output);
		Assert.Matches("state=PAUSED .*panels=[^ ]*Revive", output);
		Assert.Contains("[state] GAME_OVER", output);
		Assert.Matches("state=GAME_OVER score=\\d+ combo=- gems=\\d+ best=\\d+ panels=Title", output);
	}

	[Fact]
	public void TitleReadsBackSavedGemsAndBestScore()
	{
		string data = Play.NewDataFolder();
		string first = Play.Run(START + "click Play\n" + taps(30) + "wait 20\nclick NoThanks\nwait 1\nstate\n", data);
		int gems = value(first, "gems", true);
		int best = value(first, "best", true);
		Assert.True(gems > 0 && best > 0, first);

		string second = Play.Run(START + "state\nclick Play\n" + taps(30) + "wait 20\nclick NoThanks\nwait 1\nstate\n", data);
		Assert.Contains("screen: state=PREGAME score=- combo=- gems=" + gems + " ", second);
		Assert.Contains("[ads] admob banner shown", second);
		Assert.True(value(second, "best") >= best, second);
	}

	[Fact]
	public void EveryFifthGameOverShowsAnInterstitialAndHidesTheBanner()
	{
		var script = new StringBuilder(START);
		for (int round = 0; round < 5; round++) script.Append("click Play\n" + taps(30) + "wait 20\nclick NoThanks\nwait 2\n");
		string output = Play.Run(script.ToString());
		string[] rounds = output.Split("[state] GAME_OVER");
		Assert.Equal(6, rounds.Length);
		for (int round = 0; round < 4; round++) Assert.DoesNotContain("video shown", rounds[round]);
		Assert.Contains("[ads] unity ads video shown", rounds[4]);
		Assert.Contains("[ads] admob banner hidden", rounds[4]);
	}
}

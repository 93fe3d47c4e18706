// Stand-in for Unity's social API (UnityEngine.Social and UnityEngine.SocialPlatforms): calls go to
// the active platform, which Play Games' Activate sets. Before that no platform is available:
// sign-in fails and nothing is reported.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform s_active = new NoSocialPlatform();

		public static ISocialPlatform Active
		{
			get { return s_active; }
			set { s_active = value != null ? value : new NoSocialPlatform(); }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementId, progress, callback);
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Unity's ISocialPlatform also declares members for loading users, achievements and
	/// leaderboards; this one keeps only these five.
	/// </summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementId, double progress, Action<bool> callback);
		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>
	/// Empty here, unlike Unity's IAchievement, which carries an id, a completion percentage and a
	/// ReportProgress method.
	/// </summary>
	public interface IAchievement
	{
	}

	// The platform in force until one is activated: nobody can sign in.
	internal class NoSocialPlatform : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser
		{
			get { return this; }
		}

		public bool authenticated
		{
			get { return false; }
		}

		public void Authenticate(Action<bool> callback)
		{
			Authenticate(this, callback);
		}

		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			Console.WriteLine("[social] sign-in failed: no social platform active");
			if (callback != null) {
				callback(false);
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null) {
				callback(false);
			}
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			if (callback != null) {
				callback(false);
			}
		}

		public void ShowLeaderboardUI()
		{
		}
	}
}

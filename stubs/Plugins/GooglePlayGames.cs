// Stand-in for the Google Play Games plug-in: PlayGamesPlatform.Activate makes it the active social
// platform; sign-in succeeds on the next frame (the sign-in round trip); scores and achievement progress are kept in memory and printed
// as "[social] ..."; the leaderboard UI prints the scores reported. Also the types that the
// first-commit fragments in src/GooglePlayGames/ name (empty: nothing calls their members).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform s_instance;

		readonly PlayGamesLocalUser m_local_user;
		readonly Dictionary<string, List<long>> m_scores = new Dictionary<string, List<long>>();
		readonly Dictionary<string, double> m_progress = new Dictionary<string, double>();

		private PlayGamesPlatform()
		{
			m_local_user = new PlayGamesLocalUser(this);
		}

		public static void Activate()
		{
			if (s_instance == null) {
				s_instance = new PlayGamesPlatform();
			}
			Social.Active = s_instance;
			Console.WriteLine("[social] Play Games activated");
		}

		public ILocalUser localUser
		{
			get { return m_local_user; }
		}

		/// <summary>
		/// The user argument is ignored and sign-in always reports true, unlike the plug-in, where
		/// it can fail, for example when the player cancels.
		/// </summary>
		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			PluginCallbackQueue.Post(() => {
				if (!m_local_user.authenticated) {
					m_local_user.authenticated = true;
					Console.WriteLine("[social] signed in");
				}
				if (callback != null) {
					callback(true);
				}
			});
		}

		/// <summary>
		/// Each score is kept in this process's memory, every report added to its board's list,
		/// instead of being submitted to the service.
		/// </summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!m_local_user.authenticated) {
				Console.WriteLine("[social] score " + score + " not reported: not signed in");
				if (callback != null) {
					callback(false);
				}
				return;
			}
			List<long> scores;
			if (!m_scores.TryGetValue(board, out scores)) {
				scores = new List<long>();
				m_scores[board] = scores;
			}
			scores.Add(score);
			Console.WriteLine("[social] score " + score + " reported to " + board);
			if (callback != null) {
				callback(true);
			}
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			if (!m_local_user.authenticated) {
				Console.WriteLine("[social] achievement " + achievementId + " not reported: not signed in");
				if (callback != null) {
					callback(false);
				}
				return;
			}
			m_progress[achievementId] = progress;
			Console.WriteLine("[social] achievement " + achievementId + " progress " + progress);
			if (callback != null) {
				callback(true);
			}
		}

		/// <summary>
		/// Prints each board's stored scores from highest to lowest instead of opening the
		/// leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI()
		{
			if (!m_local_user.authenticated) {
				Console.WriteLine("[social] leaderboard not shown: not signed in");
				return;
			}
			if (m_scores.Count == 0) {
				Console.WriteLine("[social] leaderboard: no scores");
				return;
			}
			foreach (KeyValuePair<string, List<long>> board in m_scores) {
				Console.WriteLine("[social] leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s)));
			}
		}
	}

	internal class PlayGamesLocalUser : ILocalUser
	{
		readonly PlayGamesPlatform m_platform;

		public PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			m_platform = platform;
		}

		public bool authenticated { get; set; }

		public void Authenticate(Action<bool> callback)
		{
			m_platform.Authenticate(this, callback);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
	}
}

namespace GooglePlayGames.BasicApi.Events
{
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}

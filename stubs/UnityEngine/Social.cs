// A plain stand-in for the Unity engine: the social API, a local platform that keeps what is reported and
// prints what its screens would show, and Game Center's static calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { bool authenticated { get; } void Authenticate(Action<bool> callback); }
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
	public enum TimeScope { Today, Week, AllTime }

	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}

		readonly User _user = new User();
		/// <summary>The best score reported to each board, and the progress of each achievement.</summary>
		public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

		public ILocalUser localUser { get { return _user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!_user.authenticated) { callback?.Invoke(false); return; }
			Scores[board] = Scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
			Debug.Log("social: score " + score + " reported to " + board);
			callback?.Invoke(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!_user.authenticated) { callback?.Invoke(false); return; }
			Progress[achievementID] = progress;
			Debug.Log("social: achievement " + achievementID + " at " + progress + "%");
			callback?.Invoke(true);
		}

		public void ShowAchievementsUI() { Debug.Log("social: achievements: " + string.Join(", ", Progress.Select(p => p.Key + " " + p.Value + "%"))); }
		public void ShowLeaderboardUI() { Debug.Log("social: leaderboards: " + string.Join(", ", Scores.Select(s => s.Key + " " + s.Value))); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		/// <summary>
		/// This stub only logs the best score the Local platform holds for the board. Game Center
		/// itself opens its leaderboard screen.
		/// </summary>
		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope)
		{
			long score = 0;
			bool held = Social.Active is Local local && local.Scores.TryGetValue(leaderboardID, out score);
			Debug.Log("game center: leaderboard " + leaderboardID + " (" + timeScope + "): " + (held ? "best " + score : "no score"));
		}

		/// <summary>
		/// Only logs the choice. On iOS, Game Center uses it to decide whether a banner appears
		/// when an achievement completes.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value) { Debug.Log("game center: achievement banners " + (value ? "on" : "off")); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

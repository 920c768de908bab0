/*
 * A plain stand-in for the Google Play Games plug-in: its local user signs in, it keeps the best
 * score per board and the achievement progress reported to it, and prints what its screens show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("play games: signed in");
                callback(true);
            }
        }

        private readonly LocalUser _localUser = new LocalUser();
        private readonly SortedDictionary<string, long> _scores = new SortedDictionary<string, long>();
        private readonly SortedDictionary<string, double> _progress = new SortedDictionary<string, double>();

        // One platform while it is the active one; a reset device starts with the local one again.
        public static PlayGamesPlatform Activate()
        {
            if (!(Social.Active is PlayGamesPlatform))
                Social.Active = new PlayGamesPlatform();
            return (PlayGamesPlatform)Social.Active;
        }

        public ILocalUser localUser { get { return _localUser; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("play games: score " + score + " -> " + board);
            long best;
            if (!_scores.TryGetValue(board, out best) || score > best)
                _scores[board] = score;
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("play games: progress " + progress + " -> " + achievementID);
            double previous;
            if (!_progress.TryGetValue(achievementID, out previous) || progress > previous)
                _progress[achievementID] = progress;
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("play games: leaderboards");
            foreach (KeyValuePair<string, long> score in _scores)
                Debug.Log("play games: leaderboard " + score.Key + " best " + score.Value);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("play games: achievements");
            foreach (KeyValuePair<string, double> progress in _progress)
                if (progress.Value >= 100)
                    Debug.Log("play games: achievement " + progress.Key + " unlocked");
        }
    }
}

// Stand-in for Unity's leaderboard service (UnityEngine.Social, UnityEngine.SocialPlatforms):
// scores are kept in memory with their date for the run. No sign-in server.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's IScore also carries the user, rank, formatted value and a ReportScore method; this
    /// stub keeps only board, value and date.
    /// </summary>
    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
        DateTime date { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static List<Score> scores = new List<Score>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            lock (scores)
            {
                scores.Add(new Score(board, score, DateTime.Now));
            }
            Console.WriteLine("leaderboard " + board + ": score " + score + " reported");
            callback(true);
        }

        public static void LoadScores(string board, Action<IScore[]> callback)
        {
            IScore[] kept;
            lock (scores)
            {
                kept = scores.Where(s => s.leaderboardID == board).ToArray();
            }
            callback(kept);
        }

        internal static void Reset()
        {
            lock (scores)
            {
                scores.Clear();
            }
        }

        private class Score : IScore
        {
            public Score(string board, long value, DateTime date)
            {
                leaderboardID = board;
                this.value = value;
                this.date = date;
            }

            public string leaderboardID { get; }
            public long value { get; }
            public DateTime date { get; }
        }
    }
}

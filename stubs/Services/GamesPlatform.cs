// Stand-in for the games platform (sign-in, leaderboard, achievements, their panels and the cloud
// save). Sign-in succeeds when the network is up; scores, achievements and panels are logged; the
// cloud keeps one saved string in a file in the data folder and answers a read on a later frame.
using System;
using System.IO;
using UnityEngine;

namespace Services
{
    public static class GamesPlatform
    {
        public static bool SignedIn { get; private set; }

        static string CloudFile { get { return Path.Combine(Application.persistentDataPath, "cloud.txt"); } }

        /// <summary>Answers on the next frame.</summary>
        public static void SignIn(Action<bool> done)
        {
            Engine.nextFrame.Add(() =>
            {
                SignedIn = Application.internetReachability != NetworkReachability.NotReachable;
                Debug.Log("[platform] sign-in " + (SignedIn ? "succeeded" : "failed"));
                done(SignedIn);
            });
        }

        public static void ReportScore(long score, string board)
        {
            Debug.Log("[platform] leaderboard " + board + " score " + score);
        }

        public static void UnlockAchievement(string id)
        {
            Debug.Log("[platform] achievement " + id);
        }

        public static void ShowLeaderboard() { Debug.Log("[platform] leaderboard panel shown"); }

        public static void ShowAchievements() { Debug.Log("[platform] achievement panel shown"); }

        public static void SaveToCloud(string data)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(CloudFile, data);
            Debug.Log("[platform] cloud saved " + data);
        }

        /// <summary>Hands the saved string, or null when there is none, on the next frame.</summary>
        public static void LoadFromCloud(Action<string> done)
        {
            Engine.nextFrame.Add(() =>
            {
                string data = File.Exists(CloudFile) ? File.ReadAllText(CloudFile) : null;
                Debug.Log("[platform] cloud read " + (data ?? "(none)"));
                done(data);
            });
        }
    }
}

// Stand-in for the PlayFab client and its server, which can't be reached here: an in-process
// server with an account per device id and statistics per player. Every call answers at once.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    public class PlayFabError
    {
        public string ErrorMessage;

        public PlayFabError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }
    }

    /// <summary>
    /// The in-process server: accounts and their statistics, and the start's network switch.
    /// </summary>
    public static class PlayFabServer
    {
        /// <summary>
        /// The start's switch: every call fails while the network is off.
        /// </summary>
        public static bool offline;

        internal static Dictionary<string, string> accounts = new Dictionary<string, string>();
        internal static Dictionary<string, Dictionary<string, int>> statistics = new Dictionary<string, Dictionary<string, int>>();
        internal static string signedInId;

        /// <summary>
        /// No accounts and no one signed in, as on a new server.
        /// </summary>
        public static void Reset()
        {
            accounts.Clear();
            statistics.Clear();
            signedInId = null;
            offline = false;
        }
    }

    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return PlayFabServer.signedInId != null;
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (PlayFabServer.offline)
            {
                errorCallback(new PlayFabError("The network is off."));
                return;
            }
            if (!PlayFabServer.accounts.TryGetValue(request.AndroidDeviceId, out string playFabId))
            {
                if (!request.CreateAccount)
                {
                    errorCallback(new PlayFabError("No account for this device."));
                    return;
                }
                playFabId = (PlayFabServer.accounts.Count + 1).ToString("X16");
                PlayFabServer.accounts[request.AndroidDeviceId] = playFabId;
                PlayFabServer.statistics[playFabId] = new Dictionary<string, int>();
            }
            PlayFabServer.signedInId = playFabId;
            resultCallback(new LoginResult { PlayFabId = playFabId });
        }

        /// <summary>
        /// Each value is kept only when it is higher than the one stored.
        /// </summary>
        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (Refused(errorCallback))
            {
                return;
            }
            Dictionary<string, int> own = PlayFabServer.statistics[PlayFabServer.signedInId];
            foreach (StatisticUpdate update in request.Statistics)
            {
                own[update.StatisticName] = own.TryGetValue(update.StatisticName, out int value) ? Math.Max(value, update.Value) : update.Value;
            }
            resultCallback(new UpdatePlayerStatisticsResult());
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (Refused(errorCallback))
            {
                return;
            }
            Dictionary<string, int> own = PlayFabServer.statistics[PlayFabServer.signedInId];
            resultCallback(new GetPlayerStatisticsResult
            {
                Statistics = request.StatisticNames.Where(own.ContainsKey).Select(n => new StatisticValue { StatisticName = n, Value = own[n] }).ToList()
            });
        }

        /// <summary>
        /// Players with a value, highest first, in a window of MaxResultsCount entries that holds
        /// the signed-in player; Position counts from 0.
        /// </summary>
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (Refused(errorCallback))
            {
                return;
            }
            List<PlayerLeaderboardEntry> board = PlayFabServer.statistics
                .Where(p => p.Value.ContainsKey(request.StatisticName))
                .OrderByDescending(p => p.Value[request.StatisticName])
                .Select((p, i) => new PlayerLeaderboardEntry { PlayFabId = p.Key, Position = i, StatValue = p.Value[request.StatisticName] })
                .ToList();
            int own = Math.Max(0, board.FindIndex(e => e.PlayFabId == PlayFabServer.signedInId));
            int count = request.MaxResultsCount ?? 10;
            int first = Math.Max(0, Math.Min(own - count / 2, board.Count - count));
            resultCallback(new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(first).Take(count).ToList() });
        }

        static bool Refused(Action<PlayFabError> errorCallback)
        {
            if (PlayFabServer.offline || !IsClientLoggedIn())
            {
                errorCallback(new PlayFabError(PlayFabServer.offline ? "The network is off." : "Not signed in."));
                return true;
            }
            return false;
        }
    }
}

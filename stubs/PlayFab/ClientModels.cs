// Stand-in for the PlayFab client's request and result models, with the members the game uses.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public bool CreateAccount;
    }

    public class LoginResult
    {
        public string PlayFabId;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class GetPlayerStatisticsRequest
    {
        public List<string> StatisticNames;
    }

    public class GetPlayerStatisticsResult
    {
        public List<StatisticValue> Statistics;
    }

    public class GetLeaderboardAroundPlayerRequest
    {
        public int? MaxResultsCount;
        public string StatisticName;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public int Position;
        public int StatValue;
    }

    public class GetLeaderboardAroundPlayerResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }
}

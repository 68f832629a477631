/*
 * Keeps one game-wide instance that survives scene loads and holds the player's progress in
 * memory: XP, per-level best scores, unlock and first-play flags, the arena trial count and combo
 * states. It also talks to PlayFab for login and leaderboards. Awake loads the JSON save file into
 * the fields, and pausing the app writes them back, so changes made through the setters reach disk
 * only on a pause. Per-level access is offered both as numbered methods and as delegate
 * dictionaries keyed by level index and filled in Awake. Leaderboard calls are skipped until
 * Authenticate has logged in. Their results arrive later through callbacks, a shared array or the
 * needToFreshScoreAndRank flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using System.IO;
using Analytics = UnityEngine.Analytics;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; later copies destroy themselves, so all other scripts reach
    /// this state through this field.
    /// </summary>
    public static GameController instance = null;
    public bool isInPractiseMode = false;
    /// <summary>
    /// Raised after a successful leaderboard post; nothing in this class clears it, so whoever
    /// reads it must reset it after re-querying scores and ranks.
    /// </summary>
    public bool needToFreshScoreAndRank = false;
    /// <summary>
    /// Base statistic names indexed by level index minus one; every PlayFab call appends _DAILY,
    /// _WEEKLY or _NEVER to them.
    /// </summary>
    public string[] leaderboardIds;
    /// <summary>
    /// Makes Authenticate keep at most one login request in flight.
    /// </summary>
    private bool isAuthenticating = false;
    private bool isFirstPlay = true;
    private bool isFirstPlayInArenaLevel1 = true, isFirstPlayInArenaLevel2 = true, isFirstPlayInArenaLevel3 = true, isFirstPlayInArenaLevel4 = true;
    private string localFileName = "Data";
    private int xpScore;
    private int level1BestScore, level2BestScore, level3BestScore, level4BestScore;
    private bool introductoryGeomePuzzleSolved;
    private bool isLevel2Unlocked, isLevel3Unlocked, isLevel4Unlocked;
    private bool isComboClearUnlocked, isComboSlownUnlocked, isComboJumpUnlocked;
    /// <summary>
    /// Replaced by 3 in every Awake after the load, so a saved value never survives a restart.
    /// </summary>
    private int arenaTrialNum = 3;
	private int comboJumpLevelNum;
    /// <summary>
    /// Set on login and also restored from the save file; the rank callbacks compare leaderboard
    /// entries against it.
    /// </summary>
    private string playFabId;

    /// <summary>
    /// Lookup tables keyed by level index. Best-score handlers exist for 1 to 4 and unlock handlers
    /// only for 2 to 4, so indexing with any other key throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int, GetBestScoreHandler> levelIndexToGetBestScoreHandler = new Dictionary<int, GetBestScoreHandler>();
    public Dictionary<int, SetBestScoreHandler> levelIndexToSetBestScoreHandler = new Dictionary<int, SetBestScoreHandler>();
    public Dictionary<int, IsLevelUnlockedHandler> levelIndexToIsLevelUnlockedHandler = new Dictionary<int, IsLevelUnlockedHandler>();
    public Dictionary<int, UnlockLevelHandler> levelIndexToUnlockLevelHandler = new Dictionary<int, UnlockLevelHandler>();

    public delegate int GetBestScoreHandler();
    public delegate void SetBestScoreHandler(int score);
    public delegate bool IsLevelUnlockedHandler();
    public delegate void UnlockLevelHandler();

    // Handle initialization
    void Awake()
    {
        // singleton
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            // A duplicate is destroyed and returns before filling the tables or loading data,
            // which leaves the first instance's state untouched.
            Destroy(gameObject);
            return;
        }

        levelIndexToGetBestScoreHandler[1] = GetLevel1BestScore;
        levelIndexToSetBestScoreHandler[1] = SetLevel1BestScore;
        levelIndexToGetBestScoreHandler[2] = GetLevel2BestScore;
        levelIndexToSetBestScoreHandler[2] = SetLevel2BestScore;
        levelIndexToGetBestScoreHandler[3] = GetLevel3BestScore;
        levelIndexToSetBestScoreHandler[3] = SetLevel3BestScore;
        levelIndexToGetBestScoreHandler[4] = GetLevel4BestScore;
        levelIndexToSetBestScoreHandler[4] = SetLevel4BestScore;

        levelIndexToIsLevelUnlockedHandler[2] = IsLevel2Unlocked;
        levelIndexToUnlockLevelHandler[2] = UnlockLevel2;
        levelIndexToIsLevelUnlockedHandler[3] = IsLevel3Unlocked;
        levelIndexToUnlockLevelHandler[3] = UnlockLevel3;
        levelIndexToIsLevelUnlockedHandler[4] = IsLevel4Unlocked;
        levelIndexToUnlockLevelHandler[4] = UnlockLevel4;

        // Loading runs before the refill, so the refill wins: a saved arenaTrialNum of 1 is read
        // and then set back to 3.
        LoadData();
        RefillArenaTrialNum();
    }

    void OnApplicationPause(bool pause)
    {
        // Only the transition into pause saves; resuming does nothing, and this class has no other
        // save path.
        if (pause)
        {
            SaveData();
        }
    }

    /// <summary>
    /// Copies every persisted field into a PlayerData and overwrites persistentDataPath/Data with
    /// its JsonUtility JSON; write errors are not caught here.
    /// </summary>
    void SaveData()
    {
        PlayerData data = new PlayerData();

        data.isFirstPlay = isFirstPlay;
        data.isFirstPlayInArenaLevel1 = isFirstPlayInArenaLevel1;
        data.isFirstPlayInArenaLevel2 = isFirstPlayInArenaLevel2;
        data.isFirstPlayInArenaLevel3 = isFirstPlayInArenaLevel3;
        data.isFirstPlayInArenaLevel4 = isFirstPlayInArenaLevel4;
        data.arenaTrialNum = arenaTrialNum;
        data.xpScore = xpScore;
        data.level1BestScore = level1BestScore;
        data.level2BestScore = level2BestScore;
        data.level3BestScore = level3BestScore;
        data.level4BestScore = level4BestScore;
        data.introductoryGeomePuzzleSolved = introductoryGeomePuzzleSolved;
        data.isLevel2Unlocked = isLevel2Unlocked;
        data.isLevel3Unlocked = isLevel3Unlocked;
        data.isLevel4Unlocked = isLevel4Unlocked;
        data.isComboClearUnlocked = isComboClearUnlocked;
        data.isComboSlownUnlocked = isComboSlownUnlocked;
        data.isComboJumpUnlocked = isComboJumpUnlocked;
		data.comboJumpLevelNum = comboJumpLevelNum;
        data.playFabId = playFabId;

        File.WriteAllText(Application.persistentDataPath + "/" + localFileName, JsonUtility.ToJson(data));
    }

    void LoadData()
    {
        // With no file the field initializers stay in effect: first-play flags are true, scores
        // are zero and everything is locked.
        if (File.Exists(Application.persistentDataPath + "/" + localFileName))
        {
            PlayerData data;
            try
            {
                data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(Application.persistentDataPath + "/" + localFileName));
            }
            catch (ArgumentException)
            {
                // Malformed JSON makes JsonUtility throw ArgumentException; the load is abandoned
                // and the defaults stay.
                return;
            }
            // A null result is treated as having no save.
            if (data == null)
            {
                return;
            }

            isFirstPlay = data.isFirstPlay;
            isFirstPlayInArenaLevel1 = data.isFirstPlayInArenaLevel1;
            isFirstPlayInArenaLevel2 = data.isFirstPlayInArenaLevel2;
            isFirstPlayInArenaLevel3 = data.isFirstPlayInArenaLevel3;
            isFirstPlayInArenaLevel4 = data.isFirstPlayInArenaLevel4;
            arenaTrialNum = data.arenaTrialNum;
            xpScore = data.xpScore;
            level1BestScore = data.level1BestScore;
            level2BestScore = data.level2BestScore;
            level3BestScore = data.level3BestScore;
            level4BestScore = data.level4BestScore;
            introductoryGeomePuzzleSolved = data.introductoryGeomePuzzleSolved;
            isLevel2Unlocked = data.isLevel2Unlocked;
            isLevel3Unlocked = data.isLevel3Unlocked;
            isLevel4Unlocked = data.isLevel4Unlocked;
            isComboClearUnlocked = data.isComboClearUnlocked;
            isComboSlownUnlocked = data.isComboSlownUnlocked;
            isComboJumpUnlocked = data.isComboJumpUnlocked;
			comboJumpLevelNum = data.comboJumpLevelNum;
            playFabId = data.playFabId;
        }
    }

    public bool IsAuthenticated()
    {
        return PlayFabClientAPI.IsClientLoggedIn();
    }

    /// <summary>
    /// Calls callback(true) at once if already logged in. Otherwise it logs in with the device's
    /// unique identifier, creating the account on first use, and reports true or false when PlayFab
    /// answers. A call made while a login is pending returns without ever invoking its callback.
    /// </summary>
    public void Authenticate(Action<bool> callback)
    {
        if (isAuthenticating)
        {
            return;
        }

        if (IsAuthenticated())
        {
            callback(true);
            return;
        }

        isAuthenticating = true;
        var request = new LoginWithAndroidDeviceIDRequest { AndroidDeviceId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true };
        PlayFabClientAPI.LoginWithAndroidDeviceID(request,
            (result) =>
            {
                isAuthenticating = false;
                // Kept for matching leaderboard entries; it reaches disk only on the next save.
                playFabId = result.PlayFabId;
                callback(true);
            },
            (error) =>
            {
                isAuthenticating = false;
                callback(false);
            });
    }

    /// <summary>
    /// Fills res asynchronously with the player's own daily, weekly and all-time values for a
    /// 1-based levelIndex. Every slot is first set to -1, which stays if the player is not logged
    /// in or the request fails. On success every slot becomes 0 and the statistics found overwrite
    /// slots 0, 1 and 2. A returned statistic therefore needs res to hold at least three elements,
    /// and the caller must poll the array.
    /// </summary>
    public void GetUserBestScoresFromLeaderBoard(int levelIndex, int[] res)
    {
        for (int i = 0; i < res.Length; i++)
        {
            res[i] = -1;
        }

        if (IsAuthenticated())
        {
            var leaderBoardId = leaderboardIds[levelIndex - 1];
            PlayFabClientAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest { StatisticNames = new List<string> { leaderBoardId + "_DAILY", leaderBoardId + "_WEEKLY", leaderBoardId + "_NEVER" } },
                (result) =>
                {
                    for (int j = 0; j < res.Length; j++)
                    {
                        // Zeroing first makes a statistic the player never posted read as 0 rather
                        // than -1.
                        res[j] = 0;
                    }
                    for (int i = 0; i < result.Statistics.Count; i++)
                    {
                        // Matched by a substring of the returned name, not by the exact name.
                        if (result.Statistics[i].StatisticName.Contains("DAILY"))
                        {
                            res[0] = result.Statistics[i].Value;
                        }
                        else if (result.Statistics[i].StatisticName.Contains("WEEKLY"))
                        {
                            res[1] = result.Statistics[i].Value;
                        }
                        else if (result.Statistics[i].StatisticName.Contains("NEVER"))
                        {
                            res[2] = result.Statistics[i].Value;
                        }
                    }
                },
                (error) =>
                {
                });
        }
    }

    /// <summary>
    /// Sends three independent requests, one per time window, and calls the matching callback with
    /// rank and score when its request succeeds. The callbacks can fire in any order, and a failed
    /// request never fires its own.
    /// </summary>
    public void GetUserBestScoresAndRanks(int levelIndex, Action<int, int> dailyCallback, Action<int, int> weeklyCallback, Action<int, int> neverCallback)
    {
        if (IsAuthenticated())
        {
            var leaderBoardId = leaderboardIds[levelIndex - 1];
            PlayFabClientAPI.GetLeaderboardAroundPlayer(new GetLeaderboardAroundPlayerRequest { MaxResultsCount=1, StatisticName = leaderBoardId + "_DAILY" },
                (result) =>
                {
                    // With MaxResultsCount 1 the single entry is expected to be the player, and
                    // the id check skips the callback otherwise. Position is zero-based, so
                    // position 0 is reported as rank 1.
                    if (result.Leaderboard.Count > 0 && playFabId.Equals(result.Leaderboard[0].PlayFabId))
                    {
                        dailyCallback(result.Leaderboard[0].Position + 1, result.Leaderboard[0].StatValue);
                    }
                },
                (error) =>
                {
                });
            PlayFabClientAPI.GetLeaderboardAroundPlayer(new GetLeaderboardAroundPlayerRequest { MaxResultsCount = 1, StatisticName = leaderBoardId + "_WEEKLY" },
                (result) =>
                {
                    if (result.Leaderboard.Count > 0 && playFabId.Equals(result.Leaderboard[0].PlayFabId))
                    {
                        weeklyCallback(result.Leaderboard[0].Position + 1, result.Leaderboard[0].StatValue);
                    }
                },
                (error) =>
                {
                });
            PlayFabClientAPI.GetLeaderboardAroundPlayer(new GetLeaderboardAroundPlayerRequest { MaxResultsCount = 1, StatisticName = leaderBoardId + "_NEVER" },
                (result) =>
                {
                    if (result.Leaderboard.Count > 0 && playFabId.Equals(result.Leaderboard[0].PlayFabId))
                    {
                        neverCallback(result.Leaderboard[0].Position + 1, result.Leaderboard[0].StatValue);
                    }
                },
                (error) =>
                {
                });
        }
    }

    /// <summary>
    /// Writes the same score to all three statistics of the level in one request, without comparing
    /// it to earlier values; it does nothing when not logged in.
    /// </summary>
    public void PostToLeaderBoard(int levelIndex, int score)
    {
        if (IsAuthenticated())
        {
            var leaderBoardId = leaderboardIds[levelIndex - 1];
            PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
            {
                Statistics = new List<StatisticUpdate> {
                new StatisticUpdate { StatisticName = leaderBoardId + "_DAILY", Value = score },
                new StatisticUpdate { StatisticName = leaderBoardId + "_WEEKLY", Value = score },
                new StatisticUpdate { StatisticName = leaderBoardId + "_NEVER", Value = score }
            }
            },
            (result) =>
            {
                // Tells other code that cached ranks and scores are stale.
                needToFreshScoreAndRank = true;
            },
            (error) =>
            {
            });
        }
    }

    public bool IsIntroductoryGeomePuzzleSolved()
    {
        return introductoryGeomePuzzleSolved;
    }
    public bool IsLevel2Unlocked()
    {
        return isLevel2Unlocked;
    }
    /// <summary>
    /// Each unlock logs an analytics event and sets the flag. No XP is charged and nothing is saved
    /// here.
    /// </summary>
    public void UnlockLevel2()
    {
        Analytics.Analytics.CustomEvent("Level2Unlocked");
        isLevel2Unlocked = true;
    }
    public bool IsLevel3Unlocked()
    {
        return isLevel3Unlocked;
    }
    public void UnlockLevel3()
    {
        Analytics.Analytics.CustomEvent("Level3Unlocked");
        isLevel3Unlocked = true;
    }
    public bool IsLevel4Unlocked()
    {
        return isLevel4Unlocked;
    }
    public void UnlockLevel4()
    {
        Analytics.Analytics.CustomEvent("Level4Unlocked");
        isLevel4Unlocked = true;
    }
    public void SetIsIntroductoryGeomePuzzleSoved(bool value)
    {
        introductoryGeomePuzzleSolved = value;
    }
    public bool IsFirstPlay()
    {
        return isFirstPlay;
    }
    public void SetIsFirstPlay(bool value)
    {
        isFirstPlay = value;
    }
    /// <summary>
    /// Any index other than 1 to 4 reads as a first play.
    /// </summary>
    public bool IsFirstPlayInArena(int levelIndex)
    {
        switch (levelIndex)
        {
            case 1: return isFirstPlayInArenaLevel1;
            case 2: return isFirstPlayInArenaLevel2;
            case 3: return isFirstPlayInArenaLevel3;
            case 4: return isFirstPlayInArenaLevel4;
        }
        return true;
    }
    /// <summary>
    /// Indexes outside 1 to 4 are ignored.
    /// </summary>
    public void SetIsFirstPlayInArena(int levelIndex, bool value)
    {
        switch (levelIndex)
        {
            case 1: isFirstPlayInArenaLevel1 = value; break;
            case 2: isFirstPlayInArenaLevel2 = value; break;
            case 3: isFirstPlayInArenaLevel3 = value; break;
            case 4: isFirstPlayInArenaLevel4 = value; break;
        }
    }
    public int GetArenaTrialNum()
    {
        return arenaTrialNum;
    }
    /// <summary>
    /// Uses up one trial and marks the level as played; nothing here stops the count from going
    /// below zero.
    /// </summary>
    public void DecrementArenaTrialNum(int levelIndex)
    {
        arenaTrialNum--;
        SetIsFirstPlayInArena(levelIndex, false);
    }
    /// <summary>
    /// Also called from Awake, so every launch starts with 3 trials.
    /// </summary>
    public void RefillArenaTrialNum()
    {
        arenaTrialNum = 3;
    }
    public int GetXpScore()
    {
        return xpScore;
    }
    public void AddXpScore(int addedXpScore)
    {
        xpScore += addedXpScore;
    }
    public int GetLevel1BestScore()
    {
        return level1BestScore;
    }
    /// <summary>
    /// Keeps the higher of the stored and new score: a best of 40 stays 40 for a score of 35 and
    /// becomes 50 for a score of 50. Levels 2 to 4 follow the same rule.
    /// </summary>
    public void SetLevel1BestScore(int score)
    {
        if (score > level1BestScore)
        {
            level1BestScore = score;
        }
    }
    public int GetLevel2BestScore()
    {
        return level2BestScore;
    }
    public void SetLevel2BestScore(int score)
    {
        if (score > level2BestScore)
        {
            level2BestScore = score;
        }
    }
    public int GetLevel3BestScore()
    {
        return level3BestScore;
    }
    public void SetLevel3BestScore(int score)
    {
        if (score > level3BestScore)
        {
            level3BestScore = score;
        }
    }
    public int GetLevel4BestScore()
    {
        return level4BestScore;
    }
    public void SetLevel4BestScore(int score)
    {
        if (score > level4BestScore)
        {
            level4BestScore = score;
        }
    }
    /// <summary>
    /// Has no lower bound; LevelPreviewController checks the cost against GetXpScore before
    /// subtracting.
    /// </summary>
    public void SubXpScore(int subbedXpScore)
    {
        xpScore -= subbedXpScore;
    }
    public bool IsComboClearUnlocked()
    {
        return isComboClearUnlocked;
    }
    public void UnlockComboClear()
    {
        Analytics.Analytics.CustomEvent("ComboClearUnlocked");
        isComboClearUnlocked = true;
    }
    public bool IsComboSlowUnlocked()
    {
        return isComboSlownUnlocked;
    }
    public void UnlockComboSlow()
    {
        Analytics.Analytics.CustomEvent("ComboSlowUnlocked");
        isComboSlownUnlocked = true;
    }
    public bool IsComboJumpUnlocked()
    {
        return isComboJumpUnlocked;
    }
    /// <summary>
    /// Unlocking starts the jump combo at level 1; its analytics event is logged by
    /// SetComboJumpLevelNum, not here.
    /// </summary>
    public void UnlockComboJump()
    {
        isComboJumpUnlocked = true;
		SetComboJumpLevelNum(1);
    }
	public int GetComboJumpLevelNum()
	{
		return comboJumpLevelNum;
	}
	/// <summary>
	/// Logs ComboJumpUnlocked on every call, with LevelNum set to Level plus the value, so 2 gives
	/// Level2.
	/// </summary>
	public void SetComboJumpLevelNum(int value)
	{
        Analytics.Analytics.CustomEvent("ComboJumpUnlocked", new Dictionary<string, object>() { { "LevelNum", "Level" + value } });
		comboJumpLevelNum = value;
	}
	/// <summary>
	/// True only for jump combo levels 1 and 2; 0 (not unlocked) and 3 or more return false.
	/// </summary>
	public bool NeedToShowStoreUpgradeAd()
	{
		return (comboJumpLevelNum >= 1 && comboJumpLevelNum < 3);
	}
    public bool IsAnyComboUnlocked()
    {
        return isComboClearUnlocked || isComboSlownUnlocked || isComboJumpUnlocked;
    }
    /// <summary>
    /// Returns the highest of the four level bests, so 10, 0, 25 and 7 give 25.
    /// </summary>
    public int GetMaxOfAllBestScores()
    {
        return Mathf.Max(level1BestScore, level2BestScore, level3BestScore, level4BestScore);
    }
}

/*
 * A serializable record of player progress: first-play flags, best scores and unlock flags for
 * levels, combo unlocks, XP, remaining arena trials and a playFabId string.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData  
{
    public bool isFirstPlay;
    public bool isFirstPlayInArenaLevel1;
    public bool isFirstPlayInArenaLevel2;
    public bool isFirstPlayInArenaLevel3;
    public bool isFirstPlayInArenaLevel4;
    /// <summary>
    /// Arena trial count, checked and decremented through GameController before each arena start.
    /// </summary>
    public int arenaTrialNum;
    public int xpScore;
    public int level1BestScore;
    public int level2BestScore;
    public int level3BestScore;
    public int level4BestScore;
    public bool introductoryGeomePuzzleSolved;

    public bool isLevel2Unlocked;
    public bool isLevel3Unlocked;
    public bool isLevel4Unlocked;

    public bool isComboClearUnlocked;
    public bool isComboSlownUnlocked;
    public bool isComboJumpUnlocked;
    public int comboJumpLevelNum;

    public string playFabId;
}

/*
 * Covers the store's cards, the profile's save file and the leaderboard calls. The store test
 * unlocks the jump combo with XP and upgrades it by ad. The profile test saves on pause and reads
 * the file back at the next Start in the same folder. The leaderboard test posts scores, reads
 * them back and fails to sign in when offline.
 */
using System.IO;
using Xunit;

public class StoreAndProfileTests : GameTest
{
    [Fact]
    public void StoreBrowsesUnlocksWithXpAndUpgradesJumpByAd()
    {
        Start(new PlayerData { introductoryGeomePuzzleSolved = true, xpScore = 15, level1BestScore = 5 });
        Run("tap StoreButton", "wait 0.1");
        Assert.Equal(0, Find("CardClear").transform.position.x);

        Run("tap NextButton", "wait 0.5");
        Assert.Equal(0, Find("CardJump").transform.position.x);
        Assert.Equal(0.3f, Renderer("UnlockButtonJump").color.a);
        Assert.Contains("sound buttonUninteractable", Run("tap UnlockButtonJump"));
        Assert.False(Profile.IsComboJumpUnlocked());

        // As with levels, 15 XP is refused, and at 25 the unlock takes 20, leaving 5.
        Profile.AddXpScore(10);
        string unlock = Run("tap UnlockButtonJump", "wait 0.5");
        Assert.Contains("sound cardFlip", unlock);
        // The unlock must send its analytics event exactly once.
        Assert.Single(unlock.Split('\n'), line => line.Trim() == "analytics ComboJumpUnlocked LevelNum=Level1");
        Assert.True(Profile.IsComboJumpUnlocked());
        Assert.Equal(5, Profile.GetXpScore());
        Assert.NotNull(Find("CardJumpTail"));
        Assert.NotNull(Find("JumpBadge1"));

        // Two steps left from the jump card reach its first upgrade card.
        Run("tap PreviousButton", "wait 0.5", "tap PreviousButton", "wait 0.5");
        Assert.Equal(0, Find("JumpUpgradeCard1").transform.position.x);
        Assert.Contains("ad storeUpgrade", Run("tap AdButton1", "wait 0.1"));
        Assert.Equal(2, Profile.GetComboJumpLevelNum());
        Assert.Null(Find("JumpUpgradeCard1"));

        Assert.Contains("scene Main", Run("tap ReturnButton", "wait 0.1"));
    }

    [Fact]
    public void ProfileIsSavedOnPauseAndLoadedAtTheNextStart()
    {
        Start();
        Profile.AddXpScore(12);
        Profile.SetIsIntroductoryGeomePuzzleSoved(true);
        Run("pause");

        // Start without a profile writes no file, so the game loads what the pause saved.
        Start();
        Assert.Equal(12, Profile.GetXpScore());
        Assert.True(Profile.IsIntroductoryGeomePuzzleSolved());

        // A file that is not profile JSON is read as a fresh profile, with zero XP and first play
        // set.
        File.WriteAllText(Path.Combine(saveFolder, "Data"), "not a profile");
        Start();
        Assert.Equal(0, Profile.GetXpScore());
        Assert.True(Profile.IsFirstPlay());
    }

    [Fact]
    public void SignedInScoresArePostedAndReadBackWithTheirRanks()
    {
        Start();
        bool signedIn = false;
        Profile.Authenticate(success => signedIn = success);
        Assert.True(signedIn);

        Profile.PostToLeaderBoard(2, 7);
        // The lower second score does not replace the best, so all three values stay 7, while
        // board 3 has nothing posted and reads zeros.
        Profile.PostToLeaderBoard(2, 4);
        int[] values = new int[3];
        Profile.GetUserBestScoresFromLeaderBoard(2, values);
        Assert.Equal(new[] { 7, 7, 7 }, values);
        Profile.GetUserBestScoresFromLeaderBoard(3, values);
        Assert.Equal(new[] { 0, 0, 0 }, values);

        string ranks = "";
        System.Action<int, int> add = (rank, score) => ranks += rank + ":" + score + " ";
        // The same callback receives each board's rank and score, once per board.
        Profile.GetUserBestScoresAndRanks(2, add, add, add);
        Assert.Equal("1:7 1:7 1:7 ", ranks);

        Start();
        Run("offline");
        Profile.Authenticate(success => signedIn = success);
        Assert.False(signedIn);
        Assert.False(Profile.IsAuthenticated());
    }
}

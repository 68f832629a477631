/*
 * Plays level 1 from a saved profile, reaching the level from the main page and driving it with
 * taps and waits. Each test then checks printed events, sprites and profile values. A round solved
 * by PlayRound adds one point, and WrongTap right after it ends the round: the first miss opens
 * the resume menu, and a second miss or a refusal opens the game-over menu. Practice rounds resume
 * by paying XP, while arena rounds begin through a trial and resume by ad.
 */
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void PracticeRoundScoresResumesOnceWithXpAndEndsBackOnMain()
    {
        // Five XP is exactly one resume here: after the paid resume the balance is 0, and
        // finishing with a score of 1 brings it back to 1.
        Start(new PlayerData { introductoryGeomePuzzleSolved = true, isFirstPlay = true, xpScore = 5 });
        Assert.Contains("scene Level1", OpenLevel1("PlayButton1"));
        Assert.StartsWith("Piece", Renderer("Nugget1").sprite.name);

        PlayRound();
        Assert.Equal("1", Digits("Score"));

        Assert.Contains("sound resumeMenuPopUp", WrongTap());
        Assert.Equal(1f, Renderer("YesXpButton").color.a);
        Assert.Null(Find("YesAdButton"));
        Run("tap YesXpButton");
        Assert.Equal(0, Profile.GetXpScore());
        Assert.Null(Find("ResumeMenu"));

        // A second miss in the same round skips the resume menu and goes straight to game over,
        // which records the best score of 1.
        WrongTap();
        Assert.Null(Find("ResumeMenu"));
        Assert.NotNull(Find("GameOverMenu"));
        Assert.Equal(1, Profile.GetLevel1BestScore());
        Assert.Equal(1, Profile.GetXpScore());
        Assert.False(Profile.IsFirstPlay());
        Run("wait 0.5");
        Assert.Equal("1", Digits("GameOverMenu"));

        Assert.Contains("scene Main", Run("tap ContinueButton", "wait 0.1"));
        Assert.Equal("1", Digits("XPShower"));
        Assert.Equal("1", Digits("BestScore1"));
    }

    [Fact]
    public void YesRefusesWithTooLittleXpAndNoShowsGameOver()
    {
        // Four XP is one short of the resume price, so the Yes button is drawn at 0.3 alpha. The
        // saved best of 3 beats this round's 1, so no new-best sound plays, and only the round's
        // point is added to XP, taking it from 4 to 5.
        Start(new PlayerData { introductoryGeomePuzzleSolved = true, xpScore = 4, level1BestScore = 3 });
        OpenLevel1("PlayButton1");
        PlayRound();
        WrongTap();
        Assert.Equal(0.3f, Renderer("YesXpButton").color.a);

        Assert.Contains("sound buttonUninteractable", Run("tap YesXpButton"));
        Assert.Equal(4, Profile.GetXpScore());
        Assert.NotNull(Find("ResumeMenu"));

        Assert.DoesNotContain("sound newBest", Run("tap NoButton", "wait 0.5"));
        Assert.NotNull(Find("GameOverMenu"));
        Assert.Equal(3, Profile.GetLevel1BestScore());
        Assert.Equal(5, Profile.GetXpScore());
    }

    [Fact]
    public void TheBarRunningOutLoses()
    {
        Start(new PlayerData { introductoryGeomePuzzleSolved = true });
        OpenLevel1("PlayButton1");
        LevelController level = Find("Level1").GetComponent<LevelController>();
        // One second before the level time runs out there is still no menu; the last second
        // empties the bar and opens the resume menu.
        Run($"wait {level.levelTime - 1}");
        Assert.Null(Find("ResumeMenu"));
        Run("wait 1");
        Assert.NotNull(Find("ResumeMenu"));
        Assert.InRange(Find("ProgressBar").transform.position.y, -0.5f, 0);
    }

    [Fact]
    public void ScoreShowsItsTensDigitAtTenAndShiftsRightByHalfAnOffset()
    {
        Start(new PlayerData { introductoryGeomePuzzleSolved = true });
        OpenLevel1("PlayButton1");
        ScoreController score = Find("Score").GetComponent<ScoreController>();
        // Nine increments keep a single digit at x 0; the tenth shows two digits and moves the
        // score right by half of offsetPositionX.
        for (int i = 0; i < 9; i++)
        {
            score.IncrementScore();
        }
        Assert.Equal("9", Digits("Score"));
        Assert.Equal(0, score.transform.position.x);

        score.IncrementScore();
        Assert.Equal("10", Digits("Score"));
        Assert.Equal(score.offsetPositionX / 2, score.transform.position.x);
    }

    [Fact]
    public void ArenaRoundStartsWithATrialResumesByAdAndPostsItsScore()
    {
        Start(new PlayerData { introductoryGeomePuzzleSolved = true });
        Assert.Contains("scene Level1", OpenLevel1("ArenaButton1"));
        Assert.True(Profile.IsAuthenticated());
        // Arena levels wait 10 units below view until a start is accepted, then sit at y 0.
        Assert.Equal(-10, Find("Level1").transform.position.y);
        Assert.NotNull(Find("StartButton"));

        Run("tap StartButton", "tap StartButton", "wait 0.5");
        Assert.Equal(2, Profile.GetArenaTrialNum());
        Assert.Equal(0, Find("Level1").transform.position.y);

        PlayRound();
        WrongTap();
        Assert.Null(Find("YesXpButton"));
        Assert.Contains("ad arenaResume", Run("tap YesAdButton"));
        Assert.Null(Find("ResumeMenu"));
        PlayRound();
        WrongTap();
        Assert.NotNull(Find("GameOverMenu"));

        // Two rounds of one point each post a score of 2, and after the level slides back down
        // every board reads it back with rank 1.
        Run("tap ContinueButton", "wait 1.5");
        Assert.Equal(-10, Find("Level1").transform.position.y);
        foreach (string board in new[] { "Daily", "Weekly", "Never" })
        {
            Assert.Equal("1", Find(board + "Rank").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("2", Find(board + "Score").GetComponent<UnityEngine.UI.Text>().text);
        }

        // Taking away the two trials counted above leaves none, so Start is refused and the level
        // stays below view.
        Profile.DecrementArenaTrialNum(1);
        Profile.DecrementArenaTrialNum(1);
        Assert.Contains("sound buttonUninteractable", Run("tap StartButton", "wait 0.5"));
        Assert.Equal(-10, Find("Level1").transform.position.y);

        Assert.Contains("scene Main", Run("tap HomeButton", "wait 0.1"));
    }

    [Fact]
    public void AdButtonDimsAndRefusesWhenNoAdIsLoaded()
    {
        Start(new PlayerData { introductoryGeomePuzzleSolved = true });
        OpenLevel1("ArenaButton1");
        // noads is sent after the start, so the resume menu opens with the ad button dimmed.
        Run("tap StartButton", "wait 0.5", "noads");
        WrongTap();
        Assert.Equal(0.3f, Renderer("YesAdButton").color.a);
        string printed = Run("tap YesAdButton");
        Assert.Contains("sound buttonUninteractable", printed);
        Assert.DoesNotContain("ad arenaResume", printed);
        Assert.NotNull(Find("ResumeMenu"));
    }
}

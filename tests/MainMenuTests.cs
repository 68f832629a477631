/*
 * Checks the main page: the level carousel and its arrows, the five-button puzzle that gates the
 * play buttons, the conditions on the arena button, the links to other scenes, XP-priced level
 * unlocks and the score and XP read-outs. Each test starts the game on a profile written to its
 * own save folder. It compares the scene with colors held by MainController and values held by
 * GameController.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// Marks only the puzzle as solved, so the play buttons show while every other field keeps its
    /// default.
    /// </summary>
    static readonly PlayerData solved = new PlayerData { introductoryGeomePuzzleSolved = true };

    [Fact]
    public void CarouselSlidesThePreviewsAndItsArrowsHideUntilATapOnEmptySpace()
    {
        Start(solved);
        MainController main = Find("MainController").GetComponent<MainController>();

        // One step to the next preview moves it to x 0 and pushes the old one 24 units right; the
        // camera and the indicator take that preview's colors.
        Run("tap NextButton", "wait 0.5");
        Assert.Equal(0, Find("Preview1").transform.position.x);
        Assert.Equal(24, Find("Preview0").transform.position.x);
        Assert.Equal((Color32)main.backgroundColorForPreviews[1], (Color32)Camera.main.backgroundColor);
        Assert.Equal(main.indexIndicatorColors[1], Renderer("Indicator1").color);
        Assert.Equal(Color.white, Renderer("Indicator0").color);

        Run("tap PreviousButton", "wait 0.5");
        Assert.Equal(0, Find("Preview0").transform.position.x);
        Assert.Equal(main.navigationButtonColors[0], Renderer("NextButton").color);

        // After three idle seconds the arrows and indicators are removed; a tap on a point with no
        // button brings them back.
        Run("wait 3");
        Assert.Null(Find("NextButton"));
        Assert.Null(Find("Indicator0"));
        Run("tap 0 3");
        Assert.NotNull(Find("NextButton"));
        Assert.NotNull(Find("Indicator0"));
    }

    [Fact]
    public void GeomeButtonsInOrderSolveThePuzzleAndAWrongTapResetsIt()
    {
        Start();
        Run("tap NextButton", "wait 0.5");
        Assert.Null(Find("PlayButton1"));

        // Tapping 1 then 3 breaks the order: it plays the refusal sound, and after 0.6 s button 1
        // is white again.
        Assert.Contains("sound buttonUninteractable", Run("tap GeomeButton1", "tap GeomeButton3", "wait 0.6"));
        Assert.Equal(Color.white, Renderer("GeomeButton1").color);
        Run("tap GeomeButton1", "tap GeomeButton2", "tap GeomeButton3", "tap GeomeButton4", "tap GeomeButton5");
        // The full order is not yet recorded as solved; that happens within the next 1.2 s, along
        // with an analytics event.
        Assert.False(Profile.IsIntroductoryGeomePuzzleSolved());

        Assert.Contains("analytics PuzzleSolved", Run("wait 1.2"));
        Assert.True(Profile.IsIntroductoryGeomePuzzleSolved());
        Assert.Null(Find("GeomePuzzle"));
        Assert.NotNull(Find("PlayButton1"));
        // The arena controls stay dimmed at 0.3 alpha even once the puzzle is solved.
        Assert.Equal(0.3f, Renderer("ArenaButton1").color.a);
        Assert.Equal(0.3f, Renderer("ArenaIcon1").color.a);
    }

    [Fact]
    public void ArenaButtonWaitsForTheFirstPlayAndAFailedSignInFiresFail()
    {
        Start(new PlayerData { introductoryGeomePuzzleSolved = true, isFirstPlay = true });
        string printed = OpenLevel1("ArenaButton1");
        Assert.Contains("sound buttonUninteractable", printed);
        Assert.DoesNotContain("scene Level1", printed);

        // Restarting in the same folder replaces the first-play profile. With sign-in offline, the
        // arena tap shows a notification that pops up and then fails, and the main page stays.
        Start(solved);
        Run("offline");
        printed = OpenLevel1("ArenaButton1");
        Assert.Contains("animation Notification PopUp", printed);
        Assert.Contains("animation Notification Fail", printed);
        Assert.DoesNotContain("scene Level1", printed);
        Assert.NotNull(Find("MainController"));
    }

    [Fact]
    public void StoreRateAndAcknowButtonsOpenTheirPages()
    {
        Start(solved);
        Assert.Contains("url https://", Run("tap RateButton", "wait 0.5"));
        Assert.Contains("scene Store", Run("tap StoreButton", "wait 0.1"));
        Assert.Contains("scene Main", Run("tap ReturnButton", "wait 0.1"));
        Assert.Contains("scene Acknow", Run("tap AcknowButton", "wait 0.1"));
    }

    [Fact]
    public void Level2UnlocksWithEnoughXpOnly()
    {
        Start(new PlayerData { introductoryGeomePuzzleSolved = true, xpScore = 15 });
        // Two steps right reach level 2's preview.
        Run("tap NextButton", "wait 0.5", "tap NextButton", "wait 0.5");
        Assert.Null(Find("PlayButton2"));
        Assert.Equal(0.3f, Renderer("UnlockButton2").color.a);

        Assert.Contains("sound buttonUninteractable", Run("tap UnlockButton2"));
        Assert.False(Profile.IsLevel2Unlocked());

        // 15 XP is refused; at 25 the unlock succeeds and leaves 5, so it costs 20.
        Profile.AddXpScore(10);
        Assert.Contains("sound unlockLevelPreview", Run("tap UnlockButton2", "wait 0.1"));
        Assert.True(Profile.IsLevel2Unlocked());
        Assert.Equal(5, Profile.GetXpScore());
        Assert.NotNull(Find("PlayButton2"));
        Assert.Null(Find("UnlockButton2"));
    }

    [Fact]
    public void MainMenuShowsBestScoresAndXpAndCyclesTheButtonHighlight()
    {
        Start(new PlayerData { introductoryGeomePuzzleSolved = true, level1BestScore = 12, xpScore = 345 });
        Run("wait 0.1");
        Assert.Equal("345", Digits("XPShower"));
        Assert.Equal("12", Digits("BestScore1"));
        Assert.Equal("0", Digits("BestScore2"));
        Assert.Equal("HighlightedButton", Renderer("StoreButton").sprite.name);

        // After one second the highlight moves from the store button to the rate button.
        Run("wait 1");
        Assert.Equal("Button", Renderer("StoreButton").sprite.name);
        Assert.Equal("HighlightedButton", Renderer("RateButton").sprite.name);
    }
}

// The start's scenes: each is built from the game's classes with the fields a Unity scene would
// hold. Sprites are blank, named after what they show.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code: it creates the objects and sets the component fields that a Unity
/// scene would hold. The helpers at the end give every object a name, a parent and a local
/// position, and give each button a sprite named after it and a collider.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Maps each scene name to its builder. Game.Start loads "Main" by name, so these names must
    /// match the ones the game loads.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Main", BuildMain);
        for (int level = 1; level <= 4; level++)
        {
            // Copies the loop variable so each lambda builds its own level. A C# for variable is
            // one variable shared by every iteration, so capturing level itself would make all
            // four lambdas see 5.
            int index = level;
            Engine.AddScene("Level" + index, () => BuildLevel(index));
        }
        Engine.AddScene("Store", BuildStore);
        // The Acknow scene holds only a camera.
        Engine.AddScene("Acknow", () => MainCamera());
    }

    static void BuildMain()
    {
        MainCamera();
        // One leaderboard id per level, listed in level order.
        Obj("GameController").AddComponent<GameController>().leaderboardIds = new[] { "Level1", "Level2", "Level3", "Level4" };

        GameObject audio = Obj("AudioController");
        audio.AddComponent<AudioSource>();
        AudioController audioController = audio.AddComponent<AudioController>();
        // Gives every public AudioClip field of AudioController a clip named after that field. A
        // new clip field added there needs no change here.
        foreach (var field in typeof(AudioController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(audioController, new AudioClip(field.Name));
        }

        AdsManger ads = Obj("AdsManger").AddComponent<AdsManger>();
        ads.gameId = "1234567";
        ads.arenaResumePlacementId = "arenaResume";
        ads.storeUpgradePlacementId = "storeUpgrade";

        // The XP display sits at (1.5, 4.5), near the top of the screen.
        AddXPShower(1.5f);

        // The step between level previews: level n's preview is at x = n * 6, so level 3 is at 18.
        // MainController gets the same step.
        const float offset = 6;
        var main = Obj("MainController").AddComponent<MainController>();
        main.offsetPositionXForPreview = offset;
        main.previewTransitionTime = 0.3f;
        main.buttonTag = "Button";
        main.buildIndices = new[] { 1, 2, 3, 4 };
        // There are five previews and five indicators (page 0 plus one per level), and four play
        // and arena buttons, which are indexed by level - 1.
        main.levelPreviews = new GameObject[5];
        main.playButtons = new GameObject[4];
        main.arenaButons = new GameObject[4];
        main.indexIndicators = new GameObject[5];

        // Page 0 sits at the origin and holds the three menu buttons, stacked at y 1, 0 and -1.
        GameObject page = main.levelPreviews[0] = Obj("Preview0");
        main.storeButton = Button("StoreButton", page, 0, 1, "Button");
        main.rateButton = Button("RateButton", page, 0, 0, "Button");
        main.acknowButton = Button("AcknowButton", page, 0, -1, "Button");
        // Gives the page's colour controller its three buttons and the two sprites it uses for
        // them.
        var colors = page.AddComponent<MainPageButtonColorController>();
        colors.buttons = new[] { main.storeButton, main.rateButton, main.acknowButton };
        colors.highLighted = new Sprite("HighlightedButton");
        colors.unhighLighted = new Sprite("Button");
        colors.alternatingTime = 1;

        for (int level = 1; level <= 4; level++)
        {
            GameObject preview = main.levelPreviews[level] = Obj("Preview" + level, null, level * offset, 0);
            GameObject unlockedPage = preview;
            // Level 1 has no lock, so its buttons sit straight on the preview. Levels 2 to 4 get a
            // locked and an unlocked page, and the unlock cost is 10 * level: level 3 costs 30,
            // and its text sprite is named "30Xp".
            if (level > 1)
            {
                var lockable = preview.AddComponent<LevelPreviewController>();
                lockable.levelIndex = level;
                lockable.unlockCost = 10 * level;
                lockable.lockedPage = Obj("LockedPage" + level, preview);
                lockable.unlockButton = Button("UnlockButton" + level, lockable.lockedPage, 0, -1);
                // Local z -2 puts the cost text in front of the unlock button, which Button places
                // at z -1, as seen from the camera at z -10.
                lockable.unlockButtonText = Obj("UnlockText" + level, lockable.lockedPage, 0, -1, -2);
                Sprite(lockable.unlockButtonText, lockable.unlockCost + "Xp");
                unlockedPage = lockable.unlockedPage = Obj("UnlockedPage" + level, preview);
            }
            // The play button sits at local y -1, with the arena button below it at -2.5; the
            // arena button carries a trophy icon as a child at its own origin.
            main.playButtons[level - 1] = Button("PlayButton" + level, unlockedPage, 0, -1, "Button");
            GameObject arena = main.arenaButons[level - 1] = Button("ArenaButton" + level, unlockedPage, 0, -2.5f, "Button");
            Sprite(Obj("ArenaIcon" + level, arena), "Trophy");

            // The best score is a child of the preview itself, not of either page, so hiding a
            // page does not hide it.
            var best = Obj("BestScore" + level, preview, 0, 1).AddComponent<BestScoreController>();
            best.levelIndex = level;
            best.bestScoreDigitPrefab = DigitPrefab(false);
            best.scoreSprites = Sprites("Digit", 10);
            best.offsetPositionX = 0.4f;
            best.spawnPositionY = 1;
        }

        // Colours run from (0, 0.5, 1) for i = 0 to (0.8, 0.5, 0.2) for i = 4. The three fields
        // share this one array, so changing an element through one field changes it for all three.
        main.backgroundColorForPreviews = Enumerable.Range(0, 5).Select(i => new Color(0.2f * i, 0.5f, 1 - 0.2f * i)).ToArray();
        main.indexIndicatorColors = main.backgroundColorForPreviews;
        main.navigationButtonColors = main.backgroundColorForPreviews;
        for (int i = 0; i < 5; i++)
        {
            // The indicators sit at x -1, -0.5, 0, 0.5 and 1, with y -4. They have no parent, so
            // moving a preview does not move them.
            main.indexIndicators[i] = Obj("Indicator" + i, null, (i - 2) * 0.5f, -4);
            Sprite(main.indexIndicators[i], "Dot");
        }
        // Both side buttons start at the origin. PositionButtonAgainstSides places them using y
        // -3, z -1 and a 0.2 margin, with the previous button against the left side.
        main.previousButton = SideButton("PreviousButton", true);
        main.nextButton = SideButton("NextButton", false);
        main.notification = Obj("Notification", null, 0, 3.5f);
        main.notification.AddComponent<Animator>();

        // The puzzle is built at x = offset, where level 1's preview is, and is tagged and
        // animated like the other buttons.
        GameObject puzzle = Obj("GeomePuzzle", null, offset, 0);
        puzzle.AddComponent<Animator>();
        var geome = puzzle.AddComponent<GeomePuzzleController>();
        geome.buttonTag = "GeomeButton";
        // Each button's x comes from the array, and its y alternates with the index: GeomeButton1
        // is at (-1, 1), 2 at (1, -1), 3 at (-2, 1), 4 at (0, -1) and 5 at (2, 1).
        geome.geomeButtons = new[] { -1, 1, -2, 0, 2 }.Select((x, i) => Button("GeomeButton" + (i + 1), puzzle, x, i % 2 == 0 ? 1 : -1, "GeomeButton")).ToArray();
        geome.geoButtonSpriteRenderers = geome.geomeButtons.Select(b => b.GetComponent<SpriteRenderer>()).ToArray();
        // Color is a struct, so these are five copies of the same value.
        geome.geomeButtonChangedColors = Enumerable.Repeat(new Color(1, 0.8f, 0), 5).ToArray();
        foreach (GameObject button in geome.geomeButtons)
        {
            button.AddComponent<Animator>();
        }
        // The puzzle is built in the scene like any other object, then passed to Engine.MakePrefab
        // before MainController gets it. The digit and indicator prefabs follow the same order.
        Engine.MakePrefab(puzzle);
        main.geomePuzzlePrefab = puzzle;
    }

    /// <summary>
    /// Cards are 6 units apart, which matches offsetPositionXForCards.
    /// </summary>
    static void BuildStore()
    {
        MainCamera();
        AddXPShower(1.5f);
        var store = Obj("StoreController").AddComponent<StoreController>();
        store.offsetPositionXForCards = 6;
        store.cardTransitionTime = 0.3f;
        store.navigationButtonEnlargedScale = 1.2f;
        store.unlockButtonTag = "UnlockButton";
        store.navigationButtonTag = "NavigationButton";
        // The navigation buttons share a tag, while the return button keeps the default tag and
        // sits at the top left.
        store.previousButton = Button("PreviousButton", null, -2, -3, "NavigationButton");
        store.nextButton = Button("NextButton", null, 2, -3, "NavigationButton");
        store.returnButton = Button("ReturnButton", null, -2, 4.3f);
        store.indicatorPreFab = Obj("Indicator");
        Sprite(store.indicatorPreFab, "Dot");
        Engine.MakePrefab(store.indicatorPreFab);
        store.indicatorGapX = 0.5f;
        store.indicatorSpawnY = -4;
        store.selectedIndexIndicatorSprite = new Sprite("SelectedDot");
        store.unselectedIndexIndicatorSprite = new Sprite("Dot");

        // The order of this array sets each card's index i, its x (6i) and its cost (10(i + 1)):
        // Clear 10, Jump 20, Slow 30, Resume 40. Each card has "Xp" text such as "20Xp", and
        // exactly one of its isCard flags is true.
        string[] combos = { "Clear", "Jump", "Slow", "Resume" };
        store.cards = combos.Select((combo, i) =>
        {
            var card = Obj("Card" + combo, null, i * 6, 0).AddComponent<CardController>();
            // The head carries the sprite named after the combo plus "Back", along with the unlock
            // button; the tail carries the sprite named after the combo.
            card.head = Obj("Card" + combo + "Head", card.gameObject);
            Sprite(card.head, combo + "Back");
            card.unlockButton = Button("UnlockButton" + combo, card.head, 0, -1.5f, "UnlockButton");
            Sprite(Obj("UnlockButtonText", card.unlockButton), (i + 1) * 10 + "Xp");
            card.tail = Obj("Card" + combo + "Tail", card.gameObject);
            Sprite(card.tail, combo);
            card.unlockCost = (i + 1) * 10;
            card.unlockTransitionTime = 0.4f;
            card.isCardClear = combo == "Clear";
            card.isCardJump = combo == "Jump";
            card.isCardSlow = combo == "Slow";
            card.isCardResume = combo == "Resume";
            return card.gameObject;
        }).ToArray();
        // The Jump card is at index 1. Its three badges, JumpBadge1 to JumpBadge3, all sit at (0,
        // 1.5) on its tail, and each sprite is named after its object.
        CardController jump = store.cards[1].GetComponent<CardController>();
        GameObject[] badges = Enumerable.Range(1, 3).Select(n => Obj("JumpBadge" + n, jump.tail, 0, 1.5f)).ToArray();
        badges.ToList().ForEach(b => Sprite(b, b.name));
        jump.cardJumpBadgeLevel1 = badges[0];
        jump.cardJumpBadgeLevel2 = badges[1];
        jump.cardJumpBadgeLevel3 = badges[2];

        // The upgrade cards sit at x 100 and 200, far right of the last card at x 18. Their best
        // limits are 5 and 10.
        store.jumpUpgradeCard1 = Obj("JumpUpgradeCard1", null, 100, 0);
        Sprite(store.jumpUpgradeCard1, "JumpUpgrade2");
        store.jumpUpgradeCard1AdButton = Button("AdButton1", store.jumpUpgradeCard1, 0, -1.5f);
        store.jumpUpgradeCard1BestLimit = 5;
        store.jumpUpgradeCard2 = Obj("JumpUpgradeCard2", null, 200, 0);
        Sprite(store.jumpUpgradeCard2, "JumpUpgrade3");
        store.jumpUpgradeCard2AdButton = Button("AdButton2", store.jumpUpgradeCard2, 0, -1.5f);
        store.jumpUpgradeCard2BestLimit = 10;
    }

    /// <summary>
    /// levelTime is 7 - index, so level 1 gives 6 seconds and level 4 gives 3. The four pieces sit
    /// at x -1.5, -0.5, 0.5 and 1.5, and the id sprites are Piece0 to Piece3.
    /// </summary>
    static void BuildLevel(int index)
    {
        MainCamera();
        GameObject root = Obj("Level" + index);
        var play = root.AddComponent<PlayModeController>();
        var level = root.AddComponent<LevelController>();
        play.levelControllerGameObject = root;
        level.levelIndex = index;
        level.levelTime = 7 - index;
        level.nuggetSprites = Sprites("Piece", 4);
        level.nuggets = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject piece = Obj("Nugget" + (i + 1), root, i - 1.5f, -1);
            var nugget = piece.AddComponent<NuggetEntity>();
            // NuggetEntity keeps the renderer that Sprite returns.
            nugget.renderer = Sprite(piece, "Piece");
            nugget.animator = piece.AddComponent<Animator>();
            piece.AddComponent<Rigidbody2D>();
            piece.AddComponent<BoxCollider2D>();
            return nugget;
        }).ToArray();

        level.scoreController = Obj("Score", root).AddComponent<ScoreController>();
        level.scoreController.digitPrefab = DigitPrefab(true);
        level.scoreController.offsetPositionX = 0.4f;
        level.scoreController.spawnPositionY = 4;
        // The progress bar starts at y -10 and the arena menu at y 10, both children of the root.
        level.progressController = Obj("ProgressBar", root, 0, -10).AddComponent<ProgressController>();
        Sprite(level.progressController.gameObject, "Bar");

        play.arenaMenu = Obj("ArenaMenu", root, 0, 10);
        play.startButton = Button("StartButton", play.arenaMenu, 0, -1);
        play.homeButton = Button("HomeButton", play.arenaMenu, 0, -2.5f);
        var panel = Obj("ScoreAndRankPanel", play.arenaMenu, 0, 2).AddComponent<ScoreAndRankPanelController>();
        panel.levelControlObject = root;
        // A local helper that adds a Text child to the panel. Ranks go at x -1 and scores at x 1,
        // with rows at y 1, 0 and -1 for daily, weekly and never.
        Text Label(string name, float x, float y) => Obj(name, panel.gameObject, x, y).AddComponent<Text>();
        panel.dailyRank = Label("DailyRank", -1, 1);
        panel.dailyScore = Label("DailyScore", 1, 1);
        panel.weeklyRank = Label("WeeklyRank", -1, 0);
        panel.weeklyScore = Label("WeeklyScore", 1, 0);
        panel.neverRank = Label("NeverRank", -1, -1);
        panel.neverScore = Label("NeverScore", 1, -1);

        // Local z -2 draws the finish menus in front of the pieces at z 0.
        var finish = Obj("FinishMenu", root, 0, 0, -2).AddComponent<FinishMenuController>();
        finish.levelControlGameObject = root;
        finish.playModeController = play;
        finish.scoreController = level.scoreController;
        level.finishMenuController = finish;

        // Both yes buttons share the place (0, 2). LevelController.Lose picks which one to show,
        // and it activates this menu, which starts inactive.
        finish.resumeMenu = Obj("ResumeMenu", finish.gameObject);
        var resume = level.resumeMenuTouchDetect = finish.resumeMenu.AddComponent<ResumeMenuTouchDetect>();
        resume.levelControlGameObject = root;
        resume.finishMenuController = finish;
        resume.resumeButtonTag = "ResumeButton";
        resume.resumeCost = 5;
        resume.yesXpButton = Button("YesXpButton", finish.resumeMenu, 0, 2, "ResumeButton");
        resume.yesAdButton = Button("YesAdButton", finish.resumeMenu, 0, 2, "ResumeButton");
        resume.noButton = Button("NoButton", finish.resumeMenu, 0, 0.8f, "ResumeButton");
        finish.resumeMenu.SetActive(false);

        // The game over menu stays inactive until FinishMenuController.ShowGameOverMenu turns it
        // on.
        finish.gameOverMenu = Obj("GameOverMenu", finish.gameObject);
        finish.xpController = finish.gameOverMenu.AddComponent<XPController>();
        finish.xpController.digitPrefab = DigitPrefab(true);
        finish.xpController.scoreController = level.scoreController;
        finish.xpController.offsetPositionX = 0.4f;
        finish.xpController.spawnPositionY = 2;
        finish.xpController.spawnPositionZ = -2;
        finish.continueButton = Button("ContinueButton", finish.gameOverMenu, 0, 0.5f);
        finish.gameOverMenu.SetActive(false);
    }

    /// <summary>
    /// The camera sits at z -10 looking toward the scene, and is tagged MainCamera, which is how
    /// Camera.main finds a camera in Unity.
    /// </summary>
    static void MainCamera()
    {
        GameObject camera = Obj("Main Camera", null, 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    static void AddXPShower(float x)
    {
        var xp = Obj("XPShower", null, x, 4.5f).AddComponent<XPShower>();
        xp.digitPrefab = DigitPrefab(false);
        xp.xpSprites = Sprites("Digit", 10);
        xp.offsetPositionX = 0.4f;
        xp.spawnPositionY = 4.5f;
    }

    /// <summary>
    /// An object at a place relative to its parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        // The parent is set before the local position, so x, y and z are relative to the parent; a
        // null parent leaves the object at the root.
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    static SpriteRenderer Sprite(GameObject o, string sprite)
    {
        // The renderer is returned for callers that keep it, such as the nugget setup.
        var renderer = o.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(sprite);
        return renderer;
    }

    static Sprite[] Sprites(string prefix, int count)
    {
        // Sprites("Digit", 10) gives Digit0 to Digit9, so index i is the sprite for digit i.
        return Enumerable.Range(0, count).Select(i => new Sprite(prefix + i)).ToArray();
    }

    /// <summary>
    /// A tappable sprite, in front of the pieces.
    /// </summary>
    static GameObject Button(string name, GameObject parent, float x, float y, string tag = "Untagged")
    {
        // Local z -1 puts a button in front of the pieces at z 0. Its collider is what makes it
        // tappable, and "Untagged" is Unity's default tag.
        GameObject button = Obj(name, parent, x, y, -1);
        button.tag = tag;
        Sprite(button, name);
        button.AddComponent<BoxCollider2D>();
        return button;
    }

    static GameObject SideButton(string name, bool againstLeftSide)
    {
        GameObject button = Button(name, null, 0, 0, "Button");
        var side = button.AddComponent<PositionButtonAgainstSides>();
        side.againstLeftSide = againstLeftSide;
        side.margin = 0.2f;
        side.spawnY = -3;
        side.spawnZ = -1;
        return button;
    }

    /// <summary>
    /// A digit prefab: a sprite, or with a DigitController and its ten sprites.
    /// </summary>
    static GameObject DigitPrefab(bool withController)
    {
        // Each call makes a new prefab. The controller variant gets an Animator as well as its
        // sprite, because DigitController.Awake reads both of them.
        GameObject digit = Obj("Digit");
        Sprite(digit, "Digit0");
        if (withController)
        {
            digit.AddComponent<Animator>();
            digit.AddComponent<DigitController>().numSprites = Sprites("Digit", 10);
        }
        Engine.MakePrefab(digit);
        return digit;
    }
}

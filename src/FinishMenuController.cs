using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Ends a round: hides the resume menu after a resume, or shows the game over menu, where the
/// round's score is kept, posted in the arena and paid out as XP.
/// </summary>
public class FinishMenuController : MonoBehaviour
{
    public GameObject levelControlGameObject;
    public PlayModeController playModeController;
    public ScoreController scoreController;
    public XPController xpController;
    public GameObject resumeMenu;
    public GameObject gameOverMenu;
    public GameObject continueButton;

    private ILevelController levelControl;
    private Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;

        levelControl = levelControlGameObject.GetComponent<ILevelController>();
    }

    public void End()
    {
        resumeMenu.SetActive(false);
        gameOverMenu.SetActive(false);
    }

    /// <summary>
    /// Showing the menu enables its XPController, which takes the round's score as its XP before
    /// the score is kept and the XP added.
    /// </summary>
    public void ShowGameOverMenu()
    {
        resumeMenu.SetActive(false);
        gameOverMenu.SetActive(true);

        int levelIndex = levelControl.GetLevelIndex();
        int score = scoreController.GetCurrentScore();

        if (score > GameController.instance.levelIndexToGetBestScoreHandler[levelIndex]())
        {
            xpController.SetNeedToPlayNewBestSound(true);
        }
        GameController.instance.levelIndexToSetBestScoreHandler[levelIndex](score);

        if (!GameController.instance.isInPractiseMode)
        {
            GameController.instance.PostToLeaderBoard(levelIndex, score);
        }

        GameController.instance.AddXpScore(xpController.GetXPScore());
        // The main menu's level 1 arena button waits for the first finished round.
        GameController.instance.SetIsFirstPlay(false);

        xpController.ShowXP();
    }

    /// <summary>
    /// Continue leads back to the main menu from practice, and to the arena menu from the arena.
    /// </summary>
    void Update()
    {
        if (!gameOverMenu.activeSelf)
        {
            return;
        }

        if (Utility.FindHitGameObject(mainCamera) == continueButton)
        {
            AudioController.instance.PlayButtonClickedClip();
            if (GameController.instance.isInPractiseMode)
            {
                SceneManager.LoadScene("Main");
            }
            else
            {
                End();
                playModeController.ShowArenaMenu();
            }
        }
    }
}

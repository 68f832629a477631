/*
 * Places the level panel by mode: in practice mode at the origin with the game started at once, in
 * arena mode 10 units lower behind the arena menu. Start in that menu spends one arena trial and
 * runs a short upward slide, after which the game starts; ShowArenaMenu resets the level and puts
 * the panel back below. isIntransition blocks taps and a second slide while one runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayModeController : MonoBehaviour  
{
    public GameObject arenaMenu;
    public GameObject startButton;
    public GameObject homeButton;
    
    public GameObject levelControllerGameObject;
    
    private ILevelController levelController;
    
    private bool isIntransition;

    private Camera mainCamera;

    Vector3 practiseModeStartPosition = Vector3.zero;
    /// <summary>
    /// Ten units below the origin, matching the slide: 50 units per second for 0.2 seconds covers
    /// about 10 units.
    /// </summary>
    Vector3 arenaModeStartPosition = new Vector3(0.0f, -10.0f);

    private float transitionTime = 0.2f;
    private float transitionSpeed = 50.0f;

    private float elapsedTimeSinceTransition;
    
    // Start is called before the first frame update
    void Start()
    {
        levelController = levelControllerGameObject.GetComponent<ILevelController>();
        mainCamera = Camera.main;

        if (GameController.instance.isInPractiseMode)
        {
            transform.position = practiseModeStartPosition;
            levelController.StartGame();
        } else
        {
            transform.position = arenaModeStartPosition;
        }
    }

    /// <summary>
    /// Takes the arena menu's taps: Start spends a trial and slides up to the game panel, Home goes
    /// back to the main menu. Practice mode has no arena menu, and a slide takes no taps.
    /// </summary>
    void Update()
    {
        if (GameController.instance.isInPractiseMode || isIntransition)
        {
            return;
        }

        GameObject hitButton = Utility.FindHitGameObject(mainCamera);
        if (hitButton == startButton)
        {
            // A trial is spent only when at least one is left; it is recorded against the current
            // level index.
            if (GameController.instance.GetArenaTrialNum() > 0)
            {
                AudioController.instance.PlayButtonTappedClip();
                GameController.instance.DecrementArenaTrialNum(levelController.GetLevelIndex());
                TransitionToGamePanel();
            }
            else
            {
                AudioController.instance.PlayButtonUninteractableClip();
            }
        }
        else if (hitButton == homeButton)
        {
            AudioController.instance.PlayButtonTappedClip();
            SceneManager.LoadScene("Main");
        }
    }

    public bool IsInTransition() {
        return isIntransition;
    }

    /// <summary>
    /// Resets the level first, then drops the panel back to the menu position at once, without a
    /// slide.
    /// </summary>
    public void ShowArenaMenu() {
        levelController.Reset();
        transform.position = arenaModeStartPosition;
    }

    public void TransitionToGamePanel() {
        // Ignored in practice mode and while a slide runs, so only one coroutine moves the panel
        // at a time.
        if (!GameController.instance.isInPractiseMode && !isIntransition) {
            StartCoroutine("TransitionToGamePanelCoroutine");
        }
    }

    IEnumerator TransitionToGamePanelCoroutine() {
        isIntransition = true;

        // Skips a frame before moving, so the tapping frame adds no movement.
        yield return null;

        elapsedTimeSinceTransition += Time.deltaTime;

        while (elapsedTimeSinceTransition < transitionTime) {
            Vector3 position = transform.position;
            position.y += transitionSpeed * Time.deltaTime;
            transform.position = position;

            yield return null;

            elapsedTimeSinceTransition += Time.deltaTime;
        }

        // Snaps to the origin because frame steps only roughly add up to the 10-unit distance.
        transform.position = practiseModeStartPosition;

        elapsedTimeSinceTransition = 0;

        isIntransition = false;

        // start game
        levelController.StartGame();
    }
}

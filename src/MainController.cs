/*
 * Runs the main menu: a carousel of level previews that slides left or right, with index
 * indicators, navigation arrows that hide after a few idle seconds, and buttons for practice
 * levels, arena levels, store, rating and acknowledgements. Update reads touches and dispatches
 * the tapped button, and the ShiftLeft and ShiftRight coroutines animate the carousel while
 * isInPreviewTransition blocks further taps. Two static fields keep the selected preview and a
 * pop-up request across scene loads, and Start reads them back. Until the introductory puzzle is
 * solved, a puzzle instance replaces the second preview's content, and Update swaps the preview
 * back once GameController reports it solved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class MainController : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives this component when another scene loads; set just before a level
    /// scene loads, and cleared by Start the next time the menu opens after playing the pop-up
    /// once.
    /// </summary>
    private static bool needToShowPreviewPopUpAnimationWhenStarting = false;
    
    /// <summary>
    /// Static copy of the selected preview index, saved before leaving the scene and restored by
    /// Start so the menu reopens on the same preview.
    /// </summary>
    private static int lastCurrentLevelPreviewIndex;
    
    /// <summary>
    /// indexIndicators and indexIndicatorColors are indexed by preview index, so each needs at
    /// least as many entries as levelPreviews.
    /// </summary>
    public GameObject[] indexIndicators;
    public Color[] indexIndicatorColors;
    public GameObject geomePuzzlePrefab;
    
    public GameObject[] levelPreviews;
    public Color[] backgroundColorForPreviews;
    
    /// <summary>
    /// World-space gap between neighbouring previews; one shift moves every preview by this
    /// distance.
    /// </summary>
    public float offsetPositionXForPreview;

    public float previewTransitionTime;
    
    public GameObject[] playButtons;
    
    /// <summary>
    /// Shared by playButtons and arenaButons by position: button i of either array loads
    /// buildIndices[i].
    /// </summary>
    public int[] buildIndices;
    
    public GameObject[] arenaButons;
    
    public GameObject storeButton;

    public GameObject rateButton;

    public GameObject acknowButton;
    
    public GameObject previousButton;
    public GameObject nextButton;
    public Color[] navigationButtonColors;
    /// <summary>
    /// Seconds the navigation arrows and indicators stay visible after the last touch on empty
    /// space or an arrow tap.
    /// </summary>
    private float navigationButtonMaxPresentTime = 3.0f;
    
    public string buttonTag;

    public GameObject notification;

    private float previewTransitionSpeed;
    private GameObject geomePuzzle;
    private Camera mainCamera;

    private bool isGeomePuzzleActivated;
    private float navigationButtonPresentElapsedTime;
    
    private Dictionary<GameObject, int> playButtonToBuildIndex = new Dictionary<GameObject, int>();    // used for practise mode only
    /// <summary>
    /// Arena buttons share build indices with play buttons but go through authentication first.
    /// </summary>
    private Dictionary<GameObject, int> arenaButtonToBuildIndex = new Dictionary<GameObject, int>();
    
    private bool isInPreviewTransition;
    /// <summary>
    /// Set while an arena tap waits on authentication, so no other tap is handled until the
    /// callback clears it.
    /// </summary>
    private bool isWaitingForAuthentication;

    private int currentLevelPreviewIndex;
    private bool isLevel1ArenaButtonInteractable = true;

    /// <summary>
    /// Shared by both shift coroutines; each adds its frame times here and sets it back to zero
    /// when done.
    /// </summary>
    private float elapsedTimeSincePreviewTransitionStarts;
    
    void Awake()
    {
        // Distance over time, so a shift covers exactly one gap: for example an offset of 10 and a
        // time of 0.5 give 20 units per second.
        previewTransitionSpeed = offsetPositionXForPreview / previewTransitionTime;
        
        // Fills both lookups from buildIndices, which must be at least as long as each button
        // array.
        for (int i = 0; i < playButtons.Length; i++) {
            playButtonToBuildIndex[playButtons[i]] = buildIndices[i];
        }

        for (int i = 0; i < arenaButons.Length; i++) {
            arenaButtonToBuildIndex[arenaButons[i]] = buildIndices[i];
        }
    }

    void Start()
    {
        mainCamera = Camera.main;

        // While the introductory puzzle is unsolved the saved preview index is not restored, so
        // currentLevelPreviewIndex keeps its default of 0.
        if (!GameController.instance.IsIntroductoryGeomePuzzleSolved()) {
            // send unsolved event to analytics
            Analytics.CustomEvent("PuzzleUnsolved");

            geomePuzzle = Instantiate(geomePuzzlePrefab);
            
            isGeomePuzzleActivated = true;

            // Hides the second preview's own content so the puzzle, parented to it next, moves
            // with the carousel in its place.
            foreach (Transform child in levelPreviews[1].transform) {
                child.gameObject.SetActive(false);
            }
            
            geomePuzzle.transform.parent = levelPreviews[1].transform;
            
        } else {
            isGeomePuzzleActivated = false;
            currentLevelPreviewIndex = lastCurrentLevelPreviewIndex;
            // Lays the previews out from the current one rightwards: with 3 previews and current
            // index 2, preview 2 sits at x 0, preview 0 at one offset and preview 1 at two
            // offsets.
            for (int i = 0; i < levelPreviews.Length; i++) {
                int index = (currentLevelPreviewIndex + i) % levelPreviews.Length;
                Vector3 position = Vector3.zero;
                position.x = i * offsetPositionXForPreview;
                levelPreviews[index].transform.position = position;
            }

            UpdateNavigationButtonColor();

            if (needToShowPreviewPopUpAnimationWhenStarting) {
                needToShowPreviewPopUpAnimationWhenStarting = false;
                StartCoroutine("ShowPreviewPopUpAnimation");
            }

            // level 1 arena button interactable only if level 1 has been passed for once
            if (GameController.instance.IsFirstPlay())
            {
                // Before level 1 has been played once, the level-1 arena button is dimmed and its
                // taps only play the uninteractable sound.
                isLevel1ArenaButtonInteractable = false;
                GreyLevel1ArenaButton();
            } else
            {
                isLevel1ArenaButtonInteractable = true;
            }
            
        } 

        // Runs on both paths, so the indicators and background match the current index even while
        // the puzzle is shown.
        UpdateIndicatorSprites();

        mainCamera.backgroundColor = backgroundColorForPreviews[currentLevelPreviewIndex];
    }

    void GreyLevel1ArenaButton()
    {
        // Dims by setting alpha to 0.3 on the first arena button and on each of its direct
        // children, each of which needs a SpriteRenderer.
        SpriteRenderer arenaRenderer = arenaButons[0].GetComponent<SpriteRenderer>();
        Color arenaColor = arenaRenderer.color;
        arenaColor.a = 0.3f;
        arenaRenderer.color = arenaColor;

        foreach (Transform child in arenaButons[0].transform)
        {
            arenaRenderer = child.gameObject.GetComponent<SpriteRenderer>();
            arenaColor = arenaRenderer.color;
            arenaColor.a = 0.3f;
            arenaRenderer.color = arenaColor;
        }
    }

    /// <summary>
    /// Whites out every indicator, then colours only the one for the current preview.
    /// </summary>
    private void UpdateIndicatorSprites() {
        foreach (GameObject indicator in indexIndicators) {
            indicator.GetComponent<SpriteRenderer>().color = Color.white;
        }

        indexIndicators[currentLevelPreviewIndex].GetComponent<SpriteRenderer>().color = indexIndicatorColors[currentLevelPreviewIndex];
    }

    /// <summary>
    /// Lets the current preview's Animator play for one second and then disables it; previews
    /// without an Animator are skipped.
    /// </summary>
    IEnumerator ShowPreviewPopUpAnimation() {
        Animator animator = levelPreviews[currentLevelPreviewIndex].GetComponent<Animator>();
        
        if (animator == null) {
            yield break;
        }

        animator.enabled = true;

        yield return new WaitForSeconds(1.0f);

        animator.enabled = false;

        yield break;
    }

    /// <summary>
    /// Arrows and indicators are shown and hidden together; Update uses nextButton's active state
    /// as the flag for all of them.
    /// </summary>
    void SetActiveNavigationButton(bool value) {
        previousButton.SetActive(value);
        nextButton.SetActive(value);

        foreach (GameObject indicator in indexIndicators) {
            indicator.SetActive(value);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs once when GameController reports the puzzle solved while it is still shown: the
        // puzzle is detached and hidden, the preview's content restored, and the level-1 arena
        // button dimmed; the frame ends there so that touch is not handled.
        if (GameController.instance.IsIntroductoryGeomePuzzleSolved() && isGeomePuzzleActivated) {

            // send solved event to analytics
            Analytics.CustomEvent("PuzzleSolved");

            geomePuzzle.transform.parent = null;
            geomePuzzle.SetActive(false);
            
            foreach (Transform child in levelPreviews[1].transform) {
                child.gameObject.SetActive(true);
            }

            isLevel1ArenaButtonInteractable = false;
            GreyLevel1ArenaButton();

            isGeomePuzzleActivated = false;

            return;
        }

        // processing navigation button's presenting
        if (nextButton.activeSelf) {
            // Counts idle time only while the arrows are visible, hiding them once it passes
            // navigationButtonMaxPresentTime.
            navigationButtonPresentElapsedTime += Time.deltaTime;
            if (navigationButtonPresentElapsedTime > navigationButtonMaxPresentTime) {
                SetActiveNavigationButton(false);
            }
        }

        if (Input.touchCount <= 0) {
            return;
        }

        // Touches are ignored during a carousel slide and while authentication is pending, so
        // neither the index nor a scene load can overlap them.
        if (isInPreviewTransition || isWaitingForAuthentication) {
            return;
        }

        // A touch that hits no tagged button shows the arrows and restarts their idle timer.
        GameObject tappedButton = Utility.FindHitGameObjectWithTag(mainCamera, buttonTag);

        if (tappedButton == null) {
            // display navigation button if not
            if (!nextButton.activeSelf) {
                SetActiveNavigationButton(true);
            } 
            navigationButtonPresentElapsedTime = 0.0f;
        } else if (playButtonToBuildIndex.ContainsKey(tappedButton)) {
            // play button
            AudioController.instance.PlayButtonTappedClip();

            // Saves the preview and requests the pop-up for the return to this menu, and marks
            // practice mode before loading the level.
            needToShowPreviewPopUpAnimationWhenStarting = true;
            lastCurrentLevelPreviewIndex = currentLevelPreviewIndex;
            
            GameController.instance.isInPractiseMode = true;
            
            SceneManager.LoadScene(playButtonToBuildIndex[tappedButton]);

            
        } else if (arenaButtonToBuildIndex.ContainsKey(tappedButton)) {
            // arena button
            if (tappedButton == arenaButons[0] && !isLevel1ArenaButtonInteractable)
            {
                AudioController.instance.PlayButtonUninteractableClip();
                return;
            }
            
            // Set before authentication starts, and cleared only in the authentication callback,
            // whatever its result.
            isWaitingForAuthentication = true;

            // The pop-up notice only appears when the player is not already authenticated.
            if (!GameController.instance.IsAuthenticated()) {
                notification.GetComponent<Animator>().SetTrigger("PopUp");
            }

            // Authentication is started from the callback passed to the tap sound; tappedButton is
            // captured by the closure to pick the build index on success.
            AudioController.instance.PlayButtonTappedClip(() => {
                GameController.instance.Authenticate((bool success) => 
                {
                    isWaitingForAuthentication = false;
                    if (success)
                    {
                        // Requests a fresh score and rank fetch, which the score panel picks up in
                        // its Update.
                        GameController.instance.needToFreshScoreAndRank = true;

                        LoadSceneInArenaMode(arenaButtonToBuildIndex[tappedButton]);

                    } else {
                        notification.GetComponent<Animator>().SetTrigger("Fail");
                    }
                });
            });
            
        } else if (tappedButton == nextButton) {
            // Next slides the previews left; previous slides them right.
            AudioController.instance.PlayNaviButtonTappedClip();

            navigationButtonPresentElapsedTime = 0.0f;
            StartCoroutine("ShiftLeft");
        } else if (tappedButton == previousButton) {
            AudioController.instance.PlayNaviButtonTappedClip();
            
            navigationButtonPresentElapsedTime = 0.0f;
            StartCoroutine("ShiftRight");
        } else if (tappedButton == storeButton) {
            AudioController.instance.PlayButtonTappedClip();
            
            // Store and acknowledgements save the index but do not request the pop-up.
            lastCurrentLevelPreviewIndex = currentLevelPreviewIndex;
            
            SceneManager.LoadScene("Store");
        } else if (tappedButton == rateButton) {
            AudioController.instance.PlayButtonTappedClip(() => {

                Application.OpenURL("https://www.taptap.com/app/YOUR_APP_ID");
                
            });
        } else if (tappedButton == acknowButton) {
            AudioController.instance.PlayButtonTappedClip();

            lastCurrentLevelPreviewIndex = currentLevelPreviewIndex;

            SceneManager.LoadScene("Acknow");
        }
    }

    /// <summary>
    /// Same bookkeeping as the play path, but leaves practice mode off so the level starts in arena
    /// mode.
    /// </summary>
    private void LoadSceneInArenaMode(int sceneBuildIndex) {
        needToShowPreviewPopUpAnimationWhenStarting = true;
        lastCurrentLevelPreviewIndex = currentLevelPreviewIndex;
        GameController.instance.isInPractiseMode = false;

        SceneManager.LoadScene(sceneBuildIndex);
    }

    /// <summary>
    /// Both arrows take the colour of the current preview.
    /// </summary>
    void UpdateNavigationButtonColor() {
        previousButton.GetComponent<SpriteRenderer>().color = navigationButtonColors[currentLevelPreviewIndex];
        nextButton.GetComponent<SpriteRenderer>().color = navigationButtonColors[currentLevelPreviewIndex];
    }

    /// <summary>
    /// Wraps past the last preview to 0: with 4 previews, index 3 becomes 0.
    /// </summary>
    void IncrementCurrentLevelPreviewIndex()
    {
        currentLevelPreviewIndex++;
        currentLevelPreviewIndex %= levelPreviews.Length;

        UpdateIndicatorSprites();
    }

    /// <summary>
    /// Slides every preview one gap left while fading the background from the old preview's colour
    /// to the new one's, then snaps them into the exact layout Start uses.
    /// </summary>
    IEnumerator ShiftLeft()
    {
        isInPreviewTransition = true;

        // Waits one frame before changing the index, so the touch that started the shift is not
        // the first frame of motion.
        yield return null;

        Color32 colorFrom = backgroundColorForPreviews[currentLevelPreviewIndex];
        
        IncrementCurrentLevelPreviewIndex();
        
        Color32 colorTo = backgroundColorForPreviews[currentLevelPreviewIndex]; 

        // The first frame's time is counted before the loop, so the fade and slide start partway
        // along.
        elapsedTimeSincePreviewTransitionStarts += Time.deltaTime;

        while (elapsedTimeSincePreviewTransitionStarts < previewTransitionTime)
        {
            mainCamera.backgroundColor = Color.Lerp(colorFrom, colorTo, elapsedTimeSincePreviewTransitionStarts / previewTransitionTime);

            foreach (GameObject preview in levelPreviews)
            {
                Vector3 position = preview.transform.position;
                position.x -= Time.deltaTime * previewTransitionSpeed;
                preview.transform.position = position;
            }

            yield return null;

            elapsedTimeSincePreviewTransitionStarts += Time.deltaTime;
        }

        mainCamera.backgroundColor = colorTo;

        // Frame steps rarely add up to exactly one gap, so the final positions are set from the
        // index rather than left from the loop.
        for (int i = 0; i < levelPreviews.Length; i++)
        {
            int index = (currentLevelPreviewIndex + i) % levelPreviews.Length;
            Vector3 position = Vector3.zero;
            position.x = i * offsetPositionXForPreview;
            levelPreviews[index].transform.position = position;
        }

        elapsedTimeSincePreviewTransitionStarts = 0.0f;
        isInPreviewTransition = false;

        UpdateNavigationButtonColor();
    }

    /// <summary>
    /// Wraps below zero to the last preview: with 4 previews, index 0 becomes 3.
    /// </summary>
    void DecrementCurrentLevelPreviewIndex()
    {
        currentLevelPreviewIndex--;

        if (currentLevelPreviewIndex < 0)
        {
            currentLevelPreviewIndex += levelPreviews.Length;
        }

        UpdateIndicatorSprites();
    }

    /// <summary>
    /// Mirror of ShiftLeft, sliding right towards the previous preview.
    /// </summary>
    IEnumerator ShiftRight()
    {
        isInPreviewTransition = true;

        yield return null;

        Color32 colorFrom = backgroundColorForPreviews[currentLevelPreviewIndex];

        DecrementCurrentLevelPreviewIndex();

        Color32 colorTo = backgroundColorForPreviews[currentLevelPreviewIndex];

        // move new background previeww to left
        Vector3 position = Vector3.zero;
        // The new current preview may sit at the far right of the layout, so it is first moved one
        // gap left of centre to slide in from that side.
        position.x -= offsetPositionXForPreview;
        levelPreviews[currentLevelPreviewIndex].transform.position = position;

        elapsedTimeSincePreviewTransitionStarts += Time.deltaTime;

        while (elapsedTimeSincePreviewTransitionStarts < previewTransitionTime)
        {
            mainCamera.backgroundColor = Color.Lerp(colorFrom, colorTo, elapsedTimeSincePreviewTransitionStarts / previewTransitionTime);
            foreach (GameObject preview in levelPreviews)
            {
                position = preview.transform.position;
                position.x += Time.deltaTime * previewTransitionSpeed;
                preview.transform.position = position;
            }
            yield return null;
            elapsedTimeSincePreviewTransitionStarts += Time.deltaTime;
        }

        mainCamera.backgroundColor = colorTo;

        for (int i = 0; i < levelPreviews.Length; i++)
        {
            int index = (currentLevelPreviewIndex + i) % levelPreviews.Length;
            position = Vector3.zero;
            position.x = i * offsetPositionXForPreview;
            levelPreviews[index].transform.position = position;
        }

        elapsedTimeSincePreviewTransitionStarts = 0.0f;
        isInPreviewTransition = false;

        UpdateNavigationButtonColor();
    }
}

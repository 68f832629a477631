/*
 * Handles the resume menu shown after a failed arena run. ShowYesXpButton or ShowYesAdButton picks
 * which resume option is shown and whether it can be pressed. Update then handles taps: XP resume
 * spends resumeCost XP, ad resume plays an ad and resumes in its callback, and No opens the
 * game-over menu through finishMenuController.
 */
using UnityEngine;

public class ResumeMenuTouchDetect : MonoBehaviour
{
    public GameObject levelControlGameObject;
    
    public FinishMenuController finishMenuController;
    public GameObject yesXpButton;
    public int resumeCost;
    public GameObject yesAdButton;
    public GameObject noButton;

    public string resumeButtonTag;

    private ILevelController levelControl;

    /// <summary>
    /// Set by the Show methods; an unpressable button stays visible at 0.3 alpha and only plays the
    /// uninteractable sound.
    /// </summary>
    private bool isYesXpButtonClickable;
    private bool isWatchAdButtonClickable;
    /// <summary>
    /// Set when an ad starts and cleared in the ad callback, blocking taps while the ad runs.
    /// </summary>
    private bool isWatchAdButtonPressed;
    
    private Camera mainCamera;

    // Start is called before the first frame update
    void Start()
    {
        mainCamera = Camera.main;

        levelControl = levelControlGameObject.GetComponent<ILevelController>();
    }

    // reflect states of buttons against game settings
    public void ShowYesXpButton() {
        yesXpButton.SetActive(true);
        yesAdButton.SetActive(false);

        // Pressable only when XP covers the cost: 50 XP with a cost of 50 allows it, 49 does not.
        if (GameController.instance.GetXpScore() >= resumeCost) {
            // interactiable
            isYesXpButtonClickable = true;

            ChangeYesXpButtonAlpha(1.0f);
        } else {
            isYesXpButtonClickable = false;

            ChangeYesXpButtonAlpha(0.3f);
        }
    }

    public void ShowYesAdButton() {
        yesXpButton.SetActive(false);
        yesAdButton.SetActive(true);

        // Pressable only if the ad service reports the arena resume placement ready when the menu
        // is shown.
        if (AdsManger.instance.IsReady(AdsManger.instance.arenaResumePlacementId))
        {
            isWatchAdButtonClickable = true;
            ChangeWatchAdButtonAlpha(1.0f);
        } else
        {
            isWatchAdButtonClickable = false;
            ChangeWatchAdButtonAlpha(0.3f);
        }
    }

    private void ChangeWatchAdButtonAlpha(float alpha) {
        SpriteRenderer renderer = yesAdButton.GetComponent<SpriteRenderer>();
        Color color = renderer.color;
        renderer.color = new Color(color.r, color.g, color.b, alpha);
    }

    private void ChangeYesXpButtonAlpha(float alpha) {
        SpriteRenderer renderer = yesXpButton.GetComponent<SpriteRenderer>();
        Color color = renderer.color;
        renderer.color = new Color(color.r, color.g, color.b, alpha);
    }

    // Update is called once per frame
    void Update()
    {
        // Taps are blocked only while the ad button is shown and an ad was started from it.
        if (yesAdButton.activeSelf && isWatchAdButtonPressed) {
            // disallow while watching ad is in action
            return;
        }

        GameObject hittedButton = Utility.FindHitGameObjectWithTag(mainCamera, resumeButtonTag);

        if (hittedButton != null)
        {
            if (hittedButton == yesXpButton)
            {
                if (isYesXpButtonClickable) {
                    AudioController.instance.PlayButtonClickedClip();
                    // XP is deducted and the menu closed only when the level controller reports
                    // the resume succeeded.
                    if (levelControl.ResumeGame()) {
                        GameController.instance.SubXpScore(resumeCost);
                        finishMenuController.End();
                    }
                } else {
                    AudioController.instance.PlayButtonUninteractableClip();
                }
                
            } else if (hittedButton == yesAdButton)
            {
                if (isWatchAdButtonClickable) {
                    isWatchAdButtonPressed = true;
                    AudioController.instance.PlayButtonClickedClip();
                    AdsManger.instance.ShowAd(AdsManger.instance.arenaResumePlacementId, HandleAdShowResult);
                } else {
                    AudioController.instance.PlayButtonUninteractableClip();
                }
                
            }
            else if (hittedButton == noButton)
            {
                AudioController.instance.PlayButtonClickedClip();
                finishMenuController.ShowGameOverMenu();
            }
        }
    }

    /// <summary>
    /// Passed to ShowAd and called with no result; it resumes the level and closes the menu
    /// whatever the outcome.
    /// </summary>
    private void HandleAdShowResult()
    {
        levelControl.ResumeGame();
        finishMenuController.End();
        isWatchAdButtonPressed = false;
    }

    
}

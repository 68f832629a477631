/*
 * Shows one level's locked or unlocked page and lets the player buy the unlock with XP. Start
 * picks the page using GameController's unlock handler for levelIndex, which must be 2, 3 or 4.
 * While the level is locked, Update dims the unlock button when XP is short and sends taps on it
 * to UnlockLevel, which spends the XP and swaps the pages.
 */
using System.Collections;
using UnityEngine;


public class LevelPreviewController : MonoBehaviour
{
    public int levelIndex;
    public int unlockCost;
	public GameObject lockedPage, unlockButton, unlockButtonText, unlockedPage;

	private Camera mainCamera;
    private SpriteRenderer unlockButtonRenderer, unlockButtonTextRenderer;
    private GameController.IsLevelUnlockedHandler isLevelUnlockedHandler;
    private GameController.UnlockLevelHandler unlockLevelHandler;

	// Use this for initialization
	void Start()
	{
		mainCamera = Camera.main;
        unlockButtonRenderer = unlockButton.GetComponent<SpriteRenderer>();
        unlockButtonTextRenderer = unlockButtonText.GetComponent<SpriteRenderer>();
        isLevelUnlockedHandler = GameController.instance.levelIndexToIsLevelUnlockedHandler[levelIndex];
        unlockLevelHandler = GameController.instance.levelIndexToUnlockLevelHandler[levelIndex];
        if (isLevelUnlockedHandler())
        {
            lockedPage.SetActive(false);
            unlockedPage.SetActive(true);
        }
        else
        {
            lockedPage.SetActive(true);
            unlockedPage.SetActive(false);
        }
    }

    void Update()
    {
        // Once the level is unlocked, no more input or dimming is handled.
        if (isLevelUnlockedHandler())
        {
            return;
        }

        // Full alpha when affordable and 0.3 otherwise; only the look changes, and taps still
        // reach UnlockLevel.
        if (GameController.instance.GetXpScore() >= unlockCost)
        {
            ChangeUnlockButtonAlpha(1.0f);
        }
        else
        {
            ChangeUnlockButtonAlpha(0.3f);
        }

        var hitButton = Utility.FindHitGameObject(mainCamera);
        if (hitButton == unlockButton)
        {
            UnlockLevel();
        }
    }

    void UnlockLevel()
    {
        // Checks both conditions again, so a tap on the dimmed button only plays the refusal
        // sound.
        if (!isLevelUnlockedHandler() && GameController.instance.GetXpScore() >= unlockCost)
        {
            AudioController.instance.PlayUnlockLevelPreviewClip();
            GameController.instance.SubXpScore(unlockCost);
            unlockLevelHandler();
            StartCoroutine(UnlockLevelCoroutine());
        }
        else
        {
            AudioController.instance.PlayButtonUninteractableClip();
        }
    }
    IEnumerator UnlockLevelCoroutine()
    {
        // The pages swap on the next frame, not in the frame of the purchase.
        yield return null;
        lockedPage.SetActive(false);
        unlockedPage.SetActive(true);
    }
    void ChangeUnlockButtonAlpha(float alpha)
    {
        var c = unlockButtonRenderer.color;
        unlockButtonRenderer.color = new Color(c.r, c.g, c.b, alpha);
        c = unlockButtonTextRenderer.color;
        unlockButtonTextRenderer.color = new Color(c.r, c.g, c.b, alpha);
    }
}

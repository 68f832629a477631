/*
 * Shows one store card that is either locked, with the head face visible, or unlocked, with the
 * tail face visible. Start reads the unlock state from GameController according to which card-type
 * flag is set. While the card is locked, Update keeps the unlock button at full alpha when XP
 * covers unlockCost and at 0.3 alpha otherwise. Unlock, called by StoreController, spends the XP,
 * records the unlock in GameController and runs a flip coroutine that squeezes the card to zero
 * width, swaps faces and grows it back. For an unlocked jump card, Update shows the badge for the
 * current combo jump level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CardController : MonoBehaviour
{
    /// <summary>
    /// The locked face, shown until the card is unlocked; tail is the face shown afterwards.
    /// </summary>
    public GameObject head;
    public GameObject tail;
    /// <summary>
    /// XP compared with GameController's XP score and subtracted from it on a successful unlock.
    /// </summary>
    public int unlockCost;
    /// <summary>
    /// Total flip duration in seconds: the first half shrinks the card, the second half grows it
    /// back.
    /// </summary>
    public float unlockTransitionTime;
    public GameObject unlockButton;
    /// <summary>
    /// The type flags are tested in the order clear, jump, slow, resume, and the first true one
    /// decides the behaviour; with none set the card stays locked.
    /// </summary>
    public bool isCardClear;
    public bool isCardJump;
    public GameObject cardJumpBadgeLevel1;
    public GameObject cardJumpBadgeLevel2;
    public GameObject cardJumpBadgeLevel3;
    public bool isCardSlow;
    public bool isCardResume;
    private bool isUnlocked;
    /// <summary>
    /// Accumulates across both halves of the flip, so the second loop continues from where the
    /// first stopped.
    /// </summary>
    private float elapsedTimeSinceUnlockTransition;

    void Start()
    {
        if (isCardClear)
        {
            isUnlocked = GameController.instance.IsComboClearUnlocked();
        }
        else if (isCardJump)
        {
            isUnlocked = GameController.instance.IsComboJumpUnlocked();
        }
        else if (isCardSlow)
        {
            isUnlocked = GameController.instance.IsComboSlowUnlocked();
        }
        else if (isCardResume)
        {
            // A resume card starts unlocked, so it never shows the unlock button.
            isUnlocked = true;
        }
        
        if (isUnlocked)
        {
            head.SetActive(false);
            tail.SetActive(true);
        }
        else
        {
            head.SetActive(true);
            tail.SetActive(false);
            // Sets the initial alpha so the button looks right before the first Update runs.
            if (GameController.instance.GetXpScore() >= unlockCost)
            {
                ChangeUnlockButtonAlpha(1f);
            }
            else
            {
                ChangeUnlockButtonAlpha(0.3f);
            }
        }
    }

    void Update()
    {
        if (!isUnlocked)
        {
            // Rechecked every frame so the button lights up as soon as XP reaches the cost, for
            // example at 50 XP against a cost of 50 but not at 49.
            if (GameController.instance.GetXpScore() >= unlockCost)
            {
                ChangeUnlockButtonAlpha(1f);
            }
            else
            {
                ChangeUnlockButtonAlpha(0.3f);
            }
        }
        else if (isCardJump)
        {
            // All three badges are cleared first so that at most one stays active; a level outside
            // 1 to 3 leaves none shown.
            cardJumpBadgeLevel1.SetActive(false);
            cardJumpBadgeLevel2.SetActive(false);
            cardJumpBadgeLevel3.SetActive(false);
            if (GameController.instance.GetComboJumpLevelNum() == 1)
            {
                cardJumpBadgeLevel1.SetActive(true);
            }
            else if (GameController.instance.GetComboJumpLevelNum() == 2)
            {
                cardJumpBadgeLevel2.SetActive(true);
            }
            else if (GameController.instance.GetComboJumpLevelNum() == 3)
            {
                cardJumpBadgeLevel3.SetActive(true);
            }
        }
    }

    private void ChangeUnlockButtonAlpha(float alpha)
    {
        // Only the button and its direct children are recoloured; red, green and blue are kept and
        // only alpha changes.
        SpriteRenderer renderer = unlockButton.GetComponent<SpriteRenderer>();
        Color color = renderer.color;
        renderer.color = new Color(color.r, color.g, color.b, alpha);

        foreach (Transform child in unlockButton.transform)
        {
            renderer = child.GetComponent<SpriteRenderer>();
            color = renderer.color;
            renderer.color = new Color(color.r, color.g, color.b, alpha);
        }
    }

    public bool IsMineUnlockButton(GameObject button)
    {
        // A resume card claims no button, so StoreController's search passes over it.
        if (isCardResume)
        {
            return false;
        }

        return unlockButton == button;
    }

    public void Unlock()
    {
        if (isCardResume)
        {
            return;
        }

        // An already unlocked card also fails this test and gets the uninteractable sound.
        if (!isUnlocked && GameController.instance.GetXpScore() >= unlockCost)
        {
            AudioController.instance.PlayCardFlipClip();
            GameController.instance.SubXpScore(unlockCost);
            isUnlocked = true;
            UnlockCombo();
            // The coroutine is started by its name string, which must match the method name.
            StartCoroutine("UnlockAnimation");
        }
        else
        {
            AudioController.instance.PlayButtonUninteractableClip();
        }
    }

    private void UnlockCombo()
    {
        if (isCardClear)
        {
            GameController.instance.UnlockComboClear();
        }
        else if (isCardJump)
        {
            GameController.instance.UnlockComboJump();
        }
        else if (isCardSlow)
        {
            GameController.instance.UnlockComboSlow();
        }
    }

    private IEnumerator UnlockAnimation()
    {
        // Speed is the full width per half duration, for example x scale 1 with a 0.5 s flip gives
        // 4 per second, reaching zero after 0.25 s.
        float scaleSpeed = transform.localScale.x / (unlockTransitionTime / 2f);
        float cardOriginalScale = transform.localScale.x;
        yield return null;

        elapsedTimeSinceUnlockTransition += Time.deltaTime;
        while (elapsedTimeSinceUnlockTransition < unlockTransitionTime / 2f)
        {
            Vector3 scale = transform.localScale;
            // Shrinks by the frame's time step, so the last step can take x slightly below zero.
            scale.x -= Time.deltaTime * scaleSpeed;
            transform.localScale = scale;
            yield return null;
            elapsedTimeSinceUnlockTransition += Time.deltaTime;
        }

        // Faces are swapped at the midpoint, when the card is edge-on.
        head.SetActive(false);
        tail.SetActive(true);

        bool isFirstEnter = true;
        while (elapsedTimeSinceUnlockTransition < unlockTransitionTime)
        {
            Vector3 scale = transform.localScale;
            if (isFirstEnter)
            {
                isFirstEnter = false;
                // The first step of the second half sets x from the time already past the
                // midpoint, for example elapsed 0.27 with half 0.25 and speed 4 gives 0.08.
                scale.x = (elapsedTimeSinceUnlockTransition - unlockTransitionTime / 2f) * scaleSpeed;
            }
            else
            {
                scale.x += Time.deltaTime * scaleSpeed;
            }
            transform.localScale = scale;
            yield return null;
            elapsedTimeSinceUnlockTransition += Time.deltaTime;
        }

        Vector3 newScale = transform.localScale;
        // Snaps to the captured width to remove frame-step drift.
        newScale.x = cardOriginalScale;
        transform.localScale = newScale;
    }
}

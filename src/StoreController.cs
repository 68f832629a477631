/*
 * Runs a store screen with a horizontal carousel of cards, touch navigation, card unlocking and
 * ad-rewarded jump upgrades. allCards holds the cards in carousel order, and currentCardIndex
 * marks the focused card, which is enlarged and whose index indicator uses the selected sprite.
 * Each frame, Update first reacts to a change in the combo jump level by appending the matching
 * upgrade card and rebuilding positions and indicators. It then routes a newly begun touch to a
 * shift coroutine, a CardController unlock, an ad request or the main scene. isInCardTransition
 * blocks taps while ShiftLeft or ShiftRight runs. The ad callbacks remove the last card and raise
 * the jump level, which the next Update picks up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class StoreController : MonoBehaviour
{
    /// <summary>
    /// The upgrade cards are not in cards; Update appends them to allCards when the jump level is 1
    /// or 2.
    /// </summary>
    public GameObject jumpUpgradeCard1;
    public GameObject jumpUpgradeCard2;
    /// <summary>
    /// The ad button is enabled only when the maximum best score reaches this limit and an ad is
    /// ready.
    /// </summary>
    public int jumpUpgradeCard1BestLimit;
    public int jumpUpgradeCard2BestLimit;
    public GameObject jumpUpgradeCard1AdButton;
    public GameObject jumpUpgradeCard2AdButton;
    public GameObject indicatorPreFab;
    public float indicatorGapX;
    public float indicatorSpawnY;
    public Sprite selectedIndexIndicatorSprite;
    public Sprite unselectedIndexIndicatorSprite;
    /// <summary>
    /// The inspector order sets the initial carousel order; Awake copies it into allCards.
    /// </summary>
    public GameObject[] cards;
    public string unlockButtonTag;
    /// <summary>
    /// Horizontal distance between neighbouring card slots; the focused card sits at x 0 and the
    /// others sit at multiples of this value to its right.
    /// </summary>
    public float offsetPositionXForCards;
    public float cardTransitionTime;
    public GameObject returnButton;
    public GameObject previousButton;
    public GameObject nextButton;
    public string navigationButtonTag;
    public float navigationButtonEnlargedScale;
    /// <summary>
    /// Distance of one slot per cardTransitionTime, so a shift moves the cards about one slot.
    /// </summary>
    private float cardTransitionSpeed;
    /// <summary>
    /// Captured from the first focused card and restored on any card losing focus, so every card is
    /// expected to share that base scale.
    /// </summary>
    private Vector3 cardOriginalScale;
    private Vector3 enlargedScale;
    private Camera mainCamera;
    private bool isInCardTransition;
    private int currentCardIndex;
    private float elapsedTimeSinceCardTransitionStarts;
    private List<GameObject> indexIndicators = new List<GameObject>();
    private List<GameObject> allCards = new List<GameObject>();
    /// <summary>
    /// Shared by both ad buttons; it reflects the upgrade card added most recently.
    /// </summary>
    private bool isWatchAdButtonClickable;
    /// <summary>
    /// Starting at -1 makes the first Update see a change for any real level and run the layout
    /// once.
    /// </summary>
    private int lastCheckedComboJumpLevelNum = -1;

    void Awake()
    {
        // For example, offset 3 and time 0.5 give 6 units per second.
        cardTransitionSpeed = offsetPositionXForCards / cardTransitionTime;
        for (int i = 0; i < cards.Length; i++)
        {
            allCards.Add(cards[i]);
        }

        // Awake runs before Start, so the indicators exist when Start marks the selected one; with
        // currentCardIndex at 0 this needs at least one card.
        CreateIndexIndicators(allCards.Count);
    }

    void Start()
    {
        mainCamera = Camera.main;
        enlargedScale = new Vector3(navigationButtonEnlargedScale, navigationButtonEnlargedScale, 1f);
        // The base scale is read before the card is enlarged.
        cardOriginalScale = allCards[currentCardIndex].transform.localScale;
        allCards[currentCardIndex].transform.localScale = enlargedScale;
        updateActiveIndexIndicatorSprite();
    }

    private void GreyGameObject(GameObject gameObject)
    {
        // Objects without a SpriteRenderer are left unchanged, and child objects are not dimmed.
        SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            Color color = renderer.color;
            color.a = 0.3f;
            renderer.color = color;
        }
    }

    private void CreateIndexIndicators(int num)
    {
        foreach (GameObject indicator in indexIndicators)
        {
            // Old indicators are destroyed so that a rebuild after the card count changes leaves
            // no extras.
            Destroy(indicator);
        }
        indexIndicators.Clear();

        // Centres the row on x 0, for example 3 indicators with a gap of 0.5 sit at -0.5, 0 and
        // 0.5.
        float spawnPositionX = -(num - 1) * indicatorGapX / 2;
        for (int i = 0; i < num; i++)
        {
            GameObject newIndicator = Instantiate(indicatorPreFab, new Vector2(spawnPositionX, indicatorSpawnY), Quaternion.identity);
            indexIndicators.Add(newIndicator);
            spawnPositionX += indicatorGapX;
        }

        updateActiveIndexIndicatorSprite();
    }

    private void FindFocus(int cardIndex)
    {
        currentCardIndex = cardIndex;
        for (int i = 0; i < allCards.Count; i++)
        {
            // Lays the cards out cyclically from the focused one, for example 4 cards with index 2
            // place cards 2, 3, 0 and 1 at 0, o, 2o and 3o; only x changes.
            int indexInAllCards = (currentCardIndex + i) % allCards.Count;
            Vector3 newPosition = allCards[indexInAllCards].transform.position;
            newPosition.x = i * offsetPositionXForCards;
            allCards[indexInAllCards].transform.position = newPosition;
        }

        allCards[currentCardIndex].transform.localScale = enlargedScale;
    }

    private void HandleAdShowResultForAdButton1()
    {
        GameController.instance.SetComboJumpLevelNum(2);
        // Focus moves to the card before the last, then the last card, the upgrade card Update
        // appended, is removed; 5 cards give index 3 and leave 4 cards.
        currentCardIndex = allCards.Count - 2;
        allCards.RemoveAt(allCards.Count - 1);
        jumpUpgradeCard1.SetActive(false);
    }

    private void HandleAdShowResultForAdButton2()
    {
        GameController.instance.SetComboJumpLevelNum(3);
        currentCardIndex = allCards.Count - 2;
        allCards.RemoveAt(allCards.Count - 1);
        jumpUpgradeCard2.SetActive(false);
    }

    void Update()
    {
        if (lastCheckedComboJumpLevelNum != GameController.instance.GetComboJumpLevelNum())
        {
            lastCheckedComboJumpLevelNum = GameController.instance.GetComboJumpLevelNum();
            if (GameController.instance.GetComboJumpLevelNum() == 1)
            {
                // The new card copies card 0's y and z; FindFocus sets its x.
                jumpUpgradeCard1.transform.position = allCards[0].transform.position;
                allCards.Add(jumpUpgradeCard1);
                // Checked only when the level changes, so the button's state is decided once per
                // upgrade card.
                if (GameController.instance.GetMaxOfAllBestScores() < jumpUpgradeCard1BestLimit || !AdsManger.instance.IsReady(AdsManger.instance.storeUpgradePlacementId))
                {
                    GreyGameObject(jumpUpgradeCard1AdButton);
                    isWatchAdButtonClickable = false;
                }
                else
                {
                    isWatchAdButtonClickable = true;
                }
            }
            else if (GameController.instance.GetComboJumpLevelNum() == 2)
            {
                jumpUpgradeCard2.transform.position = allCards[0].transform.position;
                allCards.Add(jumpUpgradeCard2);
                if (GameController.instance.GetMaxOfAllBestScores() < jumpUpgradeCard2BestLimit || !AdsManger.instance.IsReady(AdsManger.instance.storeUpgradePlacementId))
                {
                    GreyGameObject(jumpUpgradeCard2AdButton);
                    isWatchAdButtonClickable = false;
                }
                else
                {
                    isWatchAdButtonClickable = true;
                }
            }

            FindFocus(currentCardIndex);
            CreateIndexIndicators(allCards.Count);
        }

        // Without touches, only the level check above runs.
        if (Input.touchCount <= 0)
        {
            return;
        }

        // Taps during a shift are ignored so the index and positions stay consistent.
        if (!isInCardTransition)
        {
            GameObject hitGameObject = Utility.FindHitGameObject(mainCamera);
            if (hitGameObject == null)
            {
                return;
            }

            if (hitGameObject.CompareTag(navigationButtonTag))
            {
                AudioController.instance.PlayCardTransitionClip();
                if (hitGameObject == previousButton)
                {
                    // Previous slides cards right to focus the previous card; next slides them
                    // left.
                    StartCoroutine("ShiftRight");
                }
                else if (hitGameObject == nextButton)
                {
                    StartCoroutine("ShiftLeft");
                }
            }
            else if (hitGameObject.CompareTag(unlockButtonTag))
            {
                // Every card in allCards is expected to carry a CardController; the first one that
                // owns the tapped button is unlocked.
                foreach (GameObject card in allCards)
                {
                    CardController cardController = card.GetComponent<CardController>();
                    if (cardController.IsMineUnlockButton(hitGameObject))
                    {
                        cardController.Unlock();
                        break;
                    }
                }
            }
            else if (hitGameObject == jumpUpgradeCard1AdButton)
            {
                if (isWatchAdButtonClickable)
                {
                    AudioController.instance.PlayButtonTappedClip();
                    AdsManger.instance.ShowAd(AdsManger.instance.storeUpgradePlacementId, HandleAdShowResultForAdButton1);
                }
                else
                {
                    AudioController.instance.PlayButtonUninteractableClip();
                }
            }
            else if (hitGameObject == jumpUpgradeCard2AdButton)
            {
                if (isWatchAdButtonClickable)
                {
                    AudioController.instance.PlayButtonTappedClip();
                    AdsManger.instance.ShowAd(AdsManger.instance.storeUpgradePlacementId, HandleAdShowResultForAdButton2);
                }
                else
                {
                    AudioController.instance.PlayButtonUninteractableClip();
                }
            }
            else if (hitGameObject == returnButton)
            {
                AudioController.instance.PlayButtonTappedClip();
                // Leaves the store by loading the scene named Main.
                SceneManager.LoadScene("Main");
            }
        }
    }

    private void updateActiveIndexIndicatorSprite()
    {
        foreach (GameObject indicator in indexIndicators)
        {
            // Every indicator is reset first, so exactly one shows the selected sprite;
            // currentCardIndex must be below the indicator count.
            indicator.GetComponent<SpriteRenderer>().sprite = unselectedIndexIndicatorSprite;
        }
        indexIndicators[currentCardIndex].GetComponent<SpriteRenderer>().sprite = selectedIndexIndicatorSprite;
    }

    private void IncrementCurrentCardIndex()
    {
        currentCardIndex++;
        // Wraps forward, for example 3 of 4 becomes 0.
        currentCardIndex %= allCards.Count;
        updateActiveIndexIndicatorSprite();
    }

    private void DecrementCurrentCardIndex()
    {
        currentCardIndex--;
        if (currentCardIndex < 0)
        {
            // Wraps backward, for example -1 with 4 cards becomes 3.
            currentCardIndex += allCards.Count;
        }
        updateActiveIndexIndicatorSprite();
    }

    private IEnumerator ShiftLeft()
    {
        isInCardTransition = true;

        // The outgoing card returns to base scale before moving.
        allCards[currentCardIndex].transform.localScale = cardOriginalScale;
        yield return null;

        // The index advances after one frame, so the indicator changes as the motion starts.
        IncrementCurrentCardIndex();
        elapsedTimeSinceCardTransitionStarts += Time.deltaTime;
        while (elapsedTimeSinceCardTransitionStarts < cardTransitionTime)
        {

            foreach (GameObject card in allCards)
            {
                Vector3 newPosition = card.transform.position;
                newPosition.x -= Time.deltaTime * cardTransitionSpeed;
                card.transform.position = newPosition;
            }
            yield return null;
            elapsedTimeSinceCardTransitionStarts += Time.deltaTime;
        }

        // Snaps every card to its exact slot, the same layout FindFocus uses, to remove frame-step
        // drift.
        for (int i = 0; i < allCards.Count; i++)
        {
            int indexInAllCards = (currentCardIndex + i) % allCards.Count;
            Vector3 finalPosition = allCards[indexInAllCards].transform.position;
            finalPosition.x = i * offsetPositionXForCards;
            allCards[indexInAllCards].transform.position = finalPosition;
        }

        allCards[currentCardIndex].transform.localScale = enlargedScale;
        // The timer is reset so the next shift starts from zero.
        elapsedTimeSinceCardTransitionStarts = 0f;
        isInCardTransition = false;
    }

    private IEnumerator ShiftRight()
    {
        isInCardTransition = true;

        allCards[currentCardIndex].transform.localScale = cardOriginalScale;
        yield return null;

        DecrementCurrentCardIndex();
        // The newly focused card comes from the far right end of the cycle and jumps to one slot
        // left of centre, so sliding right brings it to x 0; for example, card 3 moves from 3o to
        // -o.
        Vector3 newPosition = allCards[currentCardIndex].transform.position;
        newPosition.x = -offsetPositionXForCards;
        allCards[currentCardIndex].transform.position = newPosition;
        elapsedTimeSinceCardTransitionStarts += Time.deltaTime;

        while (elapsedTimeSinceCardTransitionStarts < cardTransitionTime)
        {
            foreach (GameObject card in allCards)
            {
                newPosition = card.transform.position;
                newPosition.x += Time.deltaTime * cardTransitionSpeed;
                card.transform.position = newPosition;
            }
            yield return null;
            elapsedTimeSinceCardTransitionStarts += Time.deltaTime;
        }

        for (int i = 0; i < allCards.Count; i++)
        {
            int indexInAllCards = (currentCardIndex + i) % allCards.Count;
            newPosition = allCards[indexInAllCards].transform.position;
            newPosition.x = i * offsetPositionXForCards;
            allCards[indexInAllCards].transform.position = newPosition;
        }

        allCards[currentCardIndex].transform.localScale = enlargedScale;
        elapsedTimeSinceCardTransitionStarts = 0f;
        isInCardTransition = false;
    }
}

/*
 * Shows the player's daily, weekly and all-time rank and score for the current level. When
 * GameController's needToFreshScoreAndRank flag is set and the panel is active, Update clears it,
 * puts placeholders in all six texts and starts a coroutine that waits a second and then asks
 * GameController for the three results. Each result fills its own pair of texts through a separate
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreAndRankPanelController : MonoBehaviour
{
    public GameObject levelControlObject;

    public Text dailyRank;
    public Text dailyScore;

    public Text weeklyRank;
    public Text weeklyScore;

    public Text neverRank;
    public Text neverScore;

    private ILevelController levelController;
    
    // Start is called before the first frame update
    void Start()
    {
        levelController = levelControlObject.GetComponent<ILevelController>();
    }

    /// <summary>
    /// Placeholder shown while waiting, and kept for any period whose score comes back as 0.
    /// </summary>
    private string waitingResponseText = "---";

    // Update is called once per frame
    void Update()
    {
        // scores and ranks could be refreshed only once
        if (gameObject.activeSelf && GameController.instance.needToFreshScoreAndRank) {
            // Cleared at once, so one request is made per time the flag is set.
            GameController.instance.needToFreshScoreAndRank = false;

            dailyRank.text = waitingResponseText;
            dailyScore.text = waitingResponseText;

            weeklyRank.text = waitingResponseText;
            weeklyScore.text = waitingResponseText;

            neverRank.text = waitingResponseText;
            neverScore.text = waitingResponseText;

            StartCoroutine(SetScoresAndRanks());
        }
    }

    IEnumerator SetScoresAndRanks() {
        yield return new WaitForSeconds(1.0f);
        // The level index comes from the level controller found in Start.
        GameController.instance.GetUserBestScoresAndRanks(levelController.GetLevelIndex(), DailyCallback, WeeklyCallback, NeverCallback);
    }

    void DailyCallback(int rank, int score) {
        // Unity's == null is also true for destroyed components, so a result arriving after the
        // panel is gone is dropped.
        if (dailyRank == null || dailyScore == null) {
            return;
        }

        // A zero score leaves the placeholder, so a period without a score shows dashes rather
        // than 0.
        if (score != 0) {
            dailyRank.text = rank.ToString();
            dailyScore.text = score.ToString();
        }
    }

    void WeeklyCallback(int rank, int score) {
        if (weeklyRank == null || weeklyScore == null) {
            return;
        }

        if (score != 0) {
            weeklyRank.text = rank.ToString();
            weeklyScore.text = score.ToString();
        }
    }

    void NeverCallback(int rank, int score) {
        if (neverRank == null || neverScore == null) {
            return;
        }

        if (score != 0) {
            neverRank.text = rank.ToString();
            neverScore.text = score.ToString();
        }
    }
}

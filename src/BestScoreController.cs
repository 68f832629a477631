/*
 * Draws a level's best score as up to three sprite digits. Awake creates the hidden digit objects
 * from right to left, and Start looks up this level's score getter on GameController before
 * calling ShowBestScore. ShowBestScore caps the score at 999, shifts the view to centre it, and
 * shows only the digits it needs.
 */
using UnityEngine;

public class BestScoreController : MonoBehaviour
{
    public int levelIndex;

    public GameObject bestScoreDigitPrefab;
    public Sprite[] scoreSprites;
    public float offsetPositionX;
    public float spawnPositionY;

    private GameObject[] bestScoreDigits;
    private GameController.GetBestScoreHandler getBestScoreHandler;
    /// <summary>
    /// Three digits match the 999 cap and the indices 0 to 2 used below.
    /// </summary>
    private int digitNum = 3;

    private void Awake()
    {
        bestScoreDigits = new GameObject[digitNum];

        float spawnPositionX = this.transform.position.x;

        for(int i = 0; i < digitNum; i++)
        {
            // Index 0 is the ones digit at this object's x position, and each later index sits one
            // offset further left.
            var newScoreDigit = Instantiate(bestScoreDigitPrefab, new Vector2(spawnPositionX, spawnPositionY), Quaternion.identity);
            newScoreDigit.SetActive(false);
            newScoreDigit.transform.parent = this.transform;
            bestScoreDigits[i] = newScoreDigit;

            spawnPositionX -= offsetPositionX;
        }
    }

    private void Start()
    {
        getBestScoreHandler = GameController.instance.levelIndexToGetBestScoreHandler[levelIndex];
        // Start follows every Awake, so the digit objects already exist here.
        ShowBestScore();
    }

    private void ShowBestScore()
    { 
        int numToDisplay = getBestScoreHandler();

        numToDisplay = Mathf.Min(numToDisplay, 999); // Truncate the score to 999

        // Shift the view's position right by half offsetPositionX
        // for each digit the number to display has beyond the first
        for (int i = numToDisplay; i >= 10; i /= 10)
        {
            Vector3 pos = this.transform.position;
            pos.x += offsetPositionX / 2f;
            this.transform.position = pos;
        }

        int curDigitNum = numToDisplay;
        bool isHigherDigitShownAfter = false;

        // For 305 this shows 3 and leaves 5, and the flag then forces the tens digit to show 0.
        if(curDigitNum >= 100)
        {
            bestScoreDigits[2].SetActive(true);
            bestScoreDigits[2].GetComponent<SpriteRenderer>().sprite = scoreSprites[curDigitNum / 100];
            curDigitNum -= (curDigitNum / 100) * 100;
            isHigherDigitShownAfter = true;
        }

        if(isHigherDigitShownAfter || (curDigitNum >= 10))
        {
            bestScoreDigits[1].SetActive(true);
            bestScoreDigits[1].GetComponent<SpriteRenderer>().sprite = scoreSprites[curDigitNum / 10];
            curDigitNum -= (curDigitNum / 10) * 10;
        }

        // The ones digit is always shown, so a score of 0 displays as 0. Here scoreSprites is
        // indexed by digit value.
        bestScoreDigits[0].SetActive(true);
        bestScoreDigits[0].GetComponent<SpriteRenderer>().sprite = scoreSprites[curDigitNum];
    }
}

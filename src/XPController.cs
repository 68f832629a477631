/*
 * Shows an XP number with four animated DigitController objects, revealing digits from the most
 * significant to the units with 0.15 s between them. The score is read from the ScoreController
 * whenever the object is enabled and can be doubled before display. ShowXP resets the digits,
 * plays the new-best sound once if it was requested and starts the reveal coroutine. Disabling
 * resets the digits and clears the sound request.
 */
using UnityEngine;
using System.Collections;

public class XPController : MonoBehaviour
{
    public GameObject digitPrefab;
    public ScoreController scoreController;
    public float offsetPositionX;
    public float spawnPositionY;
    public float spawnPositionZ;
    private int xpScore;
    private bool needToPlayNewBestSound;
    private DigitController[] digitControllers;
    private int digitNum = 4;

    void Awake()
    {
        // Index 0 is the units digit at x 0, and each higher place is one offset further left,
        // with thousands at -3 offsets.
        digitControllers = new DigitController[digitNum];
        float spawnPositionX = 0f;
        for (int i = 0; i < digitNum; i++)
        {
            GameObject newDigitObject = Instantiate(digitPrefab, new Vector3(spawnPositionX, spawnPositionY, spawnPositionZ), Quaternion.identity);
            // Parenting lets the centring shift in the coroutine move all digits together.
            newDigitObject.transform.parent = transform;
            digitControllers[i] = newDigitObject.GetComponent<DigitController>();
            spawnPositionX -= offsetPositionX;
        }
    }

    void OnEnable()
    {
        // The score is re-read on every enable, which discards any earlier doubling.
        xpScore = scoreController.GetCurrentScore();
    }

    public void DoubleXPScore()
    {
        // Only the local copy changes; call this before ShowXP for the doubled value to appear.
        xpScore *= 2;
    }

    public int GetXPScore()
    {
        return xpScore;
    }

    public void SetNeedToPlayNewBestSound(bool value)
    {
        needToPlayNewBestSound = value;
    }

    public void ShowXP()
    {
        Reset();
        if (needToPlayNewBestSound)
        {
            needToPlayNewBestSound = false;
            AudioController.instance.PlayNewBestClip();
        }
        StartCoroutine("ShowXPCoroutine");
    }

    private IEnumerator ShowXPCoroutine()
    {
        // Capped at 9999, as in XPShower, because only four digits exist.
        int xp = Mathf.Min(xpScore, 9999);
        // Runs once per digit beyond the first, for example twice for 345, moving right by half an
        // offset each time to centre digits that extend left from x 0.
        for (int i = xp; i >= 10; i /= 10)
        {
            Vector3 newPosition = transform.position;
            newPosition.x += offsetPositionX / 2f;
            transform.position = newPosition;
        }

        bool hasToShow = false;
        if (xp >= 1000)
        {
            digitControllers[3].SetVisible(true);
            digitControllers[3].SetNum(xp / 1000, false);
            digitControllers[3].TriggerAnimation();
            // Strips the thousands, for example 4321 becomes 321.
            xp -= xp / 1000 * 1000;
            hasToShow = true;

            yield return new WaitForSeconds(0.15f);
        }
        // hasToShow keeps inner zeros, for example 1005 shows 1, 0, 0, 5.
        if (hasToShow || xp >= 100)
        {
            digitControllers[2].SetVisible(true);
            digitControllers[2].SetNum(xp / 100, false);
            digitControllers[2].TriggerAnimation();
            xp -= xp / 100 * 100;
            hasToShow = true;

            yield return new WaitForSeconds(0.15f);
        }
        if (hasToShow || xp >= 10)
        {
            digitControllers[1].SetVisible(true);
            digitControllers[1].SetNum(xp / 10, false);
            digitControllers[1].TriggerAnimation();
            xp -= xp / 10 * 10;

            yield return new WaitForSeconds(0.15f);
        }
        // The units digit always appears, so a score of 0 shows a single 0.
        digitControllers[0].SetVisible(true);
        digitControllers[0].SetNum(xp, false);
        digitControllers[0].TriggerAnimation();
    }

    void OnDisable()
    {
        Reset();
        needToPlayNewBestSound = false;
    }

    private void Reset()
    {
        Vector3 newPosition = transform.position;
        // Returning x to 0 undoes the centring shift, so repeated calls do not accumulate offsets.
        newPosition.x = 0f;
        transform.position = newPosition;

        for (int i = 0; i < digitControllers.Length; i++)
        {
            digitControllers[i].SetNum(0, false);
            digitControllers[i].SetVisible(false);
            digitControllers[i].gameObject.transform.localScale = Vector3.one;
        }
    }
}

/*
 * Keeps an on-screen XP counter in step with GameController's XP score and redraws only when the
 * value changes. Awake creates four hidden sprite digits under this transform, with the units at
 * the starting x and higher places to the left. ShowXP hides them, shifts the parent right to
 * centre the number, then enables and assigns sprites from xpSprites by digit value.
 */
using UnityEngine;

public class XPShower : MonoBehaviour
{
    public GameObject digitPrefab;
    public Sprite[] xpSprites;
    public float offsetPositionX;
    public float spawnPositionY;
    private Vector3 originalPosition;
    private int lastSeenXP;
    private GameObject[] digits;
    private int digitNum = 4;
    /// <summary>
    /// The first Update draws unconditionally; otherwise a score equal to lastSeenXP's default of 0
    /// would never be drawn.
    /// </summary>
    private bool isFirstUpdate = true;

    void Awake()
    {
        originalPosition = transform.position;
        digits = new GameObject[digitNum];
        float spawnPositionX = transform.position.x;
        for (int i = 0; i < digitNum; i++)
        {
            GameObject newDigitObject = Instantiate(digitPrefab, new Vector2(spawnPositionX, spawnPositionY), Quaternion.identity);
            newDigitObject.SetActive(false);
            newDigitObject.transform.parent = transform;
            digits[i] = newDigitObject;
            spawnPositionX -= offsetPositionX;
        }
    }

    void Update()
    {
        if (isFirstUpdate)
        {
            isFirstUpdate = false;
            lastSeenXP = GameController.instance.GetXpScore();
            ShowXP();
        }
        else
        {
            if (lastSeenXP == GameController.instance.GetXpScore())
            {
                return;
            }

            lastSeenXP = GameController.instance.GetXpScore();
            ShowXP();
        }
    }

    private void ShowXP()
    {
        for (int i = 0; i < digits.Length; i++)
        {
            digits[i].SetActive(false);
        }

        Vector3 newPosition = originalPosition;
        int xp = GameController.instance.GetXpScore();
        xp = Mathf.Min(xp, 9999);
        // Adds one full offset per digit beyond the first, for example two offsets for 250, always
        // starting from originalPosition.
        for (int i = xp; i >= 10; i /= 10)
        {
            newPosition.x += offsetPositionX;
        }
        transform.position = newPosition;

        int remainder = xp;
        bool hasToShow = false;
        if (remainder >= 1000)
        {
            digits[3].SetActive(true);
            // xpSprites is indexed by digit value, so it needs entries 0 to 9.
            digits[3].GetComponent<SpriteRenderer>().sprite = xpSprites[remainder / 1000];
            remainder -= remainder / 1000 * 1000;
            hasToShow = true;
        }
        // hasToShow keeps inner zeros, for example 1005 shows every place.
        if (hasToShow || remainder >= 100)
        {
            digits[2].SetActive(true);
            digits[2].GetComponent<SpriteRenderer>().sprite = xpSprites[remainder / 100];
            remainder -= remainder / 100 * 100;
            hasToShow = true;
        }
        if (hasToShow || remainder >= 10)
        {
            digits[1].SetActive(true);
            digits[1].GetComponent<SpriteRenderer>().sprite = xpSprites[remainder / 10];
            remainder -= remainder / 10 * 10;
            hasToShow = true;
        }
        // The units digit is always shown, so 0 displays as a single digit.
        digits[0].SetActive(true);
        digits[0].GetComponent<SpriteRenderer>().sprite = xpSprites[remainder];
    }
}

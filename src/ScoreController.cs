/*
 * Shows the score with three digit objects made in Awake, the ones digit at the parent's origin
 * and each higher digit one offset further left. IncrementScore adds one, reveals the tens or
 * hundreds digit when the score reaches 10 or 100, and shifts the parent right by half an offset
 * so the number stays centred. Reset sets the score to 0, moves the parent back to the origin and
 * hides all but the ones digit.
 */
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    public GameObject digitPrefab;

    private int score;
    /// <summary>
    /// Index 0 is ones, 1 tens, 2 hundreds.
    /// </summary>
    private DigitController[] digitControllers;
    private int digitNum = 3;
    public float spawnPositionY;

    public float offsetPositionX;   // the position of second last digit

    void Awake()
    {

        digitControllers = new DigitController[digitNum];

        float posX = 0;

        for (int i = 0; i < digitNum; i++)
        {
            GameObject digit = Instantiate(digitPrefab, new Vector2(posX, spawnPositionY), Quaternion.identity);

            digit.transform.parent = transform;

            digitControllers[i] = digit.GetComponent<DigitController>();

            bool visible = true;
            if (i != 0)
            {
                visible = false;
            }

            digitControllers[i].SetVisible(visible);

            // Each higher digit is placed one offset further left of the previous one.
            posX -= offsetPositionX;
        }
    }

    public int GetCurrentScore() {
        return score;
    }

    public void Reset() {
        score = 0;
        
        // Going back to the origin undoes the centring shifts made at 10 and 100.
        transform.position = Vector3.zero;

        for (int i = 0; i < digitControllers.Length; i++)
        {
            digitControllers[i].SetNum(0);

            bool visible = true;
            if (i != 0)
            {
                visible = false;
            }

            digitControllers[i].SetVisible(visible);
        }
    }

    /// <summary>
    /// Half an offset per new digit keeps the number centred: at 100 the parent has moved one full
    /// offset right.
    /// </summary>
    void ShiftTowardsRight() {
        Vector3 position = transform.position;
        position.x += offsetPositionX / 2.0f;
        transform.position = position;
    }

    public void IncrementScore()
    {
        score += 1;

        // Each of these digits is revealed once, the first time the score reaches 10 or 100.
        if (score == 10 || score == 100) {
            ShiftTowardsRight();
            if (score == 10) {
                digitControllers[1].SetVisible(true);
            } else {
                 digitControllers[2].SetVisible(true);
            }
        }

        int tempScore = score;

        // Once there is a hundreds digit, the tens digit must be written even when it is 0: 105
        // gives 1, 0 and 5, not 1 with a stale tens digit.
        bool persistent = false;
        if (tempScore >= 100)
        {
            int hundredScore = tempScore / 100;

            digitControllers[2].SetNum(hundredScore, true);

            tempScore -= hundredScore * 100;

            persistent = true;
        }

        if ((persistent || tempScore >= 10))
        {
            // With 47, tens is 4 and the 7 left over goes to the ones digit.
            int tenScore = tempScore / 10;

            digitControllers[1].SetNum(tenScore, true);

            tempScore -= tenScore * 10;
        }

        digitControllers[0].SetNum(tempScore, true);
    }
}

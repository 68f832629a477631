/*
 * Cycles a highlight sprite across the buttons every alternatingTime seconds, wrapping at the end.
 */
using UnityEngine;

public class MainPageButtonColorController : MonoBehaviour
{
    public Sprite highLighted;
    public Sprite unhighLighted;

    public GameObject[] buttons;

    private int currentButtonIndex;
    public float alternatingTime;

    float elapsedTimeSinceAlternating = 0;
    
    // Start is called before the first frame update
    void Start()
    {
        UpdateButtonColor();
    }

    /// <summary>
    /// Highlights the current button and unhighlights only the one before it, wrapping: with 3
    /// buttons, index 0 unhighlights button 2.
    /// </summary>
    void UpdateButtonColor() {

        buttons[currentButtonIndex].GetComponent<SpriteRenderer>().sprite = highLighted;
        
        int index = currentButtonIndex - 1 >= 0 ? currentButtonIndex - 1 : currentButtonIndex - 1 + buttons.Length;
        buttons[index].GetComponent<SpriteRenderer>().sprite = unhighLighted;
    }

    // Update is called once per frame
    void Update()
    {
        elapsedTimeSinceAlternating += Time.deltaTime;

        if (elapsedTimeSinceAlternating >= alternatingTime) {
            // reset
            elapsedTimeSinceAlternating = 0;

            currentButtonIndex = (currentButtonIndex + 1) % buttons.Length;

            UpdateButtonColor();
        }
    }
}

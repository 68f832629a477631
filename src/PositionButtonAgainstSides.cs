/*
 * Pins a sprite to the left or right screen edge at start, margin units inside it, at the given y
 * and z.
 */
using UnityEngine;

// used in play button
public class PositionButtonAgainstSides : MonoBehaviour 
{
    public bool againstLeftSide;
    public float margin;
    public float spawnY = 0.0f;
    public float spawnZ = 0.0f;
    
    // Start is called before the first frame update
    void Start()
    {
        Camera mainCamera = Camera.main;

        // World-space screen width of an orthographic camera: aspect 2 and size 5 give 20 units,
        // edges at -10 and 10.
        float screenWidth = mainCamera.aspect * 2 * mainCamera.orthographicSize;

        float buttonWidth = GetComponent<SpriteRenderer>().sprite.bounds.size.x * Mathf.Abs(transform.localScale.x);

        Vector3 position;

        if (againstLeftSide)
        {
            // Centre sits half a button inside the margin: with width 20, margin 1 and button 2, x
            // is -10 + 1 + 1 = -8.
            position = new Vector3(-screenWidth / 2 + margin + buttonWidth/ 2, spawnY, spawnZ);
        } else
        {
            position = new Vector3(screenWidth / 2 - margin - buttonWidth/ 2, spawnY, spawnZ);
        }

        transform.position = position;
    }
}

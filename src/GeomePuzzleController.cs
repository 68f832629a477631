/*
 * Runs a tap-order puzzle in which each correct tap appends the button's id to tappedIds as a
 * decimal digit. When tappedIds equals RES, the introductory puzzle is marked solved in
 * GameController one second later. A wrong tap starts a half-second pause, after which all
 * progress and button colours are reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GeomePuzzleController : MonoBehaviour
{
    const int RES = 12345;

    public GameObject[] geomeButtons;
    public Color[] geomeButtonChangedColors;
    public SpriteRenderer[] geoButtonSpriteRenderers;
    public string buttonTag;
    private Camera mainCamera;
    private int tappedIds;
    private Dictionary<GameObject, int> buttonToId = new Dictionary<GameObject, int>();
    private Dictionary<GameObject, Animator> buttonToAnimator = new Dictionary<GameObject, Animator>();
    private bool isResetting;
    private float elapsedTime;

    void Awake()
    {
        // Ids start at 1 in array order. geoButtonSpriteRenderers and geomeButtonChangedColors are
        // indexed by id minus 1, so the three arrays must line up.
        var i = 1;
        foreach (var button in geomeButtons)
        {
            buttonToId[button] = i++;
            buttonToAnimator[button] = button.GetComponent<Animator>();
        }
    }
    void Start()
    {
        mainCamera = Camera.main;
    }

    void TriggerTappedAnimation(GameObject tappedButton)
    {
        geoButtonSpriteRenderers[buttonToId[tappedButton] - 1].color = geomeButtonChangedColors[buttonToId[tappedButton] - 1];
        buttonToAnimator[tappedButton].SetTrigger("Tapped");
    }

    IEnumerator PuzzleSolved()
    {
        yield return new WaitForSeconds(1);
        GameController.instance.SetIsIntroductoryGeomePuzzleSoved(true);
    }

    void Reset()
    {
        tappedIds = 0;
        isResetting = false;
        elapsedTime = 0;
        foreach (var button in geomeButtons)
        {
            geoButtonSpriteRenderers[buttonToId[button] - 1].color = Color.white;
        }
    }

    /// <summary>
    /// The last digit of tappedIds is the last correct id, or 0 at the start, so the next button
    /// must have exactly that id plus one: after 12 only id 3 passes.
    /// </summary>
    bool IsCorrectTap(GameObject tappedButton)
    {
        var lastTappedId = tappedIds % 10;
        return buttonToId[tappedButton] - lastTappedId == 1;
    }

    void Update()
    {
        // if we are in resetting state, we wait half a second and then we reset
        if (isResetting)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime > 0.5f)
            {
                Reset();
            }
            return;
        }

        var hitButton = Utility.FindHitGameObjectWithTag(mainCamera, buttonTag);
        if (hitButton != null && buttonToId.ContainsKey(hitButton))
        {
            // The colour change and animation play before the check, so a wrong button stays
            // coloured until the reset clears it.
            TriggerTappedAnimation(hitButton);
            if (IsCorrectTap(hitButton))
            {
                AudioController.instance.PlayGeoButtonTappedClip();
                tappedIds = tappedIds * 10 + buttonToId[hitButton];
                if (tappedIds == RES)
                {
                    AudioController.instance.PlayNewBestClip();
                    GetComponent<Animator>().SetTrigger("Transition");
                    StartCoroutine("PuzzleSolved");
                    // Disabling the component stops Update from taking more taps, while the
                    // coroutine started just before still runs.
                    this.enabled = false;
                }
            }
            else
            {
                AudioController.instance.PlayButtonUninteractableClip();
                isResetting = true;
            }
        }
    }
}

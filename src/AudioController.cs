/*
 * Keeps one persistent sound player alive across scene loads and plays short effect clips through
 * a single AudioSource. The first instance to wake registers itself in the static instance field
 * and fetches its AudioSource; any later copy destroys its own GameObject. Callers reach it
 * through instance and call a Play method, which fires the clip as a one-shot so overlapping
 * sounds do not cut each other off. The overloads taking an action start the clip and then run the
 * action after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to run Awake; every Play method is reached through it.
    /// </summary>
    public static AudioController instance;
    
    public AudioClip buttonTapped;
    public AudioClip geoButtonTapped;
    public AudioClip buttonClicked;
    public AudioClip buttonUninteractable;
    public AudioClip unlockLevelPreview;
    public AudioClip naviButtonTapped;
    public AudioClip cardTransition;
    public AudioClip cardFlip;
    public AudioClip resumeMenuPopUp;
    public AudioClip newBest;
    public AudioClip inGameButtonTapped;
    public AudioClip inGameComboClear;
    public AudioClip inGameComboSlow;
    public AudioClip xpDouble;

    /// <summary>
    /// Fetched from the same GameObject in Awake, and only by the instance that is kept.
    /// </summary>
    AudioSource source;

    void Awake() 
    {
        if (instance == null) 
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            source = GetComponent<AudioSource>();
        }
        else if (instance != this) 
        {
            Destroy(gameObject);
        }
    }

    /* Mechanics */
    
    public void PlayGeoButtonTappedClip()
    {
        source.PlayOneShot(geoButtonTapped);
    }

    /* Menu */

    public void PlayButtonTappedClip()
    {
        source.PlayOneShot(buttonTapped);
    }

    /// <summary>
    /// The clip keeps playing while the coroutine waits 0.35 seconds in scaled game time, and only
    /// then does the action run.
    /// </summary>
    IEnumerator PlayButtonTappedClipCoroutine(System.Action action)
    {
        PlayButtonTappedClip();
        yield return new WaitForSeconds(.35f);
        action();
    }

    /// <summary>
    /// The coroutine runs on this persistent object, so the delayed action still fires if the scene
    /// changes during the wait.
    /// </summary>
    public void PlayButtonTappedClip(System.Action action)
    {
        StartCoroutine(PlayButtonTappedClipCoroutine(action));
    }

    public void PlayButtonClickedClip()
    {
        source.PlayOneShot(buttonClicked);
    }

    IEnumerator PlayButtonClickedClipCoroutine(System.Action action)
    {
        PlayButtonClickedClip();
        yield return new WaitForSeconds(.2f);
        action();
    }

    /// <summary>
    /// Same pattern as the tapped overload, but with a 0.2 second wait.
    /// </summary>
    public void PlayButtonClickedClip(System.Action action)
    {
        StartCoroutine(PlayButtonClickedClipCoroutine(action));
    }

    public void PlayButtonUninteractableClip()
    {
        source.PlayOneShot(buttonUninteractable);
    }

    public void PlayUnlockLevelPreviewClip()
    {
        source.PlayOneShot(unlockLevelPreview);
    }

    public void PlayNaviButtonTappedClip()
    {
        source.PlayOneShot(naviButtonTapped);
    }

    public void PlayCardTransitionClip()
    {
        source.PlayOneShot(cardTransition);
    }

    public void PlayCardFlipClip()
    {
        source.PlayOneShot(cardFlip);
    }

    public void PlayResumeMenuPopUpClip()
    {
        source.PlayOneShot(resumeMenuPopUp);
    }

    public void PlayNewBestClip()
    {
        source.PlayOneShot(newBest);
    }
    
    /* In-Game */

    public void PlayInGameButtonTappedClip()
    {
        source.PlayOneShot(inGameButtonTapped);
    }

    public void PlayInGameComboClearClip()
    {
        source.PlayOneShot(inGameComboClear);
    }

    public void PlayInGameComboSlowClip()
    {
        source.PlayOneShot(inGameComboSlow);
    }

    public void PlayXPDoubleClip()
    {
        source.PlayOneShot(xpDouble);
    }
}

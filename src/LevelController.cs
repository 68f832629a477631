using UnityEngine;

/// <summary>
/// Runs a level's rounds: each round the pieces get the ids 0 to n-1 in a random order, and the
/// player taps them in id order before the bar's time runs out. A wrong tap or the time running out
/// loses; the game can then be resumed once.
/// </summary>
public class LevelController : MonoBehaviour, ILevelController
{
    public int levelIndex;
    public float levelTime;
    public NuggetEntity[] nuggets;
    /// <summary>
    /// The sprite of each id, index for index.
    /// </summary>
    public Sprite[] nuggetSprites;
    public ScoreController scoreController;
    public ProgressController progressController;
    public ResumeMenuTouchDetect resumeMenuTouchDetect;
    public FinishMenuController finishMenuController;

    private Camera mainCamera;
    private bool isPlaying;
    private bool isWaitingForResume;
    private bool hasResumed;
    private int nextId;
    private float remainingTime;

    void Start()
    {
        mainCamera = Camera.main;
    }

    public int GetLevelIndex()
    {
        return levelIndex;
    }

    public void StartGame()
    {
        Reset();
        StartRound();
    }

    public void Reset()
    {
        isPlaying = false;
        isWaitingForResume = false;
        hasResumed = false;
        scoreController.Reset();
        progressController.Reset();
        foreach (NuggetEntity nugget in nuggets)
        {
            nugget.ResetAnimation();
        }
    }

    public bool ResumeGame()
    {
        return ResumeGame(levelTime);
    }

    /// <summary>
    /// Plays on from the lost round with deltaTime seconds on the bar. Returns false when no loss
    /// waits on a resume, so the caller charges nothing.
    /// </summary>
    public bool ResumeGame(float deltaTime)
    {
        if (!isWaitingForResume)
        {
            return false;
        }

        isWaitingForResume = false;
        hasResumed = true;
        StartTimer(deltaTime);
        return true;
    }

    void StartRound()
    {
        // Fisher-Yates shuffle of the ids over the pieces.
        int[] ids = new int[nuggets.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = i;
        }
        for (int i = ids.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int id = ids[i];
            ids[i] = ids[j];
            ids[j] = id;
        }
        for (int i = 0; i < nuggets.Length; i++)
        {
            nuggets[i].ChangeSpriteAndId(nuggetSprites[ids[i]], ids[i]);
        }

        nextId = 0;
        StartTimer(levelTime);
    }

    void StartTimer(float time)
    {
        remainingTime = time;
        progressController.Reset();
        progressController.StartTransition(time);
        isPlaying = true;
    }

    void Update()
    {
        if (!isPlaying)
        {
            return;
        }

        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0)
        {
            Lose();
            return;
        }

        GameObject hitGameObject = Utility.FindHitGameObject(mainCamera);
        if (hitGameObject == null)
        {
            return;
        }

        IIdentity piece = hitGameObject.GetComponent<IIdentity>();
        if (piece == null)
        {
            return;
        }

        if (piece.GetId() != nextId)
        {
            Lose();
            return;
        }

        AudioController.instance.PlayInGameButtonTappedClip();
        nextId++;
        if (nextId == nuggets.Length)
        {
            scoreController.IncrementScore();
            foreach (NuggetEntity nugget in nuggets)
            {
                nugget.StartSolvedAnimation();
            }
            StartRound();
        }
    }

    /// <summary>
    /// The first loss offers a resume, by XP in practice or by an ad in the arena; a loss after a
    /// resume ends the game.
    /// </summary>
    void Lose()
    {
        isPlaying = false;
        progressController.Pause();

        if (hasResumed)
        {
            finishMenuController.ShowGameOverMenu();
            return;
        }

        isWaitingForResume = true;
        AudioController.instance.PlayResumeMenuPopUpClip();
        resumeMenuTouchDetect.gameObject.SetActive(true);
        if (GameController.instance.isInPractiseMode)
        {
            resumeMenuTouchDetect.ShowYesXpButton();
        }
        else
        {
            resumeMenuTouchDetect.ShowYesAdButton();
        }
    }
}

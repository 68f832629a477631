using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Scene-persistent ad player: the first instance survives scene loads and initialises Unity Ads
/// once, and any later copy removes itself.
/// </summary>
public class AdsManger : MonoBehaviour
{
    public static AdsManger instance;

    public string gameId;
    public string arenaResumePlacementId;
    public string storeUpgradePlacementId;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            Advertisement.Initialize(gameId);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public bool IsReady(string placementId)
    {
        return Advertisement.IsReady(placementId);
    }

    /// <summary>
    /// The action runs when the ad closes, whatever its result, so a skipped or failed ad does not
    /// leave the caller waiting.
    /// </summary>
    public void ShowAd(string placementId, Action action)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) => action();
        Advertisement.Show(placementId, options);
    }
}

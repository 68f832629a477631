using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, in a save folder of its own, and reads what it prints.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(output);
        // A new process starts the carousel on the main page.
        typeof(MainController).GetField("lastCurrentLevelPreviewIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(saveFolder, true);
    }

    protected void Start(PlayerData profile = null)
    {
        if (profile != null)
        {
            File.WriteAllText(Path.Combine(saveFolder, "Data"), JsonUtility.ToJson(profile));
        }
        Game.Start(saveFolder);
    }

    /// <summary>
    /// Runs the commands and returns what they printed.
    /// </summary>
    protected string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Game.Run(command);
        }
        return output.ToString().Substring(from);
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static SpriteRenderer Renderer(string name) => Find(name).GetComponent<SpriteRenderer>();

    protected static GameController Profile => GameController.instance;

    /// <summary>
    /// The sprites of the active digits under an object, highest place first.
    /// </summary>
    protected static string Digits(string name)
    {
        return string.Concat(Find(name).transform.Cast<Transform>()
            .Select(t => t.GetComponent<SpriteRenderer>())
            .Where(r => r != null && r.gameObject.name == "Digit" && r.gameObject.activeInHierarchy && r.enabled)
            .OrderBy(r => r.transform.position.x)
            .Select(r => r.sprite.name.Replace("Digit", "")));
    }

    static NuggetEntity[] Pieces() => Engine.SceneObjects.Select(o => o.GetComponent<NuggetEntity>()).Where(n => n != null).ToArray();

    /// <summary>
    /// Taps the pieces in id order: one round solved.
    /// </summary>
    protected void PlayRound()
    {
        foreach (NuggetEntity piece in Pieces().OrderBy(p => p.GetId()))
        {
            Run("tap " + piece.gameObject.name);
        }
    }

    /// <summary>
    /// Taps the piece with id 1 at the start of a round.
    /// </summary>
    protected string WrongTap() => Run("tap " + Pieces().First(p => p.GetId() == 1).gameObject.name);

    /// <summary>
    /// From the main page to level 1's preview, then its play or arena button.
    /// </summary>
    protected string OpenLevel1(string button) => Run("tap NextButton", "wait 0.5", "tap " + button, "wait 0.5");
}

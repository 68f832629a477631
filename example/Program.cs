// The start: plays Unity's part for the game. It registers and builds the scenes, runs frames of
// 1/30 s and reads commands from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    public const float frameTime = 1f / 30;

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "save");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected && line.Trim() != "")
            {
                Console.WriteLine("> " + line);
            }
            Run(line);
        }
    }

    /// <summary>
    /// A new start of the game with its save folder: the Main scene is loaded and has run its first
    /// frame.
    /// </summary>
    public static void Start(string saveFolder)
    {
        Engine.Reset();
        PlayFabServer.Reset();
        Advertisement.noAdLoaded = false;
        Application.persistentDataPath = saveFolder;
        Scenes.Register();
        SceneManager.LoadScene("Main");
        Engine.Frame(frameTime);
        Engine.Frame(frameTime);
    }

    public static void Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "tap" when words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x):
                Touch(Camera.main.WorldToScreenPoint(new Vector3(x, float.Parse(words[2], CultureInfo.InvariantCulture))));
                break;
            case "tap":
                Tap(string.Join(" ", words.Skip(1)));
                break;
            case "wait":
                for (float t = frameTime; t <= float.Parse(words[1], CultureInfo.InvariantCulture) + frameTime / 2; t += frameTime)
                {
                    Engine.Frame(frameTime);
                }
                break;
            case "pause":
                Engine.SendPause(true);
                break;
            case "show":
                Show();
                break;
            case "offline":
            case "online":
                PlayFabServer.offline = words[0] == "offline";
                break;
            case "noads":
            case "ads":
                Advertisement.noAdLoaded = words[0] == "noads";
                break;
            default:
                Console.WriteLine("unknown command: " + command);
                break;
        }
    }

    /// <summary>
    /// A touch that begins at the centre of the active object, then one frame.
    /// </summary>
    static void Tap(string name)
    {
        GameObject target = GameObject.Find(name);
        Vector3 point = target == null ? default : Camera.main.WorldToScreenPoint(target.transform.position);
        if (target == null || !OnScreen(point))
        {
            Console.WriteLine(name + " is not on the screen");
            return;
        }
        Touch(point);
    }

    static void Touch(Vector3 point)
    {
        Engine.touches.Add(new Touch { fingerId = 0, position = point, phase = TouchPhase.Began });
        Engine.Frame(frameTime);
    }

    static bool OnScreen(Vector3 point)
    {
        return point.x >= 0 && point.x <= Camera.screenWidth && point.y >= 0 && point.y <= Camera.screenHeight;
    }

    /// <summary>
    /// The active objects on screen that show a sprite or a text, and the background colour.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("background " + Camera.main.backgroundColor);
        foreach (GameObject o in Engine.SceneObjects.Where(o => o.activeInHierarchy && OnScreen(Camera.main.WorldToScreenPoint(o.transform.position))))
        {
            SpriteRenderer renderer = o.GetComponent<SpriteRenderer>();
            Text text = o.GetComponent<Text>();
            if (renderer != null && renderer.enabled)
            {
                Console.WriteLine($"  {o.name} {(Vector2)o.transform.position} {renderer.sprite?.name} alpha {renderer.color.a:0.##}");
            }
            else if (text != null)
            {
                Console.WriteLine($"  {o.name} {(Vector2)o.transform.position} \"{text.text}\"");
            }
        }
    }
}

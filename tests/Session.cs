/*
 * An abstract xUnit fixture for driving the game the way a player would. The constructor calls
 * Restart, which clears the game's static state, points Engine output and PlayerPrefs at this
 * session's own writer and file, seeds Random, and starts the program. Helpers then feed text
 * commands to Program.Run and advance Engine frames until a condition holds. Dispose stops any
 * score server it started, deletes the prefs file and fails the test if the printed output shows
 * an exception or a message that nothing took.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A start of the program as the README's start command makes it: Menu loaded, its own PlayerPrefs
/// file, what it prints kept, and the score server stand-in reached through the proxy setting.
/// </summary>
public abstract class Session : IDisposable
{
    const int Port = 5757;
    readonly StringWriter output = new StringWriter();
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    WebApplication server;

    static Session()
    {
        Environment.SetEnvironmentVariable("http_proxy", $"http://127.0.0.1:{Port}");
    }

    protected Session()
    {
        Restart();
    }

    protected string Output => output.ToString();

    protected static GameController Game => GameController.Instance;

    protected static Transform Monkey => GameObject.Find("Monkey").transform;

    /// <summary>
    /// Quits and starts again: what was saved stays, all else is new.
    /// </summary>
    protected void Restart()
    {
        PlayerPrefs.Save();
        var statics = typeof(GameController).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));

        // Constants and readonly fields are skipped because they can't be set. Every other static
        // field, GameController.Instance among them, goes back to null or its default, so the
        // program builds new singletons when it starts.
        foreach (var field in statics.Where(f => !f.IsLiteral && !f.IsInitOnly))
        {
            field.SetValue(null, null);
        }

        Engine.Reset();
        Engine.Out = output;
        PlayerPrefs.Path = prefs;
        // A fixed seed makes random timings, such as monkey attack times, repeat from run to run.
        UnityEngine.Random.InitState(7);
        Program.Start();
    }

    protected static void Run(params string[] commands) => Array.ForEach(commands, Program.Run);

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<Text>(name).text;

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static GameObject[] Tagged(string tag) => Engine.Live().Where(g => g.CompareTag(tag) && g.activeInHierarchy).ToArray();

    /// <summary>
    /// Runs frames until the condition holds, for at most the given game time.
    /// </summary>
    protected static bool Until(Func<bool> condition, float seconds = 60f)
    {
        // The condition is checked before each frame, so a condition that already holds returns
        // true without running a frame.
        for (float t = 0f; !condition(); t += Engine.FrameTime)
        {
            if (t > seconds)
            {
                return false;
            }

            Engine.Frame();
        }

        return true;
    }

    protected static void Play() => Run("press Play", "wait 0.1");

    /// <summary>
    /// Walks the monkey with the arrow keys until it stands at x.
    /// </summary>
    protected static void MoveTo(float x)
    {
        // The key is chosen once, from where the monkey stands when the walk starts.
        string key = x < Monkey.position.x ? "LeftArrow" : "RightArrow";
        Run("down " + key);
        Assert.True(Until(() => Math.Abs(Monkey.position.x - x) < 0.1f, 5f));
        Run("up " + key, "wait 0.05");
    }

    protected static void CatchBanana()
    {
        GameObject banana = null;
        Assert.True(Until(() => (banana = Tagged("Banana").FirstOrDefault()) != null));
        MoveTo(banana.transform.position.x - 0.9f);
        // This waits until the banana object has been destroyed.
        Assert.True(Until(() => !banana));
    }

    protected static void Die()
    {
        MoveTo(-3.24f);
        Assert.True(Until(() => Game.State == GameController.GameState.GameOver));
    }

    protected void StartServer() => server = LeaderboardServer.Start(Port);

    protected static void Post(string nick, int score, string deviceHash)
    {
        string json = $"{{\"nick\":\"{nick}\",\"score\":{score},\"deviceHash\":\"{deviceHash}\",\"country\":\"Spain\"}}";
        new HttpClient().PostAsync("http://leaderboard.example/highscores", new StringContent(json)).Result.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Each row becomes one line: the text of each child, or its sprite name, joined by spaces.
    /// </summary>
    protected static string Rows() => string.Join("\n", Tagged("ScoreItemUI").Select(r => string.Join(" ", r.transform.Cast<Transform>()
        .Select(c => c.GetComponent<Text>()?.text ?? c.GetComponent<Image>().sprite?.name))));

    public void Dispose()
    {
        server?.StopAsync().Wait();
        File.Delete(prefs);
        // This check runs after the cleanup, so a failure still leaves the server stopped and the
        // file deleted.
        Assert.DoesNotMatch("Exception|no active", Output);
    }
}

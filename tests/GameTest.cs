using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UI.Arrow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh data folder, with the server stand-in on loopback, and drives the
/// start's scene through the engine stand-in's frame loop as a player would.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// The process id in the folder name keeps separate test processes from sharing data.
    /// </summary>
    protected static readonly string Data = Path.Combine(Path.GetTempPath(), "arrow-game-tests-" + Environment.ProcessId);
    protected static readonly string Avatar = Path.Combine(Application.streamingAssetsPath, "LocalAvatars", "3.png");

    static GameTest()
    {
        // These are set before the server starts and before any scene reads them.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Data);
        Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
        GameServer.Server.Start();
    }

    protected GameTest()
    {
        Engine.Reset();
        seen.Clear();
        // Deleting the folder makes every test a first start. Later Start calls within the same
        // test keep the folder, so saved state carries across them.
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        // An earlier test may have set a gallery picture or an account file; clearing both here
        // stops it leaking into this one.
        Environment.SetEnvironmentVariable("GAME_GALLERY_PICTURE", null);
        Environment.SetEnvironmentVariable("GAME_FACEBOOK_ACCOUNT", null);
        Engine.Reset();
    }

    public void Dispose() { Engine.Reset(); }

    /// <summary>
    /// The engine is reset but the data folder is not, so a second Start in one test loads what the
    /// first saved. Then a single frame is stepped.
    /// </summary>
    protected static void Start(int level = 1)
    {
        Engine.Reset();
        Facebook.SignIn.Init();
        Scene.Build(level);
        Engine.Step(Engine.FrameTime);
    }

    protected static GameObject Find(string name) => Player.Find(name);
    protected static string Text(string name) => Find(name).GetComponent<Text>().text;
    protected static string Sprite(string name) => Find(name).GetComponent<Image>().sprite?.name;
    /// <summary>
    /// For example, CIRCLE_UP becomes "circle-up", the form used by sprite names and swipe
    /// commands.
    /// </summary>
    protected static string Name(BaseArrow.ARROW_TYPES type) => type.ToString().ToLower().Replace('_', '-');

    /// <summary>
    /// KISS is answered with a tap. Every other type becomes a swipe command such as "swipe
    /// circle-down".
    /// </summary>
    protected static void Swipe(BaseArrow.ARROW_TYPES direction) =>
        Player.Do(direction == BaseArrow.ARROW_TYPES.KISS ? "tap" : "swipe " + Name(direction));

    /// <summary>Steps until an arrow that hasn't been handled is nearest the centre, then hands it
    /// on; swipes it when hit says so. Stops when the end screen opens or after count arrows.</summary>
    static readonly HashSet<Arrow> seen = new HashSet<Arrow>();

    protected static void Play(Func<Arrow, bool> hit, int count = int.MaxValue)
    {
        // The loop stops after 3000 steps of 0.1 s, that is 300 s of game time, if the end screen
        // never opens. Only arrows that are handed on lower count.
        for (var i = 0; i < 3000 && count > 0 && Find("EndScreen") == null; i++)
        {
            Engine.Step(0.1f);
            var arrow = Player.NearestArrow();
            // seen is cleared only by the constructor, so Add is false for an arrow that stays
            // nearest over several steps or that an earlier Play in this test already handed on.
            if (arrow == null || !seen.Add(arrow)) continue;
            count--;
            if (hit(arrow)) Swipe(arrow.ArrowType);
        }
    }

    protected static void PlayToEnd()
    {
        Play(a => true);
        // Three more seconds run once play has stopped.
        Engine.Step(3);
    }

    /// <summary>
    /// Each active score row gives its first Text as the name and its second parsed as the score.
    /// int.Parse throws if that text is not a whole number.
    /// </summary>
    protected static List<(string name, int score)> Table() =>
        Engine.Objects.Where(g => g.activeInHierarchy && g.name == "ScoreRow(Clone)")
            .Select(g => (g.GetComponentsInChildren<Text>()[0].text, int.Parse(g.GetComponentsInChildren<Text>()[1].text))).ToList();

    /// <summary>
    /// The account is Pat (id fb-me). Each friend's id is "fb-" plus the name, and every picture is
    /// the test avatar. For example, WriteAccount("Ann") lists {"id":"fb-Ann","name":"Ann",...}.
    /// The environment variable then points the game at the file.
    /// </summary>
    protected static string WriteAccount(params string[] friends)
    {
        var file = Path.Combine(Data, "account.json");
        File.WriteAllText(file, "{\"id\":\"fb-me\",\"name\":\"Pat\",\"email\":\"pat@example.com\",\"picture\":\"" + Avatar + "\",\"friends\":["
            + string.Join(",", friends.Select(f => "{\"id\":\"fb-" + f + "\",\"name\":\"" + f + "\",\"picture\":\"" + Avatar + "\"}")) + "]}");
        Environment.SetEnvironmentVariable("GAME_FACEBOOK_ACCOUNT", file);
        return file;
    }
}

/*
 * Checks the rules behind the jobs one at a time, mostly by calling game code directly without a
 * scene. Score generation must repeat for the same arguments and restore the engine's random
 * state. Profiles must save, load and keep values absent from a file, and an avatar path must fall
 * back to the first. The server's records parser is reached through reflection. Swipe detection is
 * fed hand-made drags, and the level sequence must repeat and wrap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Shared.Socialization;
using BestHTTP;
using GameMechanics;
using UI.Arrow;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static UI.Arrow.BaseArrow.ARROW_TYPES;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void HiScoresRepeatStayInRangeAndNeverFall()
    {
        var state = UnityEngine.Random.state;
        var scores = HiScoresManager.CreateScores(7, 3);
        Assert.Equal(scores, HiScoresManager.CreateScores(7, 3));
        Assert.Equal(19, scores.Count);
        // The 19 scores are multiples of 5 between 5 and 975.
        Assert.All(scores, s => Assert.True(s >= 5 && s % 5 == 0 && s <= 975));

        var updated = scores.ToList();
        HiScoresManager.UpdateScores(ref updated, 600, 7, 3, 1);
        // After a player score of 600, rival scores at or above 600 stay as they were. Lower ones
        // may rise but stay under 600.
        Assert.All(scores.Zip(updated), p => Assert.True(p.First >= 600 ? p.Second == p.First : p.Second >= p.First && p.Second < 600));
        Assert.Equal(state, UnityEngine.Random.state);
    }

    [Fact]
    public void PlayerInfoSavesLoadsAndKeepsAbsentFields()
    {
        var rival = new PlayerInfo { HardwareID = "5", UserName = "Ann", InternalAvatar = "4" };
        // With no file yet, loading returns false and leaves the name as given.
        Assert.False(rival.LoadPlayerInfo());
        Assert.Equal("Ann", rival.UserName);
        // The constructor deleted the data folder, so the folder is made before saving.
        Directory.CreateDirectory(LocalFriendsCreator.PathToLocalPlayers);
        rival.SavePlayerInfo();
        var loaded = new PlayerInfo { HardwareID = "5" };
        Assert.True(loaded.LoadPlayerInfo());
        Assert.Equal(("Ann", "4"), (loaded.UserName, loaded.InternalAvatar));

        // This file lacks internalAvatar and holds an unknown element. The name Bo loads, and the
        // avatar 2 set beforehand is kept.
        File.WriteAllText(Path.Combine(LocalFriendsCreator.PathToLocalPlayers, "6.xml"), "<FacebookPlayer><DataPlayer><name>Bo</name><extra/></DataPlayer></FacebookPlayer>");
        var partial = new PlayerInfo { HardwareID = "6", InternalAvatar = "2" };
        Assert.True(partial.LoadPlayerInfo());
        Assert.Equal(("Bo", "2"), (partial.UserName, partial.InternalAvatar));

        User.UserName = "Zed";
        var player = new PlayerInfo();
        // For the player, Init takes the name from User.UserName, here Zed. The rival loaded
        // earlier keeps Bo.
        player.Init("Me", true);
        Assert.Equal(("Zed", "Bo"), (player.UserName, partial.UserName));
    }

    [Fact]
    public void AvatarPathFallsBackToTheFirst()
    {
        // An unknown string and null both give avatar 0's path.
        Assert.Equal(LocalAvatarHolder.GetAvatarPath(0), LocalAvatarHolder.GetAvatarPath("x"));
        Assert.Equal(LocalAvatarHolder.GetAvatarPath(0), LocalAvatarHolder.GetAvatarPath((string)null));
        Assert.EndsWith("7.png", LocalAvatarHolder.GetAvatarPath("7"));
    }

    [Fact]
    public void RecordsTableTakesThePlayersScoreAndIsEmptyOnBadResponses()
    {
        Start();
        FacebookManager.Instance.PlayerInfo.FacebookUserID = "fb-me";
        EndGameBehavior.Scores = 50;
        Dictionary<string, int> got = null;
        // Status 0: the request failed and there is no response.
        void Parse(int status, string text)
        {
            // Clearing got first means each check sees only this call's result. Status 0 passes a
            // null response.
            got = null;
            typeof(ServerManager).GetMethod("parseRecordsTable", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { status == 0 ? null : new HTTPResponse { StatusCode = status, DataAsText = text }, (Action<Dictionary<string, int>>)(d => got = d) });
        }

        // The player's server score of 0 gives way to the local 50, and an entry without a score
        // is dropped.
        Parse(200, "[{\"fbId\":\"fb-me\",\"score\":0},{\"fbId\":\"fb-ann\",\"score\":70},{\"fbId\":\"fb-bob\"}]");
        Assert.Equal(new Dictionary<string, int> { ["fb-me"] = 50, ["fb-ann"] = 70 }, got);
        // A server score of 80 above the local 50 is kept.
        Parse(200, "[{\"fbId\":\"fb-me\",\"score\":80}]");
        Assert.Equal(80, got["fb-me"]);
        // An error status, a missing response and bad JSON each give an empty dictionary rather
        // than null.
        Parse(500, "[]");
        Assert.Empty(got);
        Parse(0, null);
        Assert.Empty(got);
        Parse(200, "not json");
        Assert.Empty(got);
    }

    /// <summary>
    /// The result starts at KISS, so a drag that never triggers the callback returns KISS. The drag
    /// begins at the first point, moves through the rest and ends at the last.
    /// </summary>
    static BaseArrow.ARROW_TYPES Drag(BaseArrow.ARROW_TYPES arrow, params (float x, float y)[] points)
    {
        var detector = new GameObject("Arrow").AddComponent<SwipeDetector>();
        var result = KISS;
        detector.Init(100, direction => result = direction, arrow);
        detector.OnBeginDrag(new PointerEventData { position = new Vector2(points[0].x, points[0].y) });
        foreach (var (x, y) in points.Skip(1))
            detector.OnDrag(new PointerEventData { position = new Vector2(x, y) });
        detector.OnEndDrag(new PointerEventData { position = new Vector2(points.Last().x, points.Last().y) });
        return result;
    }

    [Fact]
    public void SwipeDirections()
    {
        // A 40-unit drag yields UNDEFINED, while 80 units to the left or down yields LEFT or DOWN.
        Assert.Equal(UNDEFINED, Drag(UP, (0, 0), (0, 40)));
        Assert.Equal(LEFT, Drag(UP, (0, 0), (-80, 10)));
        Assert.Equal(DOWN, Drag(CIRCLE_UP, (0, 0), (10, -80)));
        // The same curve through (60, 60) to (0, 120) reads as CIRCLE_UP for a circle arrow but as
        // UP when the arrow is UP.
        Assert.Equal(CIRCLE_UP, Drag(CIRCLE_DOWN, (0, 0), (60, 60), (0, 120)));
        Assert.Equal(CIRCLE_DOWN, Drag(CIRCLE_UP, (0, 0), (60, -60), (0, -120)));
        Assert.Equal(UP, Drag(UP, (0, 0), (60, 60), (0, 120)));
    }

    [Fact]
    public void LevelSequenceRepeatsAndWraps()
    {
        new Level.LevelGenerator(4);
        var arrows = Level.LevelGenerator.GetLevelArrowArray;
        Assert.DoesNotContain(UNDEFINED, arrows);
        // Taking one more than the array's length wraps the spawner to the first entry at position
        // 0.
        var spawned = Enumerable.Range(0, arrows.Length + 1).Select(_ => Level.LevelGenerator.ArrowToSpawn).ToList();
        Assert.Equal(arrows, spawned.Take(arrows.Length).Select(s => s.arrowType));
        Assert.Equal((arrows[0], 0), spawned.Last());

        // A second generator with 4 repeats the array and starts again at position 0.
        new Level.LevelGenerator(4);
        Assert.Equal(arrows, Level.LevelGenerator.GetLevelArrowArray);
        Assert.Equal(0, Level.LevelGenerator.ArrowToSpawn.pos);
    }
}

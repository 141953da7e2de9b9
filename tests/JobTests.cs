/*
 * Each test plays a whole scene through GameTest's helpers and checks what the player would see,
 * plus the saved files and the server's request log. Several tests call Start twice, so values
 * saved by the first scene must be read back by the second, because the data folder is cleared
 * only between tests. Arrows come from Player.Arrows and are found by nearness to the centre, so
 * timing rests on game time stepped through the engine.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using Assets.Scripts.Shared.Socialization;
using UI.Arrow;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UI.Arrow.BaseArrow.ARROW_TYPES;

/// <summary>One test a job, through the start's scene.</summary>
public class JobTests : GameTest
{
    static Arrow[] Arrows() => Player.Arrows();

    [Fact]
    public void LevelPlays()
    {
        Start(3);
        Engine.Step(2);
        var arrows = Arrows();
        // The arrows spawned in two seconds must match the first entries of the level's array, in
        // the same order.
        Assert.Equal(Level.LevelGenerator.GetLevelArrowArray.Take(arrows.Length), arrows.Select(a => a.ArrowType));
        var y = arrows[0].transform.position.y;
        Engine.Step(0.5f);
        // Half a second later the first arrow sits higher, so arrows travel upward.
        Assert.True(arrows[0].transform.position.y > y);
    }

    [Fact]
    public void SwipeScoresOnce()
    {
        Start();
        // This steps until the first arrow is nearest without swiping it. That arrow is now in
        // seen.
        Play(a => false, 1);
        var arrow = Player.NearestArrow();
        // A wrong swipe is UP, or DOWN when the arrow is UP, followed by a tap. Neither scores
        // unless the arrow is KISS, whose tap is its correct answer and gives 10.
        Swipe(arrow.ArrowType == UP ? DOWN : UP);
        Player.Do("tap");
        Assert.Equal(arrow.ArrowType == KISS ? "10" : "0", Text("Score"));
        // Two correct answers still leave 10, so an arrow scores only once. EndGameBehavior.Scores
        // must hold the same total.
        Swipe(arrow.ArrowType);
        Swipe(arrow.ArrowType);
        Assert.Equal("10", Text("Score"));
        Assert.Equal(10, EndGameBehavior.Scores);
    }

    [Fact]
    public void MovesRunOutAndEndScreenOpens()
    {
        Start();
        Engine.Step(5);
        // Moves counts down from 42 by each arrow spawned. With 4 arrows out it would read "38".
        Assert.Equal((42 - GameController.Instance.LevelArrowsCount).ToString(), Text("Moves"));
        Play(a => true);
        Assert.Equal("0", Text("Moves"));
        Engine.Step(2);
        // Two seconds after the moves run out no arrow is left, and the end screen repeats the
        // game's score.
        Assert.Empty(Arrows());
        Assert.Equal(Text("Score"), Text("EndScore"));
    }

    [Fact]
    public void PreviewStripFollowsArrowsAndShowsUpAtTheEnd()
    {
        Start();
        var level = Level.LevelGenerator.GetLevelArrowArray;
        while (GameController.Instance.LevelArrowsCount < 2) Engine.Step(Engine.FrameTime);
        Assert.Equal(new[] { Name(level[0]), Name(level[1]), Name(level[2]) }, new[] { Sprite("Right"), Sprite("Middle"), Sprite("Left") });
        while (MovesUpdater.MovesLeft > 12) Engine.Step(Engine.FrameTime);
        // At 12 moves left the last two places of the strip show "up".
        Assert.Equal(new[] { "up", "up" }, new[] { Sprite("Middle"), Sprite("Left") });
        while (MovesUpdater.MovesLeft > 11) Engine.Step(Engine.FrameTime);
        var before = Arrows();
        Engine.Step(2);
        // From 11 moves left, every arrow that spawns in the next two seconds must be UP.
        Assert.All(Arrows().Except(before), a => Assert.Equal(UP, a.ArrowType));
    }

    [Fact]
    public void RunOfArrowsShowsBonusAndSpeedsUp()
    {
        Start();
        // Five hits in a row show "x5" and set the combo speed to 0.1.
        Play(a => true, 5);
        Assert.Equal("x5", Text("Bonus"));
        Assert.Equal(0.1f, BonusTextBehavior.ComboSpeed);
        // Every arrow on screen then moves up at its own YSpeed plus 0.1, checked to 3 decimal
        // places.
        Assert.All(Arrows(), a => Assert.Equal(a.YSpeed + 0.1f, a.GetComponent<Rigidbody2D>().velocity.y, 3));
        var n = 0;
        // n++ != 0 misses the first of the two arrows and hits the second. The miss ends the run,
        // so the bonus text empties and the combo speed returns to 0 even after the later hit.
        Play(a => n++ != 0, 2);
        Assert.Equal("", Text("Bonus"));
        Assert.Equal(0f, BonusTextBehavior.ComboSpeed);

        while (MovesUpdater.MovesLeft > 30) Play(a => true, 1);
        n = 0;
        Play(a => n++ != 0, 2);
        // After one more miss and one hit, the generator's wait must be 2.8 / 3.9 ≈ 0.7179, to 4
        // places.
        Assert.Equal(2.8f / (3.5f + 0.4f), Find("ArrowGenerator").GetComponent<BaseArrowGenerator>().GenArrowWaitPeriod, 4);
    }

    [Fact]
    public void BackgroundIsSetAndDeleted()
    {
        Start();
        // With no gallery picture set, the button shows no popup and sets no background.
        Player.Do("click Settings OnSetBackgroundBtnClick");
        Assert.Null(Find("PopUp"));
        Assert.Null(Find("UserBackground"));

        System.Environment.SetEnvironmentVariable("GAME_GALLERY_PICTURE", Avatar);
        Player.Do("click Settings OnSetBackgroundBtnClick");
        // With the test avatar as the gallery picture, the background loads as an 8-wide texture
        // and a success popup appears.
        Assert.Equal(8, Find("UserBackground").GetComponent<RawImage>().texture.width);
        Assert.Equal("Background has been successfully changed", Text("PopUp"));
        // Deleting removes the background object, and the popup text changes to the default
        // message.
        Player.Do("click Settings OnDeleteBackgroundBtnClick");
        Assert.Null(Find("UserBackground"));
        Assert.Equal("Default background has been set", Text("PopUp"));
    }

    [Fact]
    public void SettingsAreKeptAndFacebookButtonsHideAfterLogin()
    {
        Start();
        // Each setting needs both the toggle's new value and the button handler before it is kept.
        Player.Do("set MusicToggle off");
        Player.Do("click Settings OnMusicBtnClick");
        Player.Do("set SoundToggle off");
        Player.Do("click Settings OnSoundBtnClick");
        // The second scene must read both settings back, mute the music and play no win sound on
        // hits.
        Start();
        Assert.False(Find("MusicToggle").GetComponent<Toggle>().isOn);
        Assert.False(Find("SoundToggle").GetComponent<Toggle>().isOn);
        Assert.True(Find("MusicSource").GetComponent<AudioSource>().mute);
        Play(a => true, 2);
        Assert.False(Find("WinSound").GetComponent<AudioSource>().isPlaying);

        // With an account file in place, logging in removes the Facebook login button.
        WriteAccount();
        Player.Do("click Settings OnFacebookLoginBtnClick");
        Assert.Null(Find("FacebookLoginButton"));
    }

    [Fact]
    public void NicknameAndAvatarAreSaved()
    {
        Start();
        Player.Do("click Settings OnNickNameBtnClick");
        Player.Do("set NicknameInput Zed");
        // Scroll 0.47 must come back as 8/17 ≈ 0.4706 (to 3 places), and the profile must store
        // avatar 4.
        Player.Do("set AvatarScroll 0.47");
        Player.Do("click NicknameLayout(Clone) OnSaveBtnClick");
        Assert.Null(Find("NicknameLayout(Clone)"));

        Start();
        Player.Do("click Settings OnNickNameBtnClick");
        Player.Do("wait 1");
        Assert.Equal("Zed", Find("NicknameInput").GetComponent<InputField>().text);
        Assert.Equal(8f / 17, Find("AvatarScroll").GetComponent<ScrollRect>().horizontalNormalizedPosition, 3);
        Assert.Contains("<internalAvatar>4</internalAvatar>", File.ReadAllText(PlayerInfo.FullUserPathSave));

        // An empty nickname is refused: the layout stays open and the name stays Zed.
        Player.Do("set NicknameInput ");
        Player.Do("click NicknameLayout(Clone) OnSaveBtnClick");
        Assert.NotNull(Find("NicknameLayout(Clone)"));
        Assert.Equal("Zed", User.UserName);

        // After a Facebook login, saving with scroll 0.3 stores avatar 1.
        WriteAccount();
        Player.Do("click Settings OnFacebookLoginBtnClick");
        Player.Do("set NicknameInput Zed");
        Player.Do("set AvatarScroll 0.3");
        Player.Do("click NicknameLayout(Clone) OnSaveBtnClick");
        Assert.Contains("<internalAvatar>1</internalAvatar>", File.ReadAllText(PlayerInfo.FullUserPathSave));
    }

    [Fact]
    public void FirstStartCreatesProfilesAndNextStartLoadsThem()
    {
        Start();
        // Files are read in path order so the two readings compare item by item. The first start
        // must make 19 rival profiles.
        var rivals = Directory.GetFiles(LocalFriendsCreator.PathToLocalPlayers, "*.xml").OrderBy(f => f).Select(File.ReadAllText).ToList();
        var player = File.ReadAllText(PlayerInfo.FullUserPathSave);
        Assert.Equal(19, rivals.Count);
        // The player's profile carries the device id hash.
        Assert.Contains("<hardwareId>" + ServerConstants.GetUniqueDeviceID_MD5Hash() + "</hardwareId>", player);
        var names = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Assets", "Resources", "names.txt")).Split(',').Select(n => n.Trim());
        // Every rival's name is one of the comma-separated, trimmed entries in names.txt.
        Assert.All(rivals, r => Assert.Contains(names, n => r.Contains("<name>" + n + "</name>")));

        Start();
        PlayToEnd();
        // A second start and a full game must leave every profile file unchanged. The table then
        // holds 20 rows: 19 rivals and the player.
        Assert.Equal(rivals, Directory.GetFiles(LocalFriendsCreator.PathToLocalPlayers, "*.xml").OrderBy(f => f).Select(File.ReadAllText));
        Assert.Equal(player, File.ReadAllText(PlayerInfo.FullUserPathSave));
        Assert.Equal(20, Table().Count);
    }

    [Fact]
    public void LocalTableIsSortedAndNeverFalls()
    {
        Start();
        PlayToEnd();
        var first = Table();
        // The first table runs from high score to low, and the player appears as "Me" with the
        // game's score.
        Assert.Equal(first.OrderByDescending(r => r.score).Select(r => r.score), first.Select(r => r.score));
        Assert.Contains(("Me", EndGameBehavior.Scores), first);

        Start();
        // A game with no swipes gives Me 0.
        Play(a => false);
        Engine.Step(3);
        var second = Table();
        Assert.Contains(("Me", 0), second);
        // Rival scores are compared by rank after sorting each list, not by name. Each rank's
        // score in the second table must be at least the one in the first.
        var rivals = first.Where(r => r.name != "Me").Select(r => r.score).OrderBy(s => s).ToList();
        var later = second.Where(r => r.name != "Me").Select(r => r.score).OrderBy(s => s).ToList();
        Assert.All(rivals.Zip(later), p => Assert.True(p.Second >= p.First));
    }

    [Fact]
    public void AvatarsLoadAndBadBytesAreAnError()
    {
        Start();
        PlayToEnd();
        // Every avatar shown on the end screen loads as an 8-wide texture.
        Assert.All(Engine.Objects.Where(g => g.activeInHierarchy && g.name == "Avatar").Select(g => g.GetComponent<RawImage>().texture), t => Assert.Equal(8, t.width));

        Start();
        WriteAccount("Ann");
        // Ann's cached picture is not an image. After login and 0.1 s her state must be IS_ERROR,
        // while the player's own picture is ready and saved as fb-me.jpg.
        File.WriteAllText(PlayerInfo.ImagePathSave + "fb-Ann.jpg", "not an image");
        Player.Do("click Settings OnFacebookLoginBtnClick");
        Player.Do("wait 0.1");
        Assert.Equal(UserInfoState.IS_ERROR, FacebookManager.Instance.FriendsInfo["fb-Ann"].ImageState);
        Assert.Equal(UserInfoState.IS_READY, FacebookManager.Instance.PlayerInfo.ImageState);
        Assert.True(File.Exists(PlayerInfo.ImagePathSave + "fb-me.jpg"));
    }

    [Fact]
    public void ServerReceivesThePlayersRequests()
    {
        Start();
        var id = ServerConstants.GetUniqueDeviceID_MD5Hash();
        WriteAccount("Ann", "Bob");
        Player.Do("click Settings OnFacebookLoginBtnClick");
        PlayToEnd();
        // The server logs each request as method, path and query, or the POST body.
        ServerManager.SendContent("hello there");
        Assert.Contains("GET /game/profile/login/" + id, GameServer.Server.Requests);
        // The email's @ is sent as %40, and the picture path as Uri.EscapeDataString gives it.
        Assert.Contains("GET /game/profile/save/" + id + "?name=Pat&fbId=fb-me&email=pat%40example.com&photoLink=" + System.Uri.EscapeDataString(Avatar), GameServer.Server.Requests);
        // Friend ids are joined with commas, in the account's order.
        Assert.Contains("GET /game/friendship/save/" + id + "?friends=fb-Ann,fb-Bob", GameServer.Server.Requests);
        Assert.Contains("GET /game/highscore/score/" + id + "?level=1&score=" + EndGameBehavior.Scores, GameServer.Server.Requests);
        Assert.Contains("POST /lick/save seq=hello there", GameServer.Server.Requests);
    }

    [Fact]
    public void FacebookTableListsFriendsWithServerScores()
    {
        Start();
        // The constructor cleared the account variable, so login fails and the button stays.
        Player.Do("click Settings OnFacebookLoginBtnClick");
        Assert.NotNull(Find("FacebookLoginButton"));
        Assert.False(FacebookManager.Instance.IsLogged);

        var client = new HttpClient();
        // Ann is registered on the server directly, under another device id, with 990 on level 2.
        client.GetStringAsync("http://127.0.0.1:8111/game/profile/save/ann-phone?fbId=fb-Ann").Wait();
        client.GetStringAsync("http://127.0.0.1:8111/game/highscore/score/ann-phone?level=2&score=990").Wait();
        // Start(2) plays level 2, the level Ann's score was sent for.
        Start(2);
        WriteAccount("Ann", "Bob");
        Player.Do("click Settings OnFacebookLoginBtnClick");
        PlayToEnd();
        // Rows come by score: Ann's 990 from the server, Pat's game score, then Bob with no record
        // at 0.
        Assert.Equal(new[] { ("Ann", 990), ("Pat", EndGameBehavior.Scores), ("Bob", 0) }, Table());
    }

    [Fact]
    public void ScrollsBringTheItemToView()
    {
        Start();
        PlayToEnd();
        Engine.Step(3);
        var scroll = Find("ScoreScroll").GetComponent<ScrollRect>();
        // With 20 rows, recentering on row i gives i / 19, so row 2 gives 2/19, row 0 gives 0 and
        // row 19 gives 1.
        foreach (var (row, position) in new[] { (2, 2f / 19), (0, 0f), (19, 1f) })
        {
            Player.Do("click ScoreScroll RecenterScrollView ScoreRow(Clone)#" + row);
            Player.Do("wait 1");
            Assert.Equal(position, scroll.horizontalNormalizedPosition, 5);
        }
        var item = (RectTransform)Find("ScoreRow(Clone)#2").transform;
        // With the row placed at y = -200, CenterToItem must give 1 - 200.1/1000 = 0.7999, to 4
        // places.
        item.anchoredPosition = new Vector2(0, -200);
        Player.Do("click ScoreScroll CenterToItem ScoreRow(Clone)#2");
        Assert.Equal(1 - (0 + 200 + 0.1f) / 1000, scroll.verticalNormalizedPosition, 4);
    }
}

// The start's scene: built in code, inactive, with the serialized fields set as the engine's
// scene would set them, then activated. It holds no game rule: the game's own classes do the rest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameMechanics;
using UI.Arrow;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Scene
{
    public static GameObject Build(int level)
    {
        // Everything is made under an inactive root, so no behaviour wakes while its fields are
        // still empty. Activating the root is where they all start, GameController among them.
        var scene = new GameObject("Scene");
        scene.SetActive(false);
        var prefabs = Make("Prefabs", scene);
        // Prefabs stays inactive after the root is activated, so the arrow, score row, avatar and
        // nickname layout serve only as templates. Player.Find and Player.Arrows take active
        // objects only, so they never see them.
        prefabs.SetActive(false);

        // The arrow template puts Arrow, its swipe detector, animation and physics parts on one
        // object, with a 150 by 150 image child.
        var arrow = Make("Arrow", prefabs, typeof(Arrow), typeof(SwipeDetector), typeof(Animation), typeof(Rigidbody2D), typeof(Collider2D), typeof(Renderer));
        var arrowImage = Make("ArrowImage", arrow, typeof(Image));
        ((RectTransform)arrowImage.transform).sizeDelta = new Vector2(150, 150);
        // Set fills private fields by name; these are the arrow's links to its own components.
        Set(Get<Arrow>(arrow), ("swipeDetector", Get<SwipeDetector>(arrow)), ("AnimationStorage", Get<Animation>(arrow)), ("rigi", Get<Rigidbody2D>(arrow)));
        // ArrowImage becomes textureBackground and ArrowScale becomes scaleTextureBackground.
        SetSprites(Get<Arrow>(arrow), arrowImage, Make("ArrowScale", arrow, typeof(Image)));

        var row = Make("ScoreRow", prefabs, typeof(ScoreScrollItem));
        // A score row template with name and score texts; its Avatar RawImage child is made but
        // linked to nothing here.
        Set(Get<ScoreScrollItem>(row), ("_playerNameText", Get<Text>(Make("Name", row, typeof(Text)))), ("_playerScoreText", Get<Text>(Make("Score", row, typeof(Text)))));
        Make("Avatar", row, typeof(RawImage));

        var avatar = Make("Avatar", prefabs, typeof(GameAvatar), typeof(Image));
        Set(Get<GameAvatar>(avatar), ("AvatarSprite", Get<Image>(avatar)));
        var nickname = Make("NicknameLayout", prefabs, typeof(NicknameLayoutBehavior));
        // The avatar scroll's content is also NicknameLayoutBehavior's ScrollContent, and
        // ScrollSnap shows three items at once.
        var avatarScroll = Make("AvatarScroll", nickname, typeof(ScrollRect), typeof(ScrollSnap));
        var avatarContent = Make("AvatarContent", avatarScroll);
        Set(Get<ScrollRect>(avatarScroll), ("content", avatarContent.transform));
        Set(Get<ScrollSnap>(avatarScroll), ("itemsVisibleAtOnce", 3));
        // Five avatars before and after the ten, wrapping, as CenteredPos searches from 5 to Count - 6.
        var avatars = Enumerable.Range(0, 10).Select(i => new Sprite("avatar-" + i)).ToList();
        // i runs from 5 to 24, so list index 0 holds avatar 5, index 5 holds avatar 0, index 14
        // holds avatar 9 and index 19 holds avatar 4, each with its own sprite.
        var sprites = Enumerable.Range(5, 20).Select(i => new AvatarsSprites { avatar = (GameAvatar.AVATARS)(i % 10), Sprite = avatars[i % 10] }).ToList();
        Set(Get<NicknameLayoutBehavior>(nickname), ("AvatarsSpritesList", sprites), ("AvatarPrefab", avatar), ("ScrollContent", avatarContent.transform),
            ("InputField", Get<InputField>(Make("NicknameInput", nickname, typeof(InputField)))), ("ScrollSnap", Get<ScrollSnap>(avatarScroll)));

        // names.txt is read from Assets/Resources under the program's directory. A missing file
        // throws out of Build, which Main does not catch.
        var names = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "names.txt"));
        Set(Get<PlayerNamesCreater>(Make("PlayerNames", scene, typeof(PlayerNamesCreater))), ("namesFile", new TextAsset(names)));
        Make("Socialization", scene, typeof(SocializationManager));
        var music = Make("Music", scene, typeof(MusicPlayer));
        Set(Get<MusicPlayer>(music), ("music", Get<AudioSource>(Make("MusicSource", music, typeof(AudioSource)))), ("winSound", Get<AudioSource>(Make("WinSound", music, typeof(AudioSource)))));

        var canvas = Make("Canvas", scene);
        var background = Make("Background", canvas, typeof(BackgroundAnimBehavior));
        var defaultBg = Make("DefaultBackground", background, typeof(Image), typeof(Animation), typeof(CanvasGroup));
        Get<Image>(defaultBg).sprite = new Sprite("background");
        var specialBg = Make("SpecialBackground", background, typeof(Image), typeof(Animation), typeof(CanvasGroup));
        // The user background starts inactive, so GameController.IsBgActive is false until a
        // picture is picked.
        var userBg = Make("UserBackground", background, typeof(RawImage), typeof(Animation), typeof(CanvasGroup));
        userBg.SetActive(false);
        Set(Get<BackgroundAnimBehavior>(background), ("BgAnimator", Get<Animation>(defaultBg)), ("UserBgAnimator", Get<Animation>(userBg)),
            ("SpecialBgAnimator", Get<Animation>(specialBg)), ("UserBg", Get<RawImage>(userBg)), ("SpecialBg", Get<Image>(specialBg)));

        // On Moves, Score and Bonus, the behaviour writes to the Text on its own object.
        var moves = Make("Moves", canvas, typeof(MovesUpdater), typeof(Text));
        Set(Get<MovesUpdater>(moves), ("movesCounter", Get<Text>(moves)));
        var score = Make("Score", canvas, typeof(ScoresUpdater), typeof(Text));
        Set(Get<ScoresUpdater>(score), ("ScoreCounter", Get<Text>(score)));
        var bonus = Make("Bonus", canvas, typeof(BonusTextBehavior), typeof(Text));
        Set(Get<BonusTextBehavior>(bonus), ("bonusText", Get<Text>(bonus)));
        var preview = Make("Preview", canvas, typeof(SpeciaArrowsBehavior), typeof(Animation));
        Set(Get<SpeciaArrowsBehavior>(preview), ("leftArrow", Slot(preview, "Left")), ("middleArrow", Slot(preview, "Middle")), ("RightArrow", Slot(preview, "Right")), ("Animator", Get<Animation>(preview)));
        var generator = Make("ArrowGenerator", canvas, typeof(BaseArrowGenerator));
        // The generator sits six units below y = 0, the line Player.NearestArrow measures arrows
        // from.
        generator.transform.position = new Vector3(0, -6);
        // ArrowPrefab is assigned directly rather than through Set, and points at the inactive
        // template.
        Get<BaseArrowGenerator>(generator).ArrowPrefab = arrow;
        var centre = Make("CenterScreen", canvas, typeof(Collider2D));
        centre.tag = "CenterScreen";
        Get<Collider2D>(centre).size = new Vector2(6, 0.5f);

        var settings = Make("Settings", canvas, typeof(SettingsMenuBehavior));
        var closeButton = Make("CloseMenuButton", settings, typeof(CanvasGroup));
        // Settings start closed: the close button takes no clicks or raycasts, and the menu is
        // fully transparent.
        Set(Get<CanvasGroup>(closeButton), ("interactable", false), ("blocksRaycasts", false));
        var menu = Make("SettingsMenu", settings, typeof(CanvasGroup), typeof(Animation));
        Get<CanvasGroup>(menu).alpha = 0;
        Set(Get<SettingsMenuBehavior>(settings), ("CloseMenuButtonCanvas", Get<CanvasGroup>(closeButton)), ("SettingsMenuCanvas", Get<CanvasGroup>(menu)), ("SettingsMenuAnimator", Get<Animation>(menu)),
            ("MusicButtonToggle", Get<Toggle>(Make("MusicToggle", menu, typeof(Toggle)))), ("SoundsButtonToggle", Get<Toggle>(Make("SoundToggle", menu, typeof(Toggle)))),
            ("FBBtns", new List<GameObject> { Make("FacebookLoginButton", menu) }));
        var popUp = Make("PopUp", canvas, typeof(PopUpBehavior), typeof(Text));
        popUp.SetActive(false);
        Set(Get<PopUpBehavior>(popUp), ("popupText", Get<Text>(popUp)));

        var end = Make("EndScreen", canvas, typeof(EndGameBehavior), typeof(FriendsScoreScrollCreater));
        // The end screen starts inactive. GameController.EndGame activates it, and
        // EndGameBehavior's OnEnable then writes the final score.
        end.SetActive(false);
        // One object carries the ScrollRect and both centring components, each pointed at that
        // same ScrollRect.
        var scroll = Make("ScoreScroll", end, typeof(ScrollRect), typeof(CenteredScrollRect), typeof(AnimatedCenteredScrollRect));
        var content = Make("ScoreContent", scroll);
        Set(Get<ScrollRect>(scroll), ("content", content.transform));
        Set(Get<CenteredScrollRect>(scroll), ("scroll", Get<ScrollRect>(scroll)), ("scrollTransform", scroll.transform));
        Set(Get<AnimatedCenteredScrollRect>(scroll), ("_scroll", Get<ScrollRect>(scroll)));
        Set(Get<EndGameBehavior>(end), ("scoreText", Get<Text>(Make("EndScore", end, typeof(Text)))));
        Set(Get<FriendsScoreScrollCreater>(end), ("scoreScrollItem", row), ("contentTransform", content.transform), ("_scrollRect", Get<ScrollRect>(scroll)));

        // GameController is made last, after everything it links to. On activation its Start
        // builds the level from levelNumber and inits its parts in a fixed order.
        Set(Get<GameController>(Make("GameController", scene, typeof(GameController))), ("levelNumber", level), ("movesUpdater", Get<MovesUpdater>(moves)), ("scoresUpdater", Get<ScoresUpdater>(score)),
            ("backgroundAnim", Get<BackgroundAnimBehavior>(background)), ("arrowGenerator", Get<BaseArrowGenerator>(generator)), ("musicPlayer", Get<MusicPlayer>(music)),
            ("endGameScreen", end), ("userBackground", Get<RawImage>(userBg)), ("popUp", Get<PopUpBehavior>(popUp)), ("nickNameLayoutPrefab", nickname), ("canvas", canvas.transform));

        // Activating the root wakes every active descendant, while Prefabs, PopUp, UserBackground
        // and EndScreen stay inactive.
        scene.SetActive(true);
        return scene;
    }

    /// <summary>
    /// The child is placed under the parent with worldPositionStays false, and components are added
    /// in the order listed.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        foreach (var type in components)
            g.AddComponent(type);
        return g;
    }

    static T Get<T>(GameObject g) => g.GetComponent<T>();

    /// <summary>
    /// The loop walks from the runtime type up through the base types, because GetField does not
    /// return private fields declared on a base class; this is how an Arrow's inherited fields are
    /// reached. A name found on no type runs past object, where t becomes null and the lookup
    /// throws.
    /// </summary>
    static void Set(object target, params (string field, object value)[] values)
    {
        foreach (var (field, value) in values)
        {
            FieldInfo f = null;
            for (var t = target.GetType(); f == null; t = t.BaseType)
                f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(target, value);
        }
    }

    /// <summary>
    /// The slot object is both the SpecialArrow and its image. With no scale image,
    /// scaleTextureBackground is set to null.
    /// </summary>
    static SpecialArrow Slot(GameObject preview, string name)
    {
        var slot = Make(name, preview, typeof(SpecialArrow), typeof(Image));
        SetSprites(Get<SpecialArrow>(slot), slot, null);
        return Get<SpecialArrow>(slot);
    }

    /// <summary>
    /// Every call makes new Sprite objects, so the arrow template and each slot hold their own
    /// copies. They are named by arrow type, with "-scaled" added for the scale set.
    /// </summary>
    static void SetSprites(BaseArrow arrow, GameObject image, GameObject scaleImage)
    {
        Set(arrow, ("textureBackground", Get<Image>(image)), ("scaleTextureBackground", scaleImage == null ? null : Get<Image>(scaleImage)),
            ("LeftArrowSprite", new Sprite("left")), ("RightArrowSprite", new Sprite("right")), ("DownArrowSprite", new Sprite("down")), ("UpArrowSprite", new Sprite("up")),
            ("KissSPrite", new Sprite("kiss")), ("CircleDownSprite", new Sprite("circle-down")), ("CircleUpSprite", new Sprite("circle-up")),
            ("ScaleLeftArrowSprite", new Sprite("left-scaled")), ("ScaleRightArrowSprite", new Sprite("right-scaled")), ("ScaleDownArrowSprite", new Sprite("down-scaled")),
            ("ScaleUpArrowSprite", new Sprite("up-scaled")), ("ScaleKissSPrite", new Sprite("kiss-scaled")), ("ScaleCircleDownSprite", new Sprite("circle-down-scaled")),
            ("SclaleCircleUpSprite", new Sprite("circle-up-scaled")));
    }
}

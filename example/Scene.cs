// The scene that a Unity scene file would hold for the game's scripts, built in code and wired as the
// inspector would, with blank placeholder art (sprites, materials and clips carry only a name).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the objects that Host reaches directly: the manager, the camera, the two hold buttons and
/// the table of buttons by command name.
/// </summary>
public class Scene
{
    /// <summary>
    /// Two materials and two sprites are made for each kind, 68 in all.
    /// </summary>
    public const int MahjongKinds = 34;
    public GameManager gameManager;
    public Camera sceneCamera;
    public EnlargePoint enlargePoint;
    public NarrowPoint narrowPoint;
    /// <summary>Each button's object and the handler its Button.onClick calls.</summary>
    public Dictionary<string, (GameObject go, Action onClick)> buttons = new Dictionary<string, (GameObject, Action)>();

    /// <summary>
    /// The object is parented with worldPositionStays false, so local positions set later are
    /// offsets from the parent; passing active false builds it hidden.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A null sprite name leaves the image without a sprite, which Describe prints as an empty
    /// name.
    /// </summary>
    static Image Img(string name, Transform parent, string sprite, bool active = true)
    {
        Image image = Ui(name, parent, active).AddComponent<Image>();
        image.sprite = sprite == null ? null : new Sprite(sprite);
        return image;
    }

    static Text Txt(string name, Transform parent, bool active = true) => Ui(name, parent, active).AddComponent<Text>();

    /// <summary>
    /// The object is named command plus "-button" and uses a sprite named after the command;
    /// registering the same command again replaces the earlier entry.
    /// </summary>
    GameObject Button(string command, Transform parent, Action onClick, bool active = true)
    {
        GameObject go = Img(command + "-button", parent, command, active).gameObject;
        buttons[command] = (go, onClick);
        return go;
    }

    /// <summary>
    /// The order of steps matters: the guide panel looks up the level 1 button, so the start
    /// panel's level buttons must already be registered.
    /// </summary>
    public static Scene Build()
    {
        Scene s = new Scene();
        s.sceneCamera = new GameObject("Main Camera").AddComponent<Camera>();
        Transform rubikHolder = new GameObject("RubikHolder").transform;

        GameObject mahjong = new GameObject("Mahjong");
        MahjongInformation mahjongPrefab = mahjong.AddComponent<MahjongInformation>();
        mahjongPrefab.thisMeshRender = mahjong.AddComponent<MeshRenderer>();
        mahjongPrefab.thisMeshRender.sharedMaterial = new Material("mahjong");
        mahjongPrefab.thisShaderGlow = mahjong.AddComponent<shaderGlow>();
        // This collider is what the raycast in VisibleTiles hits; it is thin along x and square in
        // y and z.
        mahjong.AddComponent<BoxCollider>().size = new Vector3(0.04f, 0.46f, 0.46f);
        Player.MakePrefab(mahjongPrefab);
        Transform rubikPrefab = Player.MakePrefab(new GameObject("Rubik").transform);

        GameObject managerGo = new GameObject("GameManager");
        GameManager gm = s.gameManager = managerGo.AddComponent<GameManager>();
        // The audio manager shares the GameManager's object, and its two sources are made as
        // children of it.
        AudioManager audio = gm.audioManager = managerGo.AddComponent<AudioManager>();
        gm.gameCenterController = managerGo.AddComponent<GameCenterController>();
        audio.clipAudioSource = new GameObject("Effects").AddComponent<AudioSource>();
        audio.musicAudioSource = new GameObject("Music").AddComponent<AudioSource>();
        audio.clipAudioSource.transform.SetParent(managerGo.transform);
        audio.musicAudioSource.transform.SetParent(managerGo.transform);
        audio.startBgMusic = new AudioClip("startBgMusic");
        // Three game music clips are made, named gameBgMusic0 to gameBgMusic2.
        for (int i = 0; i < 3; i++)
            audio.gameBgMusicList.Add(new AudioClip("gameBgMusic" + i));
        audio.enlargeNarrowAudio = new AudioClip("enlargeNarrow");
        audio.destroyMahjongAudio = new AudioClip("destroyMahjong");
        audio.buttonAudio = new AudioClip("button");
        audio.gameStartAudio = new AudioClip("gameStart");
        audio.daoJiShiAudio = new AudioClip("daoJiShi");
        audio.passAudio = new AudioClip("pass");
        audio.failAudio = new AudioClip("fail");
        audio.starGetAudio = new AudioClip("starGet");
        audio.mahjongTouchAudio = new AudioClip("mahjongTouch");

        // Screen-space overlay canvas: its centre is the screen's centre, one unit a pixel.
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        // With a 1920 by 1080 screen the canvas sits at (960, 540), so a child's local position is
        // its pixel offset from the screen centre.
        canvas.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        gm.canvasScaler = canvas.AddComponent<CanvasScaler>();
        Transform root = canvas.transform;
        Sprite starOn = new Sprite("starOn"), starOff = new Sprite("starOff");

        StartPanel start = gm.startPanel = Ui("StartPanel", root).AddComponent<StartPanel>();
        for (int i = 0; i < 4; i++)
            start.titleWordRectTraList.Add((RectTransform)Img("TitleWord" + i, start.transform, "titleWord" + i).transform);
        s.Button("remove-ads", start.transform, start.OnRemoveAdsButtonClick);
        Img("Lighting", start.transform, "lighting").gameObject.AddComponent<LightingAni>();
        ZAnimation zAnimation = Ui("ZAnimation", start.transform).AddComponent<ZAnimation>();
        zAnimation.image = zAnimation.gameObject.AddComponent<Image>();
        for (int i = 0; i < 4; i++)
            zAnimation.spriteList.Add(new Sprite("zFrame" + i));
        LevelSelectButtonScroll scroll = start.levelSelectButtonScroll = Ui("LevelSelectButtonScroll", start.transform).AddComponent<LevelSelectButtonScroll>();
        scroll.rectTransform = (RectTransform)scroll.transform;
        scroll.scrollRect = scroll.gameObject.AddComponent<ScrollRect>();
        scroll.gridLayoutGroup = scroll.gameObject.AddComponent<GridLayoutGroup>();
        Sprite lockSprite = new Sprite("lock"), unlockSprite = new Sprite("unlock");
        // Eleven groups of five give levels 1 to 55; group g sits at y = 700 - 250g, so group 0 is
        // at 700 and group 10 at -1800.
        for (int g = 0; g < 11; g++)
        {
            OrderGroup group = Ui("OrderGroup" + g, scroll.transform).AddComponent<OrderGroup>();
            scroll.orderGroupList.Add(group);
            group.transform.localPosition = new Vector3(0, 700 - 250 * g, 0);
            group.starBgRect = (RectTransform)Img("StarBg", group.transform, "starBg").transform;
            group.orderBgRect = (RectTransform)Img("OrderBg", group.transform, "orderBg").transform;
            for (int i = 1; i <= 5; i++)
            {
                // Level numbers run on across groups: group 2, button 3 is level 2 * 5 + 3 = 13.
                string level = (g * 5 + i).ToString();
                // The button is made with no handler because the LevelSelect it needs does not
                // exist yet; its entry is replaced once that component is added.
                GameObject go = s.Button("level " + level, group.transform, null);
                // Renaming to the bare number makes Describe print, for example, "image 13" rather
                // than "level 13-button".
                go.name = level;
                // The five buttons of a group sit at x = -360, -180, 0, 180 and 360.
                go.transform.localPosition = new Vector3(-540 + 180 * i, 0, 0);
                LevelSelect select = go.AddComponent<LevelSelect>();
                s.buttons["level " + level] = (go, select.OnLevelSelectButtonClick);
                select.rectTransform = (RectTransform)go.transform;
                select.image = go.GetComponent<Image>();
                select.lockSprite = lockSprite;
                select.UnLockSprite = unlockSprite;
                select.clearUpCountText = Txt("Count", go.transform);
                select.RecordTimeText = Txt("Record", go.transform);
                for (int k = 0; k < 3; k++)
                    select.levelStarList.Add(Img("Star" + k, go.transform, "starOff"));
                group.thisOrderLevelButtonList.Add(select);
            }
        }

        // The game panel starts hidden; taps go to the start panel until it is shown.
        GamePanel game = gm.gamePanel = Ui("GamePanel", root, false).AddComponent<GamePanel>();
        game.mahjongPrefeb = mahjongPrefab;
        game.rubikTraPrefeb = rubikPrefab;
        game.rubikTraHolder = rubikHolder;
        game.sceneCameraTra = s.sceneCamera.transform;
        // Each kind of tile has a pair of materials; the game uses the even ones, each with its sprite.
        for (int i = 0; i < MahjongKinds * 2; i++)
        {
            // The red channel is i/255, unique for each of the 68 materials, which is what
            // Screenshot matches on; green and blue are the same for all.
            game.mahjongMaterialList.Add(new Material("mahjong" + i) { color = new Color(i / 255f, 0.5f, 0.5f) });
            game.mahjongSpriteList.Add(new Sprite("mahjong" + i));
        }
        game.starOnSprite = starOn;
        game.starOffSprite = starOff;
        for (int i = 0; i < 3; i++)
            game.gameStarList.Add(Img("GameStar" + i, game.transform, "starOn"));
        game.clockTra = Img("Clock", game.transform, "clock").transform;
        // The minute hand and second hand are children of the clock, so they move with it.
        game.clockMinuteHandTra = Img("MinuteHand", game.clockTra, "minuteHand").transform;
        game.clockSecendHandTra = Img("SecondHand", game.clockTra, "secondHand").transform;
        game.remindTimeImg = Img("RemindTime", game.transform, "remindTime");
        game.currentScoreText = Txt("Score", game.transform);
        game.currentMahjongImg = Img("CurrentMahjong", game.transform, null, false);
        game.currentCompletionRateMahjongText = Txt("CompletionRate", game.transform, false);
        // Host holds these two so that hold commands can send pointer down and up straight to
        // them.
        s.enlargePoint = Img("EnlargePoint", game.transform, "enlarge").gameObject.AddComponent<EnlargePoint>();
        s.narrowPoint = Img("NarrowPoint", game.transform, "narrow").gameObject.AddComponent<NarrowPoint>();
        s.Button("restart", game.transform, game.OnRestartButtonClick);
        s.Button("adjust", game.transform, game.OnAdjustRubikButtonClick);

        SettingPanel setting = gm.settingPanel = Ui("SettingPanel", root).AddComponent<SettingPanel>();
        setting.settingButtonTra = s.Button("settings", setting.transform, setting.OnSettingButtonClick).transform;
        setting.settingGroupTra = Ui("SettingGroup", setting.transform).transform;
        setting.settingGroupBgImg = Img("SettingGroupBg", setting.settingGroupTra, "settingGroupBg");
        // Only audio, music and vibrate get pictures; the other four buttons have none.
        var switches = new (string name, Action onClick, List<GameObject> pics)[]
        {
            ("home", setting.OnSettingHomeButtonClick, null),
            ("audio", setting.OnAudioButtonClick, setting.audioPicList),
            ("music", setting.OnMusicButtonClick, setting.musicPicList),
            ("vibrate", setting.OnVibrateButtonClick, setting.vibratePicList),
            ("ranking", setting.OnRankingButtonClick, null),
            ("restore", setting.OnRestoreButtonClick, null),
            ("rate", setting.OnPinglunButtonClick, null),
        };
        foreach (var sw in switches)
        {
            // All seven buttons start hidden inside the setting group and are added to
            // settingGroupGoList in table order.
            GameObject go = s.Button(sw.name, setting.settingGroupTra, sw.onClick, false);
            setting.settingGroupGoList.Add(go);
            if (sw.pics != null)
            {
                // Each switch's list gets its Off picture at index 0 and its On picture at index
                // 1.
                sw.pics.Add(Img(sw.name + "Off", go.transform, sw.name + "Off").gameObject);
                sw.pics.Add(Img(sw.name + "On", go.transform, sw.name + "On").gameObject);
            }
        }

        // The game over panel starts hidden, and while it is active a tap is refused.
        GameOverPanel over = gm.gameOverPanel = Ui("GameOverPanel", root, false).AddComponent<GameOverPanel>();
        over.gameOverlevelText = Txt("LevelInfo", over.transform);
        over.rubikCountText = Txt("RubikCount", over.transform);
        over.EliminateCountText = Txt("EliminateCount", over.transform);
        over.finallyScoreText = Txt("FinallyScore", over.transform);
        over.gameoverStarOnSp = starOn;
        over.gameoverStarOffSp = starOff;
        for (int i = 0; i < 3; i++)
            over.gameoverStarList.Add(Img("OverStar" + i, over.transform, "starOff"));
        over.passGroupGo = Ui("PassGroup", over.transform);
        over.passLevelTimeText = Txt("PassTime", over.passGroupGo.transform);
        over.recordTimeText = Txt("RecordTime", over.passGroupGo.transform);
        // The next button sits inside the pass group, so it counts as off screen whenever that
        // group is inactive.
        s.Button("next", over.passGroupGo.transform, over.OnNextLevelButtonClick);
        over.loseGroupGo = Img("LoseGroup", over.transform, "lose").gameObject;
        s.Button("over-home", over.transform, over.OnHomeButtonClick);
        s.Button("over-restart", over.transform, over.OnRestartButtonClick);

        // The guide panel starts hidden, and its background is not a raycast target, so
        // GuideBlocks stays false until something sets it.
        GuidePanel guide = gm.guidePanel = Ui("GuidePanel", root, false).AddComponent<GuidePanel>();
        guide.guideBgImg = Img("GuideBg", guide.transform, "guideBg");
        guide.guideBgImg.raycastTarget = false;
        guide.guideHandImg = Img("GuideHand", guide.transform, "guideHand", false);
        // The guide's start button starts hidden even inside the guide panel.
        guide.thisStartButtonGo = s.Button("guide-start", guide.transform, guide.OnGameStartButtonClick, false);
        guide.levelOneButton = s.buttons["level 1"].go.GetComponent<LevelSelect>();

        // The prompt text is made last as a hidden child of the canvas root; Host finds the UI
        // tree through its parent.
        gm.promptText = Txt("PromptText", root, false);
        return s;
    }
}

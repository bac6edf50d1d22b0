/*
 * Maps each scene name to the method that builds it, and holds the Main scene and the option
 * cluster that Main and Game share. Register fills Engine.Scenes and has to run before
 * Engine.LoadScene can find a name, as Program.Start orders it. Only MainScene and AdminScene call
 * Build.Singletons; List and Game make none of their own. Options ties the option button, its five
 * item buttons, the no-touch zone and the two score views into one OptionManager.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The scene builders, by the names the scripts load. Each builds its scene's objects and sets the
/// public fields and button listeners its scene file would.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        // The keys are the names LoadScene is given; Program opens the one from its first
        // argument, Main by default.
        Engine.Scenes["Main"] = MainScene;
        Engine.Scenes["List"] = ListScene;
        Engine.Scenes["Game"] = GameScene;
        Engine.Scenes["Admin"] = AdminScene;
    }

    /// <summary>The option button and its items, the no-touch zone and the score and coin views
    /// that move with them.</summary>
    static OptionManager Options(Transform canvas, Transform offScore, Transform onScore, Transform coinView)
    {
        OptionManager om = Obj("OptionManager", canvas).AddComponent<OptionManager>();
        // The no-touch zone is a full-screen 1080 by 1920 button that calls OptionOff.
        om.noTouchZone = Btn("NoTouchZone", canvas, 0, 0, 1080, 1920, "no_touch", om.OptionOff).transform;
        // Scaled to zero, the zone takes up no area until its scale is changed.
        om.noTouchZone.localScale = Vector3.zero;
        Button optionBtn = Btn("OptionBtn", canvas, 460, 880, 100, 100, "option_off", om.OptionOnOff);
        om.optionBtnImg = optionBtn.GetComponent<Image>();
        // OptionItems sits exactly on the option button, at (460, 880), and each item starts at
        // local (0, 0), so all five share one point until moved.
        Transform items = Obj("OptionItems", canvas, 460, 880).transform;
        Button bgm = Btn("BgmBtn", items, 0, 0, 80, 80, "bgm_on", () => om.BgmModeSetting(true));
        Button sound = Btn("SoundBtn", items, 0, 0, 80, 80, "sound_on", () => om.SoundModeSetting(true));
        Button ad = Btn("NoAdsBtn", items, 0, 0, 80, 80, "ad_on", om.InAppShopOpen);
        Button board = Btn("LeaderboardBtn", items, 0, 0, 80, 80, "leaderboard", om.LeaderBoardOn);
        Button achieve = Btn("AchievementBtn", items, 0, 0, 80, 80, "achievement", om.AchievementPanelOn);
        // The order is fixed here: bgm, sound, no-ads, leaderboard, achievement.
        om.optionObjSet = new[] { bgm.transform, sound.transform, ad.transform, board.transform, achieve.transform };
        om.bgmBtnImg = bgm.GetComponent<Image>();
        om.soundBtnImg = sound.GetComponent<Image>();
        om.adBtnImg = ad.GetComponent<Image>();
        // The bgm, sound and ad buttons start on their _on sprites, while the option button starts
        // on option_off.
        om.bgmOnSpr = Spr("bgm_on"); om.bgmOffSpr = Spr("bgm_off");
        om.soundOnSpr = Spr("sound_on"); om.soundOffSpr = Spr("sound_off");
        om.optionOnSpr = Spr("option_on"); om.optionOffSpr = Spr("option_off");
        om.adOnSpr = Spr("ad_on"); om.adOffSpr = Spr("ad_off");
        om.optionOffScore = offScore;
        om.optionOnScore = onScore;
        om.coinView = coinView;
        // Only a scene that passes a coin view gets this line. In Main it sits at (260, 720), 40
        // pixels above the coins at (260, 680).
        if (coinView != null)
            om.coinViewLine = Img("CoinViewLine", canvas, 260, 720, 400, 4, "line").transform;
        return om;
    }

    static void MainScene()
    {
        // Main makes the singletons before anything else in its scene.
        Singletons();
        Camera();
        UnityEngine.EventSystems.EventSystem eventSystem = EventSystem();
        Transform canvas = Canvas();
        ParticleSystem touchParticles = TouchEffect(out GameObject touchEft);

        StartEvent se = Obj("StartEvent", canvas).AddComponent<StartEvent>();
        se.moonObj = Img("Moon", se.transform, -700, 600, 200, 200, "moon").rectTransform;
        se.one = Filled("One", se.transform, -200, 300, 200, 300, "title_1");
        se.line = Filled("Line", se.transform, 0, 300, 300, 20, "title_line");
        se.sketch = Filled("Sketch", se.transform, 0, 400, 500, 300, "title_sketch");
        se.two = Img("Two", se.transform, 200, 300, 200, 300, "title_2");
        // The title pieces One, Line, Sketch and StarSet are Filled images, so their fillAmount
        // decides how much of each shows; Two and the icons are plain.
        se.starSetImg = Filled("StarSet", se.transform, 0, 150, 600, 100, "title_stars");
        se.scaleUpObjSet = new[]
        {
            Img("Icon1", se.transform, -200, 0, 120, 120, "icon_1").rectTransform,
            Img("Icon2", se.transform, 0, 0, 120, 120, "icon_2").rectTransform,
            Img("Icon3", se.transform, 200, 0, 120, 120, "icon_3").rectTransform,
        };

        MainManager mm = Obj("MainManager", null).AddComponent<MainManager>();
        mm.eventSystem = eventSystem;
        mm.startEvent = se;
        mm.touchEft = touchEft;
        mm.touchParticleSystem = touchParticles;
        // The three buttons pass 1, 2 and 3 to GoList, in the order easy, normal, hard.
        Btn("EasyBtn", canvas, 0, -250, 500, 120, "btn_easy", () => mm.GoList(1));
        Btn("NormalBtn", canvas, 0, -400, 500, 120, "btn_normal", () => mm.GoList(2));
        Btn("HardBtn", canvas, 0, -550, 500, 120, "btn_hard", () => mm.GoList(3));

        ScoreBoard offScore = Score("ScoreBoard", canvas, 0, 800);
        // The closed-option score is at (0, 800). The open-option score at (260, 780) matches
        // Game's, and the coins sit at (260, 680).
        ScoreBoard onScore = Score("OptionScoreBoard", canvas, 260, 780);
        CoinView coins = Coins(canvas, 260, 680);
        Options(canvas, offScore.transform, onScore.transform, coins.transform);

        // The first-launch finger: a line that fills, a number that pops and a pointer that moves,
        // replayed every ten seconds.
        GameObject touchObj = Obj("TouchObj", canvas, 0, -250);
        // The line is 400 pixels wide and centred on TouchObj, so it spans x -200 to 200.
        FillImgObj fill = Filled("FingerLine", touchObj.transform, 0, 0, 400, 20, "howto_line").gameObject.AddComponent<FillImgObj>();
        fill.fillDelayTime = 0.5f;
        numberAni number = Img("FingerNumber", touchObj.transform, -220, 60, 60, 60, "howto_1").gameObject.AddComponent<numberAni>();
        number.loop = true;
        PointerImgObj pointer = Img("Finger", touchObj.transform, 0, 0, 100, 140, "finger").gameObject.AddComponent<PointerImgObj>();
        pointer.myStartPos = new Vector2(-200, -40);
        // The pointer starts at (-200, -40), at the line's left end, and its move of (400, 0)
        // equals the line's width.
        pointer.myMovePos = new Vector2(400, 0);
        pointer.delayTime = 0.5f;
        pointer.loopNum = 1;
        GameObjReset reset = touchObj.AddComponent<GameObjReset>();
        // GameObjReset holds the three animated children: the line, the number and the pointer.
        reset.gameObj = new[] { fill.gameObject, number.gameObject, pointer.gameObject };
        touchObj.SetActive(false);
        mm.touchObj = touchObj;

        GameObject loading = Img("LoadingImg", canvas, 0, 0, 1080, 1920, "loading").gameObject;
        loading.AddComponent<LoadingObj>().loadingImg = loading.GetComponent<Image>();
        // The loading image covers the full 1080 by 1920 screen and starts inactive.
        loading.SetActive(false);
        mm.loadingImgSet = loading;

        // The exit panel hangs from the screen's bottom edge, out of sight until it slides up.
        Transform bottom = Obj("BottomEdge", canvas, 0, -960).transform;
        // The panel's centre is at -960 - 700 = -1660 from the canvas centre, so its 600-pixel
        // height spans -1960 to -1360, wholly below the edge at -960.
        mm.finishObj = Img("FinishPanel", bottom, 0, -700, 1080, 600, "exit_panel").gameObject;
    }
}

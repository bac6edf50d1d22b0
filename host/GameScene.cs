/*
 * Builds the Game scene. It makes the world board and its tile and pointer prefabs, the path and
 * hint sprite sets, the canvas UI and the tutorials, and wires them into GameManager,
 * GameUIManager and HintManager through their public fields. WorldSprite, TilePrefab and Board are
 * shared with AdminScene, which builds the same board under AdminManager. GameManager and
 * GameUIManager get references to each other, set in both directions. Objects that start hidden
 * are deactivated right after they are built, once their fields are set.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>A world object showing a sprite, 100 pixels a unit.</summary>
    static SpriteRenderer WorldSprite(string name, Transform parent, Vector3 localPosition, string sprite)
    {
        GameObject go = Obj(name, parent);
        // Obj could only set x and y. The full Vector3 here lets callers also set z, which orders
        // objects along the camera's axis.
        go.transform.localPosition = localPosition;
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        // A null name leaves the renderer without a sprite, as Img does.
        sr.sprite = sprite == null ? null : Spr(sprite);
        return sr;
    }

    /// <summary>The board's tile prefab: a sprite, a box to hit and its TileInfo, on layer 8.</summary>
    static GameObject TilePrefab()
    {
        SpriteRenderer sr = WorldSprite("Tile", null, Vector3.zero, "tile");
        // The layer is set on the prefab's root object, together with its collider and TileInfo.
        sr.gameObject.layer = 8;
        sr.gameObject.AddComponent<BoxCollider>();
        TileInfo info = sr.gameObject.AddComponent<TileInfo>();
        info.myImage = sr;
        info.startColor = new Color(0.25f, 0.25f, 0.3f, 1);
        // The object that Engine.Prefab returns is what GameManager and AdminManager keep as
        // tileObj.
        return Engine.Prefab(sr.gameObject);
    }

    /// <summary>The board: gameParent at the world origin, five units a side, holding gamePanel
    /// and gameBoard at its centre, so that the tiles fill a unit square centred on gameBoard.
    /// Behind the tiles, a box catches a finger that has left them.</summary>
    static void Board(out GameObject gameParent, out GameObject gamePanel, out GameObject gameBoard)
    {
        gameParent = Obj("GameParent", null);
        // Scale 5 makes one local unit of gameParent five world units, so the unit square of tiles
        // spans five world units.
        gameParent.transform.localScale = new Vector3(5, 5, 1);
        // Local (0.5, 0.5) under the scale of 5 puts gamePanel at world (2.5, 2.5), the point that
        // AdminScene centres its camera on.
        gamePanel = Obj("GamePanel", gameParent.transform, 0.5f, 0.5f);
        gameBoard = Obj("GameBoard", gamePanel.transform);
        // BoardBg is a root object, so changes to gameParent's transform do not move it.
        GameObject boardBg = Obj("BoardBg", null);
        boardBg.transform.localPosition = new Vector3(2.5f, 2.5f, 5);
        // At z 5 it lies farther from the camera than the tiles at z 0. Its 20 by 20 box around
        // (2.5, 2.5) spans -7.5 to 12.5, past the ten-unit view on every side.
        boardBg.AddComponent<BoxCollider>().size = new Vector3(20, 20, 1);
    }

    static StarAnimation Star(string name, Vector3 position)
    {
        StarAnimation star = WorldSprite(name, null, position, "star_0").gameObject.AddComponent<StarAnimation>();
        // The star starts on star_0 and holds the five frames star_0 to star_4.
        star.aniSprSet = Sprs("star_", 5);
        return star;
    }

    static void GameScene()
    {
        // The camera is kept for GameUIManager.mainCamera below.
        Camera cam = Camera();
        EventSystem();
        Transform canvas = Canvas();

        GameManager gm = Obj("GameManager", null).AddComponent<GameManager>();
        gm.key = 1001;
        Board(out gm.gameParent, out gm.gamePanel, out gm.gameBoard);
        gm.tileObj = TilePrefab();
        gm.startTilePref = Engine.Prefab(WorldSprite("StartTile", null, Vector3.zero, "start_tile").gameObject);
        gm.pointerObj = Engine.Prefab(WorldSprite("Pointer", null, Vector3.zero, "pointer").gameObject);
        gm.tileSprSet1 = Sprs("path1_", 9);
        gm.tileSprSet2 = Sprs("path2_", 9);
        gm.tileSprSet3 = Sprs("path3_", 9);
        gm.tileSprSet4 = Sprs("path4_", 9);
        gm.tileSprSet5 = Sprs("path5_", 9);
        gm.hintStartSpr = Spr("hint_start");
        gm.hintLineSpr = Spr("hint_line");
        gm.hintCurveSpr = Spr("hint_curve");
        gm.hintEndSpr = Spr("hint_end");
        // The corners of the board's view on screen: drawing past them scrolls a zoomed board.
        gm.viewMinObj = Obj("ViewMin", canvas, -400, -520).transform;
        // These corners are canvas pixels from the screen's centre: 800 wide and 980 tall.
        // AdminScene's corners, by contrast, are world units.
        gm.viewMaxObj = Obj("ViewMax", canvas, 400, 460).transform;
        gm.eftParticleSystem = TouchEffect(out GameObject eft);
        gm.eftObj = eft.transform;
        // Both stars stand at world y 6, above the board's top edge at 5, and at z 0.5, behind the
        // tiles at z 0 as seen from the camera.
        gm.smallStarAnimation = Star("SmallStar", new Vector3(1, 6, 0.5f));
        gm.bigStarAnimation = Star("BigStar", new Vector3(4, 6, 0.5f));

        GameUIManager ui = Obj("GameUIManager", null).AddComponent<GameUIManager>();
        ui.gameManager = gm;
        gm.gameUIManager = ui;
        ui.mainCamera = cam;
        ui.levelTextImg = Img("LevelText", canvas, 0, 850, 300, 80, null);
        ui.chapterTextImg = Img("ChapterName", canvas, 0, 770, 300, 80, null);
        ui.easyLevelSpr = Spr("level_easy");
        ui.normalLevelSpr = Spr("level_normal");
        ui.hardLevelSpr = Spr("level_hard");
        ui.SuccessBgObj = WorldSprite("SuccessBg", null, new Vector3(2.5f, 2, 1), "success_bg").gameObject;
        // The success background starts fully transparent and inactive, centred below the board's
        // middle at (2.5, 2).
        ui.SuccessBgObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        ui.SuccessBgObj.SetActive(false);
        // World anchors above and below the board: the clue text at y 5.5 and the list button at y
        // -1.5.
        ui.clueTextPos = Obj("ClueTextPos", null, 2.5f, 5.5f).transform;
        ui.goListPos = Obj("GoListPos", null, 2.5f, -1.5f).transform;
        GameObject success = Obj("SuccessObj", canvas);
        ui.SuccessObj = success;
        ui.clueText = Txt("ClueText", success.transform, 0, 0, 800, 100);
        // This button and the top ListBtn both call gm.GoList.
        ui.goListBtn = Btn("SuccessListBtn", success.transform, 0, 0, 300, 120, "list_btn", gm.GoList).transform;
        // SuccessObjAni gets the same transform that GameUIManager keeps as goListBtn.
        success.AddComponent<SuccessObjAni>().goListBtn = ui.goListBtn;
        success.SetActive(false);

        Btn("ListBtn", canvas, -460, 880, 100, 100, "list_btn", gm.GoList);
        Btn("RestartBtn", canvas, -340, 880, 100, 100, "restart_btn", gm.Restart);
        // Only the skip button's GameObject is kept on gm, not the Button component.
        gm.startEventCancelBtn = Btn("SkipBtn", canvas, 0, -800, 300, 100, "skip_btn", gm.StartEventCancelBtn).gameObject;

        HintManager hint = Obj("HintManager", canvas).AddComponent<HintManager>();
        hint.gameManager = gm;
        Button hintBtn = Btn("HintBtn", canvas, 400, -800, 120, 120, "hint_off", hint.OnClickEvent);
        hint.hintBtnImg = hintBtn.GetComponent<Image>();
        hint.hintOffImgSet = Img("HintLock", hintBtn.transform, 40, 40, 50, 50, "hint_lock").gameObject;
        // The lock and the number share one corner of the hint button. The number starts on
        // hint_num_3, the last of the four sprites hint_num_0 to hint_num_3 that hintNumSet holds.
        hint.hintOnNumImg = Img("HintNum", hintBtn.transform, 40, 40, 50, 50, "hint_num_3");
        hint.hintOffImg = Spr("hint_off");
        hint.hintOnImg = Spr("hint_on");
        hint.hintNumSet = Sprs("hint_num_", 4);

        ScoreBoard offScore = Score("ScoreBoard", canvas, 0, 680);
        ScoreBoard onScore = Score("OptionScoreBoard", canvas, 260, 780);
        gm.scoreBoard1 = offScore;
        gm.scoreBoard2 = onScore;
        // Game has no coin view, so Options gets null and makes no coin line.
        gm.optionManager = Options(canvas, offScore.transform, onScore.transform, null);

        gm.adBlockPanel = Img("AdBlockPanel", canvas, 0, -900, 1080, 120, "ad_block").gameObject;

        // The zoom tutorial: a hand that spreads and pinches, over the board.
        TutorialObj zoom = Rect("ZoomTutorial", canvas, 0, 0, 600, 600).gameObject.AddComponent<TutorialObj>();
        zoom.gamePanel = gm.gamePanel;
        zoom.gameBoard = gm.gameBoard;
        zoom.gameManager = gm;
        zoom.objSet = Rect("ObjSet", zoom.transform, 0, 0, 600, 600);
        zoom.handImg = Img("Hand", zoom.objSet, 0, 0, 200, 200, "hand_zoom_out");
        zoom.zoomOutHand = Spr("hand_zoom_out");
        zoom.zoomInHand = Spr("hand_zoom_in");
        zoom.zoomOutImg1 = Img("ZoomOut1", zoom.objSet, -120, 120, 60, 60, "arrow_out");
        zoom.zoomOutImg2 = Img("ZoomOut2", zoom.objSet, 120, -120, 60, 60, "arrow_out");
        zoom.zoomInImg1 = Img("ZoomIn1", zoom.objSet, -60, 60, 60, 60, "arrow_in");
        zoom.zoomInImg2 = Img("ZoomIn2", zoom.objSet, 60, -60, 60, 60, "arrow_in");
        zoom.zoomText = Img("ZoomText", zoom.objSet, 0, -250, 400, 80, "zoom_text");
        zoom.gameObject.SetActive(false);
        // The zoom tutorial is built while active and only then hidden, so every child it holds
        // exists before GameManager takes it.
        gm.zoomTutorialObj = zoom.gameObject;

        // The pointer tutorial over the board's lower left, for the first launch's stage 1005.
        TutorialPointer pointer = WorldSprite("TutorialPointer", null, new Vector3(0.5f, 0.5f, -5), "finger").gameObject.AddComponent<TutorialPointer>();
        pointer.gameManager = gm;
        pointer.myImg = pointer.GetComponent<SpriteRenderer>();
        // The finger starts fully transparent as well as inactive.
        pointer.myImg.color = new Color(1, 1, 1, 0);
        pointer.gameObject.SetActive(false);
        gm.tutorialPointerObj = pointer.gameObject;

        ui.noTouchPanel = Img("NoTouchPanel", canvas, 0, 0, 1080, 1920, "no_touch").gameObject;
        // Unlike the List scene's panel, this one stays active and is only made fully transparent.
        ui.noTouchPanel.GetComponent<Image>().color = new Color(1, 1, 1, 0);
    }
}

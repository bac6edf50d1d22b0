/*
 * Builds the List scene: three difficulty panels, each with one chapter button, three stage lines
 * of stage buttons, the popups and the tutorial fingers, all wired into ListManager. Each helper
 * returns the root of its part and passes the scroll rect and button arrays through out parameters
 * straight into ListManager's fields. The difficulty panels, stage lines, popups and fingers start
 * inactive, so none shows until other code activates it.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>A panel and its close button, hidden at load.</summary>
    static GameObject Popup(string name, Transform canvas, string sprite)
    {
        GameObject popup = Img(name, canvas, 0, 0, 900, 700, sprite).gameObject;
        // The close button sits at the top right of the 900 by 700 panel, whose edges are at ±450
        // and ±350. Its lambda captures popup and hides it.
        Btn(name + "CloseBtn", popup.transform, 380, 280, 100, 100, "close_btn", () => popup.SetActive(false));
        popup.SetActive(false);
        return popup;
    }

    /// <summary>A difficulty panel holding one chapter button, inactive at load.</summary>
    static GameObject ChapterPanel(string name, Transform listPanel, ListManager lm, DataBase.LEVEL level,
        int stageMode, string[] keys, int[] starStages, out RectTransform scroll)
    {
        GameObject panel = Obj(name + "Panel", listPanel);
        scroll = Rect(name + "Scroll", panel.transform, 0, 0, 1080, 1600);
        Button btn = Btn(name + "Chapter1", scroll, 0, 200, 400, 400, "chapter_" + name + "_1", null);
        ConstellationInfo info = btn.gameObject.AddComponent<ConstellationInfo>();
        info.myBtn = btn;
        info.myNameSpr = Spr("chapter_name_" + name + "_1");
        // Easy passes star stage 2; Normal and Hard pass empty arrays, not null.
        info.getStarStage = starStages;
        info.starImgSet = new Image[keys.Length];
        for (int i = 0; i < keys.Length; i++)
        {
            // There is one star for each stage key, 80 pixels apart and zigzagging by 40. For five
            // keys, x runs -160, -80, 0, 80, 160 and y alternates -100 and -60.
            info.starImgSet[i] = Img("Star" + i, btn.transform, -160 + 80 * i, -100 + 40 * (i % 2), 40, 40, "star");
            // Each star starts faint, at alpha 0.3.
            info.starImgSet[i].color = new Color(1, 1, 1, 0.3f);
        }
        info.clearImg = Img("ClearImg", btn.transform, 0, 0, 400, 400, "chapter_clear").gameObject;
        info.clearImg.SetActive(false);

        ChapterManager cm = btn.gameObject.AddComponent<ChapterManager>();
        cm.listManager = lm;
        cm.myConstellationInfo = info;
        cm.mapLevel = level;
        // Every panel holds only chapter 1. The stageMode that ListScene passes (0, 1, 2) runs
        // parallel to the level EASY, NORMAL, HARD.
        cm.chapterNum = 1;
        cm.stageMode = stageMode;
        cm.stageKeySet = keys;
        panel.SetActive(false);
        return panel;
    }

    /// <summary>A stage line with its row of stage buttons, inactive at load.</summary>
    static GameObject StageLine(int line, Transform stagePanel, ListManager lm, int count, out RectTransform scroll, out StageBtn[] buttons)
    {
        GameObject lineObj = Obj("StageLine" + line, stagePanel);
        // The scroll rect is 2400 pixels tall, and its centre sits 600 below the line's origin.
        scroll = Rect("Line" + line + "Scroll", lineObj.transform, 0, -600, 1080, 2400);
        buttons = new StageBtn[count];
        for (int i = 0; i < count; i++)
        {
            // The buttons alternate left and right (x -150, then 150) and climb 250 pixels each:
            // button 0 is at (-150, 300) and button 5 at (150, 1550).
            Button btn = Btn("Stage" + line + "Btn" + i, scroll, (i % 2 == 0 ? -150 : 150), 300 + 250 * i, 160, 160, "stage_btn", null);
            StageBtn sb = btn.gameObject.AddComponent<StageBtn>();
            sb.listManager = lm;
            sb.myBtn = btn;
            sb.stageImg = Img("StageImg", btn.transform, 0, 0, 100, 100, "dot");
            // The stage clear mark is left active here, while the chapter's clear image starts
            // hidden.
            sb.clearImg = Img("ClearImg", btn.transform, 0, 0, 160, 160, "stage_clear").gameObject;
            buttons[i] = sb;
        }
        lineObj.SetActive(false);
        return lineObj;
    }

    static void ListScene()
    {
        Camera();
        UnityEngine.EventSystems.EventSystem eventSystem = EventSystem();
        Transform canvas = Canvas();
        ListManager lm = Obj("ListManager", null).AddComponent<ListManager>();
        lm.eventSystem = eventSystem;
        lm.touchParticleSystem = TouchEffect(out lm.touchEft);

        lm.bgImg = Img("BgImg", canvas, 0, 0, 1080, 1920, "list_bg").rectTransform;
        lm.levelTextImg = Img("LevelText", canvas, 0, 850, 300, 80, null);
        lm.chapterNameImg = Img("ChapterName", canvas, 0, 760, 300, 80, null);
        lm.easyLevelTextSpr = Spr("level_easy");
        lm.normalLevelTextSpr = Spr("level_normal");
        lm.hardLevelTextSpr = Spr("level_hard");
        lm.starSpr = Spr("stage_star");
        lm.dotSpr = Spr("stage_dot");

        lm.listPanel = Rect("ListPanel", canvas, 0, 0, 1080, 1920).gameObject;
        // Easy has five stage keys (1001–1005), Normal has two (2001–2002) and Hard has one
        // (3001).
        lm.easyPanel = ChapterPanel("Easy", lm.listPanel.transform, lm, DataBase.LEVEL.EASY, 0,
            new[] { "1001", "1002", "1003", "1004", "1005" }, new[] { 2 }, out lm.easyListScroll);
        lm.normalPanel = ChapterPanel("Normal", lm.listPanel.transform, lm, DataBase.LEVEL.NORMAL, 1,
            new[] { "2001", "2002" }, new int[0], out lm.normalListScroll);
        lm.hardPanel = ChapterPanel("Hard", lm.listPanel.transform, lm, DataBase.LEVEL.HARD, 2,
            new[] { "3001" }, new int[0], out lm.hardListScroll);

        lm.stagePanel = Rect("StagePanel", canvas, 0, 0, 1080, 1920).gameObject;
        lm.stageLine1Obj = StageLine(1, lm.stagePanel.transform, lm, 6, out lm.line1Scroll, out lm.stage1BtnSet);
        lm.stageLine2Obj = StageLine(2, lm.stagePanel.transform, lm, 3, out lm.line2Scroll, out lm.stage2BtnSet);
        lm.stageLine3Obj = StageLine(3, lm.stagePanel.transform, lm, 2, out lm.line3Scroll, out lm.stage3BtnSet);
        // The clear effect sits on the stage panel, not on any line, so a line's deactivation
        // leaves it in place.
        lm.clearEftObj = Img("ClearEft", lm.stagePanel.transform, 0, 0, 200, 200, "clear_effect").gameObject;
        lm.clearEftObj.SetActive(false);

        Btn("BackBtn", canvas, -460, 880, 100, 100, "back_btn", lm.backBtnClick);
        lm.adBlockPanel = Img("AdBlockPanel", canvas, 0, -880, 1080, 160, "ad_block").gameObject;
        lm.ratePupupObj = Popup("RatePopup", canvas, "rate_popup");
        lm.chapterClrPanel = Popup("ChapterClearPanel", canvas, "chapter_clear_panel");
        lm.getStarEventPanel = Popup("StarEventPanel", canvas, "star_event_panel");
        lm.touchObj = Img("TouchObj", canvas, 60, 120, 100, 140, "finger").gameObject;
        lm.touchObj.SetActive(false);
        // The stage view's first-launch finger points at stage 1005, whose board shows the pointer tutorial.
        lm.stageTouchObj = Img("StageTouchObj", canvas, -90, 760, 100, 140, "finger").gameObject;
        lm.stageTouchObj.SetActive(false);
        lm.noTouchPanel = Img("NoTouchPanel", canvas, 0, 0, 1080, 1920, "no_touch").gameObject;
        // The List scene's no-touch panel starts inactive, whereas Game's stays active at alpha 0.
        lm.noTouchPanel.SetActive(false);
    }
}

/*
 * Runs the chapter-list scene, switching between the level's chapter list and a chapter's stage
 * panel. Start reads the shared DataBase to pick the view, since DataBase.stagePanelOn survives a
 * return from the game. PanelSelect then routes to PanelPosChange and StagePanelOn. PanelPosChange
 * compares stageStartPos with the stage panel's position to choose between an instant switch and
 * an animated zoom. During the animation noTouchPanel blocks input and backBtnClick. The "Game"
 * scene is preloaded in Start and only activated by GoGameScene, which first saves the stage
 * scroll offset for the next return.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class ListManager : MonoBehaviour
{
    ////////////////이벤트시스템////////////////////
    public EventSystem eventSystem;

    ////패널오브젝트
    public GameObject listPanel;
    public GameObject easyPanel;
    public GameObject normalPanel;
    public GameObject hardPanel;
    public RectTransform easyListScroll;
    public RectTransform normalListScroll;
    public RectTransform hardListScroll;

    ///////////////라인 오브젝트//////////////
    public GameObject stagePanel;
    public GameObject stageLine1Obj;
    public GameObject stageLine2Obj;
    public GameObject stageLine3Obj;
    public RectTransform line1Scroll;
    public RectTransform line2Scroll;
    public RectTransform line3Scroll;

    /////////////라인별 스테이지 버튼//////////////////
    public StageBtn[] stage1BtnSet;
    public StageBtn[] stage2BtnSet;
    public StageBtn[] stage3BtnSet;

    public GameObject noTouchPanel;
    public Sprite starSpr;
    public Sprite dotSpr;

    ///////////리스트 배경,이름////////

    public RectTransform bgImg;
    public Image chapterNameImg;
    public Image levelTextImg;

    public Sprite easyLevelTextSpr;
    public Sprite normalLevelTextSpr;
    public Sprite hardLevelTextSpr;
    /// <summary>
    /// Handle of the preloaded "Game" scene. It stays null until Start has passed its wait frames,
    /// so GoGameScene needs Start to have reached that point.
    /// </summary>
    AsyncOperation gameSceneAsyncFunc;

    /// <summary>
    /// Reference point for the stage panel's zoom. Start sets it to the panel's own position, and
    /// ChapterManager.OnClick sets it to the clicked button's position.
    /// </summary>
    [HideInInspector]
    public Vector3 stageStartPos = new Vector3(0, 0, 0);

    public int clearNum;

    public GameObject ratePupupObj;
    public GameObject getStarEventPanel;
    public GameObject chapterClrPanel;

    public GameObject touchEft;
    public ParticleSystem touchParticleSystem;

    public GameObject clearEftObj;

    public GameObject adBlockPanel;

    /// <summary>
    /// True only on a first run until the stage-panel finger hint has been shown once for easy
    /// chapter 1.
    /// </summary>
    public bool stageFingerOn;
    public GameObject touchObj;
    public GameObject stageTouchObj;

    /////////////////////셋팅//////////////////
    IEnumerator Start()
    {
        // Runs before the first wait so the ad panel state is right on the first frame.
        AdBlockPanelSet();


        stageStartPos = stagePanel.GetComponent<RectTransform>().position;
        levelTextImg.color = new Color(1, 1, 1, 0);
        chapterNameImg.color = new Color(1, 1, 1, 0);

        yield return null;
        // Waits a single extra frame if the DataBase instance is not yet available, then continues
        // regardless.
        if (Singleton<DataBase>.GetInstance == null)
        {
            yield return null;
        }

        // Clearing the delegate first leaves AdBlockPanelSet as the only handler, so a reloaded
        // scene does not stack duplicate subscribers.
        Singleton<Purchaser>.GetInstance.HintSettingDelegate = null;
        Singleton<Purchaser>.GetInstance.HintSettingDelegate += AdBlockPanelSet;

        // Sets the drag threshold to half a centimetre in pixels, with dpi/2.54 giving pixels per
        // centimetre. For example, 320 dpi gives 0.5*320/2.54 = 62.99, stored as 62.
        eventSystem.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);
        Singleton<GPGSMng>.GetInstance.AdmobOn();

        PlayerPrefs.SetInt("ReturnMain", 1);

        if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.EASY)
        {
            levelTextImg.sprite = easyLevelTextSpr;
        }
        else if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.NORMAL)
        {
            levelTextImg.sprite = normalLevelTextSpr;
        }
        else if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.HARD)
        {
            levelTextImg.sprite = hardLevelTextSpr;
        }

        levelTextImg.SetNativeSize();
        levelTextImg.DOKill();
        levelTextImg.DOFade(1, 0.5f);


        PanelSelect();


        yield return null;
        yield return null;
        // Loads the game scene in the background but holds activation until GoGameScene allows it.
        gameSceneAsyncFunc = SceneManager.LoadSceneAsync("Game");
        gameSceneAsyncFunc.allowSceneActivation = false;

        Singleton<SoundManager>.GetInstance.playBGM(Singleton<SoundManager>.GetInstance.bgm_List);
        Singleton<GPGSMng>.GetInstance.AdmobOn();
        Singleton<DataBase>.GetInstance.curUiObj = this.gameObject;

        yield return null;

        int clearCount = PlayerPrefs.GetInt("ClearCount");

        // The rate popup appears only when the stored clear count equals exactly one of these two
        // values and RatePopupOn is still 0.
        if (clearCount == DataBase.firstRatePopupOnNum || clearCount == 151)
        {
            if (PlayerPrefs.GetInt("RatePopupOn") == 0)
            {
                ratePupupObj.SetActive(true);
            }
        }

        //처음 접속시 손가락 세팅
        if (PlayerPrefs.GetInt("FirstStart") == 1)
        {
            touchObj.SetActive(true);
            PlayerPrefs.SetInt("FirstStart", 2);
            stageFingerOn = true;
            Singleton<DataBase>.GetInstance.adTimeCount = Singleton<DataBase>.GetInstance.adTimeCount - 60;
        }
    }

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Android's back key first runs and clears any pending popup handler, so one press
            // closes one popup. It falls through to backBtnClick only when no popup is pending.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (Singleton<DataBase>.GetInstance.pupUpDelegate != null)
                {
                    Singleton<DataBase>.GetInstance.pupUpDelegate();
                    Singleton<DataBase>.GetInstance.pupUpDelegate = null;
                }
                else
                {
                    backBtnClick();
                }

            }
        }

        // The touch effect follows the pointer while held. Emission is only toggled on change, so
        // it is not rewritten every frame.
        if (Input.GetMouseButton(0))
        {
            touchEft.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (!touchParticleSystem.emission.enabled)
            {
                var emission = touchParticleSystem.emission;
                emission.enabled = true;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (touchParticleSystem.emission.enabled)
            {
                var emission = touchParticleSystem.emission;
                emission.enabled = false;
            }
        }
    }

    /// <summary>
    /// Fills one of three stage lines, chosen by stageNum 0, 1 or 2. Any other value only fades in
    /// the name and moves the panels. Buttons up to the key count are shown and set up with key,
    /// star flag and index. The rest are hidden. stagekeyArr must not be longer than the chosen
    /// button set, and starStageArr must be at least as long as stagekeyArr.
    /// </summary>
    public void StagePanelOn(string[] stagekeyArr, bool[] starStageArr, int stageNum)
    {
        // Alpha is reset to 0 before the fade so the name always fades in from transparent, even
        // mid-fade.
        chapterNameImg.color = new Color(1, 1, 1, 0);
        chapterNameImg.enabled = true;
        chapterNameImg.sprite = Singleton<DataBase>.GetInstance.curChapterNameSpr;

        chapterNameImg.SetNativeSize();
        chapterNameImg.DOKill();
        chapterNameImg.DOFade(1, 0.5f);

        PanelPosChange(true);
        // Reset for each chapter opened.
        clearNum = 0;

        if (stageNum == 0)
        {
            if (!stageLine1Obj.activeSelf)
                stageLine1Obj.SetActive(true);
            if (stageLine2Obj.activeSelf)
                stageLine2Obj.SetActive(false);
            if (stageLine3Obj.activeSelf)
                stageLine3Obj.SetActive(false);

            for (int i = 0; i < stagekeyArr.Length; i++)
            {
                stage1BtnSet[i].gameObject.SetActive(true);
                stage1BtnSet[i].BtnSetting(stagekeyArr[i], starStageArr[i], i);
            }

            if (stagekeyArr.Length < stage1BtnSet.Length)
            {
                for (int i = stagekeyArr.Length; i < stage1BtnSet.Length; i++)
                {
                    stage1BtnSet[i].gameObject.SetActive(false);
                }
            }
        }

        else if (stageNum == 1)
        {
            if (stageLine1Obj.activeSelf)
                stageLine1Obj.SetActive(false);
            if (!stageLine2Obj.activeSelf)
                stageLine2Obj.SetActive(true);
            if (stageLine3Obj.activeSelf)
                stageLine3Obj.SetActive(false);

            for (int i = 0; i < stagekeyArr.Length; i++)
            {
                stage2BtnSet[i].gameObject.SetActive(true);
                stage2BtnSet[i].BtnSetting(stagekeyArr[i], starStageArr[i], i);
            }

            if (stagekeyArr.Length < stage2BtnSet.Length)
            {
                for (int i = stagekeyArr.Length; i < stage2BtnSet.Length; i++)
                {
                    stage2BtnSet[i].gameObject.SetActive(false);
                }
            }
        }

        else if (stageNum == 2)
        {
            if (stageLine1Obj.activeSelf)
                stageLine1Obj.SetActive(false);
            if (stageLine2Obj.activeSelf)
                stageLine2Obj.SetActive(false);
            if (!stageLine3Obj.activeSelf)
                stageLine3Obj.SetActive(true);

            for (int i = 0; i < stagekeyArr.Length; i++)
            {
                stage3BtnSet[i].gameObject.SetActive(true);
                stage3BtnSet[i].BtnSetting(stagekeyArr[i], starStageArr[i], i);
            }

            if (stagekeyArr.Length < stage3BtnSet.Length)
            {
                for (int i = stagekeyArr.Length; i < stage3BtnSet.Length; i++)
                {
                    stage3BtnSet[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public float ChapterPos()
    {
        if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.EASY)
        {
            return easyListScroll.anchoredPosition.y;
        }
        else if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.NORMAL)
        {
            return normalListScroll.anchoredPosition.y;
        }
        else if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.HARD)
        {
            return hardListScroll.anchoredPosition.y;
        }
        else
            return -99999;
    }

    /////////////////////패널 선택////////////////////
    void PanelSelect()
    {
        if (!Singleton<DataBase>.GetInstance.stagePanelOn)
        {
            // Leaving the stage view clears the last-cleared-stage marker.
            Singleton<DataBase>.GetInstance.curClearStage = string.Empty;
            chapterNameImg.DOFade(0, 0.5f).OnComplete(() =>
            {
                chapterNameImg.enabled = false;
            });

            PanelPosChange(false);

            // All three level panels are hidden first, so only the one matching curMap ends up
            // active.
            easyPanel.SetActive(false);
            normalPanel.SetActive(false);
            hardPanel.SetActive(false);

            if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.EASY)
            {
                easyPanel.SetActive(true);
                if (Singleton<DataBase>.GetInstance.curListScrollPos != -99999f)
                    easyListScroll.anchoredPosition = new Vector3(0f, Singleton<DataBase>.GetInstance.curListScrollPos);
            }
            else if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.NORMAL)
            {
                normalPanel.SetActive(true);
                if (Singleton<DataBase>.GetInstance.curListScrollPos != -99999f)
                    normalListScroll.anchoredPosition = new Vector3(0f, Singleton<DataBase>.GetInstance.curListScrollPos);
            }
            else if (Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.HARD)
            {
                hardPanel.SetActive(true);
                if (Singleton<DataBase>.GetInstance.curListScrollPos != -99999f)
                    hardListScroll.anchoredPosition = new Vector3(0f, Singleton<DataBase>.GetInstance.curListScrollPos);
            }
        }
        else
        {
            if (Singleton<DataBase>.GetInstance.curStageMode == 0)
            {
                // The saved stage scroll is applied once and then reset to -99999, so it is used
                // only on the first return after GoGameScene stored it.
                if (Singleton<DataBase>.GetInstance.curStageScrollPos != -99999f)
                {
                    line1Scroll.anchoredPosition = new Vector3(0f, Singleton<DataBase>.GetInstance.curStageScrollPos);
                    Singleton<DataBase>.GetInstance.curStageScrollPos = -99999f;
                }
            }
            else if (Singleton<DataBase>.GetInstance.curStageMode == 1)
            {
                if (Singleton<DataBase>.GetInstance.curStageScrollPos != -99999f)
                {
                    line2Scroll.anchoredPosition = new Vector3(0f, Singleton<DataBase>.GetInstance.curStageScrollPos);
                    Singleton<DataBase>.GetInstance.curStageScrollPos = -99999f;
                }
            }
            else if (Singleton<DataBase>.GetInstance.curStageMode == 2)
            {
                if (Singleton<DataBase>.GetInstance.curStageScrollPos != -99999f)
                {
                    line3Scroll.anchoredPosition = new Vector3(0f, Singleton<DataBase>.GetInstance.curStageScrollPos);
                    Singleton<DataBase>.GetInstance.curStageScrollPos = -99999f;
                }
            }


            StagePanelOn(Singleton<DataBase>.GetInstance.curChapterNormalKeyArr,
                         Singleton<DataBase>.GetInstance.curChapterStarKeyArr,
                         Singleton<DataBase>.GetInstance.curStageMode);
        }
    }

    /// <summary>
    /// Ignored while noTouchPanel is active, which is during the zoom animations. From the stage
    /// view it goes back to the list; from the list it loads the "Main" scene.
    /// </summary>
    public void backBtnClick()
    {
        if (!noTouchPanel.activeSelf)
        {
            if (Singleton<DataBase>.GetInstance.stagePanelOn)
            {
                Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
                Singleton<DataBase>.GetInstance.stagePanelOn = false;

                PanelSelect();
            }
            else
            {
                Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
                SceneManager.LoadScene("Main");
            }
        }
    }

    /// <summary>
    /// The first two branches switch instantly with zero-duration tweens and apply only while the
    /// stage panel sits exactly at stageStartPos, as after Start. The list-side instant switch also
    /// needs no saved list scroll. Every other case animates.
    /// </summary>
    void PanelPosChange(bool stageOn)
    {
        if (stageStartPos == stagePanel.GetComponent<RectTransform>().position && stageOn)
        {
            noTouchPanel.SetActive(false);
            listPanel.SetActive(false);
            stagePanel.SetActive(true);

            bgImg.DOKill();
            listPanel.GetComponent<RectTransform>().DOKill();
            stagePanel.GetComponent<RectTransform>().DOKill();

            bgImg.DOScale(1.3f, 0);
            // Scaling the list to 50 pushes it out of view behind the stage panel, matching the
            // end state of the animated zoom.
            listPanel.GetComponent<RectTransform>().DOScale(50, 0).SetEase(Ease.OutSine);
            stagePanel.GetComponent<RectTransform>().DOScale(1, 0).SetEase(Ease.OutSine);

            // Chapter clear is checked only on this instant stage-side switch, not when a chapter
            // is opened by click.
            ChapterClearCheck();
        }

        else if (stageStartPos == stagePanel.GetComponent<RectTransform>().position && !stageOn && Singleton<DataBase>.GetInstance.curListScrollPos == -99999f)
        {
            noTouchPanel.SetActive(false);
            listPanel.SetActive(true);
            stagePanel.SetActive(false);


            bgImg.DOKill();
            listPanel.GetComponent<RectTransform>().DOKill();
            stagePanel.GetComponent<RectTransform>().DOKill();

            bgImg.DOScale(1f, 0);
            listPanel.GetComponent<RectTransform>().DOScale(1f, 0).SetEase(Ease.OutSine);
            stagePanel.GetComponent<RectTransform>().DOScale(0, 0).SetEase(Ease.OutSine);


            LineStartPosSetting();
        }

        else
        {
            // Input is blocked and both panels are active while the tweens run. The completion
            // callbacks re-enable input and hide the panel that ends off screen.
            noTouchPanel.SetActive(true);
            listPanel.SetActive(true);
            stagePanel.SetActive(true);

            if (stageOn)
            {


                bgImg.DOKill();
                listPanel.GetComponent<RectTransform>().DOKill();
                stagePanel.GetComponent<RectTransform>().DOKill();

                bgImg.localScale = Vector3.one;
                // Zoom-in takes 0.9 s on the background. The list grows to 40 over 0.7 s. The
                // stage panel waits 0.4 s, then moves from stageStartPos to the centre and grows
                // from 0 to 1 over 0.4 s, unblocking input at 0.8 s.
                bgImg.DOScale(1.3f, 0.9f).SetEase(Ease.OutSine);
                stagePanel.GetComponent<RectTransform>().localScale = Vector3.zero;
                listPanel.GetComponent<RectTransform>().localScale = Vector3.one;

                stagePanel.GetComponent<RectTransform>().position = stageStartPos;
                stagePanel.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.4f).SetEase(Ease.OutSine).SetDelay(0.4f);
                listPanel.GetComponent<RectTransform>().DOScale(40f, 0.7f).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    listPanel.SetActive(false);
                });
                stagePanel.GetComponent<RectTransform>().DOScale(1, 0.4f).SetEase(Ease.OutSine).SetDelay(0.4f).OnComplete(() =>
                {
                    noTouchPanel.SetActive(false);
                });

                // The stage finger hint appears only once, on a first run, for easy chapter 1.
                // Every other open hides both hints.
                if (stageFingerOn && Singleton<DataBase>.GetInstance.curMap == DataBase.LEVEL.EASY && Singleton<DataBase>.GetInstance.curChapter == 1)
                {
                    touchObj.SetActive(false);
                    stageTouchObj.SetActive(true);
                    stageFingerOn = false;
                }
                else
                {
                    touchObj.SetActive(false);
                    stageTouchObj.SetActive(false);
                }
            }

            else
            {

                bgImg.DOKill();
                listPanel.GetComponent<RectTransform>().DOKill();
                stagePanel.GetComponent<RectTransform>().DOKill();

                bgImg.localScale = new Vector3(1.3f, 1.3f, 1f);
                bgImg.DOScale(1f, 0.9f).SetEase(Ease.OutSine);
                stagePanel.GetComponent<RectTransform>().localScale = Vector3.one;
                listPanel.GetComponent<RectTransform>().localScale = new Vector3(40f, 40f, 1f);

                stagePanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                // The stage panel returns to 0.01 units off stageStartPos. Its position then no
                // longer equals stageStartPos, so the instant branches do not match on the next
                // call.
                stagePanel.GetComponent<RectTransform>().DOMove(stageStartPos - new Vector3(.01f, .01f, 0f), 0.4f).SetEase(Ease.OutSine);
                stagePanel.GetComponent<RectTransform>().DOScale(0f, 0.4f).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    stagePanel.SetActive(false);
                    LineStartPosSetting();
                });
                // The list shrinks from 40 back to 1 after 0.2 s over 0.7 s, so input unblocks at
                // 0.9 s. The stage panel is hidden and the lines reset at 0.4 s.
                listPanel.GetComponent<RectTransform>().DOScale(1, 0.7f).SetEase(Ease.OutSine).SetDelay(0.2f).OnComplete(() =>
                {
                    noTouchPanel.SetActive(false);
                });
            }
        }
    }

    /// <summary>
    /// Records a chapter clear once. The key has the same "&lt;map&gt;_&lt;chapter&gt;_Clr" form
    /// that ChapterManager writes; for example, a map value of 1 and chapter 3 give "1_3_Clr". The
    /// loop stops at the first stage with no PlayerPrefs key. Only when every stage has one is the
    /// key stored and the clear panel shown. An empty key array passes with a count of 0.
    /// </summary>
    private void ChapterClearCheck()
    {
        string clearKey = ((int)Singleton<DataBase>.GetInstance.curMap).ToString() + "_" +
                     Singleton<DataBase>.GetInstance.curChapter.ToString() + "_Clr";

        if (PlayerPrefs.HasKey(clearKey))
        {
            return;
        }

        else
        {
            int clrCount = 0;

            for (int i = 0; i < Singleton<DataBase>.GetInstance.curChapterNormalKeyArr.Length; i++)
            {
                if (PlayerPrefs.HasKey(Singleton<DataBase>.GetInstance.curChapterNormalKeyArr[i]))
                {
                    clrCount++;
                }
                else
                {
                    return;
                }
            }

            if (clrCount == Singleton<DataBase>.GetInstance.curChapterNormalKeyArr.Length)
            {
                PlayerPrefs.SetInt(clearKey, 1);
                chapterClrPanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Picks the stage lines' starting offset from the screen's height/width ratio. For example,
    /// 1920/1080 = 1.78 is above 1.61 and gives -600, and 1620/1080 = 1.5 falls through to -690.
    /// The last two branches give the same value.
    /// </summary>
    private void LineStartPosSetting()
    {
        float width = Screen.width;
        float height = Screen.height;

        if (height / width > 1.61f)
        {
            line1Scroll.anchoredPosition = new Vector3(0, -600);
            line2Scroll.anchoredPosition = new Vector3(0, -600);
            line3Scroll.anchoredPosition = new Vector3(0, -600);
        }
        else if (height / width > 1.51f)
        {
            line1Scroll.anchoredPosition = new Vector3(0, -660);
            line2Scroll.anchoredPosition = new Vector3(0, -660);
            line3Scroll.anchoredPosition = new Vector3(0, -660);
        }
        else if (height / width > 1.3433334f)
        {
            line1Scroll.anchoredPosition = new Vector3(0, -690);
            line2Scroll.anchoredPosition = new Vector3(0, -690);
            line3Scroll.anchoredPosition = new Vector3(0, -690);
        }
        else
        {
            line1Scroll.anchoredPosition = new Vector3(0, -690);
            line2Scroll.anchoredPosition = new Vector3(0, -690);
            line3Scroll.anchoredPosition = new Vector3(0, -690);
        }
    }

    /// <summary>
    /// Shows the ad block panel unless the "AdOff" key exists. Purchaser's HintSettingDelegate also
    /// calls it after a purchase.
    /// </summary>
    public void AdBlockPanelSet()
    {
        if (PlayerPrefs.HasKey("AdOff"))
        {
            adBlockPanel.SetActive(false);
        }
        else
        {
            adBlockPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Saves the active line's scroll offset for PanelSelect to restore on return, then lets the
    /// preloaded game scene activate.
    /// </summary>
    public void GoGameScene()
    {
        if (Singleton<DataBase>.GetInstance.curStageMode == 0)
        {
            Singleton<DataBase>.GetInstance.curStageScrollPos = line1Scroll.anchoredPosition.y;
        }
        else if (Singleton<DataBase>.GetInstance.curStageMode == 1)
        {
            Singleton<DataBase>.GetInstance.curStageScrollPos = line2Scroll.anchoredPosition.y;
        }
        else if (Singleton<DataBase>.GetInstance.curStageMode == 2)
        {
            Singleton<DataBase>.GetInstance.curStageScrollPos = line3Scroll.anchoredPosition.y;
        }

        gameSceneAsyncFunc.allowSceneActivation = true;
    }
}

/*
 * Drives the main menu scene. Start clears callbacks left in shared singletons, sizes the drag
 * threshold, then either skips the intro when ReturnMain is set or runs the first-start check. It
 * also begins loading the List scene in the background without activating it. FirstStartCheck
 * chooses between playing the intro, creating a fresh local profile with the starting coins, or a
 * cloud load that FirstGameDataLoad polls and GameDataLoadEnd finishes. GoList picks a difficulty
 * in DataBase and lets the preloaded scene activate, while Update handles the Android back key and
 * the touch particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MainManager : MonoBehaviour
{
    public GameObject loadingImgSet;
    public EventSystem eventSystem;

    [HideInInspector]
    public float DelayTime = 0;

    AsyncOperation listSceneAsyncFunc;
    /// <summary>
    /// Set by the first back press when no popup is open; a second press while it is true quits.
    /// FinishAni clears it 2.5 s later.
    /// </summary>
    bool exitReady;

    public GameObject finishObj;

    public StartEvent startEvent;

    public GameObject touchEft;
    public ParticleSystem touchParticleSystem;

    public GameObject touchObj;

    IEnumerator Start()
    {
        yield return null;

        // Clears back-key and settings callbacks that another scene may have left registered, so
        // Escape here does not run them.
        DataBase.GetInstance.pupUpDelegate = null;
        Purchaser.GetInstance.HintSettingDelegate = null;
        Purchaser.GetInstance.OptionSettingDelegate = null;

        GPGSMng.GetInstance.AdmobOn();
        

        // Converts 0.5 cm into pixels, since dpi / 2.54 is pixels per cm. At 320 dpi this gives
        // (int)(0.5 * 320 / 2.54) = 62 pixels.
        eventSystem.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);

        if (PlayerPrefs.GetInt("ReturnMain") == 1)
        {
            PlayerPrefs.SetInt("ReturnMain", 0);
            GPGSMng.GetInstance.AdmobOn();
            startEvent.EventSkip();
        }else
        StartCoroutine(FirstStartCheck());

        yield return null;

        // With allowSceneActivation false, the List scene loads in the background and waits until
        // _GoList sets the flag to true.
        listSceneAsyncFunc = SceneManager.LoadSceneAsync("List");
        listSceneAsyncFunc.allowSceneActivation = false;

        DataBase.GetInstance.curUiObj = this.gameObject;

        SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_Main);
    }

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // An open popup registers a close callback here. Escape runs it once and clears
                // it, so the next Escape falls through to the exit prompt.
                if (DataBase.GetInstance.pupUpDelegate != null)
                {
                    DataBase.GetInstance.pupUpDelegate();
                    DataBase.GetInstance.pupUpDelegate = null;
                }
                else
                {
                    if (exitReady == false)
                    {
                        exitReady = true;
                        StartCoroutine(FinishAni());
                    }
                    else {
                        Application.Quit();
                    }
                }
            }
        }
        


        if (Input.GetMouseButton(0))
        {
            // Follows the pointer while the button is held. Emission is written only when its
            // state changes, not every frame.
            touchEft.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (touchParticleSystem.emission.enabled == false)
            {
                ParticleSystem.EmissionModule em = touchParticleSystem.emission;
                em.enabled = true;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (touchParticleSystem.emission.enabled == true){
                ParticleSystem.EmissionModule em = touchParticleSystem.emission;
                em.enabled = false;
            }
        }
    }

    IEnumerator FirstStartCheck()
    {
        // A returning player, with FirstStart already stored, waits two frames and then plays the
        // intro.
        if(PlayerPrefs.HasKey("FirstStart"))
        {
            yield return null;
            yield return null;
            GPGSMng.GetInstance.AdmobOn();
            startEvent.EventStart();
        }else {
            // In the Windows editor the cloud load is skipped and a new profile is written at
            // once.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                PlayerPrefs.SetInt("FirstStart", 1);
                PlayerPrefs.SetInt("Coin", DataBase.startCoin);
                PlayerPrefs.Save();
                GPGSMng.GetInstance.AdmobOn();
                startEvent.EventStart();
                touchObj.SetActive(true);
            }
            else
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    loadingImgSet.SetActive(true);
                    StartCoroutine(FirstGameDataLoad());
                }
                else
                {
                    PlayerPrefs.SetInt("FirstStart", 1);
                    PlayerPrefs.SetInt("Coin", DataBase.startCoin);
                    PlayerPrefs.Save();
                    yield return new WaitForSeconds(2.5f);
                    startEvent.EventStart();
                    touchObj.SetActive(true);
                    GPGSMng.GetInstance.AdmobOn();
                }
            }
        }
    }
    /// <summary>
    /// Polls LoadFromCloud every 0.1 s and counts the time in DelayTime. Once the call returns
    /// true, the result arrives later through the loadSuccess callback. If it still returns false
    /// when DelayTime reaches 30, after about 300 tries, it gives up and starts with a fresh
    /// profile.
    /// </summary>
    IEnumerator FirstGameDataLoad()
    {
        if(!GPGSMng.GetInstance.LoadFromCloud())
        {
            yield return new WaitForSeconds(0.1f);
            DelayTime += 0.1f;

            if(DelayTime <30)
            {
                StartCoroutine(FirstGameDataLoad());
            }else
            {
                loadingImgSet.GetComponent<LoadingObj>().CloseLoadingImg();
                GPGSMng.GetInstance.AdmobOn();
                PlayerPrefs.SetInt("FirstStart", 1);
                PlayerPrefs.SetInt("Coin", DataBase.startCoin);
                touchObj.SetActive(true);
                startEvent.EventStart();
            } 
        }else
        {
            GPGSMng.GetInstance.loadSuccess = GameDataLoadEnd;
        }
    }

    /// <summary>
    /// Runs as the loadSuccess callback. The intro starts whatever the outcome, and only a failed
    /// load resets the coins to the starting amount.
    /// </summary>
    void GameDataLoadEnd(bool success)
    {
        loadingImgSet.GetComponent<LoadingObj>().CloseLoadingImg();
        startEvent.EventStart();
        PlayerPrefs.SetInt("FirstStart", 1);
        touchObj.SetActive(true);
        GPGSMng.GetInstance.AdmobOn();
        if(success== false)
        {
            PlayerPrefs.SetInt("Coin", DataBase.startCoin);
        }
    }

    public void ShowAchievement()
    {
        GPGSMng.GetInstance.ShowAchievementPanel();
    }

    public void GoList(int num)
    {
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);
        StartCoroutine(_GoList(num));
    }

    public void LeaderBoardOn()
    {
        GPGSMng.GetInstance.LeaderBoardOn();
    }

    IEnumerator _GoList(int num)
    {
        DataBase.GetInstance.curListScrollPos = -99999;
        // The numbers 1, 2 and 3 select EASY, NORMAL and HARD; any other number keeps the previous
        // curMap.
        if (num == 1)
        {
            DataBase.GetInstance.curMap = DataBase.LEVEL.EASY;
        }
        else if (num == 2)
        {
            DataBase.GetInstance.curMap = DataBase.LEVEL.NORMAL;
        }
        else if (num == 3)
        {
            DataBase.GetInstance.curMap = DataBase.LEVEL.HARD;
        }

        yield return null;
        int mapNum = (int)DataBase.GetInstance.curMap;
        // One key per difficulty; for example, an enum value of 2 gives "2_Start".
        string startKey = mapNum.ToString() + "_Start";

        // The first visit to a difficulty records its key. Both branches then let the preloaded
        // List scene activate.
        if (PlayerPrefs.HasKey(startKey) == false)
        {
            PlayerPrefs.SetInt(startKey, 1);
            listSceneAsyncFunc.allowSceneActivation = true;
        }
        else
        {
            listSceneAsyncFunc.allowSceneActivation = true;
        }
    }

    /// <summary>
    /// Slides finishObj up to y 0, then after 2.5 s slides it back to -700 and resets the back key.
    /// A second press must come within that window to quit.
    /// </summary>
    IEnumerator FinishAni()
    {
        finishObj.GetComponent<RectTransform>().DOKill();
        finishObj.GetComponent<RectTransform>().DOAnchorPosY(0, 0.5f);
        yield return new WaitForSeconds(2.5f);
        finishObj.GetComponent<RectTransform>().DOAnchorPosY(-700, 0.5f);
        exitReady = false;
    }
}

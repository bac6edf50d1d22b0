/*
 * Drives an options menu whose buttons slide down from the toggle, swapping the score and coin
 * displays in step. One frame after Start, the buttons are collapsed and the saved sound, music
 * and ad-free states are applied to button sprites. OptionOnOff then switches between opening and
 * closing, and each first kills running tweens so a reversal starts from the current pose.
 * Purchaser gets InAppShopSetting as its delegate so it can refresh the ad button sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class OptionManager : MonoBehaviour
{
    public Transform[] optionObjSet;
    public Transform noTouchZone;
    public Transform optionOnScore;
    public Transform optionOffScore;
    public Transform coinView;
    public Transform coinViewLine;

    public float aniTime = 0.5f;
    public float aniWaitTime = 0.01f;

    [HideInInspector]
    public bool optionOn;

    public UnityEngine.UI.Image soundBtnImg;
    public UnityEngine.UI.Image bgmBtnImg;
    public UnityEngine.UI.Image optionBtnImg;
    public UnityEngine.UI.Image adBtnImg;

    public Sprite soundOnSpr;
    public Sprite soundOffSpr;
    public Sprite bgmOnSpr;
    public Sprite bgmOffSpr;
    public Sprite optionOnSpr;
    public Sprite optionOffSpr;
    public Sprite adOffSpr;
    public Sprite adOnSpr;

    // Use this for initialization
    IEnumerator Start()
    {
        yield return null;

        OptionStartSetting();
    }

    void OptionStartSetting()
    {
        // Buttons start at the parent's origin with zero scale, the same closed state OptionOff
        // ends in.
        for (int i = 0; i < optionObjSet.Length; i++)
        {
            optionObjSet[i].transform.localPosition = Vector3.zero;
            optionObjSet[i].transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }

        InAppShopSetting();

        ScorePosSetting(false);

        CoinViewPosSetting(false);

        // Passing false applies the stored mode without flipping it or playing the click sound.
        SoundModeSetting(false);
        BgmModeSetting(false);

        // Clearing before adding leaves this manager's handler as the delegate's only target.
        Singleton<Purchaser>.GetInstance.OptionSettingDelegate = null;
        Singleton<Purchaser>.GetInstance.OptionSettingDelegate += InAppShopSetting;
    }

    public void OptionOnOff()
    {
        if (!optionOn)
            OptionOn();
        else
            OptionOff();
    }

    void OptionOn()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

        optionOn = true;

        ScorePosSetting(true);

        CoinViewPosSetting(true);

        InAppShopSetting();

        optionBtnImg.sprite = optionOnSpr;

        // Scale 1 while open and 0 while closed switches the no-touch zone on and off without
        // deactivating it.
        noTouchZone.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        
        for (int i = 0; i < optionObjSet.Length; i++)
        {
            optionObjSet[i].DOKill();
            // Button i lands at -60*(i+1), so three buttons stack at -60, -120 and -180. Each
            // snaps to full scale at once while its Image fades to white.
            optionObjSet[i].DOLocalMoveY((-60 * (i + 1)), aniTime).SetEase(Ease.OutBack);

            optionObjSet[i].GetComponent<UnityEngine.UI.Image>().DOKill();
            optionObjSet[i].GetComponent<UnityEngine.UI.Image>().DOColor(Color.white, aniTime * 0.5f);
            optionObjSet[i].DOScale(1.0f, 0.0f);
        }
    }

    public void OptionOff()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

        optionOn = false;

        ScorePosSetting(false);

        CoinViewPosSetting(false);

        InAppShopSetting();

        optionBtnImg.sprite = optionOffSpr;

        noTouchZone.localScale = new Vector3(0.0f, 0.0f, 0.0f);

        // With aniTime 0.5, buttons slide back to 0 and each Image fades out between 0.25 s and
        // 0.5 s, then snaps to zero scale as the slide ends.
        for (int i = optionObjSet.Length - 1; i >= 0; i--)
        {
            optionObjSet[i].DOKill();
            optionObjSet[i].DOLocalMoveY(0.0f, aniTime).SetEase(Ease.InBack);

            optionObjSet[i].GetComponent<UnityEngine.UI.Image>().DOKill();
            optionObjSet[i].GetComponent<UnityEngine.UI.Image>().DOColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), aniTime * 0.5f).SetDelay(aniTime * 0.5f);
            optionObjSet[i].DOScale(0.0f, 0.0f).SetDelay(aniTime);
        }
    }

    void ScorePosSetting(bool optionOn)
    {
        // The parameter shadows the field. Closing shrinks the open-menu score in aniTime*0.5 and
        // grows the closed-menu score after an aniTime delay. Opening shrinks the closed score in
        // aniTime*0.3 and grows the open score after the same delay.
        if (!optionOn)
        {
            if (optionOffScore != null)
            {
                optionOffScore.DOKill();
                optionOffScore.DOScale(1.0f, aniTime).SetDelay(aniTime);
            }

            if (optionOnScore != null)
            {
                optionOnScore.DOKill();
                optionOnScore.DOScale(0.0f, aniTime * 0.5f);
            }
        }
        else if (optionOn == true)
        {
            if (optionOffScore != null)
            {
                optionOffScore.DOKill();
                optionOffScore.DOScale(0.0f, aniTime * 0.3f);
            }

            if (optionOnScore != null)
            {
                optionOnScore.DOKill();
                optionOnScore.DOScale(1.0f, aniTime * 0.5f).SetDelay(aniTime);
            }
        }
    }

    void CoinViewPosSetting(bool optionOn)
    {
        if (coinView == null)
            return;

        // coinViewLine must be set whenever coinView is. Showing also needs optionOnScore, or both
        // stay untouched.
        if (!optionOn)
        {
            coinView.DOKill();
            coinView.DOScale(0.0f, aniTime * 0.3f);

            coinViewLine.DOKill();
            coinViewLine.DOScale(0.0f, aniTime * 0.3f).SetDelay(aniTime * 0.3f);
        }
        else if (optionOn == true && optionOnScore != null)
        {
            coinView.DOKill();
            coinView.DOScale(1.0f, aniTime * 0.3f).SetDelay(aniTime * 0.5f);

            coinViewLine.DOKill();
            coinViewLine.DOScale(1.0f, aniTime * 0.3f).SetDelay(aniTime * 0.3f);
        }
    }

    public void InAppShopSetting()
    {
        // The presence of the "AdOff" key, not its value, marks ads as removed.
        if (PlayerPrefs.HasKey("AdOff"))
            adBtnImg.sprite = adOffSpr;
        else
            adBtnImg.sprite = adOnSpr;
    }

    public void InAppShopOpen()
    {
        // A purchase can only start while ads are still on.
        if (!PlayerPrefs.HasKey("AdOff"))
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
            Singleton<Purchaser>.GetInstance.NoAdsBuy();
        }
    }

    public void LeaderBoardOn()
    {
        Singleton<GPGSMng>.GetInstance.LeaderBoardOn();
    }

    public void AchievementPanelOn()
    {
        Singleton<GPGSMng>.GetInstance.ShowAchievementPanel();
    }

    public void BgmModeSetting(bool change)
    {
        if (change == true)
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

            // A stored 0, which is also what GetInt returns for a missing key, means music on, so
            // music defaults to on. The mode maps to BgmVolume 1 or 0 before SoundManager applies
            // it.
            if (PlayerPrefs.GetInt("BgmMode") == 0)
                PlayerPrefs.SetInt("BgmMode", 1);
            else
                PlayerPrefs.SetInt("BgmMode", 0);
        }

        if (PlayerPrefs.GetInt("BgmMode") == 0)
        {
            bgmBtnImg.sprite = bgmOnSpr;
            PlayerPrefs.SetInt("BgmVolume", 1);
        }
        else
        {
            bgmBtnImg.sprite = bgmOffSpr;
            PlayerPrefs.SetInt("BgmVolume", 0);
        }

        Singleton<SoundManager>.GetInstance.bgmVolumeSetting();
    }

    public void SoundModeSetting(bool change)
    {
        if (change == true)
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

            // Uses the same scheme for effects: SoundMode 0, or a missing key, writes EftVolume 1,
            // and SoundMode 1 writes 0.
            if (PlayerPrefs.GetInt("SoundMode") == 0)
                PlayerPrefs.SetInt("SoundMode", 1);
            else
                PlayerPrefs.SetInt("SoundMode", 0);
        }

        if (PlayerPrefs.GetInt("SoundMode") == 0)
        {
            soundBtnImg.sprite = soundOnSpr;
            PlayerPrefs.SetInt("EftVolume", 1);

        }
        else
        {
            soundBtnImg.sprite = soundOffSpr;
            PlayerPrefs.SetInt("EftVolume", 0);
        }

        Singleton<SoundManager>.GetInstance.eftVolumeSetting();
    }
}

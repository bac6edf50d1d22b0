/*
 * Shows the saved coin total as up to four digit sprites and plays the pop-up shown when coins are
 * added. Start draws the "Coin" value from PlayerPrefs, then registers this view on the DataBase
 * singleton so other code can reach it. NumChage redraws the digits, PlusCoinAni spawns a floating
 * reward prefab and InAppShopOn opens the shop panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class CoinView : MonoBehaviour
{
    public Image num1Img;
    public Image num10Img;
    public Image num100Img;
    public Image num1000Img;

    public RectTransform num1Rect;
    public RectTransform num10Rect;
    public RectTransform num100Rect;
    public RectTransform num1000Rect;

    public Sprite[] num;

    public GameObject inAppShop;
    public Button inAppShopOnBtn;
    public RectTransform coinPos;

    public GameObject plus5Obj;
    public GameObject plus40Obj;
    public GameObject plus120Obj;
    public GameObject plus350Obj;

    GameObject plusAniObj;

    // Use this for initialization
    IEnumerator Start()
    {
        num1000Img.enabled = false;
        num100Img.enabled = false;
        num10Img.enabled = false;
        num1Img.enabled = false;

        NumChage(PlayerPrefs.GetInt("Coin"));

        // Waits at most three frames for the DataBase singleton to exist, one yield per check,
        // before using it.
        if (Singleton<DataBase>.GetInstance == null)
            yield return null;
        if (Singleton<DataBase>.GetInstance == null)
            yield return null;
        if (Singleton<DataBase>.GetInstance == null)
            yield return null;

        // Replaces any previously registered view, so the latest CoinView to start is the one
        // DataBase holds.
        if (Singleton<DataBase>.GetInstance.coinView != null)
            Singleton<DataBase>.GetInstance.coinView = null;

        Singleton<DataBase>.GetInstance.coinView = this;

        if (inAppShopOnBtn)
            inAppShopOnBtn.onClick.AddListener(() => { InAppShopOn(); });
    }

    public void InAppShopOn()
    {
        if (inAppShop == null)
        {
            Debug.Log("noInAppShop");
            return;
        }
        
        // Only a closed shop is opened: its tweens are killed so a running scale animation cannot
        // keep shrinking it, then it is activated at full scale.
        if (inAppShop.activeSelf == false)
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

            inAppShop.transform.DOKill();
            inAppShop.SetActive(true);
            inAppShop.transform.localScale = new Vector2(1.0f, 1.0f);
        }
    }

    public void PlusCoinAni(int coin)
    {
        // Only one reward pop-up exists at a time, and calls made while one is animating are
        // ignored. The amount must equal a DataBase reward constant exactly: 120 selects
        // plus120Obj, while 100 spawns nothing.
        if(plusAniObj == null)
        {
            if (coin == DataBase.adViewCoin)
                plusAniObj = Instantiate(plus5Obj);
            else if (coin == DataBase.addCoin1)
                plusAniObj = Instantiate(plus40Obj);
            else if (coin == DataBase.addCoin2)
                plusAniObj = Instantiate(plus120Obj);
            else if (coin == DataBase.addCoin3)
                plusAniObj = Instantiate(plus350Obj);
            

            if (plusAniObj != null)
            {
                plusAniObj.SetActive(true);
                plusAniObj.transform.SetParent(this.gameObject.transform);
                plusAniObj.transform.localPosition = new Vector3(0.0f, 0.0f);
                plusAniObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                // Every child of the prefab needs an Image, since each is faded out over 2.1 s.
                for (int i = 0; i < plusAniObj.transform.childCount; i++)
                {
                    plusAniObj.transform.GetChild(i).gameObject.GetComponent<Image>().DOFade(0.0f, 2.1f).SetEase(Ease.InQuad);
                }

                // Drifts 20 units down from the view's origin over 2.5 s, outlasting the fade,
                // then is destroyed and the field is cleared so the next pop-up can spawn.
                plusAniObj.GetComponent<RectTransform>().DOLocalMoveY(-20.0f, 2.5f).SetRelative(true).SetEase(Ease.Linear).OnComplete
                (
                    () =>
                    {
                        Destroy(plusAniObj);
                        plusAniObj = null;
                    }
                );
            }
        }
    }

    public void NumChage(int coin)
    {
        // Four digit images cap the display at 9999, and leading digits are hidden below 1000, 100
        // and 10. For 472 the thousands digit is hidden and the rest show 472/100%10=4,
        // 472/10%10=7 and 472%10=2. num must hold ten sprites indexed by digit.
        if (coin > 9999)
            coin = 9999;

        num1000Img.enabled = true;
        num100Img.enabled = true;
        num10Img.enabled = true;
        num1Img.enabled = true;

        if (coin < 1000)
            num1000Img.enabled = false;

        if (coin < 100)
            num100Img.enabled = false;

        if (coin < 10)
            num10Img.enabled = false;

        // A digit bounces only when its sprite changes, taking 0.3 s for thousands up to 0.6 s for
        // ones. Hidden digits still get their zero sprite.
        if (num1000Img.sprite != num[coin / 1000])
        {
            num1000Img.sprite = num[coin / 1000];
            num1000Rect.DOJumpAnchorPos(num1000Rect.anchoredPosition, 10.0f, 1, 0.3f);
        }

        if (num100Img.sprite != num[(coin / 100) % 10])
        {
            num100Img.sprite = num[(coin / 100) % 10];
            num100Rect.DOJumpAnchorPos(num100Rect.anchoredPosition, 10.0f, 1, 0.4f);
        }

        if (num10Img.sprite != num[(coin / 10) % 10])
        {
            num10Img.sprite = num[(coin / 10) % 10];
            num10Rect.DOJumpAnchorPos(num10Rect.anchoredPosition, 10.0f, 1, 0.5f);
        }

        if (num1Img.sprite != num[coin % 10])
        {
            num1Img.sprite = num[coin % 10];
            num1Rect.DOJumpAnchorPos(num1Rect.anchoredPosition, 10.0f, 1, 0.6f);
        }
    }
}

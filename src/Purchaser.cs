using UnityEngine;
using Services;

/// <summary>
/// The no-ads purchase. A paid purchase records "AdOff", turns the banner off and tells the hint
/// and option screens through their delegates; an unpaid one changes nothing.
/// </summary>
public class Purchaser : Singleton<Purchaser>
{
    public delegate void HintSetting();
    public HintSetting HintSettingDelegate;
    public HintSetting OptionSettingDelegate;

    const string noAdsProductId = "no_ads";

    public void NoAdsBuy()
    {
        Store.Buy(noAdsProductId, paid =>
        {
            if (!paid)
                return;

            PlayerPrefs.SetInt("AdOff", 1);
            PlayerPrefs.Save();

            GPGSMng.GetInstance.BuyNoAdsAdmobOff();

            if (HintSettingDelegate != null)
                HintSettingDelegate();
            if (OptionSettingDelegate != null)
                OptionSettingDelegate();
        });
    }
}

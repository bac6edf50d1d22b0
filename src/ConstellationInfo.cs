using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What one chapter button shows: a star image per stage, lit when that stage is cleared, and the
/// clear image once every stage is cleared.
/// </summary>
public class ConstellationInfo : MonoBehaviour
{
    // 이 챕터에서 별 스테이지의 순번
    public int[] getStarStage;

    public Button myBtn;
    public Sprite myNameSpr;

    public Image[] starImgSet;
    public GameObject clearImg;

    public void ClearImgSetting()
    {
        for (int i = 0; i < starImgSet.Length; i++)
        {
            starImgSet[i].color = Color.white;
        }

        clearImg.SetActive(true);
    }

    public void NoClearImgSetting(bool[] stageClearCheck)
    {
        for (int i = 0; i < stageClearCheck.Length; i++)
        {
            if (stageClearCheck[i])
                starImgSet[i].color = Color.white;
        }

        clearImg.SetActive(false);
    }
}

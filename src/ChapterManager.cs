/*
 * Connects one chapter (constellation) button to the stage list. On Start it builds a flag per
 * stage that marks which stage indices are star stages, hooks the button's click, and reads
 * PlayerPrefs to show the chapter as fully cleared, partly cleared, or untouched. On click it
 * copies the chapter's keys, flags, level and mode into the shared DataBase, then has ListManager
 * open the stage panel from this button's position.
 */
using UnityEngine;
using UnityEngine.UI;


public class ChapterManager : MonoBehaviour
{
    /////리스트 매니저//////////
    public ListManager listManager;

    ///////////이 스테이지 별자리버튼에 관한 정보//////////
    public ConstellationInfo myConstellationInfo;

    ///////이 버튼이 해당하는 쉬움,보통,어려움 ////////
    public DataBase.LEVEL mapLevel;

    /////이 버튼에 해당하는 챕터번호/////////////
    public int chapterNum;

    ///////1줄 2줄 3줄 멋을 선택하는 변수//////////
    public int stageMode;

    ////////아래있는 별자리 오브젝트들의 총합///////////
    public string[] stageKeySet;
    /// <summary>
    /// One flag per entry of stageKeySet, true where that index appears in
    /// myConstellationInfo.getStarStage.
    /// </summary>
    bool[] starStage;

    /////////클리어 한 게임 수////////////////
    private int stageClearCount;

    private void Start()
    {
        starStage = new bool[stageKeySet.Length];
        // Every index in getStarStage must be below stageKeySet.Length, or the assignment throws.
        for (int i = 0; i < myConstellationInfo.getStarStage.Length; i++)
        {
            starStage[myConstellationInfo.getStarStage[i]] = true;
        }

        myConstellationInfo.myBtn.onClick.AddListener(() => OnClick());

        ClearCheckFunc();
    }

    /// <summary>
    /// Counts stages whose key exists in PlayerPrefs. All cleared shows the clear image and stores
    /// the "&lt;map&gt;_&lt;chapter&gt;_Clr" key once. Some cleared passes the per-stage flags to
    /// NoClearImgSetting. None cleared changes nothing. stageClearCount is never reset, so this
    /// relies on being called once, from Start.
    /// </summary>
    private void ClearCheckFunc()
    {
        bool[] stageClearCheck = new bool[stageKeySet.Length];
        for (int i = 0; i < stageKeySet.Length; i++)
        {
            if (PlayerPrefs.HasKey(stageKeySet[i]))
            {
                stageClearCount++;
                stageClearCheck[i] = true;
            }
        }

        if (stageClearCount == stageKeySet.Length)
        {
            myConstellationInfo.ClearImgSetting();

            if (!PlayerPrefs.HasKey(((int)Singleton<DataBase>.GetInstance.curMap).ToString() + "_" +
                                    chapterNum.ToString() + "_Clr"))
            {
                PlayerPrefs.SetInt(((int)Singleton<DataBase>.GetInstance.curMap).ToString() + "_" +
                                   chapterNum.ToString() + "_Clr", 1);
            }
        }
        else if (stageClearCount != 0)
        {
            myConstellationInfo.NoClearImgSetting(stageClearCheck);
        }
    }

    public void OnClick()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

        Singleton<DataBase>.GetInstance.curChapterNormalKeyArr = stageKeySet;
        Singleton<DataBase>.GetInstance.curChapterStarKeyArr = starStage;

        Singleton<DataBase>.GetInstance.curChapter = chapterNum;
        Singleton<DataBase>.GetInstance.curMap = mapLevel;
        Singleton<DataBase>.GetInstance.curStageMode = stageMode;
        Singleton<DataBase>.GetInstance.stagePanelOn = true;

        Singleton<DataBase>.GetInstance.curChapterNameSpr = myConstellationInfo.myNameSpr;

        // Saves the list scroll offset so ListManager.PanelSelect can restore it on return.
        Singleton<DataBase>.GetInstance.curListScrollPos = listManager.ChapterPos();

        // ListManager animates the stage panel out from this point, so it must be set before
        // StagePanelOn.
        listManager.stageStartPos = this.gameObject.transform.position;
        listManager.StagePanelOn(stageKeySet,
                                 starStage,
                                 stageMode);
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stage button in a stage line: a star or a dot, cleared or not. A click opens the Game scene
/// on its stage.
/// </summary>
public class StageBtn : MonoBehaviour
{
    public ListManager listManager;

    public Button myBtn;
    public Image stageImg;
    public GameObject clearImg;

    string myKey;
    int myIndex;

    void Start()
    {
        myBtn.onClick.AddListener(() => OnClick());
    }

    /// <summary>
    /// Counts a cleared stage into ListManager.clearNum, and on the stage just cleared shows the
    /// clear effect, with the star event panel for a star stage.
    /// </summary>
    public void BtnSetting(string key, bool star, int index)
    {
        myKey = key;
        myIndex = index;

        stageImg.sprite = star ? listManager.starSpr : listManager.dotSpr;

        bool clear = PlayerPrefs.HasKey(key);
        clearImg.SetActive(clear);

        if (clear)
            listManager.clearNum++;

        if (key == Singleton<DataBase>.GetInstance.curClearStage)
        {
            listManager.clearEftObj.transform.position = this.transform.position;
            listManager.clearEftObj.SetActive(true);

            if (star)
                listManager.getStarEventPanel.SetActive(true);
        }
    }

    public void OnClick()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

        Singleton<DataBase>.GetInstance.curStage = myKey;
        Singleton<DataBase>.GetInstance.curStageData = Singleton<DataBase>.GetInstance.mapData[myKey];
        Singleton<DataBase>.GetInstance.curStageNum = myIndex + 1;

        listManager.GoGameScene();
    }
}

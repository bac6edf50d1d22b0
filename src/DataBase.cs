/*
 * Holds global game state as a singleton. At Start it applies frame and sleep settings and loads
 * map metadata and hint data from two Resources XML text assets into keyed dictionaries, then one
 * frame later runs the GPGSMng initialization, login and AdmobStart calls. It also converts saved
 * progress between PlayerPrefs and a "key,value|" string: GameDataToString collects keys into
 * parseData and DataBoxing joins them, while StringToGameData splits such a string back into
 * PlayerPrefs. Constants hold coin rewards, ad timing and score thresholds.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

using UnityEngine;
using UnityEngine.UI;

public class DataBase : Singleton<DataBase>
{
    string data;

    Dictionary<string, int> parseData;

    public class MapData
    {
        public string name;
        public string name_kr;
        public string name_ja;

        public int width;
        public int height;

        public int xPos;
        public int yPos;

        public int size;

        /// <summary>
        /// The constructor replaces this empty list with its argument, so maps built by
        /// XmlMapFileLoad hold null here.
        /// </summary>
        public List<int> completeDivision = new List<int>();

        public MapData(string _name, string _name_kr, string _name_ja, int _width, int _height, int _xPos, int _yPos, int _size, List<int> division)
        {
            name = _name;
            name_kr = _name_kr;
            name_ja = _name_ja;
            width = _width;
            height = _height;
            xPos = _xPos;
            yPos = _yPos;

            size = _size;

            completeDivision = division;
        }
    }

    public Dictionary<string, MapData> mapData;

    public class HintData
    {
        public string hintArr;
        /// <summary>
        /// startX and startY come from int.TryParse, so an attribute that is not an integer reads
        /// as 0.
        /// </summary>
        public int startX;
        public int startY;
        
        public HintData(string _hintArr, int _startX, int _startY)
        {
            hintArr = _hintArr;
            startX = _startX;
            startY = _startY;
        }
    }

    public Dictionary<string, HintData> hintData;

    public enum LEVEL
    {
        EASY = 1,
        NORMAL = 2,
        HARD = 3
    }
    public LEVEL curMap;
    public MapData curStageData;

    public bool returnMain;

    public string[] curChapterNormalKeyArr;
    public bool[] curChapterStarKeyArr;

    public int curChapter = 1;
    public int curStageNum = 1;
    static int maxChapter = 16;

    public string curStage = "1001";
    public string curClearStage = string.Empty;

    public float curListScrollPos = -99999.0f;
    public float curStageScrollPos = -99999.0f;

    public int curStageMode;
    public Sprite curChapterNameSpr;

    public Texture2D normalMapAtlas;

    public bool stagePanelOn = false;

    IEnumerator Start()
    {
        PlayerPrefs.SetInt("ReturnMain", 0);
        // -1 is SleepTimeout.NeverSleep, which keeps the screen on; vSync is turned off so the 60
        // fps target takes effect.
        Screen.sleepTimeout = -1;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        XmlMapFileLoad();

        yield return null;

        Singleton<GPGSMng>.GetInstance.InitializeGPGS();
        Singleton<GPGSMng>.GetInstance.LoginGPGS();
        Singleton<GPGSMng>.GetInstance.AdmobStart();
    }

    void XmlMapFileLoad()
    {
        string name;
        string name_kr;
        string name_ja;
        int width = 0;
        int height = 0;

        int xPos = 0;
        int yPos = 0;

        int size = 0;
        List<int> division = new List<int>();

        //img
        mapData = null;
        // Rebuilt on each load; Dictionary.Add throws on a repeated key, so every img key must be
        // unique in the file.
        mapData = new Dictionary<string, MapData>();

        TextAsset xml_IMG = Resources.Load("Xml/imgInfo", typeof(TextAsset)) as TextAsset;

        XmlDocument xmlDoc_IMG = new XmlDocument();
        xmlDoc_IMG.LoadXml(xml_IMG.ToString());
        XmlElement docEle_IMG = xmlDoc_IMG["data"];
        XmlNodeList atlasNodeList_IMG = docEle_IMG.GetElementsByTagName("img_atlas");
        for (int i = 0; i < atlasNodeList_IMG.Count; i++)
        {
            XmlNode curNode = atlasNodeList_IMG[i];

            string atlasNum = curNode.Attributes["atlasCode"].Value;
            // Only atlases whose atlasCode is "2" are read; other atlases add nothing to mapData.
            if (atlasNum == "2")
            {
                //img Count
                XmlNodeList imgList = curNode.ChildNodes;

                for (int j = 0; j < imgList.Count; j++)
                {
                    XmlNode imgNode = imgList[j];

                    // ChildNodes can include comments and other elements, so anything not named
                    // img is skipped.
                    if (imgNode.LocalName != "img")
                        continue;

                    // Each img needs key, name, name_kr, name_ja, w, h, x and y attributes. w, h,
                    // x and y go through int.Parse, which throws on non-integer text, and size is
                    // set to 0 for every map.
                    string key = imgNode.Attributes["key"].Value;
                    name = imgNode.Attributes["name"].Value;
                    name_kr = imgNode.Attributes["name_kr"].Value;
                    name_ja = imgNode.Attributes["name_ja"].Value;
                    width = int.Parse(imgNode.Attributes["w"].Value);
                    height = int.Parse(imgNode.Attributes["h"].Value);
                    xPos = int.Parse(imgNode.Attributes["x"].Value);
                    yPos = int.Parse(imgNode.Attributes["y"].Value);
                    size = 0;

                    //add
                    mapData.Add(key, new MapData(name, name_kr, name_ja, width, height, xPos, yPos, size, null));
                }
            }
        }

        //img

        //hint
        string hintArr = null;
        int startX = 0;
        int startY = 0;

        hintData = null;
        hintData = new Dictionary<string, HintData>();

        TextAsset xml_HINT = Resources.Load("Xml/hint", typeof(TextAsset)) as TextAsset;

        XmlDocument xmlDoc_HINT = new XmlDocument();
        xmlDoc_HINT.LoadXml(xml_HINT.ToString());
        XmlElement docEle_HINT = xmlDoc_HINT["hint"];
        XmlNodeList mapNodeList_HINT = docEle_HINT.GetElementsByTagName("map");
        
        for (int i = 0; i < mapNodeList_HINT.Count; i++)
        {
            XmlNode hintNode = mapNodeList_HINT[i];

            string key = hintNode.Attributes["key"].Value;
            hintArr = hintNode.Attributes["arr"].Value;

            // Unlike the map loader, a non-integer x or y leaves 0 here instead of throwing.
            int.TryParse(hintNode.Attributes["x"].Value, out startX);
            int.TryParse(hintNode.Attributes["y"].Value, out startY);

            hintData.Add(key, new HintData(hintArr, startX, startY));
        }
        //hint
    }

    public delegate void popupOnDelegate();
    public popupOnDelegate pupUpDelegate;

    public const int normalMapUnlockCoin = 1;
    public const int hintUnlockCoin = 1;
    public const int startCoin = 15;

    public CoinView coinView;

    public GameObject curUiObj;

    public void StringToGameData(string _data)
    {
        // Parses "key,value|" pairs, writes each to PlayerPrefs and saves. For example,
        // "Score,120|AdOff,1|" sets Score=120 and AdOff=1. A null string is logged and PlayerPrefs
        // is left untouched.
        data = _data;

        if (data == null)
        {
            Debug.Log("data is Empty");

            return;
        }

        bool commaChk = false;
        string tempKey = null;
        string tempValue = null;

        parseData = null;
        parseData = new Dictionary<string, int>();

        for (int i = 0; i < data.Length; i++)
        {
            // Characters before a pair's first comma build the key and later ones build the value;
            // commas themselves are dropped. Only a '|' commits a pair, so each pair must end with
            // one.
            if (data[i] != '|')
            {
                if (data[i] == ',')
                    commaChk = true;
                else
                {
                    if (commaChk == false)
                        tempKey += data[i];
                    else
                        tempValue += data[i];
                }
            }
            else
            {
                // The value must parse as an int and keys must not repeat within the string, since
                // int.Parse and Dictionary.Add throw otherwise.
                int tempValueInt = int.Parse(tempValue);
                parseData.Add(tempKey, tempValueInt);

                commaChk = false;
                tempKey = null;
                tempValue = null;
            }
        }

        // Dictionary Keys and Values enumerate in the same order, so index i pairs each key with
        // its own value.
        string[] tempKeyArr = new string[parseData.Count];
        int[] tempValueArr = new int[parseData.Count];
        parseData.Keys.CopyTo(tempKeyArr, 0);
        parseData.Values.CopyTo(tempValueArr, 0);

        for (int i = 0; i < parseData.Count; i++)
        {
            PlayerPrefs.SetInt(tempKeyArr[i], tempValueArr[i]);
        }

        PlayerPrefs.Save();
    }

    public void DataReset()
    {
        // Erases every PlayerPrefs key, including coins, settings and progress, and writes the
        // change to disk.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only key presence is recorded for stages, hints and AdOff (always written as 1). Score keeps
    /// its real value and FirstStart is always written as 3.
    /// </summary>
    public string GameDataToString()
    {
        parseData = null;
        parseData = new Dictionary<string, int>();

        data = null;

        string[] mapDataKeyArr = new string[mapData.Count];
        MapData[] mapDataValArr = new MapData[mapData.Count];
        mapData.Keys.CopyTo(mapDataKeyArr, 0);
        mapData.Values.CopyTo(mapDataValArr, 0);

        // Records each loaded map key, and its "_Hint" variant, only when PlayerPrefs has that
        // key. With one played map K, its hint opened and Score 300, the result is
        // "K,1|K_Hint,1|Score,300|" in parseData's enumeration order.
        for (int i = 0; i < mapData.Count; i++)
        {
            if (PlayerPrefs.HasKey(mapDataKeyArr[i]))
            {
                parseData.Add(mapDataKeyArr[i], 1);
            }

            if (PlayerPrefs.HasKey(mapDataKeyArr[i] + "_Hint"))
            {
                parseData.Add(mapDataKeyArr[i] + "_Hint", 1);
            }
        }

        // Score is added even when unset, since GetInt then returns 0, so the result holds at
        // least one pair and data is not null here.
        parseData.Add("Score", PlayerPrefs.GetInt("Score"));

        if (PlayerPrefs.HasKey("AdOff"))
        {
            parseData.Add("AdOff", 1);
        }

        if (PlayerPrefs.HasKey("FirstStart"))
        {
            parseData.Add("FirstStart", 3);
        }

        DataBoxing();

        return data;
    }

    void DataBoxing()
    {
        // Appends "key,value|" per entry, the same format StringToGameData reads; if parseData is
        // empty, data stays null.
        data = null;

        string[] dicDataKeyArr = new string[parseData.Count];
        int[] dicDataValArr = new int[parseData.Count];

        string tempValue = null;

        parseData.Keys.CopyTo(dicDataKeyArr, 0);
        parseData.Values.CopyTo(dicDataValArr, 0);

        for (int i = 0; i < parseData.Count; i++)
        {
            tempValue = dicDataValArr[i].ToString();
            data += dicDataKeyArr[i] + "," + tempValue + "|";
        }
    }

    public const int adActiveTime = 3; //ad active time
    public int adTimeCount = 590;
    /// <summary>
    /// CoinView.PlusCoinAni compares a coin amount against these four values exactly to choose its
    /// pop-up prefab.
    /// </summary>
    public const int adViewCoin = 5;
    public const int addCoin1 = 40;
    public const int addCoin2 = 120;
    public const int addCoin3 = 350;

    public const int firstRatePopupOnNum = 25;
    public const int secondRatePopupOnNum = 150;

    public const int adViewMinTime = 100;
    public const int adViewMaxTime = 600;

    public const int adViewMinClearCount = 4;
    public const int adViewMaxClearCount = 6;

    public int adClearCount;

    /// <summary>
    /// Score thresholds rise from level1Score to level10Score.
    /// </summary>
    public const int level1Score = 1;
    public const int level2Score = 500;
    public const int level3Score = 2000;
    public const int level4Score = 5000;
    public const int level5Score = 10000;
    public const int level6Score = 15000;
    public const int level7Score = 20000;
    public const int level8Score = 25000;
    public const int level9Score = 30000;
    public const int level10Score = 37000;
}

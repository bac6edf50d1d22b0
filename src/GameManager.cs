/*
 * Runs one puzzle stage: pixels from a texture atlas become a grid of tiles, and the player drags
 * one path from a fixed start tile through neighbouring active tiles until every active tile is
 * crossed. Start loads stage data, builds the grid, launches the per-frame TouchController loop
 * and preloads the List scene, while noTouchPanel blocks input until the intro and the replay of
 * saved progress finish. The path lives in the parallel lists posList, dirSet and pointerList,
 * which PositionChange extends and RemovePointerList shrinks one step at a time. Saved progress
 * and hints are digit strings of DIRECTION values, replayed through those same step methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds all stage state on one component. Tiles, pointers and the start marker are parented under
/// gameBoard, so panning and pinching gameBoard moves and scales them together.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameUIManager gameUIManager;
    public GameObject startTilePref;
    /// <summary>
    /// Marker instance created over the start tile by TileSettingStart and hidden again by
    /// GameClear.
    /// </summary>
    GameObject startTileObj;

    public GameObject tileObj;

    /// <summary>
    /// Indexed [x, y], with x from 0 to width - 1 left to right and y from 0 to height - 1 upward,
    /// since TileSettingStart places tile (i, j) at i * tileWidth across and j * tileHeight up.
    /// Start sizes it only after MapDataLoad has set width and height.
    /// </summary>
    public GameObject[,] tileObjSet;
    /// <summary>
    /// Same indexing as tileObjSet; holds the TileInfo of each tile object, whose flags the path
    /// logic reads and changes.
    /// </summary>
    public TileInfo[,] tileInfoSet;

    /// <summary>
    /// The underlying values START 0, LEFT 1, RIGHT 2, UP 3 and DOWN 4 are the digits DataSave
    /// writes and the replay loops read back. UP means y + 1 and DOWN means y - 1, matching the
    /// grid indexing.
    /// </summary>
    public enum DIRECTION
    {
        START, LEFT, RIGHT, UP, DOWN
    }

    /// <summary>
    /// Grid coordinate pair. A fresh instance is made for each step, so callers test equality with
    /// posCheck rather than by reference.
    /// </summary>
    public class PosSet
    {
        public int xPos;
        public int yPos;
        public PosSet(int x, int y)
        {
            this.xPos = x;
            this.yPos = y;
        }

        /// <summary>
        /// Returns true when the given coordinates differ from this one, so callers write
        /// posCheck(...) == false to mean the same tile.
        /// </summary>
        public bool posCheck(int x, int y)
        {
            if (x != this.xPos || y != this.yPos)
            {
                return true;
            }
            return false;
        }
    }

    Texture2D source;

    /// <summary>
    /// One sampled atlas colour per tile, filled by TileSettingStart.
    /// </summary>
    public Color[,] colorSet;

    /// <summary>
    /// dirSet, posList and pointerList are parallel: entry i holds the tile at step i of the player
    /// path, the direction taken to enter it (START for the first) and the pointer object drawn on
    /// it. Every add and remove keeps all three counts equal.
    /// </summary>
    public List<DIRECTION> dirSet = new List<DIRECTION>();
    public List<PosSet> posList = new List<PosSet>();
    public List<GameObject> pointerList = new List<GameObject>();

    public GameObject gameParent;
    public GameObject gamePanel;
    public GameObject gameBoard;
    /// <summary>
    /// Stage id. MapDataLoad overwrites it from DataBase.curStage. It names the PlayerPrefs entry
    /// "Save_" + key for progress, and the entry named by key itself for the cleared flag.
    /// </summary>
    public int key;
    public string imageName;
    /// <summary>
    /// Top-left corner and size, in atlas pixels, of the region sampled for this stage; MapDataLoad
    /// sets them.
    /// </summary>
    public int xPos;
    public int yPos;
    public int width;
    public int height;

    /// <summary>
    /// Dead zone, in screen pixels of change in finger distance, that a pinch must pass before
    /// zooming starts.
    /// </summary>
    private float zoomSensitivity = 200f;
    /// <summary>
    /// Time in seconds. On mobile, a tap on an earlier path tile that is released within this time
    /// cuts the path back to that tile.
    /// </summary>
    private float cancelTimer = 0.3f;

    /// <summary>
    /// Solution path as digit characters, in the same DIRECTION encoding as saved progress;
    /// HintRoutine reads it.
    /// </summary>
    public char[] hintArr;
    /// <summary>
    /// Start tile of every path. The replay loops begin here, and TouchStart begins a new path only
    /// on this tile.
    /// </summary>
    public int startX;
    public int startY;

    public GameObject pointerObj;

    public Sprite pointerStartSpr;

    public Sprite pointerChangeUpSpr;
    public Sprite pointerChangeDownSpr;
    public Sprite pointerChangeLeftSpr;
    public Sprite pointerChangeRightSpr;

    public Sprite pointerUpSpr;
    public Sprite pointerDownSpr;
    public Sprite pointerLeftSpr;
    public Sprite pointerRightSpr;

    public List<GameObject> dragList = new List<GameObject>();
    /// <summary>
    /// Handle of the current DragOn coroutine. DragOn replaces it every frame, and DragStart and
    /// DragEnd stop it.
    /// </summary>
    Coroutine DragFunc;

    /// <summary>
    /// Board position minus the pointer's world position at drag start, so DragOn can keep the
    /// grabbed point of the board under the pointer.
    /// </summary>
    Vector3 offset;
    /// <summary>
    /// Finger separation in pixels used as the pinch reference. DragStart sets it and DragOn
    /// updates it while zooming.
    /// </summary>
    float distance;

    /// <summary>
    /// Board scale when the current drag began; DragOn measures scale change relative to it.
    /// </summary>
    float oldScale;

    /// <summary>
    /// Set once a pinch passes the dead zone. DragEnd clears it, so each new pinch must pass the
    /// dead zone again.
    /// </summary>
    bool zoomOn;

    /// <summary>
    /// Number of fingers DragStart counted, 1 or 2. DragOn zooms only when it is 2 and two touches
    /// are still down.
    /// </summary>
    int curTouchCount;

    /// <summary>
    /// touchOn is true while a path is being drawn and dragOn while the board is being dragged.
    /// multiTouch blocks path drawing until every finger has lifted.
    /// </summary>
    bool touchOn;
    bool dragOn;
    bool multiTouch;

    /// <summary>
    /// cancelReady arms a tap-to-truncate that is settled on release, and cancelTime measures how
    /// long that press lasts; see TouchController.
    /// </summary>
    bool cancelReady;
    float cancelTime;

    public int testMapSize = 10;

    Color baseColor = Color.clear;

    /// <summary>
    /// Handle of the newest TouchController copy, which restarts itself every frame.
    /// </summary>
    Coroutine controlType;

    /// <summary>
    /// Stage record and hint record fetched from DataBase by MapDataLoad.
    /// </summary>
    DataBase.MapData mapData;
    DataBase.HintData hintData;

    //카메라의 min 오브젝트 transform
    public Transform minPos;
    //카메라의 max 오브젝트 transform
    public Transform maxPos;

    //시야각 최소 값 변수
    public Transform viewMinObj;
    //시야각 최대 값 변수
    public Transform viewMaxObj;

    /// <summary>
    /// World-space bounds computed in TouchStart. When the pointer passes them during drawing,
    /// GameBoardPosChange scrolls the board.
    /// </summary>
    Vector2 viewMinPos;
    Vector2 viewMaxPos;

    /// <summary>
    /// List scene load started in Start with activation held back; GoList releases it.
    /// </summary>
    private AsyncOperation listSceneAsyncFunc;

    /// <summary>
    /// Non-null while HintRoutine runs, so GetHint cannot start a second copy.
    /// </summary>
    Coroutine hintCoroutine;

    /// <summary>
    /// Hint path, kept in parallel lists like the player path, but built without tile checks and
    /// drawn on separate pointer objects.
    /// </summary>
    private List<DIRECTION> hintDirSet = new List<DIRECTION>();
    private List<PosSet> hintPosList = new List<PosSet>();
    private List<GameObject> hintPointerList = new List<GameObject>();

    public Sprite hintLineSpr;
    public Sprite hintCurveSpr;
    public Sprite hintEndSpr;
    public Sprite hintStartSpr;

    /// <summary>
    /// Number of solution steps the running hint should show and apply.
    /// </summary>
    int hintNum;

    /// <summary>
    /// End of the displayed hint path. It is kept across GetHint calls so that a later, longer hint
    /// continues from here.
    /// </summary>
    int curHintPosX;
    int curHintPosY;

    public ScoreBoard scoreBoard1;
    public ScoreBoard scoreBoard2;

    /// <summary>
    /// Total score stored before this stage. The displayed and saved score is this value plus the
    /// path length.
    /// </summary>
    int curScore;

    /// <summary>
    /// Start sets this to false when the stage was already cleared, which freezes the score boards.
    /// GameClear also adds score only on the first clear.
    /// </summary>
    public bool updateScore = true;

    public StarAnimation smallStarAnimation;
    public StarAnimation bigStarAnimation;

    public Transform eftObj;
    public ParticleSystem eftParticleSystem;

    public GameObject adBlockPanel;

    public Sprite[] tileSprSet1;
    public Sprite[] tileSprSet2;
    public Sprite[] tileSprSet3;
    public Sprite[] tileSprSet4;
    public Sprite[] tileSprSet5;
    /// <summary>
    /// One of the five sets, chosen at random by TileImgSetting; the pointer sprites are copied
    /// from it.
    /// </summary>
    private Sprite[] myTileSprSet;

    public GameObject zoomTutorialObj;

    /// <summary>
    /// Silences the tile sound in DrawDragTile while saved progress or a hint is being replayed.
    /// </summary>
    private bool noTileSound;

    public OptionManager optionManager;

    public GameObject tutorialPointerObj;

    public GameObject startEventCancelBtn;

    /// <summary>
    /// Holds StartTileEvent at first and then the DataLoad it chains to, so StartEventCancelBtn
    /// stops whichever phase is running.
    /// </summary>
    public Coroutine StartEventRoutine;

    /// <summary>
    /// Coroutine that sets up the stage in order. Input is blocked and the tile sprite set is
    /// picked first. Stage data is loaded before the grids are sized, and the grid is built before
    /// the touch loop starts. Frame waits spread the work, and the List scene load begins only
    /// after two more frames.
    /// </summary>
    private IEnumerator Start()
    {
        // While noTouchPanel is active, TouchStart and DragStart return at once. DataLoad or
        // StartEventCancelBtn hides it when the intro ends.
        gameUIManager.noTouchPanel.SetActive(true);
        startEventCancelBtn.SetActive(true);
        AdBlockPanelSet();

        TileImgSetting();

        // Waits one frame, and one more only if the DataBase instance is still null; there is no
        // further retry.
        yield return null;
        if(DataBase.GetInstance == null)
        {
            yield return null;
        }
        SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_Game);

        MapDataLoad();

        // The arrays are sized here because width and height come from the stage data just loaded.
        colorSet = new Color[width, height];

        tileObjSet = new GameObject[width, height];
        tileInfoSet = new TileInfo[width, height];

        pointerList.Clear();

        // Builds every tile and starts the intro coroutine, which later chains to DataLoad.
        TileSettingStart();
        
        // Runs alongside the intro; touches do nothing while noTouchPanel is up.
        controlType = StartCoroutine(TouchController());

        // On the first clear, GameClear stores a PlayerPrefs entry named by the stage key. Its
        // presence here means a replay, so the score stays frozen.
        if(PlayerPrefs.HasKey(key.ToString()))
        {
            updateScore = false;
        }

        curScore = PlayerPrefs.GetInt("Score");

        // Two frame waits happen before the List scene load starts.
        yield return null;

        yield return null;
        listSceneAsyncFunc = SceneManager.LoadSceneAsync("List");
        // The scene loads in the background but is not activated until GoList sets this back to
        // true.
        listSceneAsyncFunc.allowSceneActivation = false;

        // Shown once, for boards 15 or more tiles wide; the stored flag keeps it from showing
        // again.
        if(width >= 15 && !PlayerPrefs.HasKey("ZoomTutorial"))
        {
            PlayerPrefs.SetInt("ZoomTutorial", 1);
            zoomTutorialObj.SetActive(true);
        }

        // Shown only for this stage key while FirstStart is 2. Both branches set FirstStart to 3,
        // so the pointer cannot appear on a later visit.
        if(key == 1005 && PlayerPrefs.GetInt("FirstStart") == 2)
        {
            tutorialPointerObj.SetActive(true);
            PlayerPrefs.SetInt("FirstStart", 3);
        }
        else
        {
            PlayerPrefs.SetInt("FirstStart", 3);
        }
    }

    /// <summary>
    /// Reads one frame of input, then yields and starts a fresh copy of itself, so it acts as a
    /// per-frame loop. On Android and iPhone, a single finger is read through the mouse-button
    /// calls, which Unity fills from the first touch; more fingers are read through Input.GetTouch.
    /// Only Android, iPhone and the Windows editor are handled, so other platforms read no input
    /// here.
    /// </summary>
    private IEnumerator TouchController()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Counts press time for an armed cancel tap, and stops counting once it reaches
            // cancelTimer.
            if(cancelReady && cancelTime < cancelTimer)
            {
                cancelTime += Time.deltaTime;
            }
            // Single-finger case: a press begins a path, holding extends it, and lifting releases
            // everything.
            if(Input.GetMouseButton(0) && Input.touchCount < 2)
            {
                if(Input.GetMouseButtonDown(0))
                {
                    // multiTouch stays true after a pan or pinch until all fingers lift, so a
                    // remaining finger cannot start a path.
                    if(!multiTouch && !touchOn)
                    {
                        TouchStart();
                    }
                }
                else if(Input.GetMouseButton(0) && touchOn && !multiTouch)
                {
                    PosChange();
                }
                else if(Input.GetMouseButtonUp(0))
                {
                    multiTouch = false;
                    if(touchOn)
                    {
                        touchOn = false;
                        TouchEnd();
                    }
                    if(dragOn)
                    {
                        dragOn = false;
                        DragEnd();
                    }
                }
                // A second finger landing while the first is held ends drawing and the current
                // drag.
                if(Input.touchCount > 1)
                {
                    if(touchOn)
                    {
                        TouchEnd();
                        touchOn = false;
                    }
                    dragOn = false;
                    DragEnd();
                }
            }
            else if(Input.touchCount == 0)
            {
                multiTouch = false;
                if(touchOn)
                {
                    touchOn = false;
                    TouchEnd();
                }
                if(dragOn)
                {
                    dragOn = false;
                    DragEnd();
                }
                if(cancelReady)
                {
                    if(cancelTime < cancelTimer)
                    {
                        RemoveCancelPos(Input.mousePosition);
                    }
                    cancelReady = false;
                    cancelTime = 0;
                }
                
            }
            else
            {
                if(Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began && !touchOn)
                {
                    if(!multiTouch)
                    {
                        TouchStart();
                    }
                }
                else if(Input.touchCount == 1 && touchOn && !multiTouch)
                {
                    PosChange();
                }
                else if(Input.touchCount == 2 && Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    if(touchOn)
                    {
                        TouchEnd();
                        touchOn = false;
                    }
                    dragOn = false;
                    DragEnd();
                    if(!dragOn)
                    {
                        DragStart();
                    }
                    multiTouch = true;
                }
                else if(Input.touchCount == 2 && (Input.GetTouch(1).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Ended))
                {
                    multiTouch = false;
                    if(touchOn)
                    {
                        touchOn = false;
                        TouchEnd();
                    }
                    if(dragOn)
                    {
                        dragOn = false;
                        DragEnd();
                    }
                }
                else if(Input.touchCount > 2)
                {
                    multiTouch = false;
                    if(touchOn)
                    {
                        touchOn = false;
                        TouchEnd();
                    }
                    if(dragOn)
                    {
                        dragOn = false;
                        DragEnd();
                    }
                }
            }

            //뒤로가기 기능 구현.
            if (Input.GetKeyDown(KeyCode.Escape) && (gameUIManager.noTouchPanel.activeSelf == false || gameUIManager.SuccessObj.activeSelf && gameUIManager.goListBtn.GetComponent<Button>().interactable))
            {
                if(DataBase.GetInstance.pupUpDelegate != null)
                {
                    // 델리게이트에 담겨있는 메소드를 실행하고.
                    DataBase.GetInstance.pupUpDelegate();

                    // 델리게이트를 비워준다.
                    DataBase.GetInstance.pupUpDelegate = null;
                }
                else if(optionManager.optionOn)
                {
                    optionManager.OptionOff();
                }
                else
                {
                    GoList();
                }
                
            }
        }
        else if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            if(Input.GetMouseButtonDown(0))
            {
                TouchStart();
            }
            else if(Input.GetMouseButton(0) && touchOn)
            {
                PosChange();
            }
            else if(Input.GetMouseButtonUp(0))
            {
                if(touchOn)
                {
                    TouchEnd();
                    touchOn = false;
                }
            }
            else if(Input.GetMouseButtonDown(1))
            {
                DragStart();
            }
            else if(Input.GetMouseButtonUp(1))
            {
                DragEnd();
            }
        }
        // A new copy runs one frame later, and controlType holds its handle.
        yield return null;
        controlType = StartCoroutine(TouchController());
    }


    /// <summary>
    /// Begins a pan or pinch. On mobile it records the reference finger distance and the current
    /// scale, then computes offset from the pointer and restarts the single DragOn loop. It does
    /// nothing while noTouchPanel is up, and clears dragOn in that case.
    /// </summary>
    void DragStart()
    {
        if(gameUIManager.noTouchPanel.activeSelf == true)
        {
            dragOn = false;
            return;
        }
        
        Vector3 screenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);

        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if(!dragOn)
            {
                dragOn = true;
            }
            Vector2 touch1;
            Vector2 touch2;
            // With one finger both points are the same, so distance is 0 and curTouchCount is 1.
            // This keeps DragOn in its pan branches.
            if(Input.GetMouseButton(0) && Input.touchCount < 2)
            {
                touch1 = Input.mousePosition;
                touch2 = Input.mousePosition;
                distance = Vector2.Distance(touch1, touch2);
                curTouchCount = 1;
            }
            else if(Input.touchCount > 1)
            {
                touch1 = Input.GetTouch(0).position;
                touch2 = Input.GetTouch(1).position;
                distance = Vector2.Distance(touch1, touch2);
                curTouchCount = 2;
            }
            else
            {
                touch1 = Input.mousePosition;
                touch2 = Input.mousePosition;
                distance = Vector2.Distance(touch1, touch2);
                curTouchCount = 1;
            }
            // DragOn measures scale change against this value.
            oldScale = gameBoard.transform.localScale.x;
        }

        // The board position minus the pointer's world point gives offset; DragOn adds it back to
        // the moving pointer.
        Vector3 dragObjPos = new Vector3(gameBoard.transform.position.x, gameBoard.transform.position.y, -10f);
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
        offset = dragObjPos - worldPos;

        // Stopping the old loop before starting a new one keeps exactly one DragOn running.
        if(DragFunc != null)
        {
            StopCoroutine(DragFunc);
            DragFunc = null;
        }
        if(DragFunc == null)
        {
            DragFunc = StartCoroutine(DragOn());
        }
    }

    /// <summary>
    /// Stops the drag loop and clears zoomOn, so a later pinch must pass the dead zone again. With
    /// no loop running, only zoomOn changes.
    /// </summary>
    void DragEnd()
    {
        zoomOn = false;
        if(DragFunc != null)
        {
            StopCoroutine(DragFunc);
            DragFunc = null;
        }
    }

    /// <summary>
    /// Moves or scales the board for one frame, yields, then starts a fresh copy of itself and
    /// stores its handle in DragFunc so DragEnd can stop it. Panning places the board at the
    /// pointer's world point plus offset, and pinching also changes the scale. When no branch
    /// matches, for example after the fingers lift, the copy ends without restarting.
    /// </summary>
    IEnumerator DragOn()
    {
        Vector3 curScreenPoint = Vector3.zero;

        float addDistance = 0;
        float newScale = 0;
        float plusScale = 0;

        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // One finger seen through the mouse button pans only.
            if(Input.GetMouseButton(0) && Input.touchCount < 2)
            {
                curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
                Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
                gameBoard.transform.position = curPosition;
            
                // Clamps the board so that its edges cannot be dragged inside the panel.
                MapPosCheck();

                yield return null;
                DragFunc = null;
                DragFunc = StartCoroutine(DragOn());
            }
            else if(Input.touchCount == 2 && curTouchCount == 2)
            {
                Vector2 pos1 = Input.GetTouch(0).position;
                Vector2 pos2 = Input.GetTouch(1).position;

                curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);

                float nextDistance = Vector2.Distance(pos1, pos2);
                float distanceCheck = nextDistance - distance;

                // Before zoomOn, a distance change within ±zoomSensitivity is ignored, and only
                // the part beyond it counts. Example: fingers 300 px apart move to 560 px, so
                // distanceCheck is 260. That is 60 beyond the 200 dead zone, giving addDistance 60
                // / 500 = 0.12 and setting zoomOn.
                if(!zoomOn)
                {
                    if(distanceCheck <= zoomSensitivity && distanceCheck >= -zoomSensitivity)
                    {
                        addDistance = 0;
                    }
                    else if(distanceCheck < -zoomSensitivity)
                    {
                        distanceCheck += zoomSensitivity;
                        addDistance = distanceCheck/500f;
                        zoomOn = true;
                    }
                    else
                    {
                        distanceCheck -= zoomSensitivity;
                        addDistance = distanceCheck/500f;
                        zoomOn = true;
                    }
                }
                else
                {
                    // After zoomOn, the full change since the last reference counts, at 500 px per
                    // unit of scale.
                    addDistance = (nextDistance - distance)/500f;
                }
                float gameBoardScale = gameBoard.transform.localScale.x;

                // Scale is kept between 1 and 3.
                newScale =  gameBoardScale + addDistance < 1f ? 1f : gameBoardScale + addDistance;

                newScale = newScale > 3f ? 3f : newScale;

                gameBoard.transform.localScale = new Vector3(newScale, newScale, 1f);

                // Relative growth since drag start. Example: oldScale 1 and newScale 1.5 give
                // plusScale 0.5, so the position uses offset * 1.5. This keeps the board point
                // grabbed at drag start under the pointer after scaling.
                plusScale = (newScale - oldScale) / oldScale;

                // The reference moves each frame while zooming, so changes are measured frame to
                // frame. At scale 1 the reference is kept, so pinching out from the minimum is
                // measured from the last stored distance.
                if(newScale != 1f && zoomOn)
                {
                    distance = nextDistance;
                }

                Vector3 newOffset = new Vector3(offset.x * plusScale, offset.y * plusScale, 0);
                
                Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset + newOffset;
                gameBoard.transform.position = curPosition;

                MapPosCheck();

                yield return null;
                DragFunc = null;
                DragFunc = StartCoroutine(DragOn());
            }
            else if(Input.touchCount == 1)
            {
                curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
                Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
                gameBoard.transform.position = curPosition;
            
                MapPosCheck();

                yield return null;
                DragFunc = null;
                DragFunc = StartCoroutine(DragOn());
            }
        }
    }
    /// <summary>
    /// Clamps gameBoard's local position on each axis to ±(scale - 1) / 2, and a clamped axis also
    /// resets z to 0. Example: at scale 3 the board may move up to 1 either way. At scale 1 the
    /// limit is 0, so the unzoomed board stays centred.
    /// </summary>
    public void MapPosCheck()
    {
        // gameBoard가 .5만큼 움직였을때가 패널의 가장자리 & 즉 .5만큼 val로 count주면된다.
        float scale = gameBoard.transform.localScale.x;
        float val = (scale - 1f) / 2f;

        if(gameBoard.transform.localPosition.x > val)
        {
            gameBoard.transform.localPosition = new Vector3(val, gameBoard.transform.localPosition.y, 0);
        }
        if(gameBoard.transform.localPosition.x < -val)
        {
            gameBoard.transform.localPosition = new Vector3(-val, gameBoard.transform.localPosition.y, 0);
        }
        if(gameBoard.transform.localPosition.y > val)
        {
            gameBoard.transform.localPosition = new Vector3(gameBoard.transform.localPosition.x, val, 0);
        }
        if(gameBoard.transform.localPosition.y < -val)
        {
            gameBoard.transform.localPosition = new Vector3(gameBoard.transform.localPosition.x, -val, 0);
        }
    }



    /// <summary>
    /// Decides what a new press means. Presses are ignored while input is blocked or when over UI;
    /// otherwise a raycast of up to 100 units looks for a tile on layer 8. With no path, only the
    /// active start tile begins drawing, and a press elsewhere on a zoomed board starts a pan. A
    /// press on the path's end tile continues drawing. On any other tile, the editor truncates the
    /// path at once, while mobile starts a pan and arms a cancel tap if that tile is on the path.
    /// </summary>
    void TouchStart()
    {
        if(gameUIManager.noTouchPanel.activeSelf == true)
        {
            return;
        }
        
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Touch id 0 checks the first finger against UI; in the editor, id -1 checks the
            // mouse.
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }
        }
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(-1))
            {
                return;
            }
        }
        RaycastHit hit;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if(Physics.Raycast(ray, out hit, 100f))
        {
            if(hit.transform.gameObject.layer == 8) // 박스를 찾아냄
            {
                PosSet curPos = hit.transform.gameObject.GetComponent<TileInfo>().PostMyPosition();
                if(posList.Count == 0)
                {
                    if(tileInfoSet[curPos.xPos, curPos.yPos].active && curPos.xPos == startX && curPos.yPos == startY)
                    {
                        touchOn = true;
                        PosChange();
                    }
                    else
                    {
                        // At scale 1 the board cannot move, so a press off the start tile does
                        // nothing there.
                        if(gameBoard.transform.localScale.x > 1f)
                        {
                            touchOn = false;
                            DragEnd();
                            if(dragOn == false)
                            {
                                DragStart();
                            }
                            // multiTouch keeps this finger from drawing until it lifts.
                            multiTouch = true;
                        }
                    }
                }
                else if(posList[posList.Count - 1].posCheck(curPos.xPos, curPos.yPos) == false)
                {
                    touchOn = true;
                    PosChange();

                }
                else if(Application.platform == RuntimePlatform.WindowsEditor)
                {
                    RemoveCancel();
                }
                else
                {
                    touchOn = false;
                    DragEnd();
                    if(dragOn == false)
                    {
                        DragStart();
                    }
                    multiTouch = true;
                    for (int i = 0; i < posList.Count; i++)
                    {
                        if(posList[i].posCheck(curPos.xPos, curPos.yPos) == false)
                        {
                            cancelReady = true;
                            break;
                        }
                    }
                }
            }
        }
        // The positions of viewMinObj and viewMaxObj are read as screen coordinates and turned
        // into world bounds for GameBoardPosChange. They are refreshed on every press, whether or
        // not the ray hit a tile.
        viewMinPos = Camera.main.ScreenToWorldPoint(viewMinObj.position);
        viewMaxPos = Camera.main.ScreenToWorldPoint(viewMaxObj.position);
    }

    /// <summary>
    /// Cuts the path back so the tapped tile, at the given screen position, becomes its end. UI
    /// presses, misses, an empty path and a tap on the current end tile change nothing. The code
    /// finds the first path index i holding the tile and pops entries until i + 1 remain. Example:
    /// a 6-tile path tapped on index 2 loses indices 5, 4 and 3 and ends on the tapped tile.
    /// Tapping the start tile at index 0 pops down to one entry and then removes the start too,
    /// clearing the path.
    /// </summary>
    public void RemoveCancelPos(Vector3 mousePos)
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(-1))
            {
                return;
            }
        }
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(-1))
            {
                return;
            }
        }
        RaycastHit hit;

        Ray ray = Camera.main.ScreenPointToRay(mousePos);

        if(Physics.Raycast(ray, out hit, 100f))
        {
            if(hit.transform.gameObject.layer == 8) // 박스를 찾아냄
            {
                PosSet curPos = hit.transform.gameObject.GetComponent<TileInfo>().PostMyPosition();
                if(posList.Count == 0)
                {
                    return;
                }
                else if(posList[posList.Count - 1].posCheck(curPos.xPos, curPos.yPos) == false)
                {
                    // 이전 포지션이랑 같은곳에 마우스가 존재.
                    return;
                }
                for (int i = 0; i < posList.Count; i++)
                {   
                    if(posList[i].posCheck(curPos.xPos, curPos.yPos) == false)
                    {
                        for (int j = posList.Count - 1; j > i; j--)
                        {
                            RemovePointerList();
                        }
                        if(posList.Count == 1)
                        {
                            // RemovePointerList never removes the START entry, so the last tile is
                            // undone here: its ClossNum increment is reversed and all three lists
                            // are emptied.
                            tileInfoSet[posList[0].xPos, posList[0].yPos].ClossNum--;
                            posList.Clear();
                            dirSet.Clear();
                            Destroy(pointerList[0]);
                            pointerList.Clear();
                        }
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Performs the same truncation as RemoveCancelPos at the current pointer position; the editor
    /// branch of TouchStart calls it directly on press.
    /// </summary>
    public void RemoveCancel()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(-1))
            {
                return;
            }
        }
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(-1))
            {
                return;
            }
        }
        RaycastHit hit;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if(Physics.Raycast(ray, out hit, 100f))
        {
            if(hit.transform.gameObject.layer == 8) // 박스를 찾아냄
            {
                PosSet curPos = hit.transform.gameObject.GetComponent<TileInfo>().PostMyPosition();
                if(posList.Count == 0)
                {
                    return;
                }
                else if(posList[posList.Count - 1].posCheck(curPos.xPos, curPos.yPos) == false)
                {
                    // 이전 포지션이랑 같은곳에 마우스가 존재.
                    return;
                }
                for (int i = 0; i < posList.Count; i++)
                {   
                    if(posList[i].posCheck(curPos.xPos, curPos.yPos) == false)
                    {
                        for (int j = posList.Count - 1; j > i; j--)
                        {
                            RemovePointerList();
                        }
                        if(posList.Count == 1)
                        {
                            tileInfoSet[posList[0].xPos, posList[0].yPos].ClossNum--;
                            posList.Clear();
                            dirSet.Clear();
                            Destroy(pointerList[0]);
                            pointerList.Clear();
                        }
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Finishes a stroke: it stops the particle trail, discards a path that never left the start
    /// tile, saves progress and checks for a clear. It runs whenever drawing stops, including when
    /// a second finger lands.
    /// </summary>
    public void TouchEnd()
    {
        if(eftParticleSystem.emission.enabled)
        {
            ParticleSystem.EmissionModule em = eftParticleSystem.emission;
            em.enabled = false;
        }

        // A single tap on the start tile would otherwise leave a one-tile path, so the ClossNum
        // increment from PosChange is undone.
        if(posList.Count == 1)
        {
           tileInfoSet[posList[0].xPos, posList[0].yPos].ClossNum--;
           posList.Clear();
           dirSet.Clear();
           Destroy(pointerList[0]);
           pointerList.Clear();
        }
        // Saving comes before the clear check, and GameClear deletes the save again if the board
        // is complete.
        DataSave();
        GameClearCheck();
    }

    /// <summary>
    /// Extends or shortens the path toward the pointer. It moves the particle effect to the
    /// pointer, turns emission on, then raycasts. Over a tile, it starts the path there if the path
    /// is empty and the tile is active, or otherwise steps once toward the tile. It then
    /// auto-scrolls a zoomed board.
    /// </summary>
    public void PosChange() // 상하좌우 4곳 탐색해서 있을시 ->> PositionChange
    {
        eftObj.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if(!eftParticleSystem.emission.enabled)
        {
            ParticleSystem.EmissionModule em = eftParticleSystem.emission;
            em.enabled = true;
        }

        
        RaycastHit hit;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if(Physics.Raycast(ray, out hit, 100f))
        {
            if(hit.transform.gameObject.layer == 8) // 박스를 찾아냄
            {
                PosSet curPos = hit.transform.gameObject.GetComponent<TileInfo>().PostMyPosition();
                if(posList.Count == 0) // 이곳이 처음,
                {
                    // Only activity is checked here; TouchStart already required the start tile
                    // before setting touchOn.
                    if(tileInfoSet[curPos.xPos, curPos.yPos].active)
                    {
                        tileInfoSet[curPos.xPos, curPos.yPos].ClossNum++;
                        posList.Clear();
                        dirSet.Clear();
                        posList.Add(curPos);
                        dirSet.Add(DIRECTION.START);
                        DrawDragTile(curPos.xPos, curPos.yPos);
                    }
                }
                else if(posList[posList.Count - 1].posCheck(curPos.xPos, curPos.yPos))
                {
                    // 처음 클릭한곳과 마우스가 있는 곳이 다르면 포지션 변경
                    PositionChange(curPos);
                }
                GameBoardPosChange();

                return;
            }

            // Reached when the ray hits a collider that is not on layer 8. The pointer is then
            // compared with the edges of the path's end tile, half a tile either side of its
            // centre. Each edge the pointer is past, within the grid, calls PositionChange with
            // the neighbour on that side.
            GameBoardPosChange();
            
            PosSet nowPos = posList[posList.Count - 1];
            GameObject nowPosObj =  tileObjSet[nowPos.xPos, nowPos.yPos];

            // 타일의 절반
            float tileHalf = (nowPosObj.transform.lossyScale.x) * 0.5f;
            // tileHalf is half the tile's world width, taken from its lossyScale.
            Vector3 nowPosObjPos = nowPosObj.transform.position;
            
            Vector3 curMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            
            if(curMousePos.x > nowPosObjPos.x + tileHalf && nowPos.xPos < width - 1)
            {
                PositionChange(new PosSet(nowPos.xPos + 1, nowPos.yPos));
            }
            if(curMousePos.x < nowPosObjPos.x - tileHalf && nowPos.xPos > 0)
            {
                PositionChange(new PosSet(nowPos.xPos - 1, nowPos.yPos));
            }

            if(curMousePos.y > nowPosObjPos.y + tileHalf && nowPos.yPos < height - 1)
            {
                PositionChange(new PosSet(nowPos.xPos,   nowPos.yPos + 1));
            }
            if(curMousePos.y < nowPosObjPos.y - tileHalf && nowPos.yPos > 0)
            {
                PositionChange(new PosSet(nowPos.xPos,   nowPos.yPos - 1));
            }



        }
    }

    /// <summary>
    /// Moves the path end one tile toward _curPos, choosing x before y. Stepping straight back over
    /// the previous step pops the last entry through RemovePointerList instead. A forward step
    /// needs the target to be active and not fill, and needs the target's PossibleIn and the end
    /// tile's PossibleOut to allow that direction. On success, the touching side flags of both
    /// tiles are cleared, the target's ClossNum rises and all three lists grow by one. A refused
    /// step changes nothing. Indexes are not range-checked, so callers pass neighbours inside the
    /// grid.
    /// </summary>
    private void PositionChange(PosSet _curPos) //_curpos가 dirset을 계산해서 추가. 다름
    {
        PosSet lastPos = posList[posList.Count - 1];
        if(_curPos.xPos > lastPos.xPos)
        {
            PosSet _changePos = new PosSet(lastPos.xPos + 1, lastPos.yPos);
            // A last step of LEFT means going right would re-enter the previous tile, so that move
            // is undone rather than added.
            if(dirSet[dirSet.Count - 1] != DIRECTION.LEFT)
            {
                if( tileInfoSet[_changePos.xPos, _changePos.yPos].active && 
                    tileInfoSet[_changePos.xPos, _changePos.yPos].fill == false && 
                    tileInfoSet[_changePos.xPos, _changePos.yPos].PossibleIn(DIRECTION.RIGHT) &&
                    tileInfoSet[lastPos.xPos, lastPos.yPos].PossibleOut(DIRECTION.RIGHT))
                {
                    // RemovePointerList sets these side flags back to true on undo; every branch
                    // clears the matching pair.
                    tileInfoSet[_changePos.xPos, _changePos.yPos].leftOn = false;
                    tileInfoSet[lastPos.xPos, lastPos.yPos].rightOn = false;

                    tileInfoSet[_changePos.xPos, _changePos.yPos].ClossNum++;
                    posList.Add(_changePos);
                    dirSet.Add(DIRECTION.RIGHT);
                    DrawDragTile(_changePos.xPos, _changePos.yPos);
                }

            }
            else
            {
                RemovePointerList();
            }
        }
        else if(_curPos.xPos < lastPos.xPos)
        {
            PosSet _changePos = new PosSet(lastPos.xPos - 1, lastPos.yPos);
            // Example: with path (0,0) START, (1,0) RIGHT and the pointer back on (0,0), x
            // decreases and the last step is RIGHT, so (1,0) is popped.
            if(dirSet[dirSet.Count - 1] != DIRECTION.RIGHT)
            {
                if( tileInfoSet[_changePos.xPos, _changePos.yPos].active && 
                    tileInfoSet[_changePos.xPos, _changePos.yPos].fill == false && 
                    tileInfoSet[_changePos.xPos, _changePos.yPos].PossibleIn(DIRECTION.LEFT) &&
                    tileInfoSet[lastPos.xPos, lastPos.yPos].PossibleOut(DIRECTION.LEFT))
                {
                    tileInfoSet[_changePos.xPos, _changePos.yPos].ClossNum++;
                    tileInfoSet[_changePos.xPos, _changePos.yPos].rightOn = false;
                    tileInfoSet[lastPos.xPos, lastPos.yPos].leftOn = false;
                    posList.Add(_changePos);
                    dirSet.Add(DIRECTION.LEFT);
                    DrawDragTile(_changePos.xPos, _changePos.yPos);
                }
            }
            else
            {
                RemovePointerList();
            }
        }
        else if(_curPos.yPos > lastPos.yPos)
        {
            PosSet _changePos = new PosSet(lastPos.xPos, lastPos.yPos + 1);
            if(dirSet[dirSet.Count - 1] != DIRECTION.DOWN)
            {
                if( tileInfoSet[_changePos.xPos, _changePos.yPos].active && 
                    tileInfoSet[_changePos.xPos, _changePos.yPos].fill == false && 
                    tileInfoSet[_changePos.xPos, _changePos.yPos].PossibleIn(DIRECTION.UP) &&
                    tileInfoSet[lastPos.xPos, lastPos.yPos].PossibleOut(DIRECTION.UP))
                {
                    tileInfoSet[_changePos.xPos, _changePos.yPos].ClossNum++;
                    tileInfoSet[_changePos.xPos, _changePos.yPos].downOn = false;
                    tileInfoSet[lastPos.xPos, lastPos.yPos].upOn = false;
                    posList.Add(_changePos);
                    dirSet.Add(DIRECTION.UP);
                    DrawDragTile(_changePos.xPos, _changePos.yPos);
                }
            }
            else
            {
                RemovePointerList();
            }
        }
        else if(_curPos.yPos < lastPos.yPos)
        {
            PosSet _changePos = new PosSet(lastPos.xPos, lastPos.yPos - 1);
            if(dirSet[dirSet.Count - 1] != DIRECTION.UP)
            {
                if( tileInfoSet[_changePos.xPos, _changePos.yPos].active && 
                    tileInfoSet[_changePos.xPos, _changePos.yPos].fill == false && 
                    tileInfoSet[_changePos.xPos, _changePos.yPos].PossibleIn(DIRECTION.DOWN) &&
                    tileInfoSet[lastPos.xPos, lastPos.yPos].PossibleOut(DIRECTION.DOWN))
                {
                    tileInfoSet[_changePos.xPos, _changePos.yPos].ClossNum++;
                    tileInfoSet[_changePos.xPos, _changePos.yPos].upOn = false;
                    tileInfoSet[lastPos.xPos, lastPos.yPos].downOn = false;
                    posList.Add(_changePos);
                    dirSet.Add(DIRECTION.DOWN);
                    DrawDragTile(_changePos.xPos, _changePos.yPos);
                }
            }
            else
            {
                RemovePointerList();
            }
        }
    }
    /// <summary>
    /// Undoes the last step. The tile it came from is found by moving opposite to the stored
    /// direction, and the two side flags that PositionChange cleared are set back. The removed
    /// tile's ClossNum drops, and the last entry of all three lists is removed, with its pointer
    /// object destroyed. The score display refreshes a frame later.
    /// </summary>
    void RemovePointerList()
    {
        PosSet lastPos = posList[posList.Count - 1];

        PosSet changePos = null;

        if(dirSet[dirSet.Count - 1] == DIRECTION.LEFT)
        {
            changePos = new PosSet(lastPos.xPos + 1, lastPos.yPos);
            tileInfoSet[changePos.xPos, changePos.yPos].leftOn = true;
            tileInfoSet[lastPos.xPos, lastPos.yPos].rightOn = true;
        }

        else if(dirSet[dirSet.Count - 1] == DIRECTION.RIGHT)
        {
            changePos = new PosSet(lastPos.xPos - 1, lastPos.yPos);
            tileInfoSet[changePos.xPos, changePos.yPos].rightOn = true;
            tileInfoSet[lastPos.xPos, lastPos.yPos].leftOn = true;
        }

        else if(dirSet[dirSet.Count - 1] == DIRECTION.UP)
        {
            changePos = new PosSet(lastPos.xPos, lastPos.yPos - 1);
            tileInfoSet[changePos.xPos, changePos.yPos].upOn = true;
            tileInfoSet[lastPos.xPos, lastPos.yPos].downOn = true;
        }

        else if(dirSet[dirSet.Count - 1] == DIRECTION.DOWN)
        {
            changePos = new PosSet(lastPos.xPos, lastPos.yPos + 1);
            tileInfoSet[changePos.xPos, changePos.yPos].downOn = true;
            tileInfoSet[lastPos.xPos, lastPos.yPos].upOn = true;
        }
        else
        {
            // Nothing is removed for a START entry, so pop loops stop at one tile and callers
            // clear the start themselves.
            return;
        }

        tileInfoSet[lastPos.xPos, lastPos.yPos].ClossNum--;

        posList.RemoveAt(posList.Count - 1);
        dirSet.RemoveAt(dirSet.Count - 1);

        Destroy(pointerList[pointerList.Count - 1]);
        
        pointerList.RemoveAt(pointerList.Count - 1);

        StartCoroutine(ScoreSetting());
    }
    /// <summary>
    /// Clears the whole path by popping down to the start entry and then undoing the start by hand.
    /// An empty path is left unchanged.
    /// </summary>
    public void RemoveAllList()
    {
        for (int i = posList.Count - 1; i > 0; i--) {
            RemovePointerList();
        }
        if(posList.Count == 1)
        {
            tileInfoSet[posList[0].xPos, posList[0].yPos].ClossNum--;
            posList.Clear();
            dirSet.Clear();
            Destroy(pointerList[0]);
            pointerList.Clear();
        }
    }

    /// <summary>
    /// Creates the pointer for the entry just appended to posList and dirSet, so it must be called
    /// after those adds. It schedules a score refresh, plays the tile sound unless a replay is
    /// running, and picks the sprite from the previous and new step directions.
    /// </summary>
    void DrawDragTile(int x, int y)
    {
        StartCoroutine(ScoreSetting());
        if(!noTileSound)
        {
            SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_Game_TileTouch1);
        }

        // Each later pointer sits 0.001 further along -z, so the 10th sits at -3.010 from its tile
        // and no two pointers share a z value.
        float plusVal = posList.Count * 0.001f;

        // The first entry also clears pointerList, resets the rotation and uses the start sprite.
        if(posList.Count == 1) // 처음이라면
        {
            pointerList.Clear();
            pointerList.Add(Instantiate(pointerObj));

            pointerList[pointerList.Count - 1].transform.SetParent(gameBoard.transform);
            pointerList[pointerList.Count - 1].transform.localScale = tileObjSet[x, y].transform.localScale;
            pointerList[pointerList.Count - 1].transform.position = tileObjSet[x, y].transform.position + new Vector3(0, 0,-3 - plusVal);
            pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
            pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0, 0,0);
        }
        else
        {
            pointerList.Add(Instantiate(pointerObj));

            pointerList[pointerList.Count - 1].transform.SetParent(gameBoard.transform);
            pointerList[pointerList.Count - 1].transform.localScale = tileObjSet[x, y].transform.localScale;
            pointerList[pointerList.Count - 1].transform.position = tileObjSet[x, y].transform.position + new Vector3(0, 0,-3 - plusVal);

            // Straight runs keep the plain sprite of their direction. Turns from RIGHT to UP or
            // DOWN, and from DOWN to LEFT or RIGHT, use the Change sprites; other turns use the
            // plain sprite of the new direction. Reversals never arrive here because
            // PositionChange pops them.
            if(dirSet[dirSet.Count - 2] == DIRECTION.START)
            {
                if(dirSet[dirSet.Count - 1] == DIRECTION.LEFT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerLeftSpr;
                }
                else if(dirSet[dirSet.Count - 1] == DIRECTION.RIGHT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerRightSpr;
                }
                else if(dirSet[dirSet.Count - 1] == DIRECTION.UP)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerUpSpr;
                }
                else if(dirSet[dirSet.Count - 1] == DIRECTION.DOWN)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerDownSpr;
                }
            }
            else if(dirSet[dirSet.Count - 2] == DIRECTION.LEFT)
            {
                if(dirSet[dirSet.Count - 1] == DIRECTION.LEFT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerLeftSpr;
                }

                else if(dirSet[dirSet.Count - 1] == DIRECTION.UP)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerUpSpr;
                }

                else if(dirSet[dirSet.Count - 1] == DIRECTION.DOWN)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerDownSpr;
                }
            }
            else if(dirSet[dirSet.Count - 2] == DIRECTION.RIGHT)
            {
                if(dirSet[dirSet.Count - 1] == DIRECTION.RIGHT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerRightSpr;
                }

                else if(dirSet[dirSet.Count - 1] == DIRECTION.UP)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerChangeUpSpr;
                }

                else if(dirSet[dirSet.Count - 1] == DIRECTION.DOWN)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerChangeDownSpr;
                }
            }
            else if(dirSet[dirSet.Count - 2] == DIRECTION.UP)
            {
                if(dirSet[dirSet.Count - 1] == DIRECTION.UP)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerUpSpr;
                }

                else if(dirSet[dirSet.Count - 1] == DIRECTION.LEFT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerLeftSpr;
                }
                else if(dirSet[dirSet.Count - 1] == DIRECTION.RIGHT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerRightSpr;
                }
            }
            else if(dirSet[dirSet.Count - 2] == DIRECTION.DOWN)
            {
                if(dirSet[dirSet.Count - 1] == DIRECTION.DOWN)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerDownSpr;
                }

                else if(dirSet[dirSet.Count - 1] == DIRECTION.LEFT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerChangeLeftSpr;
                }
                else if(dirSet[dirSet.Count - 1] == DIRECTION.RIGHT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerChangeRightSpr;
                }
            }
        }
        
    }

    /// <summary>
    /// Auto-scrolls a zoomed board while a path exists and the pointer is beyond the bounds
    /// TouchStart stored. The board moves the opposite way at 1.5 world units per second. Example:
    /// at 60 frames per second each call moves 0.025 units, and a pointer left of viewMinPos.x
    /// shifts the board right, bringing its left part into view. MapPosCheck stops it at the
    /// board's edge.
    /// </summary>
    void GameBoardPosChange()
    {
        if(gameBoard.transform.localScale.x > 1f && posList.Count > 0)
        {
            Vector3 curMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            float moveVal = Time.deltaTime * 1.5f;
            //최소 x값보다 작을때
            if(curMousePos.x <= viewMinPos.x)
            {
                gameBoard.transform.position += new Vector3( moveVal, 0f, 0f);
                MapPosCheck();
            }
            //최대 x값보다 클때
            if(curMousePos.x >= viewMaxPos.x)
            {
                gameBoard.transform.position -= new Vector3( moveVal, 0f, 0f);
                MapPosCheck();
            }
            //최소 y값보다 작을떄
            if(curMousePos.y <= viewMinPos.y)
            {
                gameBoard.transform.position += new Vector3( 0, moveVal, 0f);
                MapPosCheck();
            }
            //최대 y값보다 클때
            if(curMousePos.y >= viewMaxPos.y)
            {
                gameBoard.transform.position -= new Vector3( 0, moveVal, 0f);
                MapPosCheck();
            }
        }
    }

    /// <summary>
    /// Stores the path as its DIRECTION values concatenated; for example, START, RIGHT, RIGHT, UP
    /// becomes "0223". An empty path leaves saveData null, which deletes the entry instead.
    /// </summary>
    void DataSave()
    {
        string saveData = null;
        for (int i = 0; i < dirSet.Count; i++) {
            saveData += ((int)dirSet[i]).ToString();
        }

        string saveDataPrefsName = "Save_" + key.ToString();

        if(saveData != null)
        {
            PlayerPrefs.SetString(saveDataPrefsName, saveData);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.DeleteKey(saveDataPrefsName);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Second phase of the intro. It replays saved progress one step per frame through the normal
    /// path methods, with the tile sound off, then unblocks input. PositionChange checks every step
    /// again. The coordinates advance on each character even if a step is refused, and any
    /// character other than 0 to 3 counts as DOWN.
    /// </summary>
    IEnumerator DataLoad()
    {
        noTileSound = true;
        string saveDataPrefsName = "Save_" + key.ToString();
        if(PlayerPrefs.HasKey(saveDataPrefsName))
        {
            char[] saveChar = PlayerPrefs.GetString(saveDataPrefsName).ToCharArray();

            // Clears any existing path first, so the replay starts from nothing.
            RemoveAllList();

            // The walk begins at the start tile, matching the leading 0 that DataSave writes for
            // the START entry.
            int curPosX = startX;
            int curPosY = startY;

            for (int i = 0; i < saveChar.Length; i++)
            {
                if(saveChar[i] == '0') // start
                {
                    tileInfoSet[curPosX, curPosY].ClossNum++;
                    posList.Clear();
                    dirSet.Clear();
                    posList.Add(new PosSet(curPosX, curPosY));
                    dirSet.Add(DIRECTION.START);
                    DrawDragTile(curPosX, curPosY);
                }
                else if(saveChar[i] == '1') // left
                {
                    curPosX = curPosX - 1;
                    PositionChange(new PosSet(curPosX, curPosY));
                }
                else if(saveChar[i] == '2') // right
                {
                    curPosX = curPosX + 1;
                    PositionChange(new PosSet(curPosX, curPosY));
                }
                else if(saveChar[i] == '3') // up
                {
                    curPosY = curPosY + 1;
                    PositionChange(new PosSet(curPosX, curPosY));
                }
                else // down
                {
                    curPosY = curPosY - 1;
                    PositionChange(new PosSet(curPosX, curPosY));
                }
                yield return null;
            }
            // Only from here on may TouchStart and DragStart act.
            gameUIManager.noTouchPanel.SetActive(false);

            startEventCancelBtn.SetActive(false);
            noTileSound = false;
            StartCoroutine(ScoreSetting());
        }
        else
        {
            gameUIManager.noTouchPanel.SetActive(false);
            startEventCancelBtn.SetActive(false);
            noTileSound = false;
        }
    }
        
    /// <summary>
    /// Waits one frame, then shows curScore plus the path length on both boards, unless the stage
    /// was already cleared. Example: curScore 120 and a 25-tile path show 145.
    /// </summary>
    IEnumerator ScoreSetting()
    {
        yield return null;
        if(updateScore)
        {
            scoreBoard1.NumChange(curScore + posList.Count);
            scoreBoard2.NumChange(curScore + posList.Count);
        }
    }
    /// <summary>
    /// The stage is clear when no active tile still has clossNum 0; the first such tile found
    /// returns early. Inactive tiles are skipped.
    /// </summary>
    void GameClearCheck()
    {
        for(int i = 0; i < width; i++)
        {
            for(int j = 0; j < height; j++)
            {
                if(tileInfoSet[i,j].active && (tileInfoSet[i,j].clossNum == 0))
                {
                    return;
                }
            }
        }
        GameClear();
    }

    /// <summary>
    /// Ends the stage. It blocks input, marks the chapter and deletes the progress save. On the
    /// first clear only, it marks the stage, adds the path length to the stored score, submits that
    /// score to the leaderboard and counts the clear. Example: a stored score of 120 and a 25-tile
    /// path save 145. The cloud save runs only with network access, the back key is pointed at
    /// GoList, and the clear animation starts.
    /// </summary>
    void GameClear()
    {
        gameUIManager.noTouchPanel.SetActive(true);

        // The chapter entry is created once and never overwritten.
        string chKey = DataBase.GetInstance.curChapter.ToString()+"_Ch";

        if(!PlayerPrefs.HasKey(chKey))
        {
            PlayerPrefs.SetInt(chKey, 1);
        }

        string saveDataPrefsName = "Save_" + key.ToString();
        PlayerPrefs.DeleteKey(saveDataPrefsName);
        PlayerPrefs.Save();

        // The stage's own PlayerPrefs entry is written only once, so replaying a cleared stage
        // adds no score and no clear count.
        if(!PlayerPrefs.HasKey(key.ToString()))
        {
            PlayerPrefs.SetInt(key.ToString(), 1);


            DataBase.GetInstance.curClearStage = key.ToString();
            
            PlayerPrefs.SetInt("Score", curScore + posList.Count);
            //GPGS 점수 저장.
            GPGSMng.GetInstance.LeaderBoardSaveScore(curScore + posList.Count);

            GameClearCount();
        }


        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            GPGSMng.GetInstance.SaveToCloud();
        }

        DataBase.GetInstance.adClearCount++;

        // Escape in TouchController runs this callback once, leaving for the List scene.
        DataBase.GetInstance.pupUpDelegate = GoList;

        startTileObj.SetActive(false);

        smallStarAnimation.EndingAniStart();
        bigStarAnimation.EndingAniStart();

        StartCoroutine(GameClearEventCoroutine());
        
    }

    /// <summary>
    /// Plays the clear animation. Hint pointers are destroyed, and the board tweens back to the
    /// centre and to scale 1. Path tiles then get ClearTileSetting in path order while their
    /// pointers are destroyed, 1, 2 or 3 tiles per 0.03 s step for widths up to 5, up to 10, and
    /// above. Example: a 225-tile path on a 15-wide board takes 75 steps, about 2.25 s. Finally the
    /// board shrinks to 0.6 and the success panel opens.
    /// </summary>
    IEnumerator GameClearEventCoroutine()
    {
        if(hintPointerList.Count != 0)
        {
            for (int i = 0; i < hintPointerList.Count; i++)
            {
                Destroy(hintPointerList[i]);
            }
        }
        yield return null;
        yield return null;

        // Kills running tweens so the new move and scale start from the current transform.
        gameBoard.transform.DOKill();
        
        gameBoard.transform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.6f);
        gameBoard.transform.DOScale(1f, 0.6f);
        int drawNum = 0;
        int xPos;
        int yPos;
        if(width <= 5)
        {
            for (drawNum = 0; drawNum < posList.Count; drawNum++)
            {
                xPos = posList[drawNum].xPos;
                yPos = posList[drawNum].yPos;

                tileInfoSet[xPos, yPos].ClearTileSetting();

                Destroy(pointerList[drawNum]);

                yield return new WaitForSeconds(0.03f);
            }
        }
        else if(width <= 10)
        {
            for (drawNum = 0; drawNum < posList.Count; drawNum+=2)
            {
                xPos = posList[drawNum].xPos;
                yPos = posList[drawNum].yPos;

                tileInfoSet[xPos, yPos].ClearTileSetting();
                
                Destroy(pointerList[drawNum]);

                // Guards the partner index on the last step when the path length is not a multiple
                // of the group size.
                if(drawNum + 1 < posList.Count)
                {
                    xPos = posList[drawNum + 1].xPos;
                    yPos = posList[drawNum + 1].yPos;

                    tileInfoSet[xPos, yPos].ClearTileSetting();
                    
                    Destroy(pointerList[drawNum + 1]);
                }
                yield return new WaitForSeconds(0.03f);
            }
        }
        else
        {
            for (drawNum = 0; drawNum < posList.Count; drawNum+=3)
            {
                xPos = posList[drawNum].xPos;
                yPos = posList[drawNum].yPos;

                tileInfoSet[xPos, yPos].ClearTileSetting();
                
                Destroy(pointerList[drawNum]);

                if(drawNum + 1 < posList.Count)
                {
                    xPos = posList[drawNum + 1].xPos;
                    yPos = posList[drawNum + 1].yPos;

                    tileInfoSet[xPos, yPos].ClearTileSetting();
                    
                    Destroy(pointerList[drawNum + 1]);
                }

                if(drawNum + 2 < posList.Count)
                {
                    xPos = posList[drawNum + 2].xPos;
                    yPos = posList[drawNum + 2].yPos;

                    tileInfoSet[xPos, yPos].ClearTileSetting();

                    Destroy(pointerList[drawNum + 2]);
                }
                yield return new WaitForSeconds(0.03f);
            }
        }

        gameBoard.transform.DOKill();
        gameBoard.transform.DOLocalMove(new Vector3(0f, 0.09f, 0f), 1f);
        gameBoard.transform.DOScale(0.6f, 1f);
        gameUIManager.SuccessPanelOn();
    }

    /// <summary>
    /// Fills the stage fields from DataBase. Without a current stage record, the inspector key
    /// selects one, which becomes the current stage. key is then reparsed from curStage, so the two
    /// agree. The tile name follows the system language: Korean, Japanese, or the default. Without
    /// hint data it only logs a warning and leaves hintArr, startX and startY unchanged.
    /// </summary>
    void MapDataLoad()
    {
        if(DataBase.GetInstance.curStageData == null)
        {
            DataBase.GetInstance.curStage = key.ToString();
            DataBase.GetInstance.curStageData = DataBase.GetInstance.mapData[key.ToString()];
        }
        
        mapData = DataBase.GetInstance.curStageData;
        
        key = int.Parse(DataBase.GetInstance.curStage);

        xPos = mapData.xPos;
        yPos = mapData.yPos;
        width = mapData.width;
        height = mapData.height;

        // The atlas from which every stage samples its tile colours.
        source = DataBase.GetInstance.normalMapAtlas;

        if(Application.systemLanguage == SystemLanguage.Korean)
        {
            imageName = mapData.name_kr;
        }
        else if(Application.systemLanguage == SystemLanguage.Japanese)
        {
            imageName = mapData.name_ja;
        }
        else
        {
            imageName = mapData.name;
        }

        if(DataBase.GetInstance.hintData.TryGetValue(key.ToString(), out hintData))
        {
            hintArr = hintData.hintArr.ToCharArray();
            startX = hintData.startX;
            startY = hintData.startY;
        }
        else
        {
            Debug.Log("경고! 힌트가 없습니다!! 확인해주세요.");
        }
    }

    /// <summary>
    /// Skips the intro. It stops whichever intro phase StartEventRoutine holds and snaps every tile
    /// to its final scale. It then replays the saved path within this single call, with no frame
    /// waits, and finally unblocks input and shows the start marker. The replay follows DataLoad's
    /// rules, and RemoveAllList first clears any steps a stopped DataLoad had already applied.
    /// </summary>
    public void StartEventCancelBtn()
    {
        StopCoroutine(StartEventRoutine);

        for(int i = 0; i < width; i ++)
        {
            for (int j = 0; j < height; j++)
            {
                tileObjSet[i, j].transform.DOKill();
                // Sets directly, after killing the tweens, the same final scale the intro tweens
                // reach on a square grid.
                tileObjSet[i, j].transform.localScale = new Vector3(1f / width, 1f / height, 1f / width);
            }
        }
        
        noTileSound = true;
        string saveDataPrefsName = "Save_" + key.ToString();
        if(PlayerPrefs.HasKey(saveDataPrefsName))
        {
            char[] saveChar = PlayerPrefs.GetString(saveDataPrefsName).ToCharArray();

            RemoveAllList();

            int curPosX = startX;
            int curPosY = startY;

            for (int i = 0; i < saveChar.Length; i++)
            {
                if(saveChar[i] == '0') // start
                {
                    tileInfoSet[curPosX, curPosY].ClossNum++;
                    posList.Clear();
                    dirSet.Clear();
                    posList.Add(new PosSet(curPosX, curPosY));
                    dirSet.Add(DIRECTION.START);
                    DrawDragTile(curPosX, curPosY);
                }
                else if(saveChar[i] == '1') // left
                {
                    curPosX = curPosX - 1;
                    PositionChange(new PosSet(curPosX, curPosY));
                }
                else if(saveChar[i] == '2') // right
                {
                    curPosX = curPosX + 1;
                    PositionChange(new PosSet(curPosX, curPosY));
                }
                else if(saveChar[i] == '3') // up
                {
                    curPosY = curPosY + 1;
                    PositionChange(new PosSet(curPosX, curPosY));
                }
                else // down
                {
                    curPosY = curPosY - 1;
                    PositionChange(new PosSet(curPosX, curPosY));
                }
            }
            noTileSound = false;
            StartCoroutine(ScoreSetting());
        }
        else
        {
            noTileSound = false;
        }
        startEventCancelBtn.SetActive(false);
        gameUIManager.noTouchPanel.SetActive(false);
        // The marker tween starts here too, since a stopped StartTileEvent may not have reached
        // it.
        startTileObj.transform.DOScale(1f / width, 0.5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Builds the grid. Each tile samples one atlas pixel and is placed under gameBoard in a width
    /// by height layout. It becomes active with that colour, or inactive when the pixel is white or
    /// fully transparent. Tiles start with x scale 0 and stay hidden until StartTileEvent grows
    /// them.
    /// </summary>
    void TileSettingStart()
    {
        int sourceHeight = source.height;
        
        for(int i = 0; i < width; i++)
        {
            for(int j = 0; j < height; j++)
            {
                // Atlas rows count upward from the bottom while yPos measures from the top, hence
                // sourceHeight - yPos - height + j. Example: a 512-pixel atlas with yPos 0 and
                // height 10 samples rows 502 (j = 0, the bottom tile row) to 511 (j = 9).
                colorSet[i,j] = source.GetPixel(xPos + i, sourceHeight - yPos - height + j);
                
                tileObjSet[i,j] = Instantiate(tileObj);

                tileObjSet[i,j].transform.SetParent(gameBoard.transform);
                tileObjSet[i,j].transform.localScale = new Vector3(0f, 1f / height, 1f / width);

                // Combined x scale of the three parents; tile spacing divides it by width and by
                // height. Example: a combined scale of 1 and width 10 give tileWidth 0.1, so tile
                // i = 3 is centred at 0.35 plus gameParent's x.
                float gameChildLocalScaleX = gameParent.transform.localScale.x * gamePanel.transform.localScale.x * gameBoard.transform.localScale.x;

                float tileWidth = gameChildLocalScaleX / width;
                float tileHeight = gameChildLocalScaleX / height;

                tileObjSet[i,j].transform.position = new Vector3(((i * tileWidth) + tileWidth * 0.5f), (j * tileHeight + tileHeight * 0.5f), 0) + gameParent.transform.position;

                tileInfoSet[i,j] = tileObjSet[i,j].GetComponent<TileInfo>();

                // Pure white and fully transparent pixels become inactive tiles that the path
                // cannot enter.
                if(colorSet[i,j] != Color.white && colorSet[i,j].a != 0f)
                {
                    tileInfoSet[i,j].TileSetting(colorSet[i,j], i, j);
                }
                else
                {
                    tileInfoSet[i,j].TileActiveFalse(i,j);
                }
                
            }
        }
        startTileObj = Instantiate(startTilePref);
        startTileObj.transform.SetParent(gameBoard.transform);
        startTileObj.transform.localScale = Vector3.zero;

        // The marker sits on the start tile, 4 units further along -z, at scale 0 until it is
        // tweened.
        startTileObj.transform.localPosition = tileObjSet[startX, startY].transform.localPosition + new Vector3(0, 0,-4f);
        StartEventRoutine = StartCoroutine(StartTileEvent(1f / width));
    }

    /// <summary>
    /// Grows the tiles to scale xSize in one L-shaped band per step. Step i tweens column i and row
    /// i up to the diagonal, so the board fills outward from tile (0, 0) and covers the whole grid
    /// when width equals height. Step delays are 0.2, 0.12 and 0.08 s for widths 5, 10 and 15, and
    /// other widths get 0. Example: width 10 takes 10 × 0.12 = 1.2 s, plus 0.2 s before the start
    /// marker pops in and DataLoad takes over StartEventRoutine.
    /// </summary>
    IEnumerator StartTileEvent(float xSize) // xSize = 타일의 x크기.
    {
        float stepDelay = 0;

        if(width == 5)
        {
            stepDelay = 0.2f;
        }
        else if(width == 10)
        {
            stepDelay = 0.12f;
        }
        else if(width == 15)
        {
            stepDelay = 0.08f;
        }

        for(int i = 0; i < width; i++)
        {
            for(int j = 0; j <= i; j++)
            {
                tileObjSet[i, j].transform.DOScale(xSize, 0.5f); 
                tileObjSet[j, i].transform.DOScale(xSize, 0.5f); 
            }
            yield return new WaitForSeconds(stepDelay);
        }

        yield return new WaitForSeconds(0.2f);
        
        startTileObj.transform.DOScale(1f / width, 0.5f).SetEase(Ease.OutBack);

        StartEventRoutine = StartCoroutine(DataLoad());
        
    }
    
    /// <summary>
    /// Requests the first _hintNum solution steps. Zero is ignored. While a hint is running, only
    /// hintNum changes, and the running HintRoutine rereads it on each loop check.
    /// </summary>
    public void GetHint(int _hintNum)
    {
        if(_hintNum == 0)
        {
            return;
        }
        hintNum = _hintNum;

        if(hintCoroutine == null)
        {
            hintCoroutine = StartCoroutine(HintRoutine());
        }
    }

    /// <summary>
    /// Adds a hint pointer for the entry just appended to hintPosList and hintDirSet. Before the
    /// new pointer is added, the previous end pointer is restyled from its entry and exit
    /// directions, at Count - 2 and Count - 1. It becomes a start cap after START, a straight line
    /// when the two directions match, or a curve on a turn, each rotated to fit. The new pointer
    /// then gets the end sprite. Hint pointers sit at z -3.5 from their tiles, while player
    /// pointers sit at -3 minus 0.001 per tile.
    /// </summary>
    void DrawHintTile(int x, int y)
    {
        // The first hint pointer has START as its only direction, so LastHintPointerSpriteSetting
        // leaves its rotation unchanged.
        if(hintPosList.Count == 1) // 처음이라면
        {
            hintPointerList.Clear();
            hintPointerList.Add(Instantiate(pointerObj));

            hintPointerList[hintPointerList.Count - 1].transform.SetParent(gameBoard.transform);
            hintPointerList[hintPointerList.Count - 1].transform.localScale = tileObjSet[x, y].transform.localScale;
            hintPointerList[hintPointerList.Count - 1].transform.position = tileObjSet[x, y].transform.position + new Vector3(0, 0,-3.5f);
        }
        else
        {
            if(hintDirSet[hintDirSet.Count - 2] == DIRECTION.START)
            {
                if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.LEFT)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintStartSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-90);
                }
                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.RIGHT)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintStartSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,90);
                }
                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.UP)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintStartSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,180);
                }
                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.DOWN)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintStartSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-0);
                }
            }
            else if(hintDirSet[hintDirSet.Count - 2] == DIRECTION.LEFT)
            {
                if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.LEFT)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintLineSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-90);
                }

                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.UP)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintCurveSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-90);
                }

                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.DOWN)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintCurveSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-180);
                }
            }
            else if(hintDirSet[hintDirSet.Count - 2] == DIRECTION.RIGHT)
            {
                if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.RIGHT)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintLineSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-90);
                }

                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.UP)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintCurveSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,0);
                }

                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.DOWN)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintCurveSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,90);
                }
            }
            else if(hintDirSet[hintDirSet.Count - 2] == DIRECTION.UP)
            {
                if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.UP)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintLineSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,0);
                }

                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.LEFT)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintCurveSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,90);
                }
                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.RIGHT)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintCurveSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,180);
                }
            }
            else if(hintDirSet[hintDirSet.Count - 2] == DIRECTION.DOWN)
            {
                if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.DOWN)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintLineSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-0);
                }

                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.LEFT)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintCurveSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-0);
                }
                else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.RIGHT)
                {
                    hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintCurveSpr;
                    hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-90);
                }
            }

            hintPointerList.Add(Instantiate(pointerObj));

            hintPointerList[hintPointerList.Count - 1].transform.SetParent(gameBoard.transform);
            hintPointerList[hintPointerList.Count - 1].transform.localScale = tileObjSet[x, y].transform.localScale;
            hintPointerList[hintPointerList.Count - 1].transform.position = tileObjSet[x, y].transform.position + new Vector3(0, 0,-3.5f);

        }

        LastHintPointerSpriteSetting();
        
    }

    /// <summary>
    /// Gives the newest hint pointer the end sprite, rotated about z to the last direction: LEFT
    /// -90, RIGHT 90, UP 180 and DOWN 0 degrees.
    /// </summary>
    void LastHintPointerSpriteSetting()
    {
        hintPointerList[hintPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = hintEndSpr;
        if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.LEFT)
        {
            hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-90);
        }
        else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.RIGHT)
        {
            hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,90);
        }
        else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.UP)
        {
            hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,180);
        }
        else if(hintDirSet[hintDirSet.Count - 1] == DIRECTION.DOWN)
        {
            hintPointerList[hintPointerList.Count - 1].transform.localEulerAngles = new Vector3(0,0,-0);
        }
    }

    /// <summary>
    /// Hint counterpart of PositionChange: one step toward _curPos, x before y, with no tile checks
    /// and no flag or ClossNum changes. An immediate reversal is ignored rather than popped.
    /// </summary>
    private void HintPositionChange(PosSet _curPos)
    {
        PosSet lastPos = hintPosList[hintPosList.Count - 1];
        if(_curPos.xPos > lastPos.xPos)
        {
            PosSet _changePos = new PosSet(lastPos.xPos + 1, lastPos.yPos);
            if(hintDirSet[hintDirSet.Count - 1] != DIRECTION.LEFT)
            {
                hintPosList.Add(_changePos);
                hintDirSet.Add(DIRECTION.RIGHT);
                DrawHintTile(_changePos.xPos, _changePos.yPos);
            }
        }
        else if(_curPos.xPos < lastPos.xPos)
        {
            PosSet _changePos = new PosSet(lastPos.xPos - 1, lastPos.yPos);
            if(hintDirSet[hintDirSet.Count - 1] != DIRECTION.RIGHT)
            {
                hintPosList.Add(_changePos);
                hintDirSet.Add(DIRECTION.LEFT);
                DrawHintTile(_changePos.xPos, _changePos.yPos);
            }
        }
        else if(_curPos.yPos > lastPos.yPos)
        {
            PosSet _changePos = new PosSet(lastPos.xPos, lastPos.yPos + 1);
            if(hintDirSet[hintDirSet.Count - 1] != DIRECTION.DOWN)
            {
                hintPosList.Add(_changePos);
                hintDirSet.Add(DIRECTION.UP);
                DrawHintTile(_changePos.xPos, _changePos.yPos);
            }
        }
        else if(_curPos.yPos < lastPos.yPos)
        {
            PosSet _changePos = new PosSet(lastPos.xPos, lastPos.yPos - 1);
            if(hintDirSet[hintDirSet.Count - 1] != DIRECTION.UP)
            {
                hintPosList.Add(_changePos);
                hintDirSet.Add(DIRECTION.DOWN);
                DrawHintTile(_changePos.xPos, _changePos.yPos);
            }
        }
    }

    /// <summary>
    /// Shows and then applies the first hintNum solution steps. The first loop extends the
    /// displayed hint path one step per frame, skipping steps already shown. So GetHint(3) followed
    /// by GetHint(5) draws steps 0 to 2, and later only steps 3 and 4. The second loop makes the
    /// player path match those steps, silently and one step per frame, and stops as soon as the
    /// player starts drawing. hintArr needs at least hintNum characters.
    /// </summary>
    IEnumerator HintRoutine()
    {
        int curMyPosX = 0;
        int curMyPosY = 0;

        for (int i = 0; i < hintNum; i++)
        {
            if(i < hintPosList.Count)
            {
                continue;
            }
            
            if(hintArr[i] == '0') // start
            {
                curHintPosX = startX;
                curHintPosY = startY;
                hintPosList.Clear();
                hintDirSet.Clear();
                hintPosList.Add(new PosSet(curHintPosX, curHintPosY));
                hintDirSet.Add(DIRECTION.START);
                DrawHintTile(curHintPosX, curHintPosY);
            }
            else if(hintArr[i] == '1') // left
            {
                curHintPosX = curHintPosX - 1;
                HintPositionChange(new PosSet(curHintPosX, curHintPosY));
            }
            else if(hintArr[i] == '2') // right
            {
                curHintPosX = curHintPosX + 1;
                HintPositionChange(new PosSet(curHintPosX, curHintPosY));
            }
            else if(hintArr[i] == '3') // up
            {
                curHintPosY = curHintPosY + 1;
                HintPositionChange(new PosSet(curHintPosX, curHintPosY));
            }
            else // down
            {
                curHintPosY = curHintPosY - 1;
                HintPositionChange(new PosSet(curHintPosX, curHintPosY));
            }
            yield return null;
        }

        // Example with start (2, 2), hint "0223" and player path (2, 2), (3, 2), (3, 3). Steps 0
        // and 1 match and are kept. Step 2 finds (3, 3) instead of (4, 2), so the path is popped
        // back to two tiles and the hint step moves it to (4, 2). Step 3 then adds (4, 3).
        noTileSound = true;
        for (int i = 0; i < hintNum; i++)
        {
            // A new stroke stops the hint part-way, and the steps already applied stay.
            if(touchOn)
            {
                hintCoroutine = null;
                noTileSound = false;
                yield break;
            }
            if(i < posList.Count)
            {
                if(hintPosList[i].posCheck(posList[i].xPos, posList[i].yPos))
                {
                    // Pops the entries from i onward, leaving i tiles, so the hint step below
                    // rebuilds from the last matching tile.
                    for (int j = posList.Count - 1; j >= i; j--)
                    {
                        RemovePointerList();
                    }
                    curMyPosX = posList[posList.Count - 1].xPos;
                    curMyPosY = posList[posList.Count - 1].yPos;
                }
                else
                {
                    // On the player's last matching tile, the walk position is taken from that
                    // tile, so later hint steps extend the path from there.
                    if(i == posList.Count - 1)
                    {
                        curMyPosX = posList[posList.Count - 1].xPos;
                        curMyPosY = posList[posList.Count - 1].yPos;
                    }
                    continue;
                }
            }

            if(hintArr[i] == '0') // start
            {
                curMyPosX = startX;
                curMyPosY = startY;
                tileInfoSet[curMyPosX, curMyPosY].ClossNum++;
                posList.Clear();
                dirSet.Clear();
                posList.Add(new PosSet(curMyPosX, curMyPosY));
                dirSet.Add(DIRECTION.START);
                DrawDragTile(curMyPosX, curMyPosY);
            }
            else if(hintArr[i] == '1') // left
            {
                curMyPosX = curMyPosX - 1;
                PositionChange(new PosSet(curMyPosX, curMyPosY));
            }
            else if(hintArr[i] == '2') // right
            {
                curMyPosX = curMyPosX + 1;
                PositionChange(new PosSet(curMyPosX, curMyPosY));
            }
            else if(hintArr[i] == '3') // up
            {
                curMyPosY = curMyPosY + 1;
                PositionChange(new PosSet(curMyPosX, curMyPosY));
            }
            else // down
            {
                curMyPosY = curMyPosY - 1;
                PositionChange(new PosSet(curMyPosX, curMyPosY));
            }
            yield return null;
        }
        noTileSound = false;
        hintCoroutine = null;
    }

    /// <summary>
    /// Deletes the progress save, drops any pending back-key callback and reloads the Game scene,
    /// so the stage starts with an empty path. The cleared flag and the score are kept.
    /// </summary>
    public void Restart()
    {
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);
        
        string saveDataPrefsName = "Save_" + key.ToString();
        PlayerPrefs.DeleteKey(saveDataPrefsName);
        PlayerPrefs.Save();

        DataBase.GetInstance.pupUpDelegate = null;

        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Lets the preloaded List scene activate. It relies on Start having begun that load two frames
    /// after setup.
    /// </summary>
    public void GoList()
    {
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);
        DataBase.GetInstance.pupUpDelegate = null;
        listSceneAsyncFunc.allowSceneActivation = true;
    }

    /// <summary>
    /// The panel is shown unless an AdOff entry exists in PlayerPrefs, whatever its value.
    /// </summary>
    public void AdBlockPanelSet()
    {
        if(PlayerPrefs.HasKey("AdOff"))
        {
            adBlockPanel.SetActive(false);
        }
        else
        {
            adBlockPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Picks one of five sprite sets at random; Random.Range with ints excludes the upper bound, so
    /// it returns 0 to 4. It then copies nine sprites from the set by index: 0 is the start sprite,
    /// 1 to 4 the turn sprites for up, down, left and right, and 5 to 8 the straight ones in the
    /// same order. Each set needs at least nine entries, and these values replace any pointer
    /// sprites assigned in the inspector.
    /// </summary>
    private void TileImgSetting()
    {
        int ranNum = Random.Range(0, 5);
        if(ranNum == 0)
        {
            myTileSprSet = tileSprSet1;
        }
        else if(ranNum == 1)
        {
            myTileSprSet = tileSprSet2;
        }
        else if(ranNum == 2)
        {
            myTileSprSet =  tileSprSet3;
        }
        else if(ranNum == 3)
        {
            myTileSprSet =  tileSprSet4;
        }
        else if(ranNum == 4)
        {
            myTileSprSet = tileSprSet5;
        }
        pointerStartSpr = myTileSprSet[0];

        pointerChangeUpSpr = myTileSprSet[1];
        pointerChangeDownSpr = myTileSprSet[2];
        pointerChangeLeftSpr = myTileSprSet[3];
        pointerChangeRightSpr = myTileSprSet[4];

        pointerUpSpr = myTileSprSet[5];
        pointerDownSpr = myTileSprSet[6];
        pointerLeftSpr = myTileSprSet[7];
        pointerRightSpr = myTileSprSet[8];
    }

    /// <summary>
    /// Adds one to the stored ClearCount, creating it at 0 first when it is absent.
    /// </summary>
    private void GameClearCount()
    {
        if(!PlayerPrefs.HasKey("ClearCount"))
        {
            PlayerPrefs.SetInt("ClearCount", 0);
        }
        int curClearCount =  PlayerPrefs.GetInt("ClearCount");
        curClearCount += 1;
        PlayerPrefs.SetInt("ClearCount", curClearCount);
    }
}

/*
 * Runs an editor scene for a tile path puzzle. It cuts a width×height region out of an atlas
 * texture into a grid of tiles, lets the user draw a path over them by touch or mouse, and stores
 * a finished path as a hint entry in an XML file. Start loads the hint XML and the chosen map,
 * builds the grid, and then starts TouchController, which reads input once per frame and passes
 * presses, moves and releases either to the path methods or to the pan and pinch-zoom coroutine.
 * Two paths share the grid: the main path, and a tinted dummy path that holds a tail cut off the
 * main path until it is rejoined or dropped. FinishMapBake checks that every coloured tile is
 * covered and no blank one is before SetHint writes the hint, and GetHint replays a stored hint
 * through the same step logic used for drawing.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Each tile's ClossNum counts the path entries on it, from the main and dummy paths alike. Its
/// leftOn, rightOn, upOn and downOn flags are cleared for each edge a step crosses and restored
/// when that step is undone. Both paths must therefore go through the step and undo methods so that
/// these stay in sync with the lists.
/// </summary>
public class AdminManager : MonoBehaviour
{
    /// <summary>
    /// Prefab placed over each cell that FinishMapBake finds wrongly covered or wrongly uncovered.
    /// </summary>
    public GameObject failObj;
    /// <summary>
    /// Prefab copied once per grid cell. Raycast hits on layer 8 are read as tiles, so its
    /// instances need to be on that layer with a collider and must carry TileInfo and
    /// SpriteRenderer.
    /// </summary>
    public GameObject tileObj;
 
    /// <summary>
    /// Tile objects and their TileInfo components, both indexed [x, y] with x in 0..width-1 and y
    /// in 0..height-1; y 0 is the bottom row of the atlas region.
    /// </summary>
    public GameObject[,] tileObjSet;
    public TileInfo[,] tileInfoSet;
    /// <summary>
    /// Atlas texture the tile colours are read from, set by MapDataLoad.
    /// </summary>
    private Texture2D source;
    /// <summary>
    /// Pixel colour read for each cell; white or fully clear cells become inactive tiles.
    /// </summary>
    public Color[,] colorSet;
    public GameObject gameParent;
    public GameObject gamePanel;
    /// <summary>
    /// gameBoard parents every tile, pointer and fail marker, so panning and zooming it moves them
    /// together.
    /// </summary>
    public GameObject gameBoard;
    public int testMapSize = 10;
    /// <summary>
    /// Stage key; it names the PlayerPrefs save entry and is matched against the key attribute of
    /// hint elements.
    /// </summary>
    public int key;
    public string imageName;
    /// <summary>
    /// Region of the atlas this map uses: xPos from the left edge, yPos from the top edge, width by
    /// height pixels, one tile per pixel.
    /// </summary>
    public int xPos;
    public int yPos;
    public int width;
    public int height;

    /// <summary>
    /// True while a press is extending the dummy path, the counterpart of touchOn.
    /// </summary>
    private bool dummyTouchOn = false;
    /// <summary>
    /// Prefab drawn over each path tile; the four sprites mark straight runs, turns, the current
    /// end and the start. Rotation about z follows the step direction: DOWN 0, RIGHT 90, UP 180 and
    /// LEFT -90 degrees.
    /// </summary>
    public GameObject pointerObj;
    public Sprite pointerlineSpr;
    public Sprite pointerCurveSpr;
    public Sprite pointerEndSpr;
    public Sprite pointerStartSpr;

    /// <summary>
    /// Handle of the running DragOn coroutine. Each DragOn frame replaces it with its successor, so
    /// stopping it ends the pan or zoom.
    /// </summary>
    private Coroutine DragFunc;
    /// <summary>
    /// Board position minus the pointer's world point at drag start; adding it back to the pointer
    /// keeps the same board spot under the finger.
    /// </summary>
    private Vector3 offset;
    /// <summary>
    /// Finger spacing in screen pixels that pinch changes are measured from.
    /// </summary>
    private float distance;
    /// <summary>
    /// Board scale when the current drag started; zoom offsets are scaled relative to it.
    /// </summary>
    private float oldScale;
    /// <summary>
    /// Set once a pinch has left the dead zone; after that each frame's spacing change is applied
    /// directly.
    /// </summary>
    private bool zoomOn = false;
    /// <summary>
    /// Touches present when DragStart ran; DragOn zooms only if this was two.
    /// </summary>
    private int curTouchCount;
    /// <summary>
    /// True while a press is extending the main path.
    /// </summary>
    private bool touchOn = false;
    /// <summary>
    /// True while a pan or zoom drag is running on a touch device.
    /// </summary>
    private bool dragOn = false;
    /// <summary>
    /// Blocks single-touch path drawing until every finger is lifted or a two-finger gesture ends.
    /// It is also set when a device press, with a non-empty main path, lands anywhere but the
    /// path's end tile.
    /// </summary>
    private bool multiTouch = false;
    /// <summary>
    /// A device press on a non-end path tile arms cancelReady. If the finger lifts before
    /// cancelTimer seconds (0.3) of held time, RemovePoint trims the path back to that tile; a
    /// longer hold counts only as a pan.
    /// </summary>
    private bool cancelReady = false;
    private float cancelTimer = .3f;
    private float cancelTime = 0;
    private Color baseColor = Color.clear;
    /// <summary>
    /// Pixel dead zone a pinch must exceed before zooming starts.
    /// </summary>
    private float zoomSensitivity = 200f;
    /// <summary>
    /// Handle of the newest TouchController run; each run starts the next.
    /// </summary>
    private Coroutine controlType;
    /// <summary>
    /// Current stage record from DataBase, read by MapDataLoad.
    /// </summary>
    private DataBase.MapData mapData;

    public Transform minPos;
    public Transform maxPos;
    /// <summary>
    /// World corners of the view. Their positions are copied into viewMinPos and viewMaxPos on each
    /// press and mark the edges where GameBoardPosChange scrolls a zoomed board.
    /// </summary>
    public Transform viewMinObj;
    public Transform viewMaxObj;
    private Vector2 viewMinPos;
    private Vector2 viewMaxPos;

    AsyncOperation listSceneAsyncFunc;

    /// <summary>
    /// The main path is kept as three parallel lists of equal length: posList[k] is the k-th tile,
    /// dirSet[k] is the step that reached it (START for k = 0), and pointerList[k] is the sprite
    /// object drawn on it.
    /// </summary>
    public List<GameManager.DIRECTION> dirSet = new List<GameManager.DIRECTION>();
    public List<GameManager.PosSet> posList = new List<GameManager.PosSet>();
    public List<GameObject> pointerList = new List<GameObject>();
    /// <summary>
    /// Dummy path, kept in the same three-list form as the main path and tinted when drawn.
    /// </summary>
    public List<GameManager.DIRECTION> dummyDirSet = new List<GameManager.DIRECTION>();
    public List<GameManager.PosSet> dummyPosList = new List<GameManager.PosSet>();
    public List<GameObject> dummyPointerList = new List<GameObject>();

    /// <summary>
    /// Parsed hint XML and its root hint element; SetHint edits this document in memory and writes
    /// it back to disk.
    /// </summary>
    private XmlDocument doc;
    private XmlElement hint;
    private TextAsset textXml;

    /// <summary>
    /// mapInputData holds the stage key typed for MapChangeFunc. The Text fields show the loaded
    /// map's name, size and position, and whether it has a hint.
    /// </summary>
    public InputField mapInputData;
    public Text inputMapText;
    public Text mapNameText;
    public Text mapSizeText;
    public Text mapXposText;
    public Text mapYposText;
    public Text mapHintText;

    /// <summary>
    /// Setup order matters. The hint XML must be parsed before any hint lookup. MapDataLoad must
    /// set the region, size and source before TileSettingStart builds the grid, and input polling
    /// starts only after the grid exists, because every input handler indexes tileInfoSet. The
    /// yields spread these steps over several frames.
    /// </summary>
    IEnumerator Start()
    {
        XmlFileLoad();
        yield return null;

        MapDataLoad();

        pointerList.Clear();
        TileSettingStart();
        controlType = StartCoroutine(TouchController());
        yield return null;
        yield return null;

        DataLoad();
        yield return null;
        yield return null;

        GPGSMng.GetInstance.BuyNoAdsAdmobOff();
    }

    /// <summary>
    /// Handles one frame of input, then waits a frame and starts a fresh copy of itself, so one
    /// copy runs per frame for as long as the object lives. Android and iPhone use touches; the
    /// Windows editor uses the left button to draw and the right button to drag. Other platforms
    /// get no input handling.
    /// </summary>
    IEnumerator TouchController()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The timer counts held time only while a cancel tap is armed, and stops counting at
            // cancelTimer.
            if (cancelReady == true && cancelTime < cancelTimer)
            {
                cancelTime += Time.deltaTime;
            }

            if (cancelReady == true)
            {
                // On release, a hold shorter than 0.3 s counts as a tap and trims the path to the
                // tapped tile, while a longer hold was a pan and leaves the path alone. Either way
                // the tap is disarmed.
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if (cancelTime < cancelTimer)
                    {
                        RemovePoint();
                    }

                    cancelReady = false;
                    cancelTime = 0f;
                }
            }

            // With no fingers down every active mode is closed: the press end handlers drop
            // one-tile paths and save, and any pan stops.
            if (Input.touchCount == 0)
            {
                multiTouch = false;

                if (dummyTouchOn == true)
                {
                    dummyTouchOn = false;
                    DummyTouchEnd();
                }

                if (touchOn == true)
                {
                    touchOn = false;
                    TouchEnd();
                }

                if (dragOn == true)
                {
                    dragOn = false;
                    DragEnd();
                }
            }
            else
            {
                // A new single touch starts a press unless a multi-finger gesture is still in
                // progress.
                if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began && touchOn == false)
                {
                    if(multiTouch == false)
                    {
                        TouchStart();
                    }
                }
                else if (Input.touchCount == 1 && touchOn == true && multiTouch == false)
                {
                    // While the finger stays down, the path that the press started is extended;
                    // the else-if order gives the main path priority over the dummy.
                    PosChange();
                }
                else if (Input.touchCount == 1 && dummyTouchOn == true && multiTouch == false)
                {
                    DummyPosChange();
                }
                else if (Input.touchCount == 2 && Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    // A second finger landing turns the gesture into a pinch: any path drawing
                    // ends and the drag restarts, so that DragStart measures the two-finger
                    // spacing.
                    if(touchOn == true)
                    {
                        TouchEnd();
                        touchOn = false;
                    }

                    if(dummyTouchOn == true)
                    {
                        dummyTouchOn = false;
                        DummyTouchEnd();
                    }

                    // dragOn is cleared first so DragStart always runs and re-records distance,
                    // oldScale and offset for the new finger layout.
                    dragOn = false;
                    DragEnd();

                    if (dragOn == false)
                    {
                        DragStart();
                    }

                    multiTouch = true;
                }
                else if (Input.touchCount == 2 && (Input.GetTouch(1).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Ended))
                {
                    // Lifting either of two fingers ends the pinch and any drawing. The remaining
                    // finger cannot start drawing, because only a touch in its Began phase starts
                    // a press.
                    multiTouch = false;

                    if (touchOn == true)
                    {
                        touchOn = false;
                        TouchEnd();
                    }

                    if (dummyTouchOn == true)
                    {
                        dummyTouchOn = false;
                        DummyTouchEnd();
                    }
                    
                    if (dragOn == true)
                    {
                        dragOn = false;
                        DragEnd();
                    }
                }
                else if (Input.touchCount > 2)
                {
                    // Three or more fingers cancel every mode.
                    multiTouch = false;
                    if (touchOn == true)
                    {
                        touchOn = false;
                        TouchEnd();
                    }

                    if(dummyTouchOn == true)
                    {
                        dummyTouchOn = false;
                        DummyTouchEnd();
                    }

                    if (dragOn == true)
                    {
                        dragOn = false;
                        DragEnd();
                    }
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Left button press, hold and release map onto the same handlers as a single touch.
            // Because of the else-if chain, the right button is read only in frames where the left
            // button is neither pressed, held nor released.
            if (Input.GetMouseButtonDown(0))
            {
                TouchStart();
            }
            else if (Input.GetMouseButton(0) && touchOn == true)
            {
                PosChange();
            }
            else if (Input.GetMouseButton(0) && dummyTouchOn == true)
            {
                DummyPosChange();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if(touchOn == true)
                {
                    TouchEnd();
                    touchOn = false;
                }

                if(dummyTouchOn == true)
                {
                    DummyTouchEnd();
                    dummyTouchOn = false;
                }
            }
            else if (Input.GetMouseButtonDown(1))
            {
                DragStart();
            }
            else if (Input.GetMouseButtonUp(1))
            {
                DragEnd();
            }
        }

        // Waiting one frame before starting the next run keeps input reads to one per frame.
        yield return null;
        controlType = StartCoroutine(TouchController());
    }

    /// <summary>
    /// Records where a pan or pinch starts and restarts DragOn. With two touches it stores their
    /// spacing as the pinch reference; with one touch the spacing is zero and curTouchCount is 1,
    /// which limits DragOn to panning. oldScale captures the board's scale so later zoom offsets
    /// are measured from this start.
    /// </summary>
    void DragStart()
    {
        Vector3 vec = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (dragOn == false)
            {
                dragOn = true;
            }

            if (Input.touchCount > 1)
            {
                Vector2 pos1 = Input.GetTouch(0).position;
                Vector2 pos2 = Input.GetTouch(1).position;
                distance = Vector2.Distance(pos1, pos2);
                curTouchCount = 2;
            }
            else
            {
                Vector2 pos1 = Input.GetTouch(0).position;
                Vector2 pos2 = Input.GetTouch(0).position;
                distance = Vector2.Distance(pos1, pos2);
                curTouchCount = 1;
            }

            oldScale = gameBoard.transform.localScale.x;
        }

        // Pointer world point plus this offset puts the board back where it was at press time.
        Vector3 objectPosition = new Vector3(gameBoard.transform.position.x, gameBoard.transform.position.y, -10f);
        Vector3 position = Camera.main.ScreenToWorldPoint(vec);
        offset = objectPosition - position;

        // Any running DragOn is stopped first so that only one copy moves the board.
        if (DragFunc != null)
        {
            StopCoroutine(DragFunc);
            DragFunc = null;
        }

        if (DragFunc == null)
        {
            DragFunc = StartCoroutine(DragOn());
        }
    }

    /// <summary>
    /// Stops the board motion and resets zoomOn, so the next pinch has to pass the dead zone again.
    /// dragOn is left for the callers to clear.
    /// </summary>
    void DragEnd()
    {
        zoomOn = false;

        if (DragFunc != null)
        {
            StopCoroutine(DragFunc);
            DragFunc = null;
        }
    }

    /// <summary>
    /// Moves the board for one frame, then yields and starts its successor, storing it in DragFunc.
    /// It acts only on Android and iPhone, and only while the touch count fits the drag that
    /// started it: two touches with a two-touch start zoom, and one touch pans. In any other case
    /// the chain ends without restarting.
    /// </summary>
    private IEnumerator DragOn()
    {
        Vector3 curScreenPoint = Vector3.zero;
        float addDistance = 0f;
        float newScale = 0f;
        float plusScale = 0f;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 2 && curTouchCount == 2)
            {
                Vector2 pos1 = Input.GetTouch(0).position;
                Vector2 pos2 = Input.GetTouch(1).position;
                curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10.0f);
                float nextDistance = Vector2.Distance(pos1, pos2);
                float distanceCheck = nextDistance - distance;

                // Until zoomOn is set, changes within ±200 px are ignored. Past that, only the
                // part beyond 200 px counts, and each 500 px of it adds 1 to the scale. Example:
                // fingers start 300 px apart and reach 750 px, so 450 - 200 = 250 and the scale
                // grows by 0.5.
                if(zoomOn == false)
                {
                    if (distanceCheck <= zoomSensitivity && distanceCheck >= -zoomSensitivity)
                    {
                        addDistance = 0f;
                    }
                    else if (distanceCheck < -zoomSensitivity)
                    {
                        distanceCheck += zoomSensitivity;
                        addDistance = (distanceCheck / 500f);
                        zoomOn = true;
                    }
                    else
                    {
                        distanceCheck -= zoomSensitivity;
                        addDistance = (distanceCheck / 500f);
                        zoomOn = true;
                    }
                }
                else
                {
                    // Once zooming, the change since the previous frame is applied, because
                    // distance is moved to nextDistance after each step.
                    addDistance = (nextDistance - distance) / 500f;
                }

                float gameBoardScale = gameBoard.transform.localScale.x;
                // Scale is clamped to the range 1 to 3.
                newScale = gameBoardScale + addDistance < 1f ? 1f : gameBoardScale + addDistance;
                newScale = newScale > 3f ? 3f : newScale;

                gameBoard.transform.localScale = new Vector3(newScale, newScale, 1f);

                // plusScale is the relative growth since the drag began; e.g. oldScale 1 and
                // newScale 2 give 1.
                plusScale = (newScale - oldScale) / oldScale;

                // At scale 1 the reference spacing is kept. After pinching in to the minimum, the
                // fingers must spread past that spacing again before the board grows.
                if (newScale != 1f && zoomOn == true)
                    distance = nextDistance;

                // Pointer plus offset times (1 + plusScale) scales the board's offset from the
                // pointer along with the zoom, so the board spot under the fingers stays under
                // them; with plusScale 1 the offset doubles.
                Vector3 newOffset = new Vector3(offset.x * plusScale, offset.y * plusScale, 0);
                Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset + newOffset;
                gameBoard.transform.position = curPosition;
                MapPosCheck();

                yield return null;
                DragFunc = null;
                DragFunc = StartCoroutine(DragOn());

            }
            else if (Input.touchCount == 1)
            {
                // Panning: the board follows the single finger, kept apart from it by the offset
                // taken at DragStart.
                curScreenPoint = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 10.0f);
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
    /// Clamps the board's local x and y to ±(scale - 1) / 2, so a zoomed board can slide only by
    /// its extra size and a board at scale 1 sits at 0. Example: scale 3 allows ±1, and scale 1.5
    /// allows ±0.25. Each clamp also resets local z to 0.
    /// </summary>
    public void MapPosCheck()
    {
        float scale = gameBoard.transform.localScale.x;
        float scalePos = (scale - 1f) / 2f;

        if (gameBoard.transform.localPosition.x > scalePos)
        {
            gameBoard.transform.localPosition = new Vector3(scalePos, gameBoard.transform.localPosition.y, 0);
        }
        if (gameBoard.transform.localPosition.x < -scalePos)
        {
            gameBoard.transform.localPosition = new Vector3(-scalePos, gameBoard.transform.localPosition.y, 0);
        }
        if (gameBoard.transform.localPosition.y > scalePos)
        {
            gameBoard.transform.localPosition = new Vector3(gameBoard.transform.localPosition.x, scalePos, 0);
        }
        if (gameBoard.transform.localPosition.y < -scalePos)
        {
            gameBoard.transform.localPosition = new Vector3(gameBoard.transform.localPosition.x, -scalePos, 0);
        }
    }

    /// <summary>
    /// Decides what a new press does. Presses over UI are ignored, checked as pointer id 0 on
    /// devices and as both 0 and -1 in the editor. A press on a tile may arm touchOn to start or
    /// extend the main path, re-enter or trim the dummy path, split the main path in the editor, or
    /// on devices turn into a pan with an armed cancel tap.
    /// </summary>
    void TouchStart()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }

            if (EventSystem.current.IsPointerOverGameObject(-1))
            {
                return;
            }
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100.0f) && hit.transform.gameObject.layer == 8)
        {
            GameManager.PosSet curPos = hit.transform.gameObject.GetComponent<TileInfo>().PostMyPosition();

            // Empty main path: a tile with fill clear arms touchOn, and PosChange creates the
            // start tile on the next frame. A tile with fill set is looked up in the dummy path
            // instead.
            if (posList.Count == 0)
            {
                if (tileInfoSet[curPos.xPos, curPos.yPos].fill == false)
                {
                    // 리스트가 비어있을 때 타일을 누른 경우
                    touchOn = true;
                }
                else
                {
                    // The loop treats posCheck returning false as the match for the pressed tile.
                    // DummyRemovePoint trims the dummy back to that tile (or ignores a press on
                    // the dummy's end), and dummyTouchOn continues drawing from there.
                    for (int i = 0; i < dummyPosList.Count; i++)
                    {
                        if (dummyPosList[i].posCheck(curPos.xPos, curPos.yPos) == false)
                        {
                            DummyRemovePoint();
                            dummyTouchOn = true;
                            return;
                        }
                    }
                }
            }
            else if (posList[posList.Count - 1].posCheck(curPos.xPos, curPos.yPos) == false)
            {
                // Pressing the main path's end tile resumes drawing from it.
                touchOn = true;
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Editor only: pressing an earlier tile of the main path trims the path back to it
                // when a dummy already exists. Otherwise the tail past it is moved into a new
                // dummy path, unless that tail is too short for CreateDummyPointer to move it.
                // Drawing then continues from the path's end.
                for (int i = 0; i < posList.Count; i++)
                {
                    if (posList[i].posCheck(curPos.xPos, curPos.yPos) == false)
                    {
                        if (dummyPosList.Count != 0)
                        {
                            RemovePoint();
                            touchOn = true;
                        }
                        else
                        {
                            CreateDummyPointer(curPos.xPos, curPos.yPos, i);
                            touchOn = true;
                        }

                        return;
                    }
                }

                // If the tile is not on the main path, a dummy tile there is handled as in the
                // empty-path case.
                for (int i = 0; i < dummyPosList.Count; i++)
                {
                    if (dummyPosList[i].posCheck(curPos.xPos, curPos.yPos) == false)
                    {
                        DummyRemovePoint();
                        dummyTouchOn = true;
                        return;
                    }
                }
            }
            else 
            {
                // On devices, a press on any other tile pans the board instead of drawing, and
                // multiTouch stops the held finger from drawing. If the tile is on the path, a
                // quick release trims the path to it through the cancel tap in TouchController.
                touchOn = false;
                DragEnd();

                if (dragOn == false)
                {
                    DragStart();
                }

                multiTouch = true;

                for (int i = 0; i < posList.Count; i++)
                {
                    if (posList[i].posCheck(curPos.xPos, curPos.yPos) == false)
                    {
                        cancelReady = true;
                        break;
                    }
                }
            }
        }

        // The scroll edges are captured on each press, so moving viewMinObj or viewMaxObj during a
        // drag has no effect until the next press.
        viewMinPos = viewMinObj.position;
        viewMaxPos = viewMaxObj.position;
    }

    /// <summary>
    /// Ends a main-path press. A path that never left its start tile is thrown away, which undoes
    /// the start tile's ClossNum raise; then DataSave runs.
    /// </summary>
    public void TouchEnd()
    {
        // 포인트의 길이가 1일 때 
        if (posList.Count == 1)
        {
            tileInfoSet[posList[0].xPos, posList[0].yPos].ClossNum--;
            posList.Clear();
            dirSet.Clear();
            Destroy(pointerList[0]);
            pointerList.Clear();
        }

        DataSave();
    }

    /// <summary>
    /// Extends the main path toward the pointer while the press is held. On a tile, an empty path
    /// starts there; otherwise PositionChange moves at most one tile toward the pointer, so fast
    /// moves are followed over several frames. GameBoardPosChange then scrolls a zoomed board when
    /// the pointer is at a view edge.
    /// </summary>
    public void PosChange()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100.0f))
        {
            if (hit.transform.gameObject.layer == 8)
            {
                GameManager.PosSet curPos = hit.transform.gameObject.GetComponent<TileInfo>().PostMyPosition();

                // First tile of a new path: count it, record START and draw the start pointer.
                if (posList.Count == 0)
                {
                    tileInfoSet[curPos.xPos, curPos.yPos].ClossNum++;
                    posList.Clear();
                    dirSet.Clear();
                    posList.Add(curPos);
                    dirSet.Add(GameManager.DIRECTION.START);
                    DrawDragTile(curPos.xPos, curPos.yPos);
                    GameBoardPosChange();
                    return;
                }

                // posCheck returning true here means the pointer is on a different tile from the
                // end.
                if (posList[posList.Count - 1].posCheck(curPos.xPos, curPos.yPos) == true)
                {
                    PositionChange(curPos);
                }

                GameBoardPosChange();
            }
            else
            {
                // When the ray misses the tiles, the pointer position relative to the end tile is
                // compared against half its width. This lets drawing continue past gaps. The
                // width-1 and height-1 checks keep the next index inside the arrays. A press that
                // left its free tile before the path began has no end tile to go from.
                GameBoardPosChange();

                if (posList.Count == 0)
                {
                    return;
                }

                // endTile is read once, so all four checks compare against the end as it was
                // before any of them moved it. Example: an end tile at x 1.0 with half width 0.25
                // needs the pointer past x 1.25 to step right.
                GameManager.PosSet endTile = posList[posList.Count - 1];

                float tileHalf = tileObjSet[endTile.xPos, endTile.yPos].transform.lossyScale.x * 0.5f;
                Vector3 myPos = tileObjSet[endTile.xPos, endTile.yPos].transform.position;
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                if (mousePos.x > myPos.x + tileHalf)
                {
                    if (endTile.xPos < width - 1)
                    {
                        PositionChange(new GameManager.PosSet(endTile.xPos + 1, endTile.yPos));
                    }
                }

                if (mousePos.x < myPos.x - tileHalf)
                {
                    if (endTile.xPos > 0)
                    {
                        PositionChange(new GameManager.PosSet(endTile.xPos - 1, endTile.yPos));
                    }
                }

                if (mousePos.y > myPos.y + tileHalf)
                {
                    if (endTile.yPos < height - 1)
                    {
                        PositionChange(new GameManager.PosSet(endTile.xPos, endTile.yPos + 1));
                    }
                }

                if (mousePos.y < myPos.y - tileHalf)
                {
                    if (endTile.yPos > 0)
                    {
                        PositionChange(new GameManager.PosSet(endTile.xPos, endTile.yPos - 1));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the main path's end one tile toward _curPos, testing x before y, so a target off both
    /// axes is reached by horizontal steps first. A step back along the last direction removes the
    /// end tile instead. A forward step needs the next tile's fill clear, the next tile to accept
    /// entry, and the end tile to allow exit. The next tile is not bounds-checked, so callers must
    /// keep it inside the grid.
    /// </summary>
    private void PositionChange(GameManager.PosSet _curPos)
    {
        GameManager.PosSet endTile = posList[posList.Count - 1];

        if (_curPos.xPos > endTile.xPos)
        {
            GameManager.PosSet nextTile = new GameManager.PosSet(endTile.xPos + 1, endTile.yPos);

            if (dirSet[dirSet.Count - 1] != GameManager.DIRECTION.LEFT)
            {
                if (tileInfoSet[nextTile.xPos, nextTile.yPos].fill == false &&
                    tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.RIGHT) &&
                    tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.RIGHT))
                {
                    // The edge between the two tiles is marked used on both sides, and the next
                    // tile's count is raised; RemoveFunc restores both flags and lowers the count.
                    tileInfoSet[nextTile.xPos, nextTile.yPos].leftOn = false;
                    tileInfoSet[endTile.xPos, endTile.yPos].rightOn = false;
                    tileInfoSet[nextTile.xPos, nextTile.yPos].ClossNum++;
                    posList.Add(nextTile);
                    dirSet.Add(GameManager.DIRECTION.RIGHT);
                    DrawDragTile(nextTile.xPos, nextTile.yPos);
                }
                else if (tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.RIGHT) &&
                    tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.RIGHT))
                {
                    // The edges allow the step but the tile's fill is set: CheckTouchDummyPointer
                    // splices the dummy path in if the tile belongs to it.
                    CheckTouchDummyPointer(nextTile.xPos, nextTile.yPos, GameManager.DIRECTION.RIGHT);
                }
            }
            else
            {
                // Moving back onto the previous tile undoes the last step and restyles the new
                // end.
                RemoveFunc();
                LastPointerSpriteSetting();
            }
        }
        else if (_curPos.xPos < endTile.xPos)
        {
            GameManager.PosSet nextTile = new GameManager.PosSet(endTile.xPos - 1, endTile.yPos);

            if (dirSet[dirSet.Count - 1] != GameManager.DIRECTION.RIGHT)
            {
                if (tileInfoSet[nextTile.xPos, nextTile.yPos].fill == false &&
                    tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.LEFT) &&
                    tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.LEFT))
                {
                    tileInfoSet[nextTile.xPos, nextTile.yPos].ClossNum++;
                    tileInfoSet[nextTile.xPos, nextTile.yPos].rightOn = false;
                    tileInfoSet[endTile.xPos, endTile.yPos].leftOn = false;
                    posList.Add(nextTile);
                    dirSet.Add(GameManager.DIRECTION.LEFT);
                    DrawDragTile(nextTile.xPos, nextTile.yPos);
                }
                else if (tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.LEFT) &&
                        tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.LEFT))
                {
                    CheckTouchDummyPointer(nextTile.xPos, nextTile.yPos, GameManager.DIRECTION.LEFT);
                }
            }
            else
            {
                RemoveFunc();
                LastPointerSpriteSetting();
            }
        }
        else if (_curPos.yPos > endTile.yPos)
        {
            // UP is +y and DOWN is -y in grid coordinates, matching the atlas rows, which are read
            // bottom-up.
            GameManager.PosSet nextTile = new GameManager.PosSet(endTile.xPos, endTile.yPos + 1);

            if (dirSet[dirSet.Count - 1] != GameManager.DIRECTION.DOWN)
            {
                if (tileInfoSet[nextTile.xPos, nextTile.yPos].fill == false &&
                    tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.UP) &&
                    tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.UP))
                {
                    tileInfoSet[nextTile.xPos, nextTile.yPos].ClossNum++;
                    tileInfoSet[nextTile.xPos, nextTile.yPos].downOn = false;
                    tileInfoSet[endTile.xPos, endTile.yPos].upOn = false;
                    posList.Add(nextTile);
                    dirSet.Add(GameManager.DIRECTION.UP);
                    DrawDragTile(nextTile.xPos, nextTile.yPos);
                }
                else if (tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.UP) &&
                        tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.UP))
                {
                    CheckTouchDummyPointer(nextTile.xPos, nextTile.yPos, GameManager.DIRECTION.UP);
                }
            }
            else
            {
                RemoveFunc();
                LastPointerSpriteSetting();
            }
        }
        else if (_curPos.yPos < endTile.yPos)
        {
            GameManager.PosSet nextTile = new GameManager.PosSet(endTile.xPos, endTile.yPos - 1);

            if (dirSet[dirSet.Count - 1] != GameManager.DIRECTION.UP)
            {
                if (tileInfoSet[nextTile.xPos, nextTile.yPos].fill == false &&
                    tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.DOWN) &&
                    tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.DOWN))
                {
                    tileInfoSet[nextTile.xPos, nextTile.yPos].ClossNum++;
                    tileInfoSet[nextTile.xPos, nextTile.yPos].upOn = false;
                    tileInfoSet[endTile.xPos, endTile.yPos].downOn = false;
                    posList.Add(nextTile);
                    dirSet.Add(GameManager.DIRECTION.DOWN);
                    DrawDragTile(nextTile.xPos, nextTile.yPos);
                }
                else if (tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.DOWN) &&
                        tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.DOWN))
                {
                    CheckTouchDummyPointer(nextTile.xPos, nextTile.yPos, GameManager.DIRECTION.DOWN);
                }
            }
            else
            {
                RemoveFunc();
                LastPointerSpriteSetting();
            }
        }
    }

    /// <summary>
    /// Trims the main path back to the tile under the pointer. Presses over UI, off the tiles, on
    /// the end tile or on a tile not in the path change nothing. Example: on a 6-tile path, a tap
    /// on index 2 runs RemoveFunc for j = 5, 4 and 3, leaving 3 tiles. A tap on the start leaves
    /// one tile, which is then discarded, so the path becomes empty.
    /// </summary>
    public void RemovePoint()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }

            if (EventSystem.current.IsPointerOverGameObject(-1))
            {
                return;
            }
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100.0f) && hit.transform.gameObject.layer == 8)
        {
            GameManager.PosSet curPos = hit.transform.gameObject.GetComponent<TileInfo>().PostMyPosition();

            if (posList.Count == 0)
            {
                return;
            }

            if (posList[posList.Count - 1].posCheck(curPos.xPos, curPos.yPos) == false)
            {
                return;
            }

            for (int i = 0; i < posList.Count; i++)
            {
                if (posList[i].posCheck(curPos.xPos, curPos.yPos) == false)
                {
                    for (int j = posList.Count - 1; j > i; j--)
                    {
                        RemoveFunc();
                    }

                    // The new end gets the end sprite before the one-tile check, which may discard
                    // it.
                    LastPointerSpriteSetting();

                    if (posList.Count == 1)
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

    /// <summary>
    /// Undoes the last step of the main path. The last direction identifies the previous tile, and
    /// the facing edge flag is restored on both tiles. Then the end tile's ClossNum is lowered, the
    /// last entry of all three lists is popped and its pointer is destroyed. With only the START
    /// entry left, it returns without change, so callers remove the start tile themselves.
    /// </summary>
    private void RemoveFunc()
    {
        GameManager.PosSet endTile = posList[posList.Count - 1];
        GameManager.PosSet preTile = null;

        if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.LEFT)
        {
            preTile = new GameManager.PosSet(endTile.xPos + 1, endTile.yPos);
            tileInfoSet[preTile.xPos, preTile.yPos].leftOn = true;
            tileInfoSet[endTile.xPos, endTile.yPos].rightOn = true;
        }
        else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
        {
            preTile = new GameManager.PosSet(endTile.xPos - 1, endTile.yPos);
            tileInfoSet[preTile.xPos, preTile.yPos].rightOn = true;
            tileInfoSet[endTile.xPos, endTile.yPos].leftOn = true;
        }
        else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.UP)
        {
            preTile = new GameManager.PosSet(endTile.xPos, endTile.yPos - 1);
            tileInfoSet[preTile.xPos, preTile.yPos].upOn = true;
            tileInfoSet[endTile.xPos, endTile.yPos].downOn = true;
        }
        else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.DOWN)
        {
            preTile = new GameManager.PosSet(endTile.xPos, endTile.yPos + 1);
            tileInfoSet[preTile.xPos, preTile.yPos].downOn = true;
            tileInfoSet[endTile.xPos, endTile.yPos].upOn = true;
        }
        else
        {
            return;
        }

        tileInfoSet[endTile.xPos, endTile.yPos].ClossNum--;
        posList.RemoveAt(posList.Count - 1);
        dirSet.RemoveAt(dirSet.Count - 1);
        Destroy(pointerList[pointerList.Count - 1]);
        pointerList.RemoveAt(pointerList.Count - 1);
    }

    /// <summary>
    /// Clears the whole main path: steps are undone from the end until only the start is left, and
    /// the start is then dropped the same way TouchEnd drops a one-tile path. An empty path is left
    /// as is.
    /// </summary>
    private void RemoveAllList()
    {
        for (int i = posList.Count - 1; i > 0; i--)
        {
            RemoveFunc();
        }

        if (posList.Count == 1)
        {
            tileInfoSet[posList[0].xPos, posList[0].yPos].ClossNum--;
            posList.Clear();
            dirSet.Clear();
            Destroy(pointerList[0]);
            pointerList.Clear();
        }
    }

    /// <summary>
    /// Swaps the main path's start and end. Positions and pointer objects are reversed whole, while
    /// dirSet keeps START at index 0, reverses the rest and then flips each direction, because each
    /// step of the new path runs opposite to an old one in reverse order. Example: tiles (0,0),
    /// (1,0), (1,1) with START, RIGHT, UP become (1,1), (1,0), (0,0) with START, DOWN, LEFT. Tile
    /// flags and counts need no change, since the same edges are used.
    /// </summary>
    public void ReversePointer()
    {
        if(posList.Count < 1)
        {
            return;
        }

        posList.Reverse();
        pointerList.Reverse();
        dirSet.Reverse(1, dirSet.Count - 1);

        for (int i = 0; i < dirSet.Count; i++)
        {
            if(dirSet[i] == GameManager.DIRECTION.LEFT)
            {
                dirSet[i] = GameManager.DIRECTION.RIGHT;
            }
            else if(dirSet[i] == GameManager.DIRECTION.RIGHT)
            {
                dirSet[i] = GameManager.DIRECTION.LEFT;
            }
            else if (dirSet[i] == GameManager.DIRECTION.UP)
            {
                dirSet[i] = GameManager.DIRECTION.DOWN;
            }
            else if (dirSet[i] == GameManager.DIRECTION.DOWN)
            {
                dirSet[i] = GameManager.DIRECTION.UP;
            }
        }

        // The old end pointer, now first, gets the start sprite turned toward the first step;
        // LastPointerSpriteSetting then styles the new last pointer as the end.
        if (dirSet[1] == GameManager.DIRECTION.LEFT)
        {
            pointerList[0].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
            pointerList[0].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
        }
        else if (dirSet[1] == GameManager.DIRECTION.RIGHT)
        {
            pointerList[0].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
            pointerList[0].transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }
        else if (dirSet[1] == GameManager.DIRECTION.UP)
        {
            pointerList[0].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
            pointerList[0].transform.localEulerAngles = new Vector3(0f, 0f, 180f);
        }
        else if (dirSet[1] == GameManager.DIRECTION.DOWN)
        {
            pointerList[0].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
            pointerList[0].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }

        LastPointerSpriteSetting();
    }

    /// <summary>
    /// Draws the tile just appended at (x, y). For the first tile it creates the first pointer.
    /// Otherwise it restyles the previous end pointer from the step into it and the step out of it:
    /// after START it becomes a start piece, an unchanged direction gives a straight line, and a
    /// turn gives a curve rotated for that pair. Opposite pairs never reach this code, because
    /// PositionChange turns them into removals.
    /// </summary>
    private void DrawDragTile(int x, int y)
    {
        if (posList.Count == 1)
        {
            pointerList.Clear();
            pointerList.Add(Instantiate(pointerObj));
            pointerList[pointerList.Count - 1].transform.SetParent(gameBoard.transform);
            pointerList[pointerList.Count - 1].transform.localScale = tileObjSet[x, y].transform.localScale;
            pointerList[pointerList.Count - 1].transform.position = tileObjSet[x, y].transform.position + new Vector3(0f, 0f, -3f);
        }
        else
        {
            if (dirSet[dirSet.Count - 2] == GameManager.DIRECTION.START)
            {
                if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.LEFT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.UP)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 180f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.DOWN)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
            }
            else if (dirSet[dirSet.Count - 2] == GameManager.DIRECTION.LEFT)
            {
                if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.LEFT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerlineSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.UP)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.DOWN)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -180f);
                }
            }
            else if (dirSet[dirSet.Count - 2] == GameManager.DIRECTION.RIGHT)
            {
                if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerlineSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.UP)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.DOWN)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 90);
                }
            }
            else if (dirSet[dirSet.Count - 2] == GameManager.DIRECTION.UP)
            {
                if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.UP)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerlineSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.LEFT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 180f);
                }
            }
            else if (dirSet[dirSet.Count - 2] == GameManager.DIRECTION.DOWN)
            {
                if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.DOWN)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerlineSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.LEFT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
                else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
                {
                    pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
            }

            // The new pointer is added only after the restyle, so index Count - 1 above still
            // refers to the previous end. It sits at z - 3 from its tile.
            pointerList.Add(Instantiate(pointerObj));
            pointerList[pointerList.Count - 1].transform.SetParent(gameBoard.transform);
            pointerList[pointerList.Count - 1].transform.localScale = tileObjSet[x, y].transform.localScale;
            pointerList[pointerList.Count - 1].transform.position = tileObjSet[x, y].transform.position + new Vector3(0f, 0f, -3f);
        }

        LastPointerSpriteSetting();
    }

    /// <summary>
    /// Gives the last pointer the end sprite, turned to the direction that reached it. A one-tile
    /// path keeps its rotation, because START matches no branch.
    /// </summary>
    private void LastPointerSpriteSetting()
    {
        pointerList[pointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerEndSpr;

        if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.LEFT)
        {
            pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
        }
        else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
        {
            pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }
        else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.UP)
        {
            pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 180f);
        }
        else if (dirSet[dirSet.Count - 1] == GameManager.DIRECTION.DOWN)
        {
            pointerList[pointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
    }

    #region Game Board Position Change
    /// <summary>
    /// While the board is zoomed in and a main path exists, a pointer at or beyond a view edge
    /// scrolls the board at 1.5 units per second: a pointer at the left edge moves the board right,
    /// and so on for the other edges. At 60 fps that is about 0.025 per frame. Each move is clamped
    /// by MapPosCheck.
    /// </summary>
    private void GameBoardPosChange()
    {
        if (gameBoard.transform.localScale.x > 1f && posList.Count > 0)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            float adjust = Time.deltaTime * 1.5f;
            if (mousePos.x <= viewMinPos.x)
            {
                gameBoard.transform.position += new Vector3(adjust, 0, 0);
                MapPosCheck();
            }

            if (mousePos.x >= viewMaxPos.x)
            {
                gameBoard.transform.position -= new Vector3(adjust, 0, 0);
                MapPosCheck();
            }

            if (mousePos.y <= viewMinPos.y)
            {
                gameBoard.transform.position += new Vector3(0, adjust, 0);
                MapPosCheck();
            }

            if (mousePos.y >= viewMaxPos.y)
            {
                gameBoard.transform.position -= new Vector3(0, adjust, 0);
                MapPosCheck();
            }
        }
    }
    
    #endregion

    #region Data Load and Save
    private void DataSave()
    {
        string saveInfo = null;
        int totTileNum = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
            }
        }

        // Saves are kept in PlayerPrefs under Save_ followed by the stage key, e.g. Save_12.
        string fileName = "Save_" + key.ToString();

        // totTileNum is never raised by the empty loop above, so this branch always deletes the
        // save key.
        if (totTileNum != 0)
        {
            PlayerPrefs.SetString(fileName, saveInfo);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.DeleteKey(fileName);
            PlayerPrefs.Save();
        }
    }

    private void DataLoad()
    {
    }

    private void MapDataLoad()
    {
        // When no stage was chosen before this scene, the inspector's key selects the stage. That
        // key must exist in mapData.
        if (DataBase.GetInstance.curStageData == null)
        {
            DataBase.GetInstance.curStage = key.ToString();
            DataBase.GetInstance.curStageData = DataBase.GetInstance.mapData[key.ToString()];
        }

        // key is re-read from curStage, so curStage must hold an integer string; int.Parse throws
        // otherwise. The map's region and the shared atlas are copied into the fields that
        // TileSettingStart and TileReset read.
        mapData = DataBase.GetInstance.curStageData;

        key = int.Parse(DataBase.GetInstance.curStage);
        xPos = mapData.xPos;
        yPos = mapData.yPos;
        width = mapData.width;
        height = mapData.height;
        source = DataBase.GetInstance.normalMapAtlas;

        // The display name follows the system language: Korean, then Japanese, otherwise the
        // default name.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            imageName = mapData.name_kr;
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            imageName = mapData.name_ja;
        }
        else
        {
            imageName = mapData.name;
        }
    }
    #endregion

    /// <summary>
    /// Re-reads every cell's colour from the atlas and re-applies TileSetting or TileActiveFalse to
    /// the existing tiles. It needs the grid built by TileSettingStart with the same width and
    /// height. Apply first uploads any pending pixel changes on source.
    /// </summary>
    public void TileReset()
    {
        source.Apply();
        int sourceYSize = source.height;

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Unity's GetPixel counts rows from the bottom, while yPos counts from the top of
                // the atlas. Example: with atlas height 1024, yPos 0 and height 10, j 0 reads row
                // 1014 and j 9 reads row 1023, the top row, so grid row 0 is the region's bottom.
                colorSet[i, j] = source.GetPixel(xPos + i, sourceYSize - yPos - height + j);
                if (colorSet[i, j] != Color.white && colorSet[i, j] != Color.clear)
                {
                    tileInfoSet[i, j].TileSetting(colorSet[i, j], i, j);
                    tileObjSet[i, j].GetComponent<SpriteRenderer>().color = colorSet[i, j];
                }
                else
                {
                    tileInfoSet[i, j].TileActiveFalse(i, j);
                }
            }
        }
    }

    /// <summary>
    /// Builds the grid. It allocates the three arrays, then for each cell reads its pixel, creates
    /// a tile under gameBoard with local scale 1/width by 1/height, places it, and sets it up from
    /// the colour. MapChangeFunc destroys the old tiles before calling it again.
    /// </summary>
    private void TileSettingStart()
    {
        colorSet = new Color[width, height];
        tileObjSet = new GameObject[width, height];
        tileInfoSet = new TileInfo[width, height];
        int sourceYSize = source.height;

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                colorSet[i, j] = source.GetPixel(xPos + i, sourceYSize - yPos - height + j);
                tileObjSet[i, j] = Instantiate(tileObj);
                tileObjSet[i, j].transform.SetParent(gameBoard.transform);
                tileObjSet[i, j].transform.localScale = new Vector3(1f / width, 1f / height, 1f);

                // The combined scale of gameParent, gamePanel and gameBoard at creation sets the
                // world size of the board. Tiles are placed at cell centers from gameParent's
                // position, e.g. column 0 at tileWidth*0.5.
                float totScale = (gameParent.transform.localScale.x * gamePanel.transform.localScale.x) * gameBoard.transform.localScale.x;
                float tileWidth = totScale / width;
                float tileHeight = totScale / height;

                // Example: totScale 5 and width 10 give tileWidth 0.5, so column 3 is centred 1.75
                // to the right of gameParent.
                tileObjSet[i, j].transform.position = new Vector3(i * tileWidth + tileWidth * 0.5f, j * tileHeight + tileHeight * 0.5f, 0f) + gameParent.transform.position;
                tileInfoSet[i, j] = tileObjSet[i, j].GetComponent<TileInfo>();

                // White or fully clear pixels become inactive cells; other cells are set up with
                // their colour, which also tints the sprite.
                if (colorSet[i, j] != Color.white && colorSet[i, j] != Color.clear)
                {
                    tileInfoSet[i, j].TileSetting(colorSet[i, j], i, j);
                    tileObjSet[i, j].GetComponent<SpriteRenderer>().color = colorSet[i, j];
                }
                else
                {
                    tileInfoSet[i, j].TileActiveFalse(i, j);
                }
            }
        }
    }

    #region XML Load and Save
    /// <summary>
    /// Loads Resources/Xml/hint as text and parses it. hint is the root element named hint, which
    /// every later lookup searches, and the document is kept so SetHint can edit and save it.
    /// </summary>
    private void XmlFileLoad()
    {
        textXml = Resources.Load("Xml/hint", typeof(TextAsset)) as TextAsset;
        doc = new XmlDocument();
        doc.LoadXml(textXml.ToString());
        hint = doc["hint"];
    }

    /// <summary>
    /// Encodes the main path as a digit string and stores it, together with the start tile, under
    /// this map's key. START gives 0 and resets the string; then LEFT gives 1, RIGHT 2, UP 3 and
    /// DOWN 4. Example: START, RIGHT, RIGHT, UP gives 0223. posList[0] is read, so the path must
    /// not be empty.
    /// </summary>
    public void SetHint()
    {
        string startNode = "map";
        string hintInfo = null;

        for (int i = 0; i < dirSet.Count; i++)
        {
            if (dirSet[i] == GameManager.DIRECTION.START)
            {
                hintInfo = "0";
            }
            else if (dirSet[i] == GameManager.DIRECTION.LEFT)
            {
                hintInfo = hintInfo + "1";
            }
            else if (dirSet[i] == GameManager.DIRECTION.RIGHT)
            {
                hintInfo = hintInfo + "2";
            }
            else if (dirSet[i] == GameManager.DIRECTION.UP)
            {
                hintInfo = hintInfo + "3";
            }
            else if (dirSet[i] == GameManager.DIRECTION.DOWN)
            {
                hintInfo = hintInfo + "4";
            }
        }

        // Any existing map element with this key is removed first, so each key keeps a single
        // hint.
        XmlNodeList xNode = hint.GetElementsByTagName(startNode);
            
        for (int i = 0; i < xNode.Count; i++)
        {
            XmlNode node = xNode[i];
            if (node.Attributes["key"].Value == key.ToString())
            {
                XmlNode nParent = node.ParentNode;
                nParent.RemoveChild(node);
            }
        }

        // The edited map's hint is written as one map element, then hint.xml is saved.
        XmlElement newMap = doc.CreateElement(startNode);
        newMap.SetAttribute("key", key.ToString());
        newMap.SetAttribute("arr", hintInfo);
        // x and y record the start tile so GetHint can replay the steps from it.
        newMap.SetAttribute("x", posList[0].xPos.ToString());
        newMap.SetAttribute("y", posList[0].yPos.ToString());
        hint.AppendChild(newMap);
        // In the editor Application.dataPath is the project's Assets folder, so this overwrites
        // the hint file that XmlFileLoad reads from Resources.
        string path = Application.dataPath + "/Resources/Xml/hint.xml";
        doc.Save(path);

        // The saved path is cleared from the board, and the label marks the map as having a hint.
        RemoveAllList();
        mapHintText.text = "Hint : Yes";
    }

    /// <summary>
    /// Rebuilds the main path from this map's stored hint. Digit 0 starts a path at the stored x
    /// and y; each other digit moves a running coordinate one tile and calls PositionChange, so the
    /// replay obeys the same step rules as drawing. Any character other than 0 to 3 acts as 4, a
    /// step down. Example: x 2, y 5 and 023 give (2,5), (3,5), (3,6). The dummy path is not
    /// cleared.
    /// </summary>
    public void GetHint()
    {
        XmlNodeList xNode = hint.GetElementsByTagName("map");

        for (int i = 0; i < xNode.Count; i++)
        {
            XmlNode node = xNode[i];
            if (node.Attributes["key"].Value == key.ToString())
            {
                // These locals shadow the xPos and yPos fields, which hold the atlas region.
                int xPos = int.Parse(node.Attributes["x"].Value);
                int yPos = int.Parse(node.Attributes["y"].Value);

                char[] arr = node.Attributes["arr"].Value.ToCharArray();
                if (arr.Length == 0)
                {
                    return;
                }
                // The current main path is cleared only once the stored hint is known to be
                // non-empty.
                RemoveAllList();

                for (int j = 0; j < arr.Length; j++)
                {
                    if (arr[j] == '0')
                    {
                        tileInfoSet[xPos, yPos].ClossNum++;
                        posList.Clear();
                        dirSet.Clear();
                        posList.Add(new GameManager.PosSet(xPos, yPos));
                        dirSet.Add(GameManager.DIRECTION.START);
                        DrawDragTile(xPos, yPos);
                    }
                    else if (arr[j] == '1')
                    {
                        PositionChange(new GameManager.PosSet(--xPos, yPos));
                    }
                    else if (arr[j] == '2')
                    {
                        PositionChange(new GameManager.PosSet(++xPos, yPos));
                    }
                    else if (arr[j] == '3')
                    {
                        PositionChange(new GameManager.PosSet(xPos, ++yPos));
                    }
                    else
                    {
                        PositionChange(new GameManager.PosSet(xPos, --yPos));
                    }
                }
                return;
            }
        }
    }
    #endregion

    /// <summary>
    /// Checks the drawn map and saves it as a hint. TileReset runs first; then every wrong cell
    /// gets a failObj marker at local z - 4 from its tile. A leftover dummy path also blocks
    /// saving, and SetHint runs only when nothing is wrong.
    /// </summary>
    public void FinishMapBake()
    {
        TileReset();
        bool hintReady = true;

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // An active tile with clossNum 0 is not covered by any path; an inactive tile with
                // a nonzero count has a path crossing a blank cell.
                if (tileInfoSet[i, j].active == true && tileInfoSet[i, j].clossNum == 0)
                {
                    GameObject failTileObj = Instantiate(failObj);
                    failTileObj.transform.SetParent(gameBoard.transform);
                    failTileObj.transform.localScale = tileObjSet[i, j].transform.localScale;
                    failTileObj.transform.localPosition = tileObjSet[i, j].transform.localPosition + new Vector3(0f, 0f, -4f);
                    hintReady = false;
                }
                else if (tileInfoSet[i, j].active == false && tileInfoSet[i, j].clossNum != 0)
                {
                    GameObject failTileObj = Instantiate(failObj);
                    failTileObj.transform.SetParent(gameBoard.transform);
                    failTileObj.transform.localScale = tileObjSet[i, j].transform.localScale;
                    failTileObj.transform.localPosition = tileObjSet[i, j].transform.localPosition + new Vector3(0f, 0f, -4f);
                    hintReady = false;
                }
            }
        }

        if(dummyPosList.Count != 0)
        {
            hintReady = false;
        }

        if (hintReady == true)
        {
            SetHint();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Switches the editor to the stage whose key is typed into mapInputData; the argument is
    /// replaced by the field's text. An unknown key returns before anything is torn down. Otherwise
    /// both paths, all tiles and the arrays are dropped, the new stage is loaded and built, and the
    /// labels are refreshed. The name label always uses name_kr, and the size label shows the
    /// width.
    /// </summary>
    public void MapChangeFunc(string _mapData)
    {
        _mapData = mapInputData.text;

        // TryGetValue writes straight into curStageData, and curStage is updated only when the key
        // is found.
        if (DataBase.GetInstance.mapData.TryGetValue(_mapData, out DataBase.GetInstance.curStageData))
        {
            DataBase.GetInstance.curStage = _mapData;
        }
        else
        {
            return;
        }

        // Both paths are cleared before the tile arrays are dropped, because RemoveAllList and
        // DummyRemoveAllList index tileInfoSet.
        RemoveAllList();
        DummyRemoveAllList();

        foreach (GameObject tile in tileObjSet)
        {
            Destroy(tile);
        }

        colorSet = null;
        tileObjSet = null;
        tileInfoSet = null;

        MapDataLoad();
        TileSettingStart();

        mapNameText.text = "Name : " + mapData.name_kr;
        mapSizeText.text = "Size : " + mapData.width;
        mapXposText.text = "Xpos : " + mapData.xPos;
        mapYposText.text = "Ypos : " + mapData.yPos;

        // Hint : Yes is shown when any map element in the loaded hint XML has this key.
        XmlNodeList xNode = hint.GetElementsByTagName("map");

        for (int i = 0; i < xNode.Count; i++)
        {
            XmlNode node = xNode[i];
            if (node.Attributes["key"].Value == key.ToString())
            {
                mapHintText.text = "Hint : Yes";
                return;
            }
        }
        mapHintText.text = "Hint : No";
    }

    /// <summary>
    /// Splits the main path after index listNum, the pressed tile, into a new dummy path. If fewer
    /// than two directions follow listNum, the tail is too short to move and nothing changes.
    /// Otherwise RemovePoint trims the main path back to the pressed tile, which is still under the
    /// pointer, and the dummy is rebuilt from the next tile by replaying the copied steps. Example:
    /// for path A, B, C, D, E with B pressed, the main path becomes A, B, the dummy becomes C, D,
    /// E, and the flags of the B to C edge are restored.
    /// </summary>
    public void CreateDummyPointer(int Xpos, int Ypos, int listNum)
    {
        List<GameManager.DIRECTION> tmpDirSet = new List<GameManager.DIRECTION>();
        dummyDirSet.Clear();
        dummyPointerList.Clear();
        dummyPosList.Clear();

        for (int i = listNum + 1; i < dirSet.Count; i++)
        {
            tmpDirSet.Add(dirSet[i]);
        }

        if (tmpDirSet.Count < 2)
        {
            tmpDirSet.Clear();
            return;
        }

        int curXpos = posList[listNum + 1].xPos;
        int curYpos = posList[listNum + 1].yPos;
        RemovePoint();
        // The trim lowered this tile's ClossNum, so it is raised again for the dummy's start.
        tileInfoSet[curXpos, curYpos].ClossNum++;

        dummyPosList.Add(new GameManager.PosSet(curXpos, curYpos));
        dummyDirSet.Add(GameManager.DIRECTION.START);
        DrawDummyDragTile(curXpos, curYpos);

        // tmpDirSet[0] is the step into the dummy's start, which is already placed, so the replay
        // begins at index 1.
        for (int i = 1; i < tmpDirSet.Count; i++)
        {
            if (tmpDirSet[i] == GameManager.DIRECTION.LEFT)
            {
                DummyPositionChange(new GameManager.PosSet(--curXpos, curYpos));
            }
            else if (tmpDirSet[i] == GameManager.DIRECTION.RIGHT)
            {
                DummyPositionChange(new GameManager.PosSet(++curXpos, curYpos));
            }
            else if (tmpDirSet[i] == GameManager.DIRECTION.UP)
            {
                DummyPositionChange(new GameManager.PosSet(curXpos, ++curYpos));
            }
            else
            {
                DummyPositionChange(new GameManager.PosSet(curXpos, --curYpos));
            }
        }
    }

    /// <summary>
    /// Dummy counterpart of DrawDragTile, with the same sprite and rotation choices applied to the
    /// dummy lists. Every dummy pointer is tinted (0.7, 0.5, 0.7) to tell it apart from the main
    /// path.
    /// </summary>
    private void DrawDummyDragTile(int x, int y)
    {
        if (dummyPosList.Count == 1)
        {
            dummyPointerList.Clear();
            dummyPointerList.Add(Instantiate(pointerObj));
            dummyPointerList[dummyPointerList.Count - 1].transform.SetParent(gameBoard.transform);
            dummyPointerList[dummyPointerList.Count - 1].transform.localScale = tileObjSet[x, y].transform.localScale;
            dummyPointerList[dummyPointerList.Count - 1].transform.position = tileObjSet[x, y].transform.position + new Vector3(0f, 0f, -3f);
            dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().color = new Color(.7f, .5f, .7f, 1f);
        }
        else
        {
            if (dummyDirSet[dummyDirSet.Count - 2] == GameManager.DIRECTION.START)
            {
                if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.LEFT)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.UP)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 180f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.DOWN)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
            }
            else if (dummyDirSet[dummyDirSet.Count - 2] == GameManager.DIRECTION.LEFT)
            {
                if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.LEFT)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerlineSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.UP)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.DOWN)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -180f);
                }
            }
            else if (dummyDirSet[dummyDirSet.Count - 2] == GameManager.DIRECTION.RIGHT)
            {
                if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerlineSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.UP)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.DOWN)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 90);
                }
            }
            else if (dummyDirSet[dummyDirSet.Count - 2] == GameManager.DIRECTION.UP)
            {
                if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.UP)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerlineSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.LEFT)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 180f);
                }
            }
            else if (dummyDirSet[dummyDirSet.Count - 2] == GameManager.DIRECTION.DOWN)
            {
                if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.DOWN)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerlineSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.LEFT)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
                else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
                {
                    dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerCurveSpr;
                    dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
            }

            dummyPointerList.Add(Instantiate(pointerObj));
            dummyPointerList[dummyPointerList.Count - 1].transform.SetParent(gameBoard.transform);
            dummyPointerList[dummyPointerList.Count - 1].transform.localScale = tileObjSet[x, y].transform.localScale;
            dummyPointerList[dummyPointerList.Count - 1].transform.position = tileObjSet[x, y].transform.position + new Vector3(0f, 0f, -3f);
            dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().color = new Color(.7f, .5f, .7f, 1f);
        }

        DummyLastPointerSpriteSetting();
    }

    /// <summary>
    /// Dummy counterpart of PositionChange with the same step, undo and edge rules, except that a
    /// step blocked by fill is simply dropped; the dummy never splices into another path.
    /// </summary>
    private void DummyPositionChange(GameManager.PosSet _curPos)
    {
        GameManager.PosSet endTile = dummyPosList[dummyPosList.Count - 1];

        if (_curPos.xPos > endTile.xPos)
        {
            GameManager.PosSet nextTile = new GameManager.PosSet(endTile.xPos + 1, endTile.yPos);

            if (dummyDirSet[dummyDirSet.Count - 1] != GameManager.DIRECTION.LEFT)
            {
                if (tileInfoSet[nextTile.xPos, nextTile.yPos].fill == false &&
                    tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.RIGHT) &&
                    tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.RIGHT))
                {
                    tileInfoSet[nextTile.xPos, nextTile.yPos].leftOn = false;
                    tileInfoSet[endTile.xPos, endTile.yPos].rightOn = false;
                    tileInfoSet[nextTile.xPos, nextTile.yPos].ClossNum++;
                    dummyPosList.Add(nextTile);
                    dummyDirSet.Add(GameManager.DIRECTION.RIGHT);
                    DrawDummyDragTile(nextTile.xPos, nextTile.yPos);
                }
            }
            else
            {
                DummyRemoveFunc();
                DummyLastPointerSpriteSetting();
            }
        }
        else if (_curPos.xPos < endTile.xPos)
        {
            GameManager.PosSet nextTile = new GameManager.PosSet(endTile.xPos - 1, endTile.yPos);

            if (dummyDirSet[dummyDirSet.Count - 1] != GameManager.DIRECTION.RIGHT)
            {
                if (tileInfoSet[nextTile.xPos, nextTile.yPos].fill == false &&
                    tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.LEFT) &&
                    tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.LEFT))
                {
                    tileInfoSet[nextTile.xPos, nextTile.yPos].ClossNum++;
                    tileInfoSet[nextTile.xPos, nextTile.yPos].rightOn = false;
                    tileInfoSet[endTile.xPos, endTile.yPos].leftOn = false;
                    dummyPosList.Add(nextTile);
                    dummyDirSet.Add(GameManager.DIRECTION.LEFT);
                    DrawDummyDragTile(nextTile.xPos, nextTile.yPos);
                }
            }
            else
            {
                DummyRemoveFunc();
                DummyLastPointerSpriteSetting();
            }
        }
        else if (_curPos.yPos > endTile.yPos)
        {
            GameManager.PosSet nextTile = new GameManager.PosSet(endTile.xPos, endTile.yPos + 1);

            if (dummyDirSet[dummyDirSet.Count - 1] != GameManager.DIRECTION.DOWN)
            {
                if (tileInfoSet[nextTile.xPos, nextTile.yPos].fill == false &&
                    tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.UP) &&
                    tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.UP))
                {
                    tileInfoSet[nextTile.xPos, nextTile.yPos].ClossNum++;
                    tileInfoSet[nextTile.xPos, nextTile.yPos].downOn = false;
                    tileInfoSet[endTile.xPos, endTile.yPos].upOn = false;
                    dummyPosList.Add(nextTile);
                    dummyDirSet.Add(GameManager.DIRECTION.UP);
                    DrawDummyDragTile(nextTile.xPos, nextTile.yPos);
                }
            }
            else
            {
                DummyRemoveFunc();
                DummyLastPointerSpriteSetting();
            }
        }
        else if (_curPos.yPos < endTile.yPos)
        {
            GameManager.PosSet nextTile = new GameManager.PosSet(endTile.xPos, endTile.yPos - 1);

            if (dummyDirSet[dummyDirSet.Count - 1] != GameManager.DIRECTION.UP)
            {
                if (tileInfoSet[nextTile.xPos, nextTile.yPos].fill == false &&
                    tileInfoSet[nextTile.xPos, nextTile.yPos].PossibleIn(GameManager.DIRECTION.DOWN) &&
                    tileInfoSet[endTile.xPos, endTile.yPos].PossibleOut(GameManager.DIRECTION.DOWN))
                {
                    tileInfoSet[nextTile.xPos, nextTile.yPos].ClossNum++;
                    tileInfoSet[nextTile.xPos, nextTile.yPos].upOn = false;
                    tileInfoSet[endTile.xPos, endTile.yPos].downOn = false;
                    dummyPosList.Add(nextTile);
                    dummyDirSet.Add(GameManager.DIRECTION.DOWN);
                    DrawDummyDragTile(nextTile.xPos, nextTile.yPos);
                }
            }
            else
            {
                DummyRemoveFunc();
                DummyLastPointerSpriteSetting();
            }
        }
    }

    /// <summary>
    /// Same end-sprite styling as LastPointerSpriteSetting, applied to the dummy's last pointer.
    /// </summary>
    private void DummyLastPointerSpriteSetting()
    {
        dummyPointerList[dummyPointerList.Count - 1].GetComponent<SpriteRenderer>().sprite = pointerEndSpr;

        if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.LEFT)
        {
            dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
        }
        else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
        {
            dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }
        else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.UP)
        {
            dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 180f);
        }
        else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.DOWN)
        {
            dummyPointerList[dummyPointerList.Count - 1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
    }

    /// <summary>
    /// Undoes the dummy's last step exactly as RemoveFunc does for the main path, and likewise
    /// leaves a lone START entry in place.
    /// </summary>
    private void DummyRemoveFunc()
    {
        GameManager.PosSet endTile = dummyPosList[dummyPosList.Count - 1];
        GameManager.PosSet preTile = null;

        if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.LEFT)
        {
            preTile = new GameManager.PosSet(endTile.xPos + 1, endTile.yPos);
            tileInfoSet[preTile.xPos, preTile.yPos].leftOn = true;
            tileInfoSet[endTile.xPos, endTile.yPos].rightOn = true;
        }
        else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.RIGHT)
        {
            preTile = new GameManager.PosSet(endTile.xPos - 1, endTile.yPos);
            tileInfoSet[preTile.xPos, preTile.yPos].rightOn = true;
            tileInfoSet[endTile.xPos, endTile.yPos].leftOn = true;
        }
        else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.UP)
        {
            preTile = new GameManager.PosSet(endTile.xPos, endTile.yPos - 1);
            tileInfoSet[preTile.xPos, preTile.yPos].upOn = true;
            tileInfoSet[endTile.xPos, endTile.yPos].downOn = true;
        }
        else if (dummyDirSet[dummyDirSet.Count - 1] == GameManager.DIRECTION.DOWN)
        {
            preTile = new GameManager.PosSet(endTile.xPos, endTile.yPos + 1);
            tileInfoSet[preTile.xPos, preTile.yPos].downOn = true;
            tileInfoSet[endTile.xPos, endTile.yPos].upOn = true;
        }
        else
        {
            return;
        }

        tileInfoSet[endTile.xPos, endTile.yPos].ClossNum--;
        dummyPosList.RemoveAt(dummyPosList.Count - 1);
        dummyDirSet.RemoveAt(dummyDirSet.Count - 1);
        Destroy(dummyPointerList[dummyPointerList.Count - 1]);
        dummyPointerList.RemoveAt(dummyPointerList.Count - 1);
    }

    /// <summary>
    /// Ends a dummy-path press: a dummy that is only its start tile is discarded, then DataSave
    /// runs.
    /// </summary>
    public void DummyTouchEnd()
    {
        // 포인트의 길이가 1일 때 
        if (dummyPosList.Count == 1)
        {
            tileInfoSet[dummyPosList[0].xPos, dummyPosList[0].yPos].ClossNum--;
            dummyPosList.Clear();
            dummyDirSet.Clear();
            Destroy(dummyPointerList[0]);
            dummyPointerList.Clear();
        }

        DataSave();
    }

    /// <summary>
    /// Extends the dummy path toward the pointer with the same single step per frame, edge stepping
    /// and view-edge scrolling as PosChange.
    /// </summary>
    public void DummyPosChange()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100.0f))
        {
            if (hit.transform.gameObject.layer == 8)
            {
                GameManager.PosSet curPos = hit.transform.gameObject.GetComponent<TileInfo>().PostMyPosition();

                if (dummyPosList.Count == 0)
                {
                    tileInfoSet[curPos.xPos, curPos.yPos].ClossNum++;
                    dummyPosList.Clear();
                    dummyDirSet.Clear();
                    dummyPosList.Add(curPos);
                    dummyDirSet.Add(GameManager.DIRECTION.START);
                    DrawDummyDragTile(curPos.xPos, curPos.yPos);
                    GameBoardPosChange();
                    return;
                }

                if (dummyPosList[dummyPosList.Count - 1].posCheck(curPos.xPos, curPos.yPos) == true)
                {
                    DummyPositionChange(curPos);
                }

                GameBoardPosChange();
            }
            else
            {
                GameBoardPosChange();

                // This mirrors PosChange. A press on the dummy's first tile empties it, so it may
                // have no end tile yet.
                if (dummyPosList.Count == 0)
                {
                    return;
                }

                GameManager.PosSet endTile = dummyPosList[dummyPosList.Count - 1];

                float tileHalf = tileObjSet[endTile.xPos, endTile.yPos].transform.lossyScale.x * 0.5f;
                Vector3 myPos = tileObjSet[endTile.xPos, endTile.yPos].transform.position;
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                if (mousePos.x > myPos.x + tileHalf)
                {
                    if (endTile.xPos < width - 1)
                    {
                        DummyPositionChange(new GameManager.PosSet(endTile.xPos + 1, endTile.yPos));
                    }
                }

                if (mousePos.x < myPos.x - tileHalf)
                {
                    if (endTile.xPos > 0)
                    {
                        DummyPositionChange(new GameManager.PosSet(endTile.xPos - 1, endTile.yPos));
                    }
                }

                if (mousePos.y > myPos.y + tileHalf)
                {
                    if (endTile.yPos < height - 1)
                    {
                        DummyPositionChange(new GameManager.PosSet(endTile.xPos, endTile.yPos + 1));
                    }
                }

                if (mousePos.y < myPos.y - tileHalf)
                {
                    if (endTile.yPos > 0)
                    {
                        DummyPositionChange(new GameManager.PosSet(endTile.xPos, endTile.yPos - 1));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Trims the dummy path back to the tile under the pointer, with the same guards as
    /// RemovePoint: presses over UI, misses, the end tile and tiles off the dummy change nothing.
    /// Trimming to the start tile leaves one tile, which is then discarded.
    /// </summary>
    public void DummyRemovePoint()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (EventSystem.current.IsPointerOverGameObject(0))
            {
                return;
            }

            if (EventSystem.current.IsPointerOverGameObject(-1))
            {
                return;
            }
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100.0f) && hit.transform.gameObject.layer == 8)
        {
            GameManager.PosSet curPos = hit.transform.gameObject.GetComponent<TileInfo>().PostMyPosition();

            if (dummyPosList.Count == 0)
            {
                return;
            }

            if (dummyPosList[dummyPosList.Count - 1].posCheck(curPos.xPos, curPos.yPos) == false)
            {
                return;
            }

            for (int i = 0; i < dummyPosList.Count; i++)
            {
                if (dummyPosList[i].posCheck(curPos.xPos, curPos.yPos) == false)
                {
                    for (int j = dummyPosList.Count - 1; j > i; j--)
                    {
                        DummyRemoveFunc();
                    }

                    DummyLastPointerSpriteSetting();

                    if (dummyPosList.Count == 1)
                    {
                        tileInfoSet[dummyPosList[0].xPos, dummyPosList[0].yPos].ClossNum--;
                        dummyPosList.Clear();
                        dummyDirSet.Clear();
                        Destroy(dummyPointerList[0]);
                        dummyPointerList.Clear();
                    }

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Clears the whole dummy path the same way RemoveAllList clears the main one.
    /// </summary>
    private void DummyRemoveAllList()
    {
        for (int i = dummyPosList.Count - 1; i > 0; i--)
        {
            DummyRemoveFunc();
        }

        if (dummyPosList.Count == 1)
        {
            tileInfoSet[dummyPosList[0].xPos, dummyPosList[0].yPos].ClossNum--;
            dummyPosList.Clear();
            dummyDirSet.Clear();
            Destroy(dummyPointerList[0]);
            dummyPointerList.Clear();
        }
    }

    /// <summary>
    /// Joins the main path onto the dummy path when the main end's step in direction _dir lands on
    /// a dummy tile other than the dummy's last. Drawing stops, so a new press is needed. The
    /// dummy's steps after the match are collected behind _dir, the dummy is cleared, and the
    /// collected steps are replayed from the main end through PositionChange with its usual checks.
    /// Example: for a dummy P0 to P4, a RIGHT step onto P2 leads the main path through P2, P3 and
    /// P4, and P0 and P1 are dropped. Clearing the dummy ends the outer loop.
    /// </summary>
    private void CheckTouchDummyPointer(int xPos, int yPos, GameManager.DIRECTION _dir)
    {
        if(dummyPosList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < dummyDirSet.Count; i++)
        {
            if (dummyPosList[i].posCheck(xPos, yPos) == false)
            {
                if (i == dummyPosList.Count - 1)
                {
                    continue;
                }

                touchOn = false;
                List<GameManager.DIRECTION> tmpDirSet = new List<GameManager.DIRECTION>();

                for (int j = i; j < dummyDirSet.Count; j++)
                {
                    if(j == i)
                    {
                        tmpDirSet.Add(_dir);
                    }
                    else
                    {
                        tmpDirSet.Add(dummyDirSet[j]);
                    }
                }

                DummyRemoveAllList();

                // The replay starts from the main path's end, so the first collected step, _dir,
                // leads onto the matched tile.
                int curXpos = posList[posList.Count - 1].xPos;
                int curYpos = posList[posList.Count - 1].yPos;

                for (int j = 0; j < tmpDirSet.Count; j++)
                {
                    if (tmpDirSet[j] == GameManager.DIRECTION.LEFT)
                    {
                        PositionChange(new GameManager.PosSet(--curXpos, curYpos));
                    }
                    else if (tmpDirSet[j] == GameManager.DIRECTION.RIGHT)
                    {
                        PositionChange(new GameManager.PosSet(++curXpos, curYpos));
                    }
                    else if (tmpDirSet[j] == GameManager.DIRECTION.UP)
                    {
                        PositionChange(new GameManager.PosSet(curXpos, ++curYpos));
                    }
                    else
                    {
                        PositionChange(new GameManager.PosSet(curXpos, --curYpos));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps the dummy path's start and end, using the same list reversal and direction flip as
    /// ReversePointer.
    /// </summary>
    public void DummyReversePointer()
    {
        if (dummyPosList.Count < 1)
        {
            return;
        }

        dummyPosList.Reverse();
        dummyPointerList.Reverse();
        dummyDirSet.Reverse(1, dummyDirSet.Count - 1);

        for (int i = 0; i < dummyDirSet.Count; i++)
        {
            if (dummyDirSet[i] == GameManager.DIRECTION.LEFT)
            {
                dummyDirSet[i] = GameManager.DIRECTION.RIGHT;
            }
            else if (dummyDirSet[i] == GameManager.DIRECTION.RIGHT)
            {
                dummyDirSet[i] = GameManager.DIRECTION.LEFT;
            }
            else if (dummyDirSet[i] == GameManager.DIRECTION.UP)
            {
                dummyDirSet[i] = GameManager.DIRECTION.DOWN;
            }
            else if (dummyDirSet[i] == GameManager.DIRECTION.DOWN)
            {
                dummyDirSet[i] = GameManager.DIRECTION.UP;
            }
        }

        if (dummyDirSet[1] == GameManager.DIRECTION.LEFT)
        {
            dummyPointerList[0].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
            dummyPointerList[0].transform.localEulerAngles = new Vector3(0f, 0f, -90f);
        }
        else if (dummyDirSet[1] == GameManager.DIRECTION.RIGHT)
        {
            dummyPointerList[0].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
            dummyPointerList[0].transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }
        else if (dummyDirSet[1] == GameManager.DIRECTION.UP)
        {
            dummyPointerList[0].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
            dummyPointerList[0].transform.localEulerAngles = new Vector3(0f, 0f, 180f);
        }
        else if (dummyDirSet[1] == GameManager.DIRECTION.DOWN)
        {
            dummyPointerList[0].GetComponent<SpriteRenderer>().sprite = pointerStartSpr;
            dummyPointerList[0].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }

        DummyLastPointerSpriteSetting();
    }
}

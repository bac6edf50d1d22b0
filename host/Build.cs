/*
 * Builds scene objects in code from small helpers that nest. Obj makes a named object and places
 * it locally, Rect sizes its transform, Img adds an Image, and Filled, Btn and Txt build on those.
 * Sprites come from a cache keyed by name, so every call for one name returns the same Sprite
 * object, and Sprs fetches numbered sets through it. The larger helpers (Singletons, Atlas, Score,
 * Coins) assemble the shared managers, the decoded map atlas and the digit views from these pieces
 * for the scene builders.
 */
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What a scene file holds, made in code: objects, their components and inspector values. Art is
/// blank placeholder sprites and clips that carry only a name. UI sits on a screen-space canvas:
/// a UI object's world position is its screen pixel, and canvas units are pixels.
/// </summary>
public static class Build
{
    /// <summary>
    /// Every sprite made so far, by name; being static, it keeps them for scenes built later as
    /// well.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Returns the stored sprite for the name, or creates and stores one, so two calls with one
    /// name give the same object.
    /// </summary>
    public static Sprite Spr(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite s))
            sprites[name] = s = new Sprite(name);
        return s;
    }

    /// <summary>
    /// Builds count sprites named prefix plus index from 0: Sprs("score_", 10) gives score_0 to
    /// score_9, so element d shows digit d. A count of 0 gives an empty array.
    /// </summary>
    public static Sprite[] Sprs(string prefix, int count)
    {
        Sprite[] set = new Sprite[count];
        for (int i = 0; i < count; i++)
            set[i] = Spr(prefix + i);
        return set;
    }

    /// <summary>
    /// SetParent with false keeps the local values, so x and y are relative to the parent; with a
    /// null parent they are world coordinates.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static RectTransform Rect(string name, Transform parent, float x, float y, float w, float h)
    {
        RectTransform rt = (RectTransform)Obj(name, parent, x, y).transform;
        // Width and height go into sizeDelta; the position stays the localPosition that Obj set.
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    public static Image Img(string name, Transform parent, float x, float y, float w, float h, string sprite)
    {
        Image img = Rect(name, parent, x, y, w, h).gameObject.AddComponent<Image>();
        // A null name leaves the image without a sprite; passing null to Spr would fail, because a
        // Dictionary key cannot be null.
        img.sprite = sprite == null ? null : Spr(sprite);
        return img;
    }

    public static Image Filled(string name, Transform parent, float x, float y, float w, float h, string sprite)
    {
        Image img = Img(name, parent, x, y, w, h, sprite);
        // Only the Filled type shows part of an image by fillAmount, and Program's screenshot
        // reports fill only for this type.
        img.type = Image.Type.Filled;
        return img;
    }

    public static Button Btn(string name, Transform parent, float x, float y, float w, float h, string sprite, UnityAction onClick)
    {
        Button b = Img(name, parent, x, y, w, h, sprite).gameObject.AddComponent<Button>();
        // Null leaves the button with no listener; ListScene passes null where another component
        // keeps the button, such as ConstellationInfo.myBtn and StageBtn.myBtn.
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    public static Text Txt(string name, Transform parent, float x, float y, float w, float h)
    {
        return Rect(name, parent, x, y, w, h).gameObject.AddComponent<Text>();
    }

    public static Camera Camera()
    {
        GameObject go = Obj("Main Camera", null, 0, 0);
        // Obj put the camera at z 0; it moves back to z -10, and orthographicSize 5 makes the view
        // ten world units tall. AdminScene then moves it to (2.5, 2.5).
        go.transform.localPosition = new Vector3(0, 0, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = 5;
        return cam;
    }

    public static EventSystem EventSystem()
    {
        return Obj("EventSystem", null).AddComponent<EventSystem>();
    }

    public static Transform Canvas()
    {
        // The canvas's centre is the screen's centre, so its children's x and y are pixel offsets
        // from the middle: on a 1080 by 1920 screen, a child at (0, 880) sits at pixel (540,
        // 1840).
        GameObject canvas = Obj("Canvas", null, UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    /// <summary>The touch particles that follow the finger.</summary>
    public static ParticleSystem TouchEffect(out GameObject touchEft)
    {
        touchEft = Obj("TouchEft", null);
        ParticleSystem ps = touchEft.AddComponent<ParticleSystem>();
        ParticleSystem.EmissionModule em = ps.emission;
        // Emission starts off, so the system emits nothing until other code turns it on.
        em.enabled = false;
        return ps;
    }

    /// <summary>The singletons that the scenes a start command opens hold; later scenes find the
    /// first ones alive and their own copies go.</summary>
    public static DataBase Singletons()
    {
        DataBase db = Obj("DataBase", null).AddComponent<DataBase>();
        // Atlas reads and decodes the file every time this runs, so a missing file throws here.
        db.normalMapAtlas = Atlas();

        SoundManager sound = Obj("SoundManager", null).AddComponent<SoundManager>();
        sound.bgm_Main = new AudioClip("bgm_Main");
        sound.bgm_List = new AudioClip("bgm_List");
        sound.bgm_Game = new AudioClip("bgm_Game");
        sound.eft_BtnClick = new AudioClip("eft_BtnClick");
        sound.eft_BtnClick2 = new AudioClip("eft_BtnClick2");
        sound.eft_BtnClick3 = new AudioClip("eft_BtnClick3");
        sound.eft_ClearStage = new AudioClip("eft_ClearStage");
        sound.eft_Game_Clear = new AudioClip("eft_Game_Clear");
        sound.eft_Game_TileTouch1 = new AudioClip("eft_Game_TileTouch1");
        sound.eft_Fill_Star = new AudioClip("eft_Fill_Star");
        sound.eft_Fill_Star2 = new AudioClip("eft_Fill_Star2");
        sound.eft_Fill_Star3 = new AudioClip("eft_Fill_Star3");

        Obj("GPGSMng", null).AddComponent<GPGSMng>();
        Obj("Purchaser", null).AddComponent<Purchaser>();
        return db;
    }

    /// <summary>The map atlas, decoded from Resources; Texture2D's row 0 is the image's bottom row.</summary>
    public static Texture2D Atlas()
    {
        string file = Path.Combine(Application.dataPath, "Resources", "MapAtlas.png");
        ImageResult image;
        // File.OpenRead throws if the file is absent; nothing here catches it.
        using (FileStream stream = File.OpenRead(file))
            image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
        Texture2D tex = new Texture2D(image.Width, image.Height);
        tex.name = "MapAtlas";
        for (int y = 0; y < image.Height; y++)
            for (int x = 0; x < image.Width; x++)
            {
                // Decoded rows run from the top, four bytes a pixel: for width 256, pixel (3, 2)
                // starts at byte (2·256 + 3)·4 = 2060.
                int i = (y * image.Width + x) * 4;
                // Row y is written to texture row height - 1 - y, so the image's top row ends up
                // at the texture's top, and each byte is scaled from 0–255 to 0–1.
                tex.SetPixel(x, image.Height - 1 - y, new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f));
            }
        return tex;
    }

    /// <summary>A six-digit score view.</summary>
    public static ScoreBoard Score(string name, Transform parent, float x, float y)
    {
        ScoreBoard sb = Rect(name, parent, x, y, 360, 60).gameObject.AddComponent<ScoreBoard>();
        Image[] imgs = new Image[6];
        for (int i = 0; i < 6; i++)
            imgs[i] = Img("Num" + i, sb.transform, 150 - 60 * i, 0, 50, 60, null);
        sb.num1Img = imgs[0]; sb.num10Img = imgs[1]; sb.num100Img = imgs[2];
        sb.num1000Img = imgs[3]; sb.num10000Img = imgs[4]; sb.num100000Img = imgs[5];
        sb.num1Rect = imgs[0].rectTransform; sb.num10Rect = imgs[1].rectTransform; sb.num100Rect = imgs[2].rectTransform;
        sb.num1000Rect = imgs[3].rectTransform; sb.num10000Rect = imgs[4].rectTransform; sb.num100000Rect = imgs[5].rectTransform;
        sb.num = Sprs("score_", 10);
        return sb;
    }

    /// <summary>The coin view with its shop panel and the coin-pop prefabs.</summary>
    public static CoinView Coins(Transform parent, float x, float y)
    {
        CoinView cv = Rect("CoinView", parent, x, y, 240, 60).gameObject.AddComponent<CoinView>();
        Image[] imgs = new Image[4];
        for (int i = 0; i < 4; i++)
            imgs[i] = Img("Num" + i, cv.transform, 90 - 50 * i, 0, 45, 60, null);
        cv.num1Img = imgs[0]; cv.num10Img = imgs[1]; cv.num100Img = imgs[2]; cv.num1000Img = imgs[3];
        cv.num1Rect = imgs[0].rectTransform; cv.num10Rect = imgs[1].rectTransform;
        cv.num100Rect = imgs[2].rectTransform; cv.num1000Rect = imgs[3].rectTransform;
        cv.num = Sprs("coin_", 10);
        cv.coinPos = Img("CoinIcon", cv.transform, -150, 0, 60, 60, "coin").rectTransform;
        cv.inAppShopOnBtn = Btn("ShopBtn", cv.transform, 160, 0, 60, 60, "shop_btn", null);

        // The panel hangs from parent.root, not from the coin view, so moving the view does not
        // move it, and its (0, 0) is the root's centre.
        GameObject shop = Img("ShopPanel", parent.root, 0, 0, 900, 1200, "shop_panel").gameObject;
        Btn("ShopCloseBtn", shop.transform, 380, 540, 100, 100, "close_btn", () => shop.SetActive(false));
        // The close lambda captures shop; hiding it at once means the panel starts closed.
        shop.SetActive(false);
        cv.inAppShop = shop;

        cv.plus5Obj = CoinPop(5);
        cv.plus40Obj = CoinPop(40);
        cv.plus120Obj = CoinPop(120);
        cv.plus350Obj = CoinPop(350);
        return cv;
    }

    static GameObject CoinPop(int amount)
    {
        // A parentless row with a plus sign and an amount sprite named after the amount (plus_40
        // for 40), handed to Engine.Prefab.
        RectTransform pop = Rect("Plus" + amount, null, 0, 0, 200, 60);
        Img("Plus", pop, -40, 0, 40, 40, "plus");
        Img("Amount", pop, 40, 0, 120, 60, "plus_" + amount);
        return Engine.Prefab(pop.gameObject);
    }
}

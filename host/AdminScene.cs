using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>The map tool: the board as in Game under a camera centred on it, the map key field
    /// and the map's texts above it, the tool's buttons below.</summary>
    static void AdminScene()
    {
        DataBase db = Singletons();
        // The board fills the unit square from (0, 0) to (5, 5) in the world: 960 pixels, centred.
        Camera().transform.position = new Vector3(2.5f, 2.5f, -10);
        EventSystem();
        Transform canvas = Canvas();

        AdminManager am = Obj("AdminManager", null).AddComponent<AdminManager>();
        am.key = 1001;
        Board(out am.gameParent, out am.gamePanel, out am.gameBoard);
        am.tileObj = TilePrefab();
        am.pointerObj = Engine.Prefab(WorldSprite("Pointer", null, Vector3.zero, "pointer").gameObject);
        am.pointerStartSpr = Spr("pointer_start");
        am.pointerlineSpr = Spr("pointer_line");
        am.pointerCurveSpr = Spr("pointer_curve");
        am.pointerEndSpr = Spr("pointer_end");
        GameObject fail = WorldSprite("FailObj", null, Vector3.zero, "fail_mark").gameObject;
        fail.AddComponent<FailObjAni>();
        am.failObj = Engine.Prefab(fail);
        // The view's corners in world units (AdminManager compares them with the world pointer):
        // drawing past them scrolls a zoomed board.
        am.viewMinObj = Obj("ViewMin", null, 0.4f, 0.4f).transform;
        am.viewMaxObj = Obj("ViewMax", null, 4.6f, 4.6f).transform;

        Image input = Img("MapInput", canvas, -200, 880, 400, 90, "input_field");
        am.mapInputData = input.gameObject.AddComponent<InputField>();
        am.mapInputData.onEndEdit.AddListener(am.MapChangeFunc);
        am.inputMapText = Txt("MapInputLabel", canvas, 200, 880, 300, 90);
        am.inputMapText.text = "Map key";
        am.mapNameText = Txt("MapNameText", canvas, 0, 780, 1000, 70);
        am.mapNameText.text = "Name : ";
        am.mapSizeText = Txt("MapSizeText", canvas, -330, 680, 300, 70);
        am.mapSizeText.text = "Size : ";
        am.mapXposText = Txt("MapXposText", canvas, 0, 680, 300, 70);
        am.mapXposText.text = "Xpos : ";
        am.mapYposText = Txt("MapYposText", canvas, 330, 680, 300, 70);
        am.mapYposText.text = "Ypos : ";
        am.mapHintText = Txt("MapHintText", canvas, 0, 580, 1000, 70);
        am.mapHintText.text = "Hint : ";

        Btn("FinishBtn", canvas, -330, -600, 300, 120, "btn_finish", am.FinishMapBake);
        Btn("GetHintBtn", canvas, 0, -600, 300, 120, "btn_get_hint", am.GetHint);
        Btn("ReverseBtn", canvas, 330, -600, 300, 120, "btn_reverse", am.ReversePointer);
        Btn("DummyReverseBtn", canvas, -330, -760, 300, 120, "btn_dummy_reverse", am.DummyReversePointer);
        Btn("TileResetBtn", canvas, 0, -760, 300, 120, "btn_tile_reset", am.TileReset);
        Btn("DataResetBtn", canvas, 330, -760, 300, 120, "btn_data_reset", db.DataReset);
    }
}

/*
 * Recreates in code the objects the game scripts expect. BuildPrefabs registers the ball, tile,
 * prop and level-item prefabs by resource path, BuildCanvas wires PanelManager to each panel, and
 * BuildMap sets up walls, paddle, gun and LevelBuilder under MapRoot. Build runs BuildPrefabs
 * first, since the map needs the ball prefab, and hands GameController the map and panel manager
 * while every root is still off.
 */
using GracesGames._2DTileMapLevelEditor.Scripts.LevelBuilder;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what Unity would load from the game's scene and prefab files: every object, name and
/// inspector field the scripts look up. Roots are built inactive and woken together at the end,
/// as a scene load does.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Pieces are on layer 10 and walls on 12; props and the paddle are given layer 9 directly.
    /// </summary>
    public const int BallLayer = 8;
    public const int PieceLayer = 10;
    public const int WallLayer = 12;

    public static void Build()
    {
        // Balls on layer 8 pass through each other.
        Physics2D.IgnoreLayerCollision(BallLayer, BallLayer, true);
        GameObject ball = BuildPrefabs();

        GameObject camera = Root("Main Camera", 2.5f, 5f);
        // Root set z to 0; the camera moves back to z -10, so the z 0 play plane lies in front of
        // it, centred at x 2.5, y 5.
        camera.transform.position = new Vector3(2.5f, 5f, -10f);
        // A half-height of 16/3, about 5.33, shows y from about -0.33 to 10.33, which covers the
        // walls from 0.25 to 9.75.
        camera.AddComponent<Camera>().orthographicSize = 16f / 3f;

        GameObject canvas = Root("Canvas", 0, 0);
        PanelManager pm = BuildCanvas(canvas.transform);

        GameObject mapRootObj = Root("MapRoot", 0, 0);
        MapRoot mapRoot = BuildMap(mapRootObj, ball);

        GameObject controller = Root("GameController", 0, 0);
        GameController gameController = controller.AddComponent<GameController>();
        gameController.mapRoot = mapRoot;
        gameController.pm = pm;
        controller.AddComponent<DataManager>();
        controller.AddComponent<InputManager>();

        GameObject sdk = Root("GameSDKMessage", 0, 0);
        sdk.AddComponent<GameSDKMessage>();

        // Roots switch on in this order, so the camera, canvas and map come before GameController
        // and the SDK receiver.
        foreach (GameObject root in new[] { camera, canvas, mapRootObj, controller, sdk })
        {
            root.SetActive(true);
        }
    }

    static GameObject Root(string name, float x, float y)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the given local values: Balllist at (-3, 3) under ShootGun, which
        // sits at MapRoot's origin, ends at world (-3, 3), left of the left wall.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static BoxCollider2D Box(string name, Transform parent, float x, float y, float w, float h, int layer)
    {
        GameObject go = Obj(name, parent, x, y);
        go.layer = layer;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        // Size is the full width and height about the centre: WallLeft at x -0.75 with width 0.5
        // spans -1 to -0.5.
        box.size = new Vector2(w, h);
        return box;
    }

    static Button Btn(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static Text Txt(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Text>();
    }

    /// <summary>
    /// A slide-in box that stands at To and starts 10 units above it.
    /// </summary>
    static HCTweenRectTranPosition Slide(GameObject go)
    {
        HCTweenRectTranPosition hct = go.AddComponent<HCTweenRectTranPosition>();
        // To is the world position at this call, so the box must already be placed: TopBox at y 8
        // gets To (0, 8, 0) and Form (0, 18, 0).
        hct.To = go.transform.position;
        hct.Form = hct.To + Vector3.up * 10f;
        return hct;
    }

    static T Panel<T>(string name, Transform canvas) where T : BaseView
    {
        GameObject go = Obj(name, canvas);
        // Panels start off; PanelManager.OpenPanel turns a panel on.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static GameObject Effect(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<Effect>();
        go.SetActive(false);
        return go;
    }

    static GameObject BuildPrefabs()
    {
        // Each prefab is parked under Engine.PrefabHolder and registered by resource path, so
        // LevelBuilder's Resources.Load of Prefab/Square/ plus a tile name finds the tile built
        // here.
        Transform holder = Engine.PrefabHolder;

        GameObject ball = Obj("Ball", holder);
        ball.layer = BallLayer;
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>().radius = 0.2f;
        Obj("Sprite", ball.transform).AddComponent<SpriteRenderer>();
        ball.AddComponent<RigdiBall>().MovingForce = 6f;

        foreach (string tile in new[] { "Square", "BoomSquare", "RowBar", "ColumnBar" })
        {
            GameObject piece = Box(tile, holder, 0, 0, 1, 1, PieceLayer).gameObject;
            piece.AddComponent<SpriteRenderer>();
            if (tile.EndsWith("Bar"))
            {
                // Bars are triggers, so balls pass through them rather than bounce off; Direction
                // is true for RowBar and false for ColumnBar.
                piece.GetComponent<BoxCollider2D>().isTrigger = true;
                Effect("effects_shandian", piece.transform);
                piece.AddComponent<BarCollider>().Direction = tile == "RowBar";
            }
            else if (tile == "BoomSquare")
            {
                piece.AddComponent<BoomSquareCollider>();
            }
            else
            {
                piece.AddComponent<ChunkCollider>();
            }
            Engine.RegisterPrefab("Prefab/Square/" + tile, piece);
        }

        PropType[] types = { PropType.AddHeard, PropType.scattering, PropType.Spliting };
        string[] names = { "AddHeardObj", "ScatteringObj", "SplitingObj" };
        // types and names pair by index, AddHeardObj with AddHeard and so on; every prop gets all
        // three effect objects whatever its type.
        for (int i = 0; i < 3; i++)
        {
            GameObject prop = Box(names[i], holder, 0, 0, 1, 1, 9).gameObject;
            prop.GetComponent<BoxCollider2D>().isTrigger = true;
            prop.AddComponent<Rigidbody2D>();
            prop.AddComponent<SpriteRenderer>();
            AdditionCollider addition = prop.AddComponent<AdditionCollider>();
            addition.propType = types[i];
            addition.heartEffect = Effect("HeartEffect", prop.transform);
            addition.scatteringEffect = Effect("ScatteringEffect", prop.transform);
            addition.SplitingEffect = Effect("SplitingEffect", prop.transform);
            Engine.RegisterPrefab("Prefab/Square/" + names[i], prop);
        }

        GameObject levelItem = Obj("LevelItem", holder);
        Obj("Lock", levelItem.transform).AddComponent<Image>();
        Txt("Text", Btn("UnLock", levelItem.transform).transform);
        levelItem.AddComponent<LevelItem>();
        Engine.RegisterPrefab("Prefab/UI/LevelItem", levelItem);
        return ball;
    }

    /// <summary>
    /// The play area: walls around x -0.5..5.5, the paddle's top edge at y 2, the bottom sensor
    /// under it; idle balls and props wait left of the walls.
    /// </summary>
    static MapRoot BuildMap(GameObject root, GameObject ball)
    {
        GameObject gun = Obj("ShootGun", root.transform);
        Obj("Balllist", gun.transform, -3f, 3f);
        Obj("PlusSpeed", gun.transform).AddComponent<Animator>();

        GameObject walls = Obj("WallCollider", root.transform);
        // The inner faces of the four walls are left -0.5, right 5.5, bottom 0.75 and top 9.25.
        // The 7-unit bottom and top walls span -1 to 6, meeting the side walls' outer edges.
        Box("WallButtom", walls.transform, 2.5f, 0.5f, 7f, 0.5f, WallLayer);
        Box("WallLeft", walls.transform, -0.75f, 5f, 0.5f, 12f, WallLayer);
        Box("WallRight", walls.transform, 5.75f, 5f, 0.5f, 12f, WallLayer);
        Box("WallTop", walls.transform, 2.5f, 9.5f, 7f, 0.5f, WallLayer);

        GameObject margin = Obj("GameMargin", root.transform);
        // Spans y 1.0 to 1.4, between the bottom wall and the paddle; LevelBuilder.OnInitLevelData
        // sets GameMargin active when a level loads.
        Box("WallButtomTest", margin.transform, 2.5f, 1.2f, 7f, 0.4f, WallLayer);

        // A centre of 1.95 plus half the 0.1 height puts the top edge at 2.
        BoxCollider2D paddle = Box("MovingCollider", root.transform, 2.5f, 1.95f, 1f, 0.1f, 9);

        BBGun bbGun = gun.AddComponent<BBGun>();
        bbGun.BallPerfabs = ball;
        // ChunkCollider and LevelBuilder switch the paddle on and off through this transform.
        bbGun.MovingColliderTrans = paddle.transform;

        MapRoot mapRoot = root.AddComponent<MapRoot>();
        // LevelBuilder's Awake adds a TileLevel child at half scale, so a cell in column j and row
        // r from the bottom stands at world (j/2, r/2).
        mapRoot.levelBuilder = root.AddComponent<LevelBuilder>();
        mapRoot.gameMargin = margin;
        mapRoot.PropPool = Obj("PropPool", root.transform).transform;
        return mapRoot;
    }

    static PanelManager BuildCanvas(Transform canvas)
    {
        PanelManager pm = canvas.gameObject.AddComponent<PanelManager>();

        pm.uiMain = Panel<UIMain>("UIMain", canvas);
        Transform main = pm.uiMain.transform;
        Txt("Title", Slide(Obj("TopBox", main, 0, 8)).transform).text = "Blocks";
        Transform bottomBox = Slide(Obj("BottomBox", main, 0, 2)).transform;
        Btn("StartButton", bottomBox);
        Btn("LevelSelectButton", bottomBox);
        Btn("Shop", bottomBox);
        // UIMain and UIMusic each get a Music button holding a Close image.
        Obj("Close", Btn("Music", bottomBox).transform).AddComponent<Image>();

        pm.uIBattle = Panel<UIBattle>("UIBattle", canvas);
        Transform topBox = Slide(Obj("TopBox", pm.uIBattle.transform, 0, 9)).transform;
        Btn("PauseButton", topBox);
        Txt("Text", Obj("LifeInfo", topBox).transform);
        // BottonBox sits at y 0.5; PropInfo holds the Shoot and Clone buttons, each with a Text
        // child.
        Transform propInfo = Obj("PropInfo", Slide(Obj("BottonBox", pm.uIBattle.transform, 0, 0.5f)).transform).transform;
        Txt("Text", Btn("Shoot", propInfo).transform);
        Txt("Text", Btn("Clone", propInfo).transform);

        pm.uILevelSelect = Panel<UILevelSelect>("UILevelSelect", canvas);
        // Builds CenterContent/Scroll View/Viewport/Content and leaves Content empty.
        Obj("Content", Obj("Viewport", Obj("Scroll View", Slide(Obj("CenterContent", pm.uILevelSelect.transform, 0, 5)).transform).transform).transform);

        pm.uIMusic = Panel<UIMusic>("UIMusic", canvas);
        // UIMusic slides as a whole: the panel sits at the origin, so Form is (0, 10, 0).
        Slide(pm.uIMusic.gameObject);
        Obj("Close", Btn("Music", pm.uIMusic.transform).transform).AddComponent<Image>();
        Btn("BackHome", pm.uIMusic.transform);

        pm.uISettelment = Panel<UISettelment>("UISettelment", canvas);
        Transform parent = Obj("Parent", pm.uISettelment.transform).transform;
        GameObject success = Obj("SuccessPanel", parent, 0, 5);
        Btn("NextButton", success.transform);
        Btn("AgainButton", success.transform);
        Txt("Title", success.transform);
        GameObject fail = Obj("FailPanel", parent, 0, 5);
        Btn("AgainButton", fail.transform);
        Txt("Title", fail.transform);
        Transform bg = Obj("BG", parent).transform;
        Obj("SuccessBG", bg).SetActive(false);
        Obj("FailBG", bg).SetActive(false);
        // successHCT is an array of one tween while failHCT is a single one; both boxes stand at y
        // 5 and start from y 15.
        pm.uISettelment.successHCT = new[] { Slide(success) };
        pm.uISettelment.failHCT = Slide(fail);

        pm.uISetting = Panel<UISetting>("UISetting", canvas);
        Transform movingBox = Slide(Obj("MovingBox", pm.uISetting.transform, 0, 5)).transform;
        foreach (string name in new[] { "ContinueButton", "BackHomeButton", "AgainButton" })
        {
            Btn(name, movingBox).gameObject.AddComponent<Animator>();
        }

        pm.uIShop = Panel<UIShop>("UIShop", canvas);
        Button shopPanel = Btn("Panel", pm.uIShop.transform);
        // The one listener Scene adds itself: the shop's Panel button calls
        // UIShop.OnShopPanelClick.
        shopPanel.onClick.AddListener(pm.uIShop.OnShopPanelClick);
        GameObject items = Obj("Items", pm.uIShop.transform, 0, 5);
        pm.uIShop.shopItem = new[] { Btn("AdButton", items.transform), Btn("BuyShootButton", items.transform), Btn("BuyCloneButton", items.transform) };
        // ItemSprite index 0 is the shoot icon and 1 the clone icon, matching the sprites loaded
        // next.
        pm.uIShop.ItemSprite = new[] { Obj("ShootIcon", items.transform).AddComponent<Image>(), Obj("CloneIcon", items.transform).AddComponent<Image>() };
        pm.uIShop.ItemSprite[0].sprite = Resources.Load<Sprite>("Sprite/PropShoot");
        pm.uIShop.ItemSprite[1].sprite = Resources.Load<Sprite>("Sprite/PropClone");
        pm.uIShop.item = new[] { Slide(items) };

        pm.uIAwardTip = Panel<UIAwardTip>("UIAwardTip", canvas);
        Btn("OKButton", pm.uIAwardTip.transform);
        pm.uIAwardTip.ItemObjs = new GameObject[2];
        pm.uIAwardTip.ItemImages = new Image[2];
        pm.uIAwardTip.ItemText = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            // The three award arrays line up by index: slot i is the ItemObjs entry, its Image and
            // its Count text.
            pm.uIAwardTip.ItemObjs[i] = Obj("Item" + i, pm.uIAwardTip.transform);
            pm.uIAwardTip.ItemImages[i] = pm.uIAwardTip.ItemObjs[i].AddComponent<Image>();
            pm.uIAwardTip.ItemText[i] = Txt("Count", pm.uIAwardTip.ItemObjs[i].transform);
        }
        return pm;
    }
}

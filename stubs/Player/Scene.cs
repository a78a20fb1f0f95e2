// Stand-in for the Unity scene and prefab assets: only what the scripts read from them that no code sets, with
// plain values; every other object a script asks for is a blank placeholder made by the engine stand-in.
using System.Collections.Generic;
using System.Reflection;
using PathCreation;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Park slots as a grid of six a row; stage roots stand at slot x/z and height 3.58 (IStageItemView).
    /// </summary>
    static Vector3 SlotPos(int i)
    {
        return new Vector3(7.7f - 4f * (i % 6), 0, -25.5f - 8f * (i / 6));
    }

    static readonly Vector3 nearViewPos = new Vector3(-31.5f, 18.5f, 11f); // CameraProxy's near view

    public static void Build()
    {
        // The main camera (tag MainCamera): CameraProxy keeps only positions, so its rotation is the scene's,
        // aimed from the near view at the first stage. posList/posXList: five move levels (CameraProxy).
        var camGO = new GameObject("Main Camera");
        camGO.tag = "MainCamera";
        camGO.AddComponent<Camera>().fieldOfView = 60;
        Vector3 firstStage = SlotPos(0) + new Vector3(0, 3.58f, 0);
        camGO.transform.rotation = Quaternion.LookRotation(firstStage - nearViewPos);
        var cameraProxy = camGO.AddComponent<CameraProxy>();
        int[] shownSlots = { 1, 4, 9, 16, 30 }; // ParkPosView's hide counts
        for (int level = 0; level < shownSlots.Length; level++)
        {
            Vector3 focus = Vector3.zero;
            for (int i = 0; i < shownSlots[level]; i++)
            {
                focus += SlotPos(i) / shownSlots[level];
            }
            Vector3 pos = focus + new Vector3(0, 3.58f, 0) - camGO.transform.forward * (55f + 12f * level);
            cameraProxy.posList.Add(pos);
            cameraProxy.posXList.Add(pos);
        }

        // The UI camera (tag UICamera): MainWindow and TeachClick convert screen points with it.
        var uiCamGO = new GameObject("UI Camera");
        uiCamGO.tag = "UICamera";
        uiCamGO.AddComponent<Camera>();

        BuildPrefabs();

        // The boot object carrying the start class; added last, as its Awake starts the game.
        new GameObject("GameMgr").AddComponent<GameMgr>();
    }

    static void BuildPrefabs()
    {
        // ParkPosView: parkPosList indexed by stage position 0..29, each slot with a cover child.
        var park = Prefab("Env/ParkRoot");
        var parkView = park.AddComponent<ParkPosView>();
        for (int i = 0; i < 30; i++)
        {
            var slot = Child(park, "ParkPos_" + i);
            slot.transform.position = SlotPos(i);
            Child(slot, "Cover");
            parkView.parkPosList.Add(slot.transform);
        }

        // Each stage: one HandSwordProxy (IStageItemView), a CapProxy, and a collider on the Stage layer
        // that PlayerMgr's ray hits, narrower than the 4-unit slot spacing so that a stage's own screen
        // point is not covered by its nearer neighbour.
        for (int i = 0; i < 5; i++)
        {
            var stage = Prefab("Stage/Stage_" + i);
            stage.layer = LayerMask.NameToLayer("Stage");
            stage.AddComponent<BoxCollider>().size = new Vector3(3, 4, 3);
            Child(stage, "platform/hand").AddComponent<HandSwordProxy>();
            Child(stage, "platform/cap").AddComponent<CapProxy>();
            for (int m = 0; m < 14; m++)
            {
                Child(stage, "platform/Dummy001/Bone003/Sword0_0/Sword" + m); // the forge's moulds (StageForgeItemView)
            }
        }

        // Swords: 14 models named Sword..., one per SwordIndex (SwordItemView, SwordSellItemView), each
        // with its four looks (SwordProxy).
        var sword = Prefab("Sword/Sword");
        var swordSell = Prefab("Sword/SwordSell");
        for (int i = 0; i < 14; i++)
        {
            for (int look = 0; look < 4; look++)
            {
                Child(sword, "Root/Swords/Sword/Sword" + i + "/look" + look).AddComponent<SkinnedMeshRenderer>();
            }
            Child(swordSell, "Swords/Sword" + i);
        }

        // The 32 rack spots (SwordSellPosProxy), in two rows beside the sell table.
        var sellPos = Prefab("Env/SellPosRoot");
        for (int i = 0; i < 32; i++)
        {
            Child(sellPos, "Pos_" + i).transform.position = new Vector3(14f + 0.8f * (i % 16), 1f, -6f - 1.5f * (i / 16));
        }

        // A customer: body parts and two hands (CustomerItemView).
        var customer = Prefab("Env/Customer");
        for (int i = 0; i < 3; i++)
        {
            Child(customer, "Body/body" + i);
        }
        Child(customer, "HandL").AddComponent<HandSwordProxy>();
        Child(customer, "HandR").AddComponent<HandSwordProxy>();

        // The customer paths (PathMgr): in from the street, to the hidden queue, to the counter, and out.
        var pathRoot = Prefab("Env/PathRoot");
        Path(pathRoot, "EnterPath", new Vector3(40, 0, 0), new Vector3(30, 0, -2), new Vector3(22, 0, -4));
        Path(pathRoot, "HidePath", new Vector3(22, 0, -4), new Vector3(22, 0, -12));
        Path(pathRoot, "WaitPath", new Vector3(22, 0, -12), new Vector3(18, 0, -9), new Vector3(16, 0, -8));
        Path(pathRoot, "OuterPath", new Vector3(16, 0, -8), new Vector3(16, 0, 10), new Vector3(40, 0, 10));

        // The two floors, each with its two looks (GroundMgr, FloorProxy).
        var ground = Prefab("Env/GroundRoot");
        for (int i = 0; i < 2; i++)
        {
            Child(ground, "Floor/floor" + i).AddComponent<FloorProxy>();
            Child(ground, "Floor/floor" + i + "/a");
            Child(ground, "Floor/floor" + i + "/b");
        }

        // The earn tip's skin icons (EarnProxy).
        var txtEarn = Prefab("Env/txtEarn");
        Child(txtEarn, "skin0").AddComponent<SpriteRenderer>();
        Child(txtEarn, "skin1").AddComponent<SpriteRenderer>();

        // The bonus offer's colours, indexed Speed, Gold, Exp (BonusPanelProxy).
        var bonus = Prefab("UI/MainWindow").transform.Find("Root/TopPanel/Bonus").gameObject.AddComponent<BonusPanelProxy>();
        var colours = new List<Color> { new Color(0.2f, 0.6f, 1f), new Color(1f, 0.8f, 0f), new Color(0.6f, 0.3f, 1f) };
        foreach (string field in new[] { "bottomColor", "lightColor", "imgFillBottomColor", "imgFillColor" })
        {
            typeof(BonusPanelProxy).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bonus, new List<Color>(colours));
        }

        // The world list's five rows (WorldWindow).
        var worldWindow = Prefab("UI/WorldWindow");
        for (int i = 0; i < 5; i++)
        {
            Child(worldWindow, "Root/SR/content/world" + i);
        }

        // The cheat window's level, gold and diamond buttons, each wired in the inspector to a method of the
        // window with a fixed number: one level, gold in unit 2 (100M), diamonds in unit 0 (5000) (CheatWindow).
        var cheatWindow = Prefab("UI/CheatWindow");
        var cheat = cheatWindow.AddComponent<CheatWindow>();
        Child(cheatWindow, "Root/btn/btnLevelUp").AddComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener<int>(cheat.OnBtnLevelUpClick, 1);
        Child(cheatWindow, "Root/btn/btnAddGold").AddComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener<int>(cheat.OnBtnAddGoldClick, 2);
        Child(cheatWindow, "Root/btn/btnAddDiamond").AddComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener<int>(cheat.OnBtnAddDiamondClick, 0);

        // The boost window's five points, lit up to BoostCount (BonusWindow).
        var bonusWindow = Prefab("UI/BonusWindow");
        for (int i = 0; i < 5; i++)
        {
            Child(bonusWindow, "Root/Point/point" + i).AddComponent<UnityEngine.UI.Image>();
        }

        // The catch game: the claw under the arm (CatchProxy with a trigger), a row of eggs across the
        // machine's reach (tag Egg, with bodies), and the border below them (tag CatchBorder).
        var getSkin = Prefab("UI/GetSkinWindow");
        var claw = Child(getSkin, "Root/CatchRoot/Machine/arm/claw");
        claw.AddComponent<CatchProxy>();
        var clawBox = claw.AddComponent<BoxCollider2D>();
        clawBox.size = new Vector2(40, 40);
        clawBox.isTrigger = true;
        Child(getSkin, "Root/CatchRoot/eggsRoot").transform.localPosition = new Vector3(0, -150, 0);
        var border = Child(getSkin, "Root/CatchRoot/border");
        border.tag = "CatchBorder";
        border.transform.localPosition = new Vector3(0, -260, 0);
        border.AddComponent<BoxCollider2D>().size = new Vector2(500, 20);
        var eggs = Prefab("Env/eggs");
        for (int i = 0; i < 7; i++)
        {
            var egg = Child(eggs, "egg" + i);
            egg.tag = "Egg";
            egg.transform.localPosition = new Vector3(-180 + 60 * i, 0, 0);
            egg.AddComponent<BoxCollider2D>().size = new Vector2(58, 58);
            egg.AddComponent<Rigidbody2D>();
            egg.AddComponent<UnityEngine.UI.Image>();
        }
    }

    static GameObject Prefab(string path)
    {
        var go = Engine.CreateAsset(path.Substring(path.LastIndexOf('/') + 1));
        Engine.Prefabs[path] = go;
        return go;
    }

    static GameObject Child(GameObject parent, string path)
    {
        return parent.transform.Find(path).gameObject;
    }

    static void Path(GameObject root, string name, params Vector3[] points)
    {
        Child(root, name).AddComponent<PathCreator>().points.AddRange(points);
    }
}

/*
 * The engine's part of the game, done in code: the three scenes (Launch, Lobby, Game) with the
 * objects and ObjectPart keys the scripts look up, the CommonData/MonsterData assets, the
 * placeholder piece prefabs and a blank placeholder for every Resources path the code loads.
 * Scene files are engine data and are not written; this builds the same objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register has to run before any LoadScene: it fills the assets the Launch builder hands out and
/// registers the builders themselves. Engine.Build runs each builder, so no lifecycle call fires
/// until its whole scene exists.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Created once in Register and shared by every later Launch build; they are null if Launch is
    /// built before Register.
    /// </summary>
    static CommonData commonData;
    static MonsterData monsterData;

    /// <summary>Registers the scenes, assets and Resources with the engine stand-in.</summary>
    public static void Register()
    {
        // A straight line from (0, 0) to (1, 1).
        var curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        commonData = ScriptableObject.CreateInstance<CommonData>();
        // Press and drag use the same curve, 0.1 s duration and 0.9 target scale.
        commonData.commonButtonCurve = commonData.commonButtonDragCurve = curve;
        commonData.commonButtonCurveTime = commonData.commonButtonDragCurveTime = 0.1f;
        commonData.commonButtonCurveToScale = commonData.commonButtonDragCurveToScale = 0.9f;

        monsterData = ScriptableObject.CreateInstance<MonsterData>();
        monsterData.monsterList = new List<MonsterData.MonsterDatabase>
        {
            Piece("cat", 1f, 1f, GlobalEnum.SE_ATK.atk_cat_1),
            Piece("dog", 1.2f, 0.8f, GlobalEnum.SE_ATK.atk_dog),
            Piece("pig", 0.9f, 0.9f, GlobalEnum.SE_ATK.atk_pig),
        };

        // Every enum name gets a clip at a lowercase path; for example SE_ATK.atk_cat_1 is
        // registered at "Sound/se_atk/atk_cat_1".
        foreach (var type in new[] { typeof(GlobalEnum.SE_ATK), typeof(GlobalEnum.SE_GAME), typeof(GlobalEnum.SE_OTHER), typeof(GlobalEnum.SE_UI), typeof(GlobalEnum.AMBIENT) })
        {
            var folder = type == typeof(GlobalEnum.AMBIENT) ? "ambient" : type.Name.ToLower();
            foreach (var n in Enum.GetNames(type)) Clip("Sound/" + folder + "/" + n.ToLower(), n.ToLower());
        }
        // Music clips sit directly under "Sound/" with the enum name's case kept.
        foreach (var n in Enum.GetNames(typeof(GlobalEnum.BGM))) Clip("Sound/" + n, n);
        // Each effect's path is the string GetEnumDescription returns for its value. The object is
        // built with Engine.Asset, so it stays outside the scene until something instantiates it.
        foreach (ParticleHelper.EFFECT e in Enum.GetValues(typeof(ParticleHelper.EFFECT)))
            Engine.RegisterResource(e.GetEnumDescription(), Engine.Asset(() => new GameObject(e.ToString(), typeof(ParticleSystem))));

        Engine.RegisterScene("Launch", Launch);
        Engine.RegisterScene("Lobby", Lobby);
        Engine.RegisterScene("Game", Game);
    }

    /// <summary>
    /// The clip carries only a name; Show prints that name as the music.
    /// </summary>
    static void Clip(string path, string name) { Engine.RegisterResource(path, new AudioClip { name = name }); }

    static MonsterData.MonsterDatabase Piece(string name, float width, float height, GlobalEnum.SE_ATK sound)
    {
        // Built as an asset, the prefab joins no scene, and its Monster gets no lifecycle calls
        // until a copy is instantiated.
        var prefab = Engine.Asset(() =>
        {
            var go = new GameObject(name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Monster)) { tag = "dragobj" };
            go.GetComponent<SpriteRenderer>().sprite = new Sprite { name = name };
            // The collider matches the piece's given width and height, e.g. 1.2 × 0.8 for the dog.
            go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
            return go;
        });
        // The entry points at the prefab's Monster component, not at the GameObject.
        return new MonsterData.MonsterDatabase { monster = prefab.GetComponent<Monster>(), dropSound = sound, scale = 1f, scaleTo = 1.2f };
    }

    // ---- building helpers ------------------------------------------------------------------

    static GameObject Obj(string name, Transform parent, bool active = true, params Type[] components)
    {
        var go = new GameObject(name, components);
        // Passing false to SetParent keeps the local transform instead of the world one.
        if (parent != null) go.transform.SetParent(parent, false);
        // Activity is set after parenting, so an inactive object hides its whole subtree.
        go.SetActive(active);
        return go;
    }

    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Obj(name, parent, active, typeof(T)).GetComponent<T>();
    }

    static GameObject Button(string name, Transform parent, bool active = true)
    {
        return Obj(name, parent, active, typeof(Image), typeof(CommonButton));
    }

    static T Parts<T>(T part, params GameObject[] objects) where T : ObjectPart
    {
        // Each key is the object's name, which is the name scripts look parts up by. The call
        // replaces any parts list already on the component.
        part.parts = objects.Select(o => new ObjectPart.MyDictionaryEntry { key = o.name, value = o }).ToList();
        return part;
    }

    static GameObject MainBox(Transform parent) { return Obj("main_box", parent, true, typeof(CanvasGroup)); }

    // ---- scenes ------------------------------------------------------------------------------

    static void Launch()
    {
        // LocalData gets both shared assets, so they reach the game through this root.
        var root = Obj("SystemInit", null, true, typeof(SystemInit), typeof(LocalData), typeof(WindowsManager));
        root.GetComponent<LocalData>().commonData = commonData;
        root.GetComponent<LocalData>().monsterData = monsterData;
        Parts(root.AddComponent<ObjectPart>(), Obj("fadebg", root.transform, false, typeof(CanvasGroup)));

        var global = Obj("GlobalUi", root.transform, true, typeof(GlobalUi));
        var alert = Obj("alert_menu", global.transform, false);
        // The alert menu starts inactive, and its title, desc, yes, no and main_box are listed as
        // its parts.
        Parts(alert.AddComponent<UI_Alert>(), Ui<TextMeshProUGUI>("title", alert.transform).gameObject,
            Ui<TextMeshProUGUI>("desc", alert.transform).gameObject, Button("yes", alert.transform), Button("no", alert.transform), MainBox(alert.transform));
        var shutter = Obj("shutterMenu", global.transform, false);
        Parts(shutter.AddComponent<UI_Shutter>(), MainBox(shutter.transform));
        // The GlobalUi part exposes both menus under their names, "alert_menu" and "shutterMenu".
        Parts(global.AddComponent<ObjectPart>(), alert, shutter);
    }

    static void Lobby()
    {
        var lobby = Obj("LobbyMenu", null, true, typeof(LobbyMenu), typeof(InitMePlease));

        var regis = Obj("regis", lobby.transform, false);
        Parts(regis.AddComponent<UI_Regis>(), Ui<InputField>("InputField", regis.transform).gameObject, Button("confirm", regis.transform),
            Ui<Text>("Placeholder", regis.transform).gameObject, MainBox(regis.transform));

        var group = Obj("start_group", lobby.transform, false, typeof(ObjectAnimation));
        var start = Button("start", group.transform);
        var score = Button("score", group.transform);
        var mumu = Button("mumu", group.transform);

        var ranking = Obj("ranking", lobby.transform, false);
        // The single row is built inactive, and RankingContent's keys match the ones Show reads
        // for each row.
        var row = Obj("rankcontent", ranking.transform, false, typeof(RectTransform));
        Parts(row.AddComponent<RankingContent>(), Ui<TextMeshProUGUI>("rank", row.transform).gameObject, Ui<Text>("name", row.transform).gameObject,
            Obj("mybg", row.transform, false, typeof(Image)), Ui<TextMeshProUGUI>("score", row.transform).gameObject,
            Obj("icon1", row.transform, false, typeof(Image)), Obj("icon2", row.transform, false, typeof(Image)), Obj("icon3", row.transform, false, typeof(Image)));
        Parts(ranking.AddComponent<UI_Ranking>(), Button("closebtn", ranking.transform), Obj("content", ranking.transform, true, typeof(RectTransform)),
            Obj("mycontent", ranking.transform, true, typeof(RectTransform)), row, MainBox(ranking.transform));

        // start_text and score_text are children of their buttons, yet are listed flat in the
        // lobby's parts.
        Parts(lobby.AddComponent<ObjectPart>(), regis, group, start, Ui<TextMeshProUGUI>("start_text", start.transform).gameObject,
            score, Ui<TextMeshProUGUI>("score_text", score.transform).gameObject, mumu, ranking);
    }

    static void Game()
    {
        // The rig's height of 7 is what GyroCamera gets as its container; the camera is a separate
        // root, not a child of the rig.
        var rig = Obj("CameraRig", null);
        rig.transform.position = new Vector3(0, 7, 0);
        var cam = Obj("Main Camera", null, true, typeof(Camera));
        // The MainCamera tag is what Camera.main, read by Show, looks for.
        cam.tag = "MainCamera";
        cam.GetComponent<Camera>().fieldOfView = 88;
        cam.AddComponent<GyroCamera>().container = rig;

        var ui = Obj("UI", null, true, typeof(UI_Manager));
        var status = Obj("game_status", ui.transform, false);
        Parts(status.AddComponent<UI_GameStatusMenu>(), Ui<TextMeshProUGUI>("scoreText", status.transform).gameObject, Button("config", status.transform),
            Button("soundoff", status.transform), Button("soundon", status.transform), Button("retry", status.transform), Button("exit", status.transform),
            Ui<TextMeshProUGUI>("highScore", status.transform).gameObject, Button("resetCamBtn", status.transform), MainBox(status.transform));
        var over = Obj("game_over", ui.transform, false);
        Parts(over.AddComponent<UI_GameOver>(), Button("retry", over.transform), Button("mainmenu", over.transform),
            Ui<TextMeshProUGUI>("scoretext", over.transform).gameObject, MainBox(over.transform));
        // deploy_btn, icetext, ice and icecount are the keys Show reads from this part.
        Parts(ui.AddComponent<ObjectPart>(), Button("deploy_btn", ui.transform), Button("iceplus", ui.transform),
            Ui<TextMeshProUGUI>("icetext", ui.transform).gameObject, Obj("ice", ui.transform, false, typeof(Image)),
            Ui<Image>("icecount", ui.transform).gameObject, status, over);

        var stage = Obj("Stage", null, true, typeof(DeployMonsterManager), typeof(DragDrop), typeof(GameFlow), typeof(Tutorial), typeof(InitMePlease));
        // The DragDrop reference is set by hand because both components sit on the same Stage
        // object.
        stage.GetComponent<DeployMonsterManager>().dg = stage.GetComponent<DragDrop>();
        var platform = Obj("platform", null, true, typeof(BoxCollider2D));
        // The platform is 6 wide and 1 tall and centred at y −0.5, so its top is at y 0.
        platform.transform.position = new Vector3(0, -0.5f, 15);
        platform.GetComponent<BoxCollider2D>().size = new Vector2(6, 1);
        // The 60-wide trigger at y −8 lies well below the platform, so a piece that falls off
        // enters it.
        var outArea = Obj("out_area", null, true, typeof(BoxCollider2D), typeof(OutAreaControl));
        outArea.transform.position = new Vector3(0, -8, 15);
        outArea.GetComponent<BoxCollider2D>().size = new Vector2(60, 4);
        outArea.GetComponent<BoxCollider2D>().isTrigger = true;
    }
}

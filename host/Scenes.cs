/*
 * Builds the game's scenes and prefabs in code for Host, which hands Build and the three tables to
 * the Engine in Start. Build makes the root objects of one named scene. The prefabs table makes
 * each prefab on demand, looked up by resource path or by the "Class.field" that refers to it.
 * Almost everything comes from prefab<T>: it adds the script, then makes the listed children with
 * path and gives each top-level child to the script's field of the same name through bind. Specs
 * are strings: '-' in front leaves the child hidden, '/' steps down the tree and ':' adds
 * components by type name. field reads and writes fields by reflection, private ones too, and does
 * nothing when a field is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// What the scene and prefab files would hold: the scene builders and the prefab table
public static class Scenes
{
    // prefabs by resource path or by the field that holds them
    public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>
    {
        ["Prefab/System/UIDialog"] = () => prefab<UIDialog>("UIDialog", "-Dialog", "-Getitem"),
        ["Prefab/System/UIDialog2"] = () => prefab<UIDialog>("UIDialog2", "-Dialog", "-Getitem"),
        ["Prefab/System/Curtain"] = () => tagged(prefab<curtainManager>("Curtain", "-loadingtext:Text"), "Curtain"),
        ["Prefab/System/Curtain2"] = () => tagged(prefab<curtainManager>("Curtain2", "-loadingtext:Text"), "Curtain"),
        ["Prefab/MobObj"] = () => mob(),
        ["Prefab/Status/POISON"] = () => tagged(new GameObject("POISON"), "StatusEffect"),
        ["titleManager.UITitle"] = () => prefab<UITitle>("UITitle", "newgame:Text:textLoader", "buttonContinue/continuegame:Text:textLoader", "cloud:Text:textLoader", "sound:Text:textLoader"),
        ["UITitle.UICloud"] = () => prefab<UICloud>("UICloud", "-GroupSelect", "-GroupID", "-GroupReport", "-GroupBackup", "-button_download", "-connecting"),
        ["UITitle.UISound"] = () => prefab<UISound>("UISound"),
        ["dungeonManager.UIPlayer"] = () => tagged(prefab<UIPlayer>("UIPlayer", "item:Text:textLoader", "dump:Text:textLoader", "equip:Text:textLoader", "status:Text:textLoader",
            "skill:Text:textLoader", "setting:Text:textLoader", "map:Text:textLoader"), "UI"),
        ["dungeonManager.UIAbility"] = () => named(prefab<UIAbility>("UIAbility", new[] { "baseslot/iconequip/icon:Image", "baseslot/Name:Text", "baseslot/icon:Image",
            "baseslot/Nameskill:Text", "baseslot/Text:Text", "baseslot/Gold:Text", "baseslot/back:Image", "-buttonup" }
            .Concat(each(5, "baseslot/Star/Star{0}:Text", "-baseslot/Star/fireflower{0}")).ToArray()), "baseslot", "Slot0"),
        ["Prefab/MapObject/TownWall0"] = () => tagged(new GameObject("TownWall0"), "Wall"),
        ["Prefab/MapObject/TownGround0"] = () => tagged(new GameObject("TownGround0"), "Wall"),
        ["Prefab/MapObject/DungeonWall0"] = () => tagged(new GameObject("DungeonWall0"), "Wall"),
        ["Prefab/MapObject/DungeonFloor0"] = () => tagged(new GameObject("DungeonFloor0"), "Wall"),
        ["Prefab/Event/Gate"] = () => tagged(new GameObject("Gate"), "Wall"),
        ["Prefab/Event/Fence"] = () => tagged(new GameObject("Fence"), "Wall"),
        ["Prefab/Door"] = () => tagged(new GameObject("Door"), "Wall"),
        ["Prefab/Event/Stairs"] = () => tagged(new GameObject("Stairs"), "Wall"),
        ["Prefab/Event/Exit"] = () => tagged(new GameObject("Exit"), "Wall"),
        ["Prefab/MapObject/DamageFloor0"] = () => tagged(new GameObject("DamageFloor0"), "Wall"),
        ["Prefab/MapObject/Water0"] = () => tagged(new GameObject("Water0"), "Wall"),
        ["Prefab/Event/Pitfall"] = () => tagged(new GameObject("Pitfall"), "Wall"),
        ["Prefab/Event/FakeWall"] = () => tagged(new GameObject("FakeWall"), "Wall"),
        ["Prefab/Event/Stonelid"] = () => tagged(new GameObject("Stonelid"), "Wall"),
        ["Prefab/Event/Stones"] = () => tagged(new GameObject("Stones"), "Wall"),
        ["Prefab/Event/Stones1"] = () => tagged(new GameObject("Stones1"), "Wall"),
        ["Prefab/Event/Lever"] = () => tagged(new GameObject("Lever"), "Wall"),
        ["Prefab/Event/Lever1"] = () => tagged(new GameObject("Lever1"), "Wall"),
        ["Prefab/Event/IronGate"] = () => tagged(new GameObject("IronGate"), "Wall"),
        ["dungeonManager.UIGetAbility"] = () => prefab<UIGetAbility>("UIGetAbility", new[] { "baseslot/Name:Text", "baseslot/icon:Image", "baseslot/Star:Text" }
            .Concat(each(5, "baseslot/Cap{0}:Text", "baseslot/Text{0}:Text")).ToArray()),
        ["dungeonManager.UISetting"] = () => prefab<UIMenu>("UISetting"),
        ["dungeonManager.UILevelup"] = () => prefab<UILevelup>("UILevelup", new[] { "-buttonokobj" }.Concat(each(3, "levelupbutton{0}:Image")).ToArray()),
        ["dungeonManager.UIGameover"] = () => scaled(prefab<UIGameover>("UIGameover", "backimage", "-logo", "-textobj", "-button1", "-button2"), "backimage", 8f),
        ["dungeonManager.UITalk"] = () => prefab<UITalk>("UITalk"),
        ["UITalk.effectinn"] = () => prefab<effectinn>("effectinn", "-obj0", "-obj1", "-obj2"),
        ["UITalk.effectretire"] = () => prefab<effectretire>("effectretire", "-burstobj"),
        ["dungeonManager.UIItem"] = () => prefab<UIItem>("UIItem", itemscreen()),
        ["dungeonManager.UIModify"] = () => prefab<UIModify>("UIModify", new[] { "baseslot/Name:Text", "baseslot/Text:Text", "baseslot/Gem:Text", "baseslot/back:Image",
            "-Effectobj", "-Fireobj", "-Successobj", "-Failobj", "-buttonmodify2" }.Concat(each(10, "baseslot/Star{0}:Text")).Concat(iteminfo("Name")).ToArray()),
        ["dungeonManager.UISkill"] = () => prefab<UISkill>("UISkill", new[] { "-buttonuse", "-buttonset", "-Squareobj",
            "baseslot/Icon:Image", "baseslot/Icon/ctimage", "baseslot/Name:Text", "baseslot/Text:Text", "baseslot/SP/SP:Text", "baseslot/CT/CT:Text",
            "baseslot/iconequip/icon:Image", "baseslot/back:Image" }
            .Concat(each(5, "buttonsetskill{0}/Image:Image")).ToArray()),
        ["dungeonManager.UIStatus"] = () => prefab<UIEquipment>("UIStatus", new[] { "-clearnum" }.Concat(each(5, "equipslot{0}/Image:Image")).ToArray()),
        ["Prefab/Event/Chest0"] = () => prefab<Animator>("Chest0"),
        ["Prefab/Event/Chest1"] = () => prefab<Animator>("Chest1"),
        ["Prefab/Event/Chest2"] = () => prefab<Animator>("Chest2"),
        ["Prefab/Event/Chest3"] = () => prefab<Animator>("Chest3"),
        ["dungeonManager.UIDeposit"] = () => prefab<UIDeposit>("UIDeposit"),
        ["dungeonManager.UIDungeon"] = () => prefab<UIDungeon>("UIDungeon", "-baseslot", "baseslot/Icon:Image", "baseslot/Name:Text", "baseslot/Text:Text", "baseslot/Star:Text", "baseslot/back:Image"),
        ["dungeonManager.UIClear"] = () => prefab<UIClear>("UIClear"),
        ["dungeonManager.UIEnding"] = () => prefab<UIEnding>("UIEnding", "Cong", "-Roll", "-button"),
        ["dungeonManager.UIDungeonName"] = () => prefab<UIDungeonName>("UIDungeonName"),
        ["dungeonManager.UICheat"] = () => prefab<UICheat>("UICheat", "-cheat", "noupdata:Toggle", "teamnoinaction:Toggle"),
        ["dungeonManager.UIHelp"] = () => prefab<UIHelp>("UIHelp", "baseslot/Text:Text"),
        ["UIMap.mapimage"] = () => tile("mapimage", "Image:Image", "Image/Up:Image", "Image/Right:Image", "Image/Down:Image", "Image/Left:Image", "Image/Flag:Image", "Image/Boss:Image"),
        ["dungeonManager.UIReview"] = () => prefab<UIReview>("UIReview"),
        ["UIReview.UIReview2obj"] = () => prefab<UIReview2>("UIReview2"),
        ["dungeonManager.effectdamage"] = () => damage(),
        ["dungeonManager.effectskill1"] = () => prefab<effect>("effectskill1"),
        ["dungeonManager.effectskill2"] = () => prefab<effect>("effectskill2"),
        ["titleManager.UICheat"] = () => prefab<UICheat>("UICheat", "-cheat", "noupdata:Toggle", "teamnoinaction:Toggle"),
    };

    // how many placeholders an array or list field holds
    public static readonly Dictionary<string, int> counts = new Dictionary<string, int>
    {
        ["ObjControler.equip"] = 8,
        ["statusManager.status"] = 5,
    };

    // plain values the scene sets; null leaves a field empty
    public static readonly Dictionary<string, object> values = new Dictionary<string, object>
    {
        ["titleManager.UITitleObj"] = null,
        ["newgame/textLoader.textid"] = "title_newgame",
        ["continuegame/textLoader.textid"] = "title_continue",
        ["cloud/textLoader.textid"] = "title_cloud",
        ["sound/textLoader.textid"] = "title_sound",
        ["start/textLoader.textid"] = "story_start",
        ["skip/textLoader.textid"] = "story_skip",
        ["item/textLoader.textid"] = "player_item",
        ["dump/textLoader.textid"] = "player_dump",
        ["equip/textLoader.textid"] = "player_equip",
        ["status/textLoader.textid"] = "player_status",
        ["skill/textLoader.textid"] = "player_skill",
        ["setting/textLoader.textid"] = "player_setting",
        ["map/textLoader.textid"] = "player_map",
        ["UICloud.ACCESSPASS"] = "accesspass",
        ["UICloud.GAMEID"] = "dungeonrpg",
        ["UICloud.PLAYDATAID"] = "playdata",
        ["ObjControler.isscreen"] = true,
        ["endingManager.role"] = new[] { "Game design", "Program", "Art and sound", "Special thanks" },
        ["endingManager.staff"] = new[] { "The development team", "The development team", "The development team", "You, for playing" },
    };

    /// <summary>
    /// Each case makes the root objects of that scene; an unknown name builds nothing but logs an
    /// error.
    /// </summary>
    public static void Build(string scene)
    {
        switch (scene)
        {
            case "Title":
                camera();
                // The title scene is a camera plus the title manager; closeManager is added after
                // prefab has already activated the object.
                GameObject title = prefab<titleManager>("TitleManager");
                title.AddComponent<closeManager>();
                break;
            case "Story":
                camera();
                // The two "next" markers start hidden, and the comments and characters each get a
                // CanvasGroup.
                prefab<stroyManager>("StoryManager", "hostcomment:CanvasGroup", "-hostnext", "storycomment:CanvasGroup", "-storynext",
                    "hero:CanvasGroup", "zendama:CanvasGroup", "hiyorimi:CanvasGroup", "akudama:CanvasGroup");
                // "-buttonstart" comes first, so the button is bound and hidden; its start label
                // is only a child below it, and the label's textid is listed in values as
                // "start/textLoader.textid".
                prefab<UIStory>("UIStory", "-buttonstart", "buttonstart/start:Text:textLoader", "skip:Text:textLoader");
                break;
            case "Dungeon":
                dungeon();
                break;
            case "Ending":
                camera();
                // fallobj is a bare child, and the other three each carry a CanvasGroup.
                prefab<endingManager>("EndingManager", "fallobj", "congobj:CanvasGroup", "roleobj:CanvasGroup", "nameobj:CanvasGroup");
                break;
            default:
                Debug.LogError("no scene " + scene);
                break;
        }
    }

    // the dungeon: the main object with the managers, the hero, the status bar, the map and the camera points
    static void dungeon()
    {
        GameObject cam = camera();
        // camera() names it "Main Camera"; here it is renamed MainCamera and keeps the MainCamera
        // tag.
        cam.name = "MainCamera";
        // Empty root objects named for the camera points; no field here keeps a reference to them.
        foreach (string point in new[] { "Camera1I", "Camera1O", "Camera2I", "Camera2O", "Camera3" }) new GameObject(point);
        GameObject main = prefab<dungeonManager>("DungeonManager", "-herocomment");
        foreach (System.Type t in new[] { typeof(battleManager), typeof(eventManager), typeof(trapManager), typeof(thinkingManager), typeof(admobInterstitialManager) })
        {
            // The five managers share the DungeonManager object, added after prefab has activated
            // it.
            main.AddComponent(t);
        }
        dungeonManager dm = main.GetComponent<dungeonManager>();
        // herocomment was made hidden by prefab; its text and back children are added afterwards
        // and go into no field.
        GameObject comment = (GameObject)field(dm, "herocomment");
        child(comment, "text").AddComponent<UnityEngine.UI.Text>();
        child(comment, "back").AddComponent<UnityEngine.UI.Image>();
        // The hero and its status bar are separate root objects that dungeonManager reaches
        // through these fields.
        dm.playerobj = prefab<ObjControler>("Hero");
        dm.herostatus = prefab<statusManager>("herostatus", "AIRobj");
        statusManager status = dm.herostatus.GetComponent<statusManager>();
        // Set after prefab has activated the status bar, so only code that runs later sees dm
        // filled in.
        field(status, "dm", dm);
        // the air gauge inside its frame, hidden with it where the air does not run down
        GameObject air = (GameObject)field(status, "AIRobj");
        // AIRCap and AIR are Text children of the air frame, not of herostatus, and each goes into
        // the status field of the same name.
        foreach (string part in new[] { "AIRCap", "AIR" }) field(status, part, child(air, part).AddComponent<UnityEngine.UI.Text>());
        // AirBar is a third child of the air frame, passed to its field as its RectTransform.
        field(status, "AirBar", child(air, "AirBar").GetComponent<RectTransform>());
        // The map UI is a root object with no children of its own; the "UIMap.mapimage" entry
        // makes the tile it holds.
        dm.UIMap = prefab<UIMap>("UIMap");
    }

    // a character of the dungeon: ObjControler, the body its model goes into (Action/Float/Body), tagged "Char"
    static GameObject mob()
    {
        GameObject go = tagged(prefab<ObjControler>("MobObj"), "Char");
        // Action, Float and Body are made as a chain of empty children, each under the one before.
        path(go, "Action/Float/Body");
        return go;
    }

    // the damage number: effect and the Canvas (Image, Image2, Image3, Text) that showDamage2 finds
    static GameObject damage()
    {
        GameObject go = new GameObject("effectdamage");
        // Kept inactive while its parts are added and its fields set one by one, then activated at
        // the end.
        go.SetActive(false);
        effect e = go.AddComponent<effect>();
        path(go, "Canvas:Canvas");
        // Each image child is made with path and its Image goes into the effect's field of that
        // name.
        field(e, "imageeffect", path(go, "Canvas/Image:Image").GetComponent<UnityEngine.UI.Image>());
        field(e, "imageeffect2", path(go, "Canvas/Image2:Image").GetComponent<UnityEngine.UI.Image>());
        field(e, "imageeffect3", path(go, "Canvas/Image3:Image").GetComponent<UnityEngine.UI.Image>());
        GameObject text = path(go, "Canvas/Text:Text");
        field(e, "textdamage", text.GetComponent<UnityEngine.UI.Text>());
        // The number's Text starts hidden, although the root is activated below.
        text.SetActive(false);
        go.SetActive(true);
        return go;
    }

    static GameObject tagged(GameObject go, string tag)
    {
        // Sets the tag and hands the object back, so the calls can nest inside the prefab table.
        go.tag = tag;
        return go;
    }

    // a plain object with the parts at those paths
    static GameObject tile(string name, params string[] specs)
    {
        GameObject go = new GameObject(name);
        // Each spec goes through path, so a shared step such as "Image" is made once and reused by
        // "Image/Up" and the rest.
        foreach (string spec in specs) path(go, spec);
        return go;
    }

    // renames a child (a slot the script uses as its first one)
    static GameObject named(GameObject go, string child, string name)
    {
        // Throws if there is no child of that name; in the table, baseslot is renamed Slot0 after
        // prefab has made it.
        go.transform.Find(child).name = name;
        return go;
    }

    // a child at a scale of its own (an image the script shrinks as it comes in)
    static GameObject scaled(GameObject go, string child, float scale)
    {
        // Sets x and y to the scale, such as 8 for UIGameover's backimage, and leaves z at 1.
        go.transform.Find(child).localScale = new Vector3(scale, scale, 1f);
        return go;
    }

    // the child at that path, made where missing, carrying the components after ':' ("a/b:Text:Outline")
    static GameObject path(GameObject go, string spec)
    {
        string[] parts = spec.Split(':');
        foreach (string name in parts[0].Split('/'))
        {
            // Each name step reuses an existing child or makes a new one, so "a/b" and then "a/c"
            // share a.
            Transform t = go.transform.Find(name);
            go = t != null ? t.gameObject : child(go, name);
        }
        // Each name after ':' is looked up among the types of the assembly holding Camera and then
        // of the one holding textLoader, first match by simple name; an unknown name makes First
        // throw.
        foreach (string type in parts.Skip(1)) go.AddComponent(typeof(Camera).Assembly.GetTypes().Concat(typeof(textLoader).Assembly.GetTypes()).First(t => t.Name == type));
        return go;
    }

    static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // Always makes a new child, even when one of that name exists; path is the function that
        // reuses.
        go.transform.SetParent(parent.transform);
        return go;
    }

    // reads or sets a serialized field, private ones too (a child that is no field's is only a child)
    static object field(object c, string name, object value = null)
    {
        FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // A null value means a read, so this never writes null into a field; a missing field is
        // ignored and reads as null.
        if (value != null) f?.SetValue(c, value);
        return f?.GetValue(c);
    }

    static GameObject camera()
    {
        GameObject cam = new GameObject("Main Camera");
        // The tag is the one Unity's Camera.main looks for.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    // an object carrying T, its GameObject fields given children as the scene file would:
    // "field" a bare child, "-field" one that starts hidden, "field:Toggle" one carrying that component
    // (or several: "field:Text:Outline"), "field/a/b:Text" a child below it, "field0", "field1", ... the items of an array field
    // (built inactive, so that the component comes alive with its fields already set)
    static GameObject prefab<T>(string name, params string[] children) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        foreach (string spec in children)
        {
            // top is the first path step, without '-' or components, such as "baseslot" for
            // "-baseslot/Check".
            string top = spec.TrimStart('-').Split('/', ':')[0];
            // Only the first spec under a top name binds it; bind gets the new child before path
            // walks the spec, so path finds and reuses it.
            if (go.transform.Find(top) == null) bind(c, top, child(go, top));
            // Only the last object of the path is shown or hidden: after "-buttonstart" and then
            // "buttonstart/start:Text", the button stays hidden while its label is active.
            path(go, spec.TrimStart('-')).SetActive(!spec.StartsWith("-"));
        }
        go.SetActive(true);
        return go;
    }

    // a child into its field, or "field0", "field1", ... in order into an array field
    static void bind(Component c, string name, GameObject child)
    {
        FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // An exact field name wins.
        if (f != null) { f.SetValue(c, child); return; }
        // Otherwise the trailing digits are dropped and the child is appended, so levelupbutton0,
        // 1 and 2 fill the levelupbutton array in spec order; if neither field exists the child
        // only stays in the tree.
        string array = name.TrimEnd("0123456789".ToCharArray());
        field(c, array, ((GameObject[])field(c, array) ?? new GameObject[0]).Append(child).ToArray());
    }

    // the children of an item's information panel (UIItem and UIModify; the name under "Caption/" in UIItem)
    static string[] iteminfo(string name)
    {
        // The panel starts hidden. name is the path of the name Text below infoobj: UIItem passes
        // "Caption/Name" and UIModify passes "Name". Outline is listed twice, so two Outline
        // components are added.
        return new[] { "-infoobj", "infoobj/Icon:Image", "infoobj/Icon/ItemIcon:Image", "infoobj/Icon/Equip", "infoobj/" + name + ":Text:Outline:Outline",
            "infoobj/Text:Text", "infoobj/ATCapa/Capa1/Capa:Text", "infoobj/ATCapa/Capa1/Updown:Text" }
            .Concat(each(3, "infoobj/ATCapa/Capa2/CapaCap{0}/Capa:Text"))
            .Concat(each(5, "infoobj/DFCapa/CapaCap{0}:Text", "infoobj/DFCapa/CapaCap{0}/Capa:Text", "infoobj/DFCapa/CapaCap{0}/Updown:Text"))
            .ToArray();
    }

    // the UIItem screen: the item slot, the information panel, the buttons of each mode and the modifier lines
    static string[] itemscreen()
    {
        // baseslot and its Icon come before "-baseslot/Check", so Check is the only hidden part of
        // the slot. The each(7, ...) line makes modifyinfo0 to modifyinfo6 hidden, each with an
        // active Text below it.
        return new[] { "baseslot/Icon:Image", "baseslot/Icon/ItemIcon:Image", "baseslot/Icon/Equip", "baseslot/Name:Text:Outline:Outline",
            "baseslot/Gold/Gold:Text", "baseslot/Wgt/Wgt:Text", "baseslot/back:Image", "-baseslot/Check", "-numinfo", "numinfo/Text:Text",
            "-buttonbuy", "-buttonsell", "-buttonuse", "-buttonmodify", "-buttondump", "-buttonarm", "-buttondeposit", "-buttondraw", "-buttonget", "-buttonsort" }
            .Concat(each(3, "baseslot/ATCapa/CapaCap{0}/Capa:Text"))
            .Concat(each(4, "baseslot/DFCapa/CapaCap{0}:Text", "baseslot/DFCapa/CapaCap{0}/Capa:Text"))
            .Concat(each(7, "-modifyinfo{0}", "modifyinfo{0}/Text:Text"))
            .Concat(iteminfo("Caption/Name")).ToArray();
    }

    // the paths for indexes 0 to n-1
    static IEnumerable<string> each(int n, params string[] patterns)
    {
        // Ordered by index first: each(2, "a{0}", "b{0}") gives a0, b0, a1, b1, so a parent spec
        // for an index always comes before its children.
        return Enumerable.Range(0, n).SelectMany(i => patterns.Select(p => string.Format(p, i)));
    }
}

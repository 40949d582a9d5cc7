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
        ["Prefab/System/Curtain"] = () => tagged("Curtain", prefab<curtainManager>("Curtain", "-loadingtext:Text")),
        ["titleManager.UITitle"] = () => prefab<UITitle>("UITitle", "buttonContinue"),
        ["UITitle.UICloud"] = () => prefab<UICloud>("UICloud", "-GroupSelect", "-GroupID", "-GroupReport", "-GroupBackup", "-button_download", "-connecting"),
        ["UITitle.UISound"] = () => prefab<UISound>("UISound"),
        ["dungeonManager.UIPlayer"] = () => tagged("UI", prefab<UIPlayer>("UIPlayer")),
        ["Prefab/MapObject/TownWall0"] = () => tagged("Wall", new GameObject("TownWall0")),
        ["Prefab/MapObject/TownGround0"] = () => tagged("Wall", new GameObject("TownGround0")),
        ["Prefab/MapObject/DungeonWall0"] = () => tagged("Wall", new GameObject("DungeonWall0")),
        ["Prefab/MapObject/DungeonFloor0"] = () => tagged("Wall", new GameObject("DungeonFloor0")),
        ["Prefab/Event/Gate"] = () => tagged("Wall", new GameObject("Gate")),
        ["Prefab/Event/Fence"] = () => tagged("Wall", new GameObject("Fence")),
        ["Prefab/Door"] = () => tagged("Wall", new GameObject("Door")),
        ["Prefab/Event/Stairs"] = () => tagged("Wall", new GameObject("Stairs")),
        ["Prefab/Event/Exit"] = () => tagged("Wall", new GameObject("Exit")),
        ["Prefab/MobObj"] = () => { GameObject mob = tagged("Char", prefab<ObjControler>("MobObj")); child(child(child(mob, "Action"), "Float"), "Body"); return mob; },
        ["dungeonManager.UIAbility"] = () => prefab<UIAbility>("UIAbility"),
        ["dungeonManager.UIGetAbility"] = () => prefab<UIGetAbility>("UIGetAbility"),
        ["dungeonManager.UISetting"] = () => prefab<UIMenu>("UISetting"),
        ["dungeonManager.UILevelup"] = () => prefab<UILevelup>("UILevelup"),
        ["dungeonManager.UIGameover"] = () => prefab<UIGameover>("UIGameover"),
        ["dungeonManager.UITalk"] = () => prefab<UITalk>("UITalk"),
        ["dungeonManager.UIItem"] = () => prefab<UIItem>("UIItem"),
        ["dungeonManager.UIModify"] = () => prefab<UIModify>("UIModify"),
        ["dungeonManager.UISkill"] = () => prefab<UISkill>("UISkill"),
        ["dungeonManager.UIStatus"] = () => prefab<UIEquipment>("UIStatus"),
        ["dungeonManager.UIDeposit"] = () => prefab<UIDeposit>("UIDeposit"),
        ["dungeonManager.UIDungeon"] = () => parts(prefab<UIDungeon>("UIDungeon", "-baseslot"), "baseslot", "Icon:Image", "Name:Text", "Text:Text", "Star:Text", "back:Image"),
        ["dungeonManager.UIClear"] = () => prefab<UIClear>("UIClear"),
        ["dungeonManager.UIEnding"] = () => prefab<UIEnding>("UIEnding"),
        ["dungeonManager.UIDungeonName"] = () => prefab<UIDungeonName>("UIDungeonName"),
        ["dungeonManager.UICheat"] = () => prefab<UICheat>("UICheat", "-cheat", "noupdata:Toggle", "teamnoinaction:Toggle"),
        ["dungeonManager.UIHelp"] = () => prefab<UIHelp>("UIHelp"),
        ["UIMap.mapimage"] = () => { GameObject tile = new GameObject("mapimage"); child(tile, "Image").AddComponent<UnityEngine.UI.Image>(); return parts(tile, "Image", "Up:Image", "Right:Image", "Down:Image", "Left:Image", "Flag:Image", "Boss:Image"); },
        ["dungeonManager.UIReview"] = () => prefab<UIReview>("UIReview"),
        ["UIReview.UIReview2obj"] = () => prefab<UIReview2>("UIReview2"),
        ["dungeonManager.effectdamage"] = () => prefab<effect>("effectdamage"),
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
        ["UICloud.ACCESSPASS"] = "accesspass",
        ["UICloud.GAMEID"] = "dungeonrpg",
        ["UICloud.PLAYDATAID"] = "playdata",
    };

    public static void Build(string scene)
    {
        switch (scene)
        {
            case "Title":
                camera();
                GameObject title = prefab<titleManager>("TitleManager");
                title.AddComponent<closeManager>();
                break;
            case "Story":
                camera();
                prefab<stroyManager>("StoryManager", "hostcomment:CanvasGroup", "-hostnext", "storycomment:CanvasGroup", "-storynext",
                    "hero:CanvasGroup", "zendama:CanvasGroup", "hiyorimi:CanvasGroup", "akudama:CanvasGroup");
                prefab<UIStory>("UIStory", "-buttonstart");
                break;
            case "Dungeon":
                dungeon();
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
        cam.name = "MainCamera";
        foreach (string point in new[] { "Camera1I", "Camera1O", "Camera2I", "Camera2O", "Camera3" }) new GameObject(point);
        GameObject main = prefab<dungeonManager>("DungeonManager", "-herocomment");
        foreach (System.Type t in new[] { typeof(battleManager), typeof(eventManager), typeof(trapManager), typeof(thinkingManager), typeof(admobInterstitialManager) })
        {
            main.AddComponent(t);
        }
        dungeonManager dm = main.GetComponent<dungeonManager>();
        GameObject comment = (GameObject)field(dm, "herocomment");
        child(comment, "text").AddComponent<UnityEngine.UI.Text>();
        child(comment, "back").AddComponent<UnityEngine.UI.Image>();
        dm.playerobj = prefab<ObjControler>("Hero");
        dm.herostatus = prefab<statusManager>("herostatus");
        field(dm.herostatus.GetComponent<statusManager>(), "dm", dm);
        dm.UIMap = prefab<UIMap>("UIMap");
    }

    static GameObject tagged(string tag, GameObject go)
    {
        go.tag = tag;
        return go;
    }

    // the parts of a prefab's child, each "name:Component", as the prefab file would hold them
    static GameObject parts(GameObject go, string path, params string[] specs)
    {
        foreach (string spec in specs)
        {
            string[] p = spec.Split(':');
            child(go.transform.Find(path).gameObject, p[0]).AddComponent(typeof(Camera).Assembly.GetTypes().First(t => t.Name == p[1]));
        }
        return go;
    }

    static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // reads or sets a serialized field, private ones too
    static object field(object c, string name, object value = null)
    {
        FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (value != null) f.SetValue(c, value);
        return f.GetValue(c);
    }

    static GameObject camera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    // an object carrying T, its GameObject fields given children as the scene file would:
    // "field" a bare child, "-field" one that starts hidden, "field:Toggle" one carrying that component
    // (built inactive, so that the component comes alive with its fields already set)
    static GameObject prefab<T>(string name, params string[] children) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        foreach (string spec in children)
        {
            string[] parts = spec.TrimStart('-').Split(':');
            GameObject child = Scenes.child(go, parts[0]);
            child.SetActive(!spec.StartsWith("-"));
            if (parts.Length > 1) child.AddComponent(typeof(Camera).Assembly.GetTypes().First(t => t.Name == parts[1]));
            field(c, parts[0], child);
        }
        go.SetActive(true);
        return go;
    }
}

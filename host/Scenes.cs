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
        ["Prefab/System/Curtain"] = () => prefab<curtainManager>("Curtain", "-loadingtext:Text"),
        ["titleManager.UITitle"] = () => prefab<UITitle>("UITitle", "buttonContinue"),
        ["UITitle.UICloud"] = () => prefab<UICloud>("UICloud", "-GroupSelect", "-GroupID", "-GroupReport", "-GroupBackup", "-button_download", "-connecting"),
        ["UITitle.UISound"] = () => prefab<UISound>("UISound"),
        ["dungeonManager.UIPlayer"] = () => prefab<UIPlayer>("UIPlayer"),
        ["dungeonManager.UIAbility"] = () => prefab<UIAbility>("UIAbility"),
        ["dungeonManager.UIGetAbility"] = () => prefab<UIGetAbility>("UIGetAbility", new[] { "baseslot/Name:Text", "baseslot/icon:Image", "baseslot/Star:Text" }
            .Concat(each(5, "baseslot/Cap{0}:Text", "baseslot/Text{0}:Text")).ToArray()),
        ["dungeonManager.UISetting"] = () => prefab<UIMenu>("UISetting"),
        ["dungeonManager.UILevelup"] = () => prefab<UILevelup>("UILevelup"),
        ["dungeonManager.UIGameover"] = () => prefab<UIGameover>("UIGameover"),
        ["dungeonManager.UITalk"] = () => prefab<UITalk>("UITalk"),
        ["dungeonManager.UIItem"] = () => prefab<UIItem>("UIItem", new[] { "-buttonbuy", "-buttonsell", "-buttonuse", "-buttonmodify", "-buttondump", "-buttonarm",
            "-buttondeposit", "-buttondraw", "-buttonget", "-buttonsort", "-numinfo", "numinfo/Text:Text", "infoobj/Icon:Image", "infoobj/Icon/ItemIcon:Image", "infoobj/Icon/Equip",
            "infoobj/Caption/Name:Text,Outline,Outline", "infoobj/Text:Text", "infoobj/ATCapa/Capa1/Capa:Text", "infoobj/ATCapa/Capa1/Updown:Text" }
            .Concat(each(3, "infoobj/ATCapa/Capa2/CapaCap{0}/Capa:Text"))
            .Concat(each(5, "infoobj/DFCapa/CapaCap{0}:Text", "infoobj/DFCapa/CapaCap{0}/Capa:Text", "infoobj/DFCapa/CapaCap{0}/Updown:Text"))
            .Concat(each(7, "modifyinfo{0}/Text:Text")).ToArray()),
        ["UIItem.baseslot"] = () => nodes(new GameObject("Slot"), new[] { "back:Image", "Check", "Icon:Image", "Icon/ItemIcon:Image", "Icon/Equip", "Name:Text,Outline,Outline",
            "Gold/Gold:Text", "Wgt/Wgt:Text" }
            .Concat(each(3, "ATCapa/CapaCap{0}/Capa:Text"))
            .Concat(each(4, "DFCapa/CapaCap{0}:Text", "DFCapa/CapaCap{0}/Capa:Text")).ToArray()),
        ["Prefab/Event/Chest0"] = () => prefab<Animator>("Chest0"),
        ["Prefab/Event/Chest1"] = () => prefab<Animator>("Chest1"),
        ["Prefab/Event/Chest3"] = () => prefab<Animator>("Chest3"),
        ["dungeonManager.UIModify"] = () => prefab<UIModify>("UIModify"),
        ["dungeonManager.UISkill"] = () => prefab<UISkill>("UISkill", new[] { "-buttonuse", "-buttonset", "baseslot/back:Image", "baseslot/Icon:Image", "baseslot/Icon/ctimage",
            "baseslot/Name:Text", "baseslot/Text:Text", "baseslot/SP/SP:Text", "baseslot/CT/CT:Text", "baseslot/iconequip", "baseslot/iconequip/icon:Image" }
            .Concat(each(5, "buttonsetskill{0}/Image:Image")).ToArray()),
        ["dungeonManager.UIStatus"] = () => prefab<UIEquipment>("UIStatus", new[] { "-clearnum" }.Concat(each(5, "equipslot{0}/Image:Image")).ToArray()),
        ["dungeonManager.UIDeposit"] = () => prefab<UIDeposit>("UIDeposit"),
        ["dungeonManager.UIDungeon"] = () => prefab<UIDungeon>("UIDungeon"),
        ["dungeonManager.UIClear"] = () => prefab<UIClear>("UIClear"),
        ["dungeonManager.UIEnding"] = () => prefab<UIEnding>("UIEnding"),
        ["dungeonManager.UIDungeonName"] = () => prefab<UIDungeonName>("UIDungeonName"),
        ["dungeonManager.UICheat"] = () => prefab<UICheat>("UICheat", "-cheat", "noupdata:Toggle", "teamnoinaction:Toggle"),
        ["dungeonManager.UIHelp"] = () => prefab<UIHelp>("UIHelp"),
        ["dungeonManager.UIReview"] = () => prefab<UIReview>("UIReview"),
        ["Prefab/MobObj"] = () => prefab<ObjControler>("MobObj", "Action/Float/Body"),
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

    static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // reads or sets a serialized field, private ones too (a child that is no field's is only a child)
    static object field(object c, string name, object value = null)
    {
        FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (value != null) f?.SetValue(c, value);
        return f?.GetValue(c);
    }

    static GameObject camera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    // an object carrying T, its GameObject fields given children as the scene file would:
    // "field" a bare child, "-field" one that starts hidden, "field:Toggle" one carrying that component,
    // "field/child:Text,Outline" a child inside it with those components, "slots3/Image:Image" the element 3 of the array field slots
    // (built inactive, so that the component comes alive with its fields already set)
    static GameObject prefab<T>(string name, params string[] children) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        foreach (string spec in children) node(go, spec);
        foreach (var group in go.transform.Cast<Transform>().GroupBy(t => t.name.TrimEnd("0123456789".ToCharArray())))
        {
            FieldInfo array = typeof(T).GetField(group.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (array != null && array.FieldType == typeof(GameObject[])) array.SetValue(c, group.Select(t => t.gameObject).ToArray());
            else foreach (Transform t in group) field(c, t.name, t.gameObject);
        }
        go.SetActive(true);
        return go;
    }

    // the child at the spec's path, found or made, shown or hidden ("-"), carrying the components after ":"
    static GameObject node(GameObject go, string spec)
    {
        string[] parts = spec.TrimStart('-').Split(':');
        foreach (string name in parts[0].Split('/')) go = go.transform.Find(name)?.gameObject ?? child(go, name);
        go.SetActive(!spec.StartsWith("-"));
        if (parts.Length > 1) foreach (string type in parts[1].Split(',')) go.AddComponent(typeof(Camera).Assembly.GetTypes().First(t => t.Name == type));
        return go;
    }

    static GameObject nodes(GameObject go, params string[] specs)
    {
        foreach (string spec in specs) node(go, spec);
        return go;
    }

    // the paths for indexes 0 to n-1
    static IEnumerable<string> each(int n, params string[] patterns)
    {
        return Enumerable.Range(0, n).SelectMany(i => patterns.Select(p => string.Format(p, i)));
    }
}

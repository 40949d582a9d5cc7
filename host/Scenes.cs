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
        ["titleManager.UICheat"] = () => prefab<UICheat>("UICheat", "-cheat", "noupdata:Toggle", "teamnoinaction:Toggle"),
    };

    // how many placeholders an array or list field holds
    public static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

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
            default:
                Debug.LogError("no scene " + scene);
                break;
        }
    }

    static void camera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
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
            GameObject child = new GameObject(parts[0]);
            child.transform.SetParent(go.transform);
            child.SetActive(!spec.StartsWith("-"));
            if (parts.Length > 1) child.AddComponent(typeof(Camera).Assembly.GetTypes().First(t => t.Name == parts[1]));
            typeof(T).GetField(parts[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, child);
        }
        go.SetActive(true);
        return go;
    }
}

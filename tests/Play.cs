using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// starts scenes the way the host does, with PlayerPrefs in a file of the test's own
public abstract class Play : IDisposable
{
    /// <summary>
    /// A new GUID per test instance keeps saves from crossing between tests.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    protected Play()
    {
        Engine.prefsPath = prefs;
        Engine.Seed(1);
    }

    protected List<string> Start(string scene = "Title")
    {
        var log = new List<string>();
        Host.Start(scene, log.Add);
        // Set again after the host starts, so later saves land in this test's file.
        Engine.prefsPath = prefs;
        return log;
    }

    protected static List<string> Run(params string[] commands)
    {
        // Every command's output lines, in command order.
        return commands.SelectMany(Host.Run).ToList();
    }

    protected static T Live<T>() where T : Component
    {
        // Found by type name; null when none is live, and the cast throws if something of another
        // type answers.
        return (T)Host.find(typeof(T).Name);
    }

    protected static CharData hero => gameManager.playData.getHeroData();

    // an item put into the bag, as it is there
    protected static ItemData Give(string itemid)
    {
        ItemData item = dataManager.findItemDB(itemid);
        item.init(1, 1);
        return gameManager.playData.findBagItemData(gameManager.playData.addBagItemData(item, true));
    }

    // the text the newest live object of that name shows
    protected static string Shown(string name) => Host.all().Where(o => o.name == name).Select(o => o.GetComponent<UnityEngine.UI.Text>()?.text).LastOrDefault();

    protected static bool Has(string itemid) => gameManager.playData.bagitemdata.Any(i => i.getItemID() == itemid);

    public void Dispose()
    {
        // File.Delete does not throw when the file was never written.
        File.Delete(prefs);
    }
}

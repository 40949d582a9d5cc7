using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// the events and floor conditions of the hall beneath the town (Dungeon1-6) and of Town1, met on foot
public class EventTests : Play
{
    /// <summary>
    /// The dungeonManager sits on the main manager object, so it is reached through gameManager
    /// rather than looked up with Live.
    /// </summary>
    static dungeonManager Dm => gameManager.mainManager.GetComponent<dungeonManager>();

    // UIPlayer's buttons: "d:n" n steps towards d (turning first), "fd" turns to d, "a" action, "y" yes, "t" tap, "w2" waits
    static void Walk(string keys)
    {
        foreach (string k in keys.Split(' '))
        {
            // Keys with ':' or a leading 'f' are moves; "f6" has no count, so the loop below runs
            // zero times and only the turn is pressed.
            if (k.Contains(':') || k[0] == 'f')
            {
                int d = int.Parse(k.TrimStart('f').Split(':')[0]);
                // A press while facing another way only turns the hero, so this extra press comes
                // first; when already facing d, every press is a step.
                if (hero.getDirect() != d) Run("click UIPlayer.move " + d);
                for (int i = k.Contains(':') ? int.Parse(k.Split(':')[1]) : 0; i > 0; i--) Run("click UIPlayer.move " + d);
            }
            else Run(k == "a" ? "click UIPlayer.action" : k == "y" ? "click UIDialog.yes" : k == "t" ? "tap" : "wait " + k.Substring(1));
        }
    }

    /// <summary>
    /// As one tuple, a single Assert.Equal checks the map and both coordinates together.
    /// </summary>
    static (string, int, int) Where => (gameManager.playData.dungeonID, hero.getLocationX(), hero.getLocationY());

    /// <summary>
    /// Any n other than 1 gives comment2; the text is picked by the current language setting.
    /// </summary>
    static string Text(string eventid, int n = 1) =>
        (n == 1 ? dataManager.findEventDB(eventid).comment1 : dataManager.findEventDB(eventid).comment2)[gameManager.systemData.language];

    /// <summary>
    /// Matching the quoted text means the whole caption must be the shown text, not part of a
    /// longer one.
    /// </summary>
    static bool Says(string text) => Host.show().Contains("\"" + text + "\"");

    // a new game; the town's stairs at (13,7) taken down to the hall's foot (15,5)
    void Down()
    {
        Start();
        Run("click UITitle.newgame", "click UIStory.skip", "wait 2", "tap");
        // Reaches the town's stairs from the new game's start, where the stairs' question must be
        // showing.
        Walk("4:4 5:1 6:1 w1");
        Assert.True(Says(Text("TOWN-STAIRS")));
        Walk("y w3 t");
        Assert.Equal(("Dungeon1-6", 15, 5), Where);
    }

    [Fact]
    public void EventsThatMoveTheHero()
    {
        Down();
        Walk("7:3 6:5 0:4 f6 a");                       // the iron door, locked
        Assert.True(Says(Text("D16-DOOR")));
        Give("EVENT-KEY1");
        Walk("y 2:17 a");                               // the caved-in road
        Assert.True(Says(Text("D16-ROAD")));
        Assert.Equal(("Dungeon1-6", 23, 12), Where);
        Walk("y 0:9 f7 a y w1 6:1 0:2 a 4:6 5:1 6:1 w3"); // the bars opened, the switch pressed, onto the magic circle
        Assert.Equal(("Dungeon1-6", 15, 5), Where);
        Walk("7:3 6:5 0:4 f6 a");
        Assert.True(Says(Text("D16-DOOR", 2)));
        Walk("y w3 t");
        Assert.Equal(("Town1", 15, 12), Where);
        Walk("6:3 4:3 3:2 2:3 w3 t");                    // the pitfall
        Assert.Equal(("Dungeon1-6", 18, 5), Where);
        Walk("6:2 5:1 y w3 t 2:1 f2 a");                  // up the stairs; the dimension door is not there before the last boss
        Assert.Equal(("Town1", 14, 8), Where);
        Assert.Null(Live<UIDialog>());

        // With this flag set, the action opens UIDialog2 at the dimension door; before it, no
        // dialog opens.
        gameManager.playData.setFixEventFlag("BOSS-DUNGEON12", 1);   // as the save after the ending has it
        Walk("a");
        Assert.Equal("UIDialog2(Clone)", Live<UIDialog>().name);
        Walk("y w3 t");
        Assert.Equal(("Town1", 15, 12), Where);
        // Taking the door starts a new run: clear count 1, hero back to level 1, the first dungeon
        // reset and the event key gone.
        Assert.Equal((1, 1), (gameManager.playData.clearnum, hero.getLevel()));
        Assert.Equal("Dungeon1-6", gameManager.playData.dungeon[0]);
        Assert.Equal(new[] { "Dungeon13-1" }, gameManager.playData.dungeon2);
        Assert.False(Has("EVENT-KEY1"));
        // Even with the flag set again, the door then answers with cantmovedimention.
        gameManager.playData.setFixEventFlag("BOSS-DUNGEON12", 1);   // the last boss beaten again
        Walk("4:3 a");
        Assert.True(Says(dataManager.findLocalText("cantmovedimention")));
        Walk("y 0:3 6:8 4:4 a");                        // through the fence to the second gate
        Assert.Equal(dataManager.findDungeonDB("Dungeon13-1").getName(), Shown("Name"));
        Run("click UIDungeon.move", "wait 3");
        Assert.Equal("Dungeon13-1", gameManager.playData.dungeonID);
    }

    [Fact]
    public void EventsThatChangeTheMapOrTheBag()
    {
        Down();
        Walk("f6 a");                                   // the signboard
        Assert.True(Says(Text("D16-SIGN")));
        Walk("y 7:3 0:13 2:3 0:1");                     // the barrier bounces back
        Assert.Equal(("Dungeon1-6", 15, 21), Where);
        Walk("6:7 0:1 w1");                             // the fake wall vanishes
        Assert.Equal(("Dungeon1-6", 8, 22), Where);
        Assert.Null(GameObject.Find("FakeWall"));
        Walk("0:1 a y 4:2 2:7 0:2");                    // the lever, then through the barrier
        Assert.Equal(("Dungeon1-6", 15, 23), Where);
        Assert.NotNull(GameObject.Find("Lever1(Clone)"));
        Walk("4:2 2:8 f7 a");
        Assert.True(Says(Text("D16-GATE")));
        Walk("y 6:10 4:11 f4 a y w1 t a");              // a stone slab, and no second one
        Assert.True(Has("EVENT-STONE0"));
        Assert.True(Says(Text("D16-STONES")));
        Walk("y 6:1 f5 a y w1");                        // sold to the mason
        Assert.Equal(20, gameManager.playData.gold);
        Assert.False(Has("EVENT-STONE0"));
        Walk("a y w1");
        Assert.True(Says(dataManager.findLocalText("nosellitem")));
        Walk("y 2:1 f4 a y w1 t 2:4 f4 a y w1");          // changed for the iron key
        Assert.True(Has("EVENT-KEY1"));
        Assert.False(Has("EVENT-STONE0"));
        Walk("a y w1");
        // The message wraps the item's name, so this line holds only while the language is
        // English.
        Assert.True(Says(dataManager.findLocalText("noeventitem1") + "Stone slab" + dataManager.findLocalText("noeventitem2")));
        Walk("y 6:4 f4 a y w1 t 2:2 0:2 a y w6");        // the great hole covered
        // Covering the hole places eight lid objects.
        Assert.Equal(8, Host.all().Count(o => o.name.StartsWith("Event/Stonelid")));
        Assert.False(Has("EVENT-STONE0"));
        Walk("1:8 0:1 f7 a y w1 6:1 0:2");              // the bars opened with the key
        Assert.Equal(("Dungeon1-6", 22, 23), Where);
        Assert.Null(GameObject.Find("IronGate"));
        Walk("a");                                      // the switch wakes the magic circle
        // After the switch, the map event at (20,16) is a WARP.
        Assert.Equal("WARP", Dm.getMapEvent(20, 16, -1, 0, -1).category);
    }

    [Fact]
    public void DarknessLampBurningFloorAndAir()
    {
        Down();
        Transform light = Dm.transform.Find("darknesstransform");
        Assert.True(Dm.transform.Find("darknessobj").gameObject.activeSelf);
        Assert.True(Dm.transform.Find("fogobj").gameObject.activeSelf);
        // The light's scale is 4 with no lamp and 12 once the lamp burns.
        Assert.Equal(4f, light.localScale.x);
        Walk("0:2");                                    // onto the burning floor
        // The burning floor costs at least 4 HP on the first step without dropping the hero below
        // 50.
        Assert.InRange(hero.getHp(), 50, hero.getMaxHp() - 4);
        int hp = hero.getHp();
        Walk("0:1");
        // A further step on it takes nothing more.
        Assert.True(hero.getHp() >= hp);
        // Air drops to 98 after these steps; the bubbles bring it back to 100.
        Assert.Equal("98", Shown("AIR"));
        Walk("2:3 1:1");                                // the bubbles
        Assert.Equal("100", Shown("AIR"));

        Give("EVENT-LAMP0");
        Give("EVENT-OILJAR");
        // The lamp was given first, so it is in Slot0; using it with the oil jar in the bag turns
        // LAMP0 into LAMP1 and keeps the jar.
        Run("click UIPlayer.item", "click UIItem.touchSlot Slot0", "click UIItem.use", "wait 1");
        Assert.True(Has("EVENT-LAMP1") && Has("EVENT-OILJAR") && !Has("EVENT-LAMP0"));
        Assert.Equal(12f, light.localScale.x);
        Assert.Equal(49, gameManager.playData.lamp);

        Walk("5:4");
        // Four steps burn the lamp from 49 to between 40 and 48.
        Assert.InRange(gameManager.playData.lamp, 40, 48);
        Walk("4:1 y w3 t");                             // up, the boots, down again over the burning floor
        Give("EVENT-BOOTS0");
        Walk("4:1 y w3 t");
        hp = hero.getHp();
        Walk("0:2");
        Assert.Equal(("Dungeon1-6", 15, 7), Where);
        // With the boots, crossing the burning floor costs no HP.
        Assert.True(hero.getHp() >= hp);
    }
}

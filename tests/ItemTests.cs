/*
 * Checks the bag, item use, equipment, chests and traps inside the first dungeon, driving the UI
 * by scripted clicks. EnterDungeon skips the walk by writing the target floor into playData and
 * calling moveDungeon itself. Tests that depend on a particular chest call Engine.Seed before it,
 * so the floor, the chest and its category come out the same each run. Press, Says and Shown wrap
 * the button clicks, the dialog check and the text lookup that the tests share.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests : Play
{
    static dungeonManager dm => gameManager.mainManager.GetComponent<dungeonManager>();

    // a new game, the story skipped, then the travel gate's move (as UIDungeon.move does) into the first dungeon
    void EnterDungeon()
    {
        Start();
        Run("click UITitle.newgame", "click UIStory.skip", "wait 2");
        // the target is written into playData first; moveDungeon receives only the flag.
        gameManager.playData.dungeonID = "Dungeon1-1";
        gameManager.playData.mapID = string.Empty;
        dm.moveDungeon(true);
        Run("wait 3", "tap", "wait 1");
    }

    // UIPlayer's buttons (item, dump, equip, status) and
    // the action button on the chest in front of the hero
    static void Press(string button)
    {
        // ACTION drives the first non-null chest event directly through eventManager; First throws
        // if every entry is null.
        if (button == "ACTION") Live<eventManager>().driveEvent(gameManager.playData.chestevent.First(e => e != null));
        else Run("click UIPlayer." + button);
        // every press is followed by a one-unit wait.
        Run("wait 1");
    }

    /// <summary>
    /// false whenever no dialog is live, even if the localized text is shown elsewhere.
    /// </summary>
    static bool Says(string textid) => Live<UIDialog>() != null && Host.show().Contains(dataManager.findLocalText(textid));

    // the live text at the end of that path ("numinfo/Text")
    static new Text Shown(string path) => Host.all().Last(o => ("/" + o.transform.parent?.name + "/" + o.name).EndsWith("/" + path)).GetComponent<Text>();

    [Fact]
    public void UseRecoveryFoodAndBell()
    {
        EnterDungeon();
        Give("ITEM-RECOVERY0");
        Give("ITEM-BLEAD0");
        Give("ITEM-RETURNBELL");
        Give("KNIFE0");
        hero.setHp(10);
        gameManager.playData.food = 100;
        Press("item");
        // touching Slot0 after info is expected to use the recovery item and raise HP above 10.
        Run("click UIItem.info", "click UIItem.touchSlot Slot0", "wait 2");
        Assert.True(hero.getHp() > 10);
        Assert.False(Has("ITEM-RECOVERY0"));
        Press("item");
        Run("click UIItem.use", "wait 2");
        Assert.True(gameManager.playData.food > 100);
        Press("item");
        Run("click UIItem.sortitem1", "click UIItem.use");
        // after the sort the selected item cannot be used; Slot1 then holds the bell.
        Assert.True(Says("cantuseitem"));
        Run("click UIDialog.yes", "click UIItem.touchSlot Slot1", "click UIItem.use", "wait 5");
        Assert.Equal("Town1", gameManager.playData.dungeonID);
    }

    [Fact]
    public void EquipThenDumpAsksAndKeepsEquipped()
    {
        EnterDungeon();
        // the bag ID is kept so it can be compared with the equipment slot.
        string knife = Give("KNIFE0").getBagID();
        Give("ITEM-RECOVERY0");
        Press("equip");
        Run("click UIItem.touchSlot Slot0", "click UIItem.arm", "click UIItem.back true");
        Assert.Equal(knife, hero.equipment[0]);
        Press("dump");
        Run("click UIItem.dump");
        // dumping with no selection only warns, an equipped item is refused, and only the
        // unequipped Slot1 reaches the confirm dialog.
        Assert.True(Says("noselectdumpitem"));
        Run("click UIDialog.yes", "click UIItem.touchSlot Slot0");
        Assert.True(Says("cantdump_equip"));
        Run("click UIDialog.yes", "click UIItem.touchSlot Slot1", "click UIItem.dump");
        Assert.True(Says("checkdump"));
        Run("click UIDialog.yes");
        Assert.False(Has("ITEM-RECOVERY0"));
        Assert.True(Has("KNIFE0"));
    }

    [Fact]
    public void EquipChangesStatsAndLook()
    {
        EnterDungeon();
        Give("KNIFE0");
        Press("status");
        string before = Shown("meleeat").text;
        Run("click UIEquipment.equip 0");
        // equipping from the status screen closes UIEquipment and opens the item list.
        Assert.Null(Live<UIEquipment>());
        Run("click UIItem.touchSlot Slot0", "click UIItem.arm");
        Assert.Equal(gameManager.playData.bagitemdata[0].getBagID(), hero.equipment[0]);
        // the knife's model must hang two levels under the Hero object.
        Assert.Contains(Host.all(), o => o.name == "Knife0(Clone)" && o.transform.parent.parent.name == "Hero");
        Run("click UIItem.back true");
        Assert.NotEqual(before, Shown("meleeat").text);
        Run("click UIEquipment.back");
        Assert.Null(Live<UIEquipment>());
        Assert.NotNull(Live<UIPlayer>());
    }

    [Fact]
    public void ChestGivesItemsAndAsksWhenLeft()
    {
        Engine.Seed(9);
        EnterDungeon();
        // with seed 9 the floor's first chest has lock level 12.
        Assert.Equal(12, gameManager.playData.chestdata[0].locklevel);
        Press("ACTION");
        Run("wait 4", "click UIItem.get", "click UIItem.touchSlot Slot5", "click UIItem.get");
        Assert.True(gameManager.playData.gold > 0);
        Assert.True(Has("ITEM-BLEAD0"));
        Run("click UIItem.back true");
        Assert.True(Says("checkclosechest"));
        Run("click UIDialog.yes");
        Assert.Null(Live<UIItem>());
        Assert.NotNull(Live<UIPlayer>());
        // after leaving the chest its event entry is cleared.
        Assert.Null(gameManager.playData.chestevent[0]);
    }

    // rules: every chest of the shipped dungeons, locked or not, holds something
    [Fact]
    public void NoChestIsEmpty()
    {
        Start();
        Run("click UITitle.newgame");
        foreach (DungeonData d in dataManager.getDungeonDB().Where(d => d.chestmax > 0))
            for (int i = 0; i < 300; i++)
                Assert.NotEmpty(dataManager.getChestItem(d.chestlv, d.qualitylv, d.getModifyLevel(), i % 3, i % 3 > 0, false));
    }

    [Fact]
    public void MovieChestAsksForAnAdThatFails()
    {
        Engine.Seed(7);
        EnterDungeon();
        // seed 7 makes the first chest a movie chest.
        Assert.Equal("CHESTMOVIE", gameManager.playData.chestevent[0].category);
        Press("ACTION");
        Assert.True(Says("moviecomment4"));
        Run("click UIDialog.yes", "wait 3");
        Assert.True(Says("errormovie1"));
        // the chest is removed even though the movie failed, and no item list opens.
        Assert.Null(gameManager.playData.chestevent[0]);
        Assert.Null(Live<UIItem>());
    }

    // a chest at the hero's feet, locked beyond the hero's dexterity, with that trap
    void OpenTrapped(string trap)
    {
        Engine.Seed(2);
        EnterDungeon();
        ChestData chest = gameManager.playData.chestdata[0];
        // lock level 1000 keeps the lock shut so the trap fires, and the chest sits on the hero's
        // cell.
        chest.locklevel = 1000;
        chest.trap = trap;
        chest.x = hero.getLocationX();
        chest.y = hero.getLocationY();
        Press("ACTION");
        Run("wait 5");
    }

    [Fact]
    public void TrapsHitTheHeroBesideTheChest()
    {
        OpenTrapped("BOM1");
        // the bomb is expected to leave HP between 32 and 34.
        Assert.InRange(hero.getHp(), 32, 34);
        OpenTrapped("POISON1");
        Assert.True(hero.getStatusLevel("POISON") > 0);
        OpenTrapped("MIMIC");
        Assert.Contains(gameManager.playData.activechardata, c => c.getID() == "Mimic0");
        int x = hero.getLocationX(), y = hero.getLocationY();
        OpenTrapped("TELEPORTER");
        Assert.NotEqual((x, y), (hero.getLocationX(), hero.getLocationY()));
        Assert.Null(Live<UIItem>());
        // the bag stays empty after every trapped opening.
        Assert.Empty(gameManager.playData.bagitemdata);
    }

    [Fact]
    public void StatusOpensAbilitiesAndSkills()
    {
        EnterDungeon();
        Press("status");
        Run("click UIEquipment.skill");
        Assert.True(Says("noskill"));
        // the ability is written straight into abilitydata rather than earned.
        hero.abilitydata["ABILITY-HEALING"] = 1;
        Run("click UIDialog.yes", "click UIEquipment.ability");
        Assert.Contains("\"Healing\"", Host.show());
        Run("click UIGetAbility.back", "click UIEquipment.skill");
        Assert.Null(Live<UIEquipment>());
        Assert.Equal(0, gameManager.selectmemberno);
        Assert.Contains(Host.all(), o => o.name == "Slot0" && o.transform.parent.name == "UISkill(Clone)");
        Run("click UISkill.back");
        Assert.NotNull(Live<UIEquipment>());
    }

    [Fact]
    public void BagCountsAgainstItsSize()
    {
        EnterDungeon();
        for (int i = 0; i < 30; i++) Give("ITEM-BLEAD0");
        Press("dump");
        Assert.Equal("30 / 30", Shown("numinfo/Text").text);
        Assert.Equal(Color.white, Shown("numinfo/Text").color);
        Give("ITEM-BLEAD0");
        Run("click UIItem.sortitem1");
        // the sort refreshes the count; 31 against a size of 30 turns it red.
        Assert.Equal("31 / 30", Shown("numinfo/Text").text);
        Assert.Equal(Color.red, Shown("numinfo/Text").color);
    }

    [Fact]
    public void EquipSlotTakesOnlyItsCategory()
    {
        EnterDungeon();
        string knife = Give("KNIFE0").getBagID();
        Give("SHIELD0");
        string sword = Give("SWORD0").getBagID();
        Press("status");
        Run("click UIEquipment.equip 4");
        // no bag item fits slot 4, so the list is refused.
        Assert.True(Says("noitem"));
        Run("click UIDialog.yes", "click UIEquipment.equip 0", "click UIItem.sortitem1");
        // only the knife and the sword fit slot 0, so no Slot2 exists and the shield is left out.
        Assert.DoesNotContain(Host.all(), o => o.name == "Slot2");
        Run("click UIItem.touchSlot Slot1", "click UIItem.touchSlot Slot1");
        Assert.Equal(sword, hero.equipment[0]);
        Run("click UIItem.touchSlot Slot0", "click UIItem.arm");
        Assert.Equal(knife, hero.equipment[0]);
        Run("click UIItem.arm");
        // pressing arm on the item already worn empties the slot to "".
        Assert.Equal("", hero.equipment[0]);
    }
}

using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests : Play
{
    static dungeonManager dm => gameManager.mainManager.GetComponent<dungeonManager>();
    static CharData hero => gameManager.playData.getHeroData();

    // a new game, the story skipped, then the travel gate's move (as UIDungeon.move does) into the first dungeon
    void EnterDungeon()
    {
        Start();
        Run("click UITitle.newgame", "click UIStory.skip", "wait 2");
        gameManager.playData.dungeonID = "Dungeon1-1";
        gameManager.playData.mapID = string.Empty;
        dm.moveDungeon(true);
        Run("wait 3");
    }

    // UIPlayer's buttons until it is merged (then: click UIPlayer.<button>): the bag in a mode, the status screen,
    // the action button on the chest in front of the hero
    static void Press(string button)
    {
        if (button == "STATUS") gameManager.setUI(dm.UIStatus);
        else if (button == "ACTION") Live<eventManager>().driveEvent(gameManager.playData.chestevent.First(e => e != null));
        else gameManager.setUI(dm.UIItem).GetComponent<UIItem>().init(button);
        Run("wait 1");
    }

    static ItemData Give(string itemid)
    {
        ItemData item = dataManager.findItemDB(itemid);
        item.init(1, 1);
        return gameManager.playData.findBagItemData(gameManager.playData.addBagItemData(item, true));
    }

    static bool Says(string textid) => Live<UIDialog>() != null && Host.show().Contains(dataManager.findLocalText(textid));

    static bool Has(string itemid) => gameManager.playData.bagitemdata.Any(i => i.getItemID() == itemid);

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
        Press("USEMENU");
        Run("click UIItem.info", "click UIItem.touchSlot Slot0", "wait 2");
        Assert.True(hero.getHp() > 10);
        Assert.False(Has("ITEM-RECOVERY0"));
        Press("USEMENU");
        Run("click UIItem.use", "wait 2");
        Assert.True(gameManager.playData.food > 100);
        Press("USEMENU");
        Run("click UIItem.sortitem1", "click UIItem.use");
        Assert.True(Says("cantuseitem"));
        Run("click UIDialog.yes", "click UIItem.touchSlot Slot1", "click UIItem.use", "wait 5");
        Assert.Equal("Town1", gameManager.playData.dungeonID);
    }

    [Fact]
    public void DumpAskesAndKeepsEquipped()
    {
        EnterDungeon();
        hero.equipment[0] = Give("KNIFE0").getBagID();
        Give("ITEM-RECOVERY0");
        Press("DUMPMENU");
        Run("click UIItem.dump");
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
        Press("STATUS");
        string before = Host.show();
        Run("click UIEquipment.equip 0");
        Assert.Null(Live<UIEquipment>());
        Run("click UIItem.touchSlot Slot0", "click UIItem.arm");
        Assert.Equal(gameManager.playData.bagitemdata[0].getBagID(), hero.equipment[0]);
        Assert.Contains(Host.all(), o => o.name == "Knife0(Clone)" && o.transform.parent.parent.name == "Hero");
        Run("click UIItem.back true");
        Assert.NotEqual(before, Host.show());
        Run("click UIEquipment.back");
        Assert.Null(Live<UIEquipment>());
        Assert.NotNull(Live<UIPlayer>());
    }
}

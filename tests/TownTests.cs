using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TownTests : Play
{
    // a new game in Town1, then the person of that event spoken to (as the action button does)
    void Talk(string eventid)
    {
        Start();
        Run("click UITitle.newgame", "click UIStory.skip", "wait 4");
        Drive(eventid);
    }

    static void Drive(string eventid)
    {
        // Drives the event directly, as the action button would, so the player never has to walk
        // up to the person.
        gameManager.mainManager.GetComponent<eventManager>().driveEvent(dataManager.findEventDB(eventid));
        Run("wait 1");
    }

    // the talk closed and the player's controls back
    static bool AtControls() => Live<UITalk>() == null && GameObject.Find("UIPlayer(Clone)") != null;

    // the text of the newest dialog
    static string Dialog() => Host.all().LastOrDefault(o => o.name == "info" && o.transform.parent.name == "UIDialog(Clone)")?.GetComponent<Text>().text;

    [Fact]
    public void TalkShowsTextAndClosesToControls()
    {
        Talk("TOWN-TALK1");
        Assert.Contains("\"「They say a fearsome monster lives deep in the cave.」\"", Host.show());
        Run("click UITalk.close");
        Assert.True(AtControls());
    }

    [Fact]
    public void ExchangeTradesBreadForLampOnYes()
    {
        Talk("TOWN-EXCHANGE1");
        Assert.Contains("Bring me bread", Host.show());
        Run("click UITalk.close");
        Give("ITEM-BLEAD0");
        // The first talk only asks for bread; the trade is offered on a second talk once the bread
        // is in the bag.
        Drive("TOWN-EXCHANGE1");
        Run("click UITalk.yes");
        Assert.True(Has("EVENT-LAMP0"));
        Assert.False(Has("ITEM-BLEAD0"));
        Assert.True(AtControls());
    }

    [Fact]
    public void ShopBuysAndSells()
    {
        Talk("TOWN-SHOP");
        gameManager.playData.gold = 500;
        Run("click UITalk.buy", "click UIItem.touchSlot Slot8", "click UIItem.buy");
        // Bread costs 20, and selling it back below returns 4.
        Assert.Equal(480, gameManager.playData.gold);
        Assert.True(Has("ITEM-BLEAD0"));
        Run("click UIItem.back", "click UITalk.sell", "click UIItem.touchSlot Slot0", "click UIItem.sell");
        Assert.Equal(484, gameManager.playData.gold);
        Assert.Empty(gameManager.playData.bagitemdata);
        Assert.NotNull(Live<UITalk>());
    }

    [Fact]
    public void PeddlerInDungeonSellsHisStockAndBuys()
    {
        Talk("PEDDLER0");
        // The stock is rolled at random, so the expected gold is computed from the rolled ware and
        // not fixed.
        gameManager.playData.peddleritemdata = dataManager.getShopRondom(dataManager.findDungeonDB("Dungeon1-1"));
        ItemData ware = gameManager.playData.peddleritemdata[0];
        gameManager.playData.gold = 5000;
        Run("click UITalk.buy", "click UIItem.touchSlot Slot0", "click UIItem.buy", "key Escape");
        Assert.Equal(5000 - ware.getPrice(), gameManager.playData.gold);
        Run("click UIItem.back", "click UITalk.sell", "click UIItem.touchSlot Slot0", "click UIItem.sell");
        // The sell price depends on the hero, so it is taken from the same call the game uses.
        Assert.Equal(5000 - ware.getPrice() + ware.getSell(gameManager.playData.getHeroData()), gameManager.playData.gold);
        Assert.Empty(gameManager.playData.bagitemdata);
        Run("click UIItem.back", "click UITalk.help", "click UIHelp.touchSlot Slot0");
        Assert.Contains("\"The peddler in the maze sells his wares and buys yours.\"", Host.show());
    }

    [Fact]
    public void BankKeepsGoldAndItems()
    {
        Talk("TOWN-BANK");
        gameManager.playData.gold = 2500;
        // At the default unit of 1000, deposit moves 1000 and depositall moves the other 1500.
        Run("click UITalk.gold", "click UIDeposit.deposit", "click UIDeposit.depositall");
        Assert.Equal(2500, gameManager.playData.depositgold);
        Run("click UIDeposit.draw");
        Assert.Equal(1000, gameManager.playData.gold);
        Give("ITEM-BLEAD0");
        Run("click UIDeposit.back", "click UITalk.initem", "click UIItem.touchSlot Slot0", "click UIItem.deposit");
        Assert.False(Has("ITEM-BLEAD0"));
        Assert.Single(gameManager.playData.deposititemdata);
        Run("click UITalk.outitem", "click UIItem.touchSlot Slot0", "click UIItem.draw");
        Assert.True(Has("ITEM-BLEAD0"));
        Assert.Empty(gameManager.playData.deposititemdata);
        Assert.NotNull(Live<UITalk>());
    }

    [Fact]
    public void BlacksmithModifiesForGems()
    {
        Talk("TOWN-BLACKSMITH");
        ItemData bow = Give("BOW0");
        bow.quality = 1;
        bow.setRandomModify(1, 3);
        int level = bow.modify[0].level;
        gameManager.playData.gem = 400;
        Run("click UITalk.modify", "click UIItem.touchSlot Slot0", "click UIItem.modify", "click UIModify.touchSlot Slot0", "click UIModify.modify");
        Assert.Equal("Not enough gems.", Dialog());
        // The modify cost is level squared times 500, for example 2000 gems at level 2, so
        // afterwards only the starting 400 should remain.
        gameManager.playData.gem = 400 + level * level * 500;
        Run("key Escape", "click UIModify.touchSlot Slot1", "click UIModify.modify");
        Assert.Equal("This effect cannot be modified.", Dialog());
        Run("key Escape", "click UIModify.touchSlot Slot0", "click UIModify.modify", "wait 6");
        Assert.Equal(400, gameManager.playData.gem);
        Assert.Contains("\"Lv " + bow.modify[0].level + "\"", Host.show());
    }

    [Fact]
    public void InnRestoresHpAndSp()
    {
        Talk("TOWN-INN");
        CharData hero = gameManager.playData.getHeroData();
        hero.setHp(1);
        hero.setSp(0);
        Run("click UITalk.rest");
        Assert.Equal(hero.getMaxHp(), hero.getHp());
        Assert.Equal(hero.getMaxSp(), hero.getSp());
        // Hp and Sp are restored at once, while the inn effect is still playing.
        Assert.NotNull(Live<effectinn>());
        Run("wait 3");
        Assert.Null(Live<effectinn>());
        Assert.Contains("\"" + hero.getMaxHp() + "\"", Host.show());
    }

    [Fact]
    public void GuildRaisesAbilityShowsHelpAndRetires()
    {
        Talk("TOWN-GUILD");
        gameManager.playData.gold = 1500;
        Run("click UITalk.ability", "click UIAbility.touchSlot Slot1", "click UIAbility.up");
        CharData hero = gameManager.playData.getHeroData();
        Assert.Equal(1, hero.getAbilityLevel("ABILITY-SLASH"));
        Assert.Equal(500, gameManager.playData.gold);
        Run("click UIAbility.back", "click UITalk.help", "click UIHelp.touchSlot Slot0");
        Assert.Contains("\"Raise abilities to learn skills.\"", Host.show());
        Run("click UITalk.retire", "wait 8");
        // Retiring resets the hero's abilities to zero.
        Assert.Equal(0, gameManager.playData.getHeroData().getAbilityNum());
        Assert.True(AtControls());
    }

    // rules: prices and gold
    [Fact]
    public void ShopRefusesShortGoldFullBagEquippedAndEventItems()
    {
        Talk("TOWN-SHOP");
        gameManager.playData.gold = 100;
        Run("click UITalk.buy", "click UIItem.touchSlot Slot5", "click UIItem.buy");
        Assert.Equal("Not enough gold.", Dialog());
        Assert.Equal(100, gameManager.playData.gold);
        // 31 loaves fill the bag, so the next purchase is refused for space and not for gold.
        for (int i = 0; i < 31; i++) Give("ITEM-BLEAD0");
        Run("key Escape", "click UIItem.touchSlot Slot8", "click UIItem.buy");
        Assert.Equal("Your bag is full.", Dialog());
        gameManager.playData.bagitemdata.Clear();
        ItemData knife = Give("KNIFE0");
        // Equipping works by the bag id, so the knife stays in the bag but becomes unsellable.
        gameManager.playData.getHeroData().equipment[0] = knife.getBagID();
        Give("EVENT-KEY0");
        Run("key Escape", "click UIItem.back", "click UITalk.sell", "click UIItem.touchSlot Slot0");
        Assert.Equal("You cannot sell equipped items.", Dialog());
        Run("key Escape", "click UIItem.touchSlot Slot1");
        Assert.Equal("You cannot sell key items.", Dialog());
        // Selling with the key item still selected must change nothing.
        Run("key Escape", "click UIItem.sell");
        Assert.Equal(100, gameManager.playData.gold);
        Assert.Equal(2, gameManager.playData.bagitemdata.Count);
    }

    // rules: the bank's units
    [Fact]
    public void BankUnitGrowsTenfoldAndMovesWhatIsLeft()
    {
        Talk("TOWN-BANK");
        gameManager.playData.gold = 25000;
        // One unit change makes each deposit move 10000; the third deposit moves only the 5000
        // that is left, giving 25000 in all.
        Run("click UITalk.gold", "click UIDeposit.changeunit", "click UIDeposit.deposit", "click UIDeposit.deposit", "click UIDeposit.deposit");
        Assert.Equal(25000, gameManager.playData.depositgold);
        Assert.Equal(0, gameManager.playData.gold);
        // Two more changes bring the unit back round to 1000.
        Run("click UIDeposit.changeunit", "click UIDeposit.changeunit");
        Assert.Contains("\"1000G / out\"", Host.show());
        // Draw takes one 1000 unit and drawall takes the remaining 24000.
        Run("click UIDeposit.draw", "click UIDeposit.drawall");
        Assert.Equal(25000, gameManager.playData.gold);
        Assert.Equal(0, gameManager.playData.depositgold);
    }

    // rules: ability costs and limits
    [Fact]
    public void AbilityCostsRiseByLevelAndStopAtLimits()
    {
        Talk("TOWN-GUILD");
        CharData hero = gameManager.playData.getHeroData();
        // Level 1 costs 1000 and level 2 costs 5000, so 5999 gold is one short of the second raise
        // and the refusal must leave the level at 1.
        gameManager.playData.gold = 1000 + 4999;
        Run("click UITalk.ability", "click UIAbility.touchSlot Slot1", "click UIAbility.up", "click UIAbility.up");
        Assert.Equal("Not enough gold.", Dialog());
        Assert.Equal(1, hero.getAbilityLevel("ABILITY-SLASH"));
        // These are exactly the costs of levels 2 to 5, so four raises spend all 435000 and the
        // fifth press hits the level cap, not a gold shortage.
        gameManager.playData.gold = 5000 + 30000 + 100000 + 300000;
        Run("key Escape", "click UIAbility.up", "click UIAbility.up", "click UIAbility.up", "click UIAbility.up", "click UIAbility.up");
        Assert.Equal(5, hero.getAbilityLevel("ABILITY-SLASH"));
        Assert.Equal(0, gameManager.playData.gold);
        Assert.Equal("This ability is at its maximum.", Dialog());
        // Enough gold for five abilities at full cost (5 × 436000), so the refusal that follows
        // can only come from the total limit.
        gameManager.playData.gold = 5 * (1000 + 5000 + 30000 + 100000 + 300000);
        Run("key Escape");
        for (int slot = 2; slot < 6; slot++) Run(new[] { "click UIAbility.touchSlot Slot" + slot }.Concat(Enumerable.Repeat("click UIAbility.up", 5)).ToArray());
        Run("click UIAbility.touchSlot Slot0", "click UIAbility.up");
        Assert.Equal("You have reached the total ability limit.", Dialog());
        // Slash at 5 plus four more slots at 5 each makes 25 levels in all, which is where the
        // limit stops further raises.
        Assert.Equal(25, hero.getAbilityNum());
        Assert.Equal(0, hero.getAbilityLevel("ABILITY-HEALING"));
    }
}

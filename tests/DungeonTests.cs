/*
 * Plays the game through scripted clicks, taps and waits, then checks the town, walking, food,
 * doors, menus, attack buttons and stairs against the game's own state. NewGame builds on Start,
 * and IntoDungeon builds on NewGame, so every test begins its own game and walks a fixed route
 * from the town start. FreeDirection and StepOntoStairs read the dungeonManager through Dm.
 * StepOntoStairs moves the floor's stairs event next to the hero instead of searching the random
 * floor for them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DungeonTests : Play
{
    /// <summary>
    /// evaluated on every access, so it reads whatever mainManager the latest Start left.
    /// </summary>
    static dungeonManager Dm => gameManager.mainManager.GetComponent<dungeonManager>();

    /// <summary>
    /// e.g. Moves(2, 9) gives nine identical clicks; when the hero faces another way the first
    /// click only turns, so n clicks make n-1 steps.
    /// </summary>
    static string[] Moves(int direct, int times) => Enumerable.Repeat("click UIPlayer.move " + direct, times).ToArray();

    // a new game, the story skipped: the dungeon name in Town1
    void NewGame()
    {
        Start();
        // the wait leaves the town's name on screen; callers close it with a tap.
        Run("click UITitle.newgame", "click UIStory.skip", "wait 1");
    }

    // from the Town1 start (15,12 facing north) to the travel gate at (24,15), through it into the first dungeon
    void IntoDungeon()
    {
        NewGame();
        Run("tap");
        // from (15,12) facing 0, the first click turns and eight steps reach x 23.
        Run(Moves(2, 9));
        // one turn and three steps take y from 12 to 15, leaving the hero at (23,15).
        Run(Moves(0, 4));
        // this move 2 only turns the hero east to face the gate at (24,15), so the action reaches
        // it; the wait covers the floor load and the tap closes its name.
        Run("click UIPlayer.move 2", "click UIPlayer.action", "click UIDungeon.move", "wait 2", "tap");
    }

    // a direction the hero can step to
    static int FreeDirection() => Enumerable.Range(0, 8).First(i => Dm.getIsOneStepOkNg(hero, i, true) == 1
        && Dm.getMapChar(hero.getLocationX() + (int)gameManager.getDirectway(i).x, hero.getLocationY() + (int)gameManager.getDirectway(i).y) == null);

    // puts the floor's stairs one free step from the hero and steps onto them
    static void StepOntoStairs()
    {
        // the first entry of nextevent is taken as the floor's stairs; moving its x and y puts the
        // stairs where the next step lands.
        EventData stairs = gameManager.playData.nextevent[0];
        int d = FreeDirection();
        stairs.x = hero.getLocationX() + (int)gameManager.getDirectway(d).x;
        stairs.y = hero.getLocationY() + (int)gameManager.getDirectway(d).y;
        // one click when already facing d, two otherwise, since the first only turns.
        Run(Moves(d, hero.getDirect() == d ? 1 : 2));
        Run("wait 3");
    }

    [Fact]
    public void EnterTownNewAndContinued()
    {
        NewGame();
        string town = dataManager.findDungeonDB("Town1").getName();
        Assert.Contains("dname \"" + town + "\"", Host.show());
        Run("tap");
        Assert.NotNull(Live<UIPlayer>());
        Assert.Null(Live<UIDungeonName>());
        string shown = Host.show();
        // the starting values expected of a new game: HP 64, hunger 100, no gold.
        Assert.Contains("HP \"64\"", shown);
        Assert.Contains("HGR \"100\"", shown);
        Assert.Contains("Gold \"0\"", shown);
        Assert.True(gameManager.playData.getMapping("Town1"));
        Run("click UIPlayer.map");
        Assert.Contains("dungeonname \"" + town + "\"", Host.show());
        Run("click UIPlayer.move 0");

        // restarting and continuing loads the save; y 13 is the cell reached by the move 0 step
        // taken just before.
        Start();
        Run("click UITitle.continuegame", "wait 2");
        Assert.Equal("Town1", gameManager.playData.dungeonID);
        Assert.Equal(13, hero.getLocationY());
        Assert.NotNull(Live<UIPlayer>());
    }

    [Fact]
    public void WalkTurnsStepsAndCostsFoodInTheDungeon()
    {
        NewGame();
        Run("tap", "click UIPlayer.move 0");
        Assert.Equal((15, 13), (hero.getLocationX(), hero.getLocationY()));
        // move 7 from facing 0 only turns, so the position stays (15,13) and the next click steps
        // diagonally to (14,14).
        Run("click UIPlayer.move 7");
        Assert.Equal((7, 15, 13), (hero.getDirect(), hero.getLocationX(), hero.getLocationY()));
        Run("click UIPlayer.move 7");
        Assert.Equal((14, 14), (hero.getLocationX(), hero.getLocationY()));
        // two town steps leave food untouched at maxfood.
        Assert.Equal(gameManager.maxfood, gameManager.playData.getFood());

        IntoDungeon();
        Assert.Equal("Dungeon1-1", gameManager.playData.dungeonID);
        // set so that one dungeon step brings it to 208, where the HUNGRY1 text is expected.
        gameManager.playData.food = 209;
        Run("wait 2");   // the floor's comment goes first
        int x = hero.getLocationX(), y = hero.getLocationY();
        int d = FreeDirection();
        Run(Moves(d, hero.getDirect() == d ? 1 : 2));
        Assert.NotEqual((x, y), (hero.getLocationX(), hero.getLocationY()));
        Assert.Equal(208, gameManager.playData.getFood());
        Assert.Contains("\"" + dataManager.findLocalText("HUNGRY1") + "\"", Host.show());
    }

    [Fact]
    public void GateStairsAndReturnBell()
    {
        IntoDungeon();
        Assert.Equal("Dungeon1-1", gameManager.playData.dungeonID);
        Assert.NotNull(Live<UIPlayer>());
        // the floor's comment, though a tap closed its name early
        Assert.Contains("\"" + dataManager.findLocalText("comment_dungeon1") + "\"", Host.show());
        Transform mapbase = Dm.UIMap.transform.Find("mapbase");
        // mapbase holds one child on the first floor and two after the stairs.
        Assert.Equal(1, mapbase.childCount);
        StepOntoStairs();
        Assert.Equal("Dungeon1-2", gameManager.playData.dungeonID);
        Assert.Equal(2, mapbase.childCount);
        // exactly one UIPlayer must exist after the floor change.
        Assert.Single(Host.all(), o => o.name == "UIPlayer(Clone)");

        Give("ITEM-RETURNBELL");
        Run("click UIPlayer.item", "click UIItem.use", "wait 3", "tap");
        Assert.Equal("Town1", gameManager.playData.dungeonID);
        // the bell returns the hero to the town start, not to the gate.
        Assert.Equal((15, 12), (hero.getLocationX(), hero.getLocationY()));
        Assert.NotNull(Live<UIPlayer>());
    }

    [Fact]
    public void KeyDoorOpensOnlyWithItsKey()
    {
        NewGame();
        Run("tap");
        Run(Moves(2, 8));
        Run(Moves(4, 2));
        // eight clicks give a turn and seven steps to x 22; two more give a turn and one step to y
        // 11.
        Assert.Equal((22, 11), (hero.getLocationX(), hero.getLocationY()));
        EventData door = dataManager.findEventDB("TOWN-DOOR1");
        Run("click UIPlayer.action");
        Assert.Contains("\"" + door.comment1[gameManager.systemData.language] + "\"", Host.show());
        Run("click UIDialog.yes", "click UIPlayer.move 4");
        // without the key the door shows comment1, and the step south is refused, so y stays 11.
        Assert.Equal(11, hero.getLocationY());

        Give("EVENT-KEY0");
        Run("click UIPlayer.action");
        Assert.Contains("\"" + door.comment2[gameManager.systemData.language] + "\"", Host.show());
        Run("click UIDialog.yes", "click UIPlayer.move 4");
        // with EVENT-KEY0 the door shows comment2 and the step goes through to y 10.
        Assert.Equal(10, hero.getLocationY());
    }

    [Fact]
    public void SettingsSaveExitAndStatusButton()
    {
        NewGame();
        Run("tap", "click UIPlayer.setting", "click UIMenu.save");
        Assert.Contains("title \"" + dataManager.findLocalText("savetitle") + "\"", Host.show());
        Run("click UIDialog.yes", "click UIMenu.changeCamera", "click UIMenu.changeButtontype", "click UIMenu.changeBarposition");
        // each of the three menu toggles is expected to move its setting from 0 to 1.
        Assert.Equal((1, 1, 1), (gameManager.systemData.cameramode, gameManager.systemData.buttontype, gameManager.systemData.barposition));
        Run("click UIMenu.back", "click UIEquipment.back");
        Assert.Equal(72f, Live<UIPlayer>().transform.Find("buttonmove").GetComponent<RectTransform>().anchoredPosition.x);

        hero.setStatus("POISON", 3, 1);
        // showHeroStatus is called so the poison button exists before it is clicked.
        Dm.showHeroStatus();
        Run("wait 1", "click statusManager.buttonstatus 0");
        Assert.Contains("title \"" + dataManager.findStatusDB("POISON").getName() + "\"", Host.show());

        Run("click UIDialog.yes", "click UIPlayer.setting", "click UIMenu.exit", "wait 1");
        Assert.NotNull(Live<UITitle>());
        // the bar position set earlier survives leaving to the title.
        Assert.Equal(1, gameManager.systemData.barposition);
    }

    [Fact]
    public void ReviewPromptOnceOnEntry()
    {
        var log = Start();
        Run("click UITitle.newgame", "click UIStory.skip", "wait 1");
        Assert.NotNull(Live<UIReview>());
        log = Run("click UIReview.goreview", "click UIReview2.goreview");
        Assert.Contains(log, l => l.Contains("play.google.com"));
        Assert.Null(Live<UIReview2>());

        Start();
        // a continued game must not raise the prompt again.
        Run("click UITitle.continuegame", "wait 2", "tap");
        Assert.NotNull(Live<UIPlayer>());
        Assert.Null(Live<UIReview>());
    }

    // the rules the walk rests on: walls, the wall event that bounces back, the map's edge, people in the way
    [Fact]
    public void BlockedSteps()
    {
        NewGame();
        Run("tap");
        Run(Moves(6, 11));
        // a turn and ten tries west from x 15 make only nine steps, so a wall stops the hero at x
        // 6.
        Assert.Equal((6, 12), (hero.getLocationX(), hero.getLocationY()));
        Run(Moves(4, 3));
        // of the two tries south only one succeeds, so y goes from 12 to 11.
        Assert.Equal((6, 11), (hero.getLocationX(), hero.getLocationY()));
        Run("click UIPlayer.move 2", "click UIPlayer.move 2", "click UIPlayer.move 4");
        var log = Run("click UIPlayer.move 4");
        // the log's move lines show a step into (7,10) and a step back to (7,11), so the wall
        // event returns the hero.
        Assert.Equal(new[] { "移動:7,10", "移動:7,11" }, log.Where(l => l.StartsWith("移動")));
        Assert.Equal((7, 11), (hero.getLocationX(), hero.getLocationY()));
        Assert.Same(hero, Dm.matrixCharObj[7, 11]);
        Assert.Null(Dm.matrixCharObj[7, 10]);
        // after the bounce the hero is back in matrixCharObj at (7,11), the cell (7,10) is empty
        // and isturn is false.
        Assert.False(Dm.isturn);

        Run(Moves(0, 5));
        Run("click UIPlayer.move 2", "click UIPlayer.move 2");
        Assert.Equal((8, 15), (hero.getLocationX(), hero.getLocationY()));
        // a turn and four steps give (7,15), one more east gives (8,15); -1 marks the step east as
        // blocked by the person standing there.
        Assert.Equal(-1, Dm.getIsOneStepOkNg(hero, 2, true));
        Run("click UIPlayer.action");
        Assert.NotNull(Live<UITalk>());
    }

    // food: nothing in town, one a turn in the dungeon, and an empty belly costs HP
    [Fact]
    public void FoodRule()
    {
        IntoDungeon();
        gameManager.playData.food = 1;
        Run("wait 2");
        int hp = hero.getHp();   // a tenth of the max HP for hunger, less the turn's recovery
        Run("click UIPlayer.attackMelee", "wait 1");
        Assert.Equal(0, gameManager.playData.getFood());
        // e.g. max HP 64 gives a tenth of 6, so the loss must lie between 6*9/10-1 = 4 and 6*11/10
        // = 6.
        Assert.InRange(hp - hero.getHp(), hero.getMaxHp() / 10 * 9 / 10 - 1, hero.getMaxHp() / 10 * 11 / 10);
        Assert.Contains("\"" + dataManager.findLocalText("HUNGRY2") + "\"", Host.show());
    }

    // the attack buttons: the hero's action for the turn, its CT on the button, no second shot before the CT runs out
    [Fact]
    public void AttackButtonsStartTheTurn()
    {
        IntoDungeon();
        int food = gameManager.playData.getFood();
        Run("click UIPlayer.attackIndirect", "wait 1");
        // the indirect attack is a turn, so it costs one food and sets the button's CT to 20.
        Assert.Equal(food - 1, gameManager.playData.getFood());
        Assert.Contains("indirectct \"20\"", Host.show());
        Run("click UIPlayer.attackIndirect", "wait 1");
        // a second shot while the CT runs is refused: no turn passes and food stays the same.
        Assert.Equal(food - 1, gameManager.playData.getFood());
        Run("click UIPlayer.attackMelee", "wait 1");
        Assert.Equal(food - 2, gameManager.playData.getFood());
        // the melee turn costs food and brings the shown CT down to 10.
        Assert.Contains("indirectct \"10\"", Host.show());
    }

    // stairs: a random floor gets stairs on free floor; they lead down to the fixed boss floor
    [Fact]
    public void StairsLeadDownToTheBossFloor()
    {
        IntoDungeon();
        EventData stairs = gameManager.playData.nextevent.Single();
        Assert.Equal(("NEXT", "Dungeon1-2"), (stairs.category, stairs.t_dungeon));
        // the stairs must stand on a cell whose map status is "R".
        Assert.Equal("R", Dm.getMapStatus(stairs.x, stairs.y));
        StepOntoStairs();
        Assert.Equal("Dungeon1-3", gameManager.playData.nextevent.Single().t_dungeon);
        StepOntoStairs();
        Assert.Equal("Dungeon1-3", gameManager.playData.dungeonID);
        // the boss floor puts the hero at (15,7) and has no stairs further down.
        Assert.Equal((15, 7), (hero.getLocationX(), hero.getLocationY()));
        Assert.Empty(gameManager.playData.nextevent);
    }
}

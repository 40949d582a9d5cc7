/*
 * Plays fights in dungeons through the commands a player would use, checking damage, misses,
 * criticals, guards, poison, skills, drops, level ups, defeat and boss clears. Enter starts a new
 * game and rewrites its play data before the story is skipped, so the hero begins on a chosen
 * floor and tile; Player and Turn press UIPlayer's buttons and wait for the foes to answer, and
 * Approach walks towards foes turn by turn. Tests that set gameManager's static flags normaldrop,
 * true_miss or true_critical reset them in finally so later tests start without them. The helpers
 * read activechardata, whose first entry is the hero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : Play
{
    // a new game whose hero stands on that floor (as a save there would have him), strength str, after that many clears
    void Enter(string dungeon, int x, int y, int str = 10, int clears = 0)
    {
        Start();
        Run("click UITitle.newgame");
        // These are set between choosing a new game and skipping the story, so the floor built
        // after the skip uses them.
        gameManager.playData.clearnum = clears;
        gameManager.playData.dungeonID = dungeon;
        hero.setLocationX(x);
        hero.setLocationY(y);
        hero.capa1[0] = str;
        // HP is filled after strength is set, from the max HP at that strength.
        hero.setHp(hero.getMaxHp());
        Run("click UIStory.skip", "wait 2");
    }

    // UIPlayer's buttons: "melee", "ranged", "step" one tile towards direct (a direct turns the hero first);
    // "stay" lets a turn pass through the game call a turn makes
    static List<string> Player(string button, int direct = -1)
    {
        // UIPlayer appears only after a tap; the log of that tap is kept with the rest.
        List<string> log = Live<UIPlayer>() == null ? Run("tap", "wait 1") : new List<string>();
        // Clicking move in a new direction only turns the hero, so stepping needs the second click
        // below in that same direction.
        if (direct != -1 && direct != hero.getDirect()) log.AddRange(Run("click UIPlayer.move " + direct, "wait 0.5"));
        if (button == "stay")
        {
            // stay bypasses UIPlayer and starts the next turn on the dungeonManager directly, with
            // isturn set first.
            Live<dungeonManager>().isturn = true;
            Live<dungeonManager>().startTurn();
            log.AddRange(Run("wait 0.5"));
        }
        else log.AddRange(Run(button == "melee" ? "click UIPlayer.attackMelee" : button == "ranged" ? "click UIPlayer.attackIndirect" : "click UIPlayer.move " + hero.getDirect()));
        return log;
    }

    // a whole turn of that button
    static List<string> Turn(string button, int direct = -1)
    {
        // The wait 3 gives the foes time to act before the next command.
        return Player(button, direct).Concat(Run("wait 3")).ToList();
    }

    static CharData Foe(string id = null)
    {
        // Skip(1) leaves out the hero at index 0; with no id the first foe is taken, and null
        // comes back when none matches.
        return gameManager.playData.activechardata.Skip(1).FirstOrDefault(c => id == null || c.getID() == id);
    }

    // the direction from the hero to a character next to him, else -1
    static int Towards(CharData c)
    {
        int dx = c.getLocationX() - hero.getLocationX(), dy = c.getLocationY() - hero.getLocationY();
        // Chebyshev distance must be exactly 1, so diagonal neighbours count; the direction is the
        // one of 0 to 7 whose getDirectway equals the offset.
        if (Math.Max(Math.Abs(dx), Math.Abs(dy)) != 1) return -1;
        return Enumerable.Range(0, 8).First(d => gameManager.getDirectway(d) == new Vector2(dx, dy));
    }

    static int Distance(CharData c)
    {
        // Chebyshev distance in tiles: a foe 3 east and 5 south is 5 away.
        return Math.Max(Math.Abs(c.getLocationX() - hero.getLocationX()), Math.Abs(c.getLocationY() - hero.getLocationY()));
    }

    // walks towards the nearest enemy until it is that near (where the way is blocked, waits a turn)
    static CharData Approach(int near)
    {
        dungeonManager dm = Live<dungeonManager>();
        // At most 40 turns, then null; First throws when no foe is left.
        for (int i = 0; i < 40; i++)
        {
            CharData foe = gameManager.playData.activechardata.Skip(1).OrderBy(Distance).First();
            if (Distance(foe) <= near) return foe;
            // The step is the sign of each offset, so a foe at (+3, -5) gives (1, -1), a diagonal
            // step.
            Vector2 way = new Vector2(Math.Sign(foe.getLocationX() - hero.getLocationX()), Math.Sign(foe.getLocationY() - hero.getLocationY()));
            int direct = Enumerable.Range(0, 8).First(d => gameManager.getDirectway(d) == way);
            // The hero steps only when getIsOneStepOkNg answers 1 and no character holds the
            // target tile; otherwise he turns that way and lets the turn pass.
            bool free = dm.getIsOneStepOkNg(hero, direct, false) == 1 && dm.getMapChar(hero.getLocationX() + (int)way.x, hero.getLocationY() + (int)way.y) == null;
            Turn(free ? "step" : "stay", direct);
        }
        return null;
    }

    [Fact]
    public void EnemiesOfTheFirstDungeonComeAndAttack()
    {
        Enter("Dungeon1-1", -1, -1);
        Assert.Contains(gameManager.playData.activechardata, c => c.getID() == "Slime0" || c.getID() == "Spider0");
        Assert.Contains(Host.all(), o => o.name == "Slime" || o.name == "Poison spider");
        CharData foe = Approach(4);
        int before = Distance(foe);
        // Turns pass while the hero is unhurt, at most ten.
        for (int i = 0; i < 10 && hero.getHp() == hero.getMaxHp(); i++) Turn("stay");
        Assert.True(Distance(foe) < before);
        Assert.True(hero.getHp() < hero.getMaxHp());
        Assert.Contains(gameManager.playData.activechardata.Skip(1), c => Distance(c) <= 2);
        // The HP label shows the value left after the foes' attacks.
        Assert.Equal(hero.getHp().ToString(), Shown("HP"));
    }

    [Fact]
    public void MeleeAndRangedHitWithTheWeaponsAttack()
    {
        Enter("Dungeon1-3", 15, 19);
        CharData boss = Foe("Boss1");
        Player("melee", 0);
        // Half a second into the turn the damage text still shows, and it equals the HP the boss
        // lost.
        Run("wait 0.5");
        int aftermelee = boss.getHp();
        Assert.True(aftermelee < boss.getMaxHp());
        Assert.Equal((boss.getMaxHp() - aftermelee).ToString(), Shown("Text"));
        Run("wait 3");
        Turn("ranged");
        Assert.True(boss.getHp() < aftermelee);
    }

    [Fact]
    public void AKillGivesExpGoldADropAndALevel()
    {
        // normaldrop is static, so the finally below turns it off even when an assertion fails.
        gameManager.normaldrop = true;
        try
        {
            Enter("Dungeon1-1", -1, -1);
            // 45 exp is 5 short of the 50 a new hero needs, per ALevelNeedsItsSquareTimesFiftyExp,
            // so the kill brings the level up asserted below.
            hero.setExp(45);
            CharData foe = Approach(1);
            // Melee towards the foe each turn while it lives and stays next to the hero, at most
            // ten turns.
            for (int i = 0; i < 10 && foe.getHp() > 0 && Towards(foe) != -1; i++) Turn("melee", Towards(foe));
            Assert.Equal(0, foe.getHp());
            int x = foe.getLocationX(), y = foe.getLocationY();
            // All the gold comes from the kill: playData.gold equals the foe's gold.
            Assert.Equal(foe.getGold(), gameManager.playData.gold);
            Assert.NotNull(gameManager.playData.matrixItemObj[x][y]);
            // The object name joins x and y with no separator, so x 3 and y 12 give DROPITEM(312).
            Assert.Contains(Host.all(), o => o.name == "DROPITEM(" + x + y + ")");
            Assert.NotNull(Live<UILevelup>());
            // OK before choosing a stat shows selectstatus; after that dialog closes, Int is
            // chosen and confirmed, raising it to 11.
            Run("wait 3", "click UILevelup.buttonok");
            Assert.Equal(dataManager.findLocalText("selectstatus"), Shown("info"));
            Run("click UIDialog.yes", "click UILevelup.buttonInt", "click UILevelup.buttonok");
            Assert.Null(Live<UILevelup>());
            Assert.Equal(2, hero.getLevel());
            Assert.Equal(11, hero.getInt());
            // Stepping onto the foe's tile picks the drop up, clearing both the matrix cell and
            // its object.
            Turn("step", Towards(foe));
            Assert.Null(gameManager.playData.matrixItemObj[x][y]);
            Assert.DoesNotContain(Host.all(), o => o.name == "DROPITEM(" + x + y + ")");
        }
        finally
        {
            gameManager.normaldrop = false;
        }
    }

    [Fact]
    public void ALearnedSkillIsUsedAndSet()
    {
        Enter("Dungeon1-3", 15, 19);
        // The abilities are granted directly in abilitydata, and UIStatus is opened with setUI to
        // reach the skill screen.
        hero.abilitydata["ABILITY-HEALING"] = 1;
        hero.abilitydata["ABILITY-SLASH"] = 1;
        CharData boss = Foe("Boss1");
        gameManager.setUI(Live<dungeonManager>().UIStatus);
        Run("click UIEquipment.skill", "click UISkill.touchSlot Slot1");
        Assert.Equal("Power slash", Shown("Name"));
        Run("click UISkill.use", "wait 3");
        Assert.True(boss.getHp() < boss.getMaxHp());
        // Power slash leaves SP at 90 and sets its cool-down to 30.
        Assert.Equal(90, hero.getSp());
        Assert.Equal(30, hero.getSkillCT("ASKILL-POWERSLASH"));
        // With 5 SP the skill cannot be used again, and the short SP text shows.
        hero.setSp(5);
        gameManager.setUI(Live<dungeonManager>().UIStatus);
        Run("click UIEquipment.skill", "click UISkill.use");
        Assert.Equal(dataManager.findLocalText("CANTSKILL-SHORTSP"), Shown("text"));
        // init("SET") puts UISkill in setting mode, where setskill 2 stores the touched slot's
        // skill in hero.skill[2].
        gameManager.setUI(Live<dungeonManager>().UISkill).GetComponent<UISkill>().init("SET");
        Run("click UISkill.touchSlot Slot1", "click UISkill.setskill 2");
        Assert.Equal("ASKILL-POWERSLASH", hero.skill[2]);
    }

    static string Icon(int no)
    {
        // The sprite name on the status icon object named status plus no, such as status0.
        return Host.all().First(o => o.name == "status" + no).GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void APoisonBitePoisonsTheHero()
    {
        Enter("Dungeon12-1", 15, 19, 40);
        // Turns pass until the hero is poisoned, at most ten.
        for (int i = 0; i < 10 && hero.getStatusLevel("POISON") == 0; i++) Turn("stay");
        Assert.Equal(1, hero.getStatusLevel("POISON"));
        Assert.Equal("status_poison", Icon(0));
    }

    [Fact]
    public void ABiteThatMissesDoesNotPoison()
    {
        Enter("Dungeon12-1", 15, 19, 40);
        // true_miss makes the blows miss, so no bite lands to poison; it is static and reset in
        // finally.
        gameManager.true_miss = true;
        try
        {
            for (int i = 0; i < 10; i++) Turn("stay");
            Assert.Equal(0, hero.getStatusLevel("POISON"));
        }
        finally
        {
            gameManager.true_miss = false;
        }
    }

    // stays until the hero falls and the game over screen has its buttons
    static void Fall()
    {
        // At 1 HP the next blow fells the hero; the final wait lets the game over screen show its
        // buttons.
        hero.setHp(1);
        for (int i = 0; i < 10 && Live<UIGameover>() == null; i++) Turn("stay");
        Run("wait 3");
    }

    [Fact]
    public void TheFallenHeroAsksForAnAdThatIsNotThereAndGoesHome()
    {
        Enter("Dungeon1-3", 15, 19);
        Fall();
        Assert.Equal(dataManager.findLocalText("gameover0") + dataManager.findLocalText("gameover1"), Shown("text"));
        // Of the four names, only logo, textobj and button2 are the screen's children, in that
        // order, so button1 is not shown.
        Assert.Equal(new[] { "logo", "textobj", "button2" }, Host.all().Where(o => o.transform.parent?.name == "UIGameover(Clone)").Select(o => o.name).Intersect(new[] { "logo", "textobj", "button1", "button2" }));
        // setmovie and yes ask for an ad; the log line and errormovie2 tell that none is there,
        // and after the wait the screen has sent the hero home by itself.
        var log = Run("click UIGameover.setmovie", "click UIDialog.yes");
        Assert.Contains("広告なし: GAMEOVER", log);
        Assert.Equal(dataManager.findLocalText("errormovie2"), Shown("info"));
        Run("wait 2");
        Assert.Null(Live<UIGameover>());
        Assert.Equal("Town1", gameManager.playData.dungeonID);
        Assert.Equal("Starting Town", Shown("dname"));
        // No Curtain object is left after the return.
        Assert.DoesNotContain(Host.all(), o => o.name.StartsWith("Curtain"));
    }

    [Fact]
    public void TheBossFallsAndTheFloorIsCleared()
    {
        Enter("Dungeon1-3", 15, 19, 30);
        // Up to ten blows north until the clear screen shows.
        for (int i = 0; i < 10 && Live<UIClear>() == null; i++) Turn("melee", 0);
        Assert.Equal(1, gameManager.playData.getEventFlag(null, "BOSS-DUNGEON1"));
        Assert.Contains(gameManager.playData.bagitemdata, item => item.getItemID() == "EVENT-KEY0");
        // The boss chest is recorded at (16, 20).
        Assert.Contains(gameManager.playData.chestevent, e => e.eventid == "CHEST-BOSS" && e.x == 16 && e.y == 20);
        Run("wait 3");
        Assert.Equal("Cave of Beginnings", Shown("text0"));
        Assert.Equal("Old key", Shown("text2"));
        // The clear button removes buttonobj at once; after the wait the clear screen is gone and
        // no turn is running.
        Run("click UIClear.button");
        Assert.DoesNotContain(Host.all(), o => o.name == "buttonobj");
        Run("wait 3");
        Assert.Null(Live<UIClear>());
        Assert.False(Live<dungeonManager>().isturn);
        // the boss chest, one step east and north of the hero: its gold and gems
        int gem = gameManager.playData.gem;
        // From (15, 19) facing north: move 2 turns east, move 2 again steps to (16, 19), move 0
        // turns north towards the chest at (16, 20), and action opens it.
        Run("click UIPlayer.move 2", "click UIPlayer.move 2", "wait 2", "click UIPlayer.move 0", "click UIPlayer.action", "wait 3");
        // Two gets take the chest's contents, its gold and gems.
        Run("click UIItem.get", "click UIItem.get");
        Assert.True(gameManager.playData.gem > gem);
    }

    [Fact]
    public void TheLastBossEndsTheGameAndTheCreditsRoll()
    {
        Enter("Dungeon12-1", 15, 19, 40);
        // Up to ten blows north until the ending shows.
        for (int i = 0; i < 10 && Live<UIEnding>() == null; i++) Turn("melee", 0);
        Assert.NotNull(Live<UIEnding>());
        // wait 40 lets the ending reach its finish button, which returns to the title.
        Run("wait 40", "click UIEnding.buttonfinish");
        Assert.NotNull(Live<titleManager>());
        Assert.Equal(1, gameManager.playData.getEventFlag(null, "BOSS-DUNGEON12"));
        // The Ending scene is then started directly: after 15 seconds the credits show Program,
        // and a tap 25 seconds later returns to the title.
        Start("Ending");
        Run("wait 15");
        Assert.Equal("Program", Shown("roletext"));
        Run("wait 25", "tap");
        Assert.NotNull(Live<titleManager>());
    }

    static string Bag(string itemid)
    {
        // The item from the item table, inited with (1, 1), goes into the bag; the returned string
        // is what equipment slots hold, as Spear shows by finding the bag entry from it.
        ItemData item = dataManager.findItemDB(itemid);
        item.init(1, 1);
        return gameManager.playData.addBagItemData(item, true);
    }

    [Fact]
    public void BlowsMissLandCriticallyOrAreGuarded()
    {
        Enter("Dungeon1-3", 15, 19);
        // capa2[6] at 100 makes its holder always guard, as in Lands, so the boss's answers leave
        // the hero at full HP.
        hero.capa2[6] = 100;
        CharData boss = Foe("Boss1");
        try
        {
            // true_miss makes this first blow miss: miss shows and the boss keeps all its HP.
            gameManager.true_miss = true;
            Player("melee", 0);
            Run("wait 0.5");
            Assert.Equal("miss", Shown("Text"));
            Assert.Equal(boss.getMaxHp(), boss.getHp());
            Run("wait 3");
            gameManager.true_miss = false;
            Turn("melee");
            // normal is the damage of one ordinary blow; the boss answered it and so is the hero's
            // last attacker.
            int normal = boss.getMaxHp() - boss.getHp();
            Assert.Same(boss, hero.getLastattacker());
            Assert.Equal(hero.getMaxHp(), hero.getHp());
            gameManager.true_critical = true;
            Turn("melee");
            // The critical blow's damage is the total lost minus normal, and it must exceed
            // normal.
            Assert.True(boss.getMaxHp() - normal - boss.getHp() > normal);
        }
        finally
        {
            gameManager.true_miss = false;
            gameManager.true_critical = false;
        }
    }

    // the hero's sword reaches two tiles and pierces one foe, as a spear does
    static ItemData Spear()
    {
        hero.equipment[0] = Bag("SWORD0");
        ItemData sword = gameManager.playData.findBagItemData(hero.equipment[0]);
        sword.sting = 1;
        sword.distance = 2;
        return sword;
    }

    // the slime, put behind the boss in the hero's line (north of him), and the boss, both at full HP
    static (CharData boss, CharData slime) Lined()
    {
        CharData boss = Foe("Boss1"), slime = Foe("Slime0");
        dungeonManager dm = Live<dungeonManager>();
        // The slime's old cell is cleared before it moves to (15, 21), two tiles north of the
        // hero, and ObjControler.init is then given the new place and the matrix.
        dm.matrixCharObj[slime.getLocationX(), slime.getLocationY()] = null;
        slime.setLocationX(15);
        slime.setLocationY(21);
        slime.getLink3DObj().GetComponent<ObjControler>().init(slime, dm.matrixCharObj);
        boss.setHp(boss.getMaxHp());
        slime.setHp(slime.getMaxHp());
        return (boss, slime);
    }

    [Fact]
    public void APiercingDrainHealsOncePerFoe()
    {
        Enter("Dungeon1-3", 15, 19);
        Spear().drainhp = 5;
        var (boss, slime) = Lined();
        boss.setStatus("SLEEP", 9, 1);
        slime.setStatus("SLEEP", 9, 1);
        // HP 10 plus 5 drained from each of the two foes hit gives 20; the check comes right after
        // the click, before any wait.
        hero.setHp(10);
        Player("melee", 0);
        Assert.True(boss.getHp() < boss.getMaxHp() && slime.getHp() < slime.getMaxHp());
        Assert.Equal(20, hero.getHp());
    }

    // the slime behind always guards: only its own critical blows (half again the attack) get through
    [Fact]
    public void TheFoeBehindKeepsItsOwnGuard()
    {
        Enter("Dungeon1-3", 15, 19);
        Spear();
        hero.capa2[4] = 500;
        // Eight rounds, each with a fresh line-up and the slime always guarding.
        for (int i = 0; i < 8; i++)
        {
            var (boss, slime) = Lined();
            slime.capa2[6] = 100;
            hero.setHp(hero.getMaxHp());
            Turn("melee", 0);
            int lost = slime.getMaxHp() - slime.getHp();
            // Either fully guarded or a critical: with getAtk1 40 a blow must take more than 50, a
            // bound below the half-again 60.
            Assert.True(lost == 0 || lost > hero.getAtk1() * 1.25f);
        }
    }

    [Fact]
    public void ALevelNeedsItsSquareTimesFiftyExp()
    {
        Start();
        // A fresh PlayData holding only the hero from the character table, so getNextExp is read
        // without a game running.
        gameManager.playData = new PlayData();
        CharData h = dataManager.findCharDB("Hero");
        gameManager.playData.activechardata.Add(h);
        Assert.Equal(50, h.getNextExp());
        h.capa1[0] = 12;
        Assert.Equal(450, h.getNextExp());
        gameManager.playData.maxlevel = 5;
        Assert.Equal(90, h.getNextExp());
        h.capa1[0] = 59;
        Assert.Equal(-1, h.getNextExp());
    }

    [Fact]
    public void PoisonHurtsEachTurnNeverKillsAndWearsOff()
    {
        Start();
        Run("click UITitle.newgame");
        // With BOSS-DUNGEON1 set, Dungeon1-3 holds no foes, so only poison can hurt the hero.
        gameManager.playData.setFixEventFlag("BOSS-DUNGEON1", 1);
        gameManager.playData.dungeonID = "Dungeon1-3";
        Run("click UIStory.skip", "wait 2");
        Assert.Single(gameManager.playData.activechardata);
        hero.setStatus("POISON", 3, 1);
        // Poison of 3 hurts 10 to 14 in each of two turns and is gone after the third.
        for (int i = 0; i < 2; i++)
        {
            int hp = hero.getHp();
            Turn("stay");
            Assert.InRange(hp - hero.getHp(), 10, 14);
            Assert.Equal("status_poison", Icon(0));
        }
        Turn("stay");
        Assert.Equal(0, hero.getStatusLevel("POISON"));
        Assert.Equal("backclear", Icon(0));
        hero.setStatus("POISON", 3, 1);
        // At 5 HP a poison tick stops at 1.
        hero.setHp(5);
        Turn("stay");
        Assert.Equal(1, hero.getHp());
    }

    [Fact]
    public void TheFallenHeroKeepsHalfHisGoldAndWhatHeWearsOrMustKeep()
    {
        Enter("Dungeon1-3", 15, 19);
        hero.equipment[0] = Bag("SWORD0");
        Bag("ITEM-RECOVERY0");
        Bag("EVENT-LAMP0");
        gameManager.playData.gold = 101;
        Fall();
        Run("click UIGameover.gohome", "click UIDialog.yes", "wait 2");
        // 101 gold halves to 50, rounding down.
        Assert.Equal(50, gameManager.playData.gold);
        // The worn sword and the event lamp stay; the recovery item is lost.
        Assert.Equal(new[] { "SWORD0", "EVENT-LAMP0" }, gameManager.playData.bagitemdata.Select(item => item.getItemID()));
        Assert.Equal("Town1", gameManager.playData.dungeonID);
        // Back in town at (15, 12) with 1 HP.
        Assert.Equal((15, 12, 1), (hero.getLocationX(), hero.getLocationY(), hero.getHp()));
    }

    // the boss, who always guards, turned to direct: does the hero's blow from direction hit land
    static bool Lands(int hit, int direct)
    {
        CharData boss = Foe("Boss1");
        boss.capa2[6] = 100;
        hero.setHp(hero.getMaxHp());
        boss.setDirect(direct);
        int hp = boss.getHp();
        Turn("melee", hit);
        // The blow landed when the boss lost HP during that turn.
        return boss.getHp() < hp;
    }

    [Fact]
    public void ABlowFromBehindPassesTheGuard()
    {
        Enter("Dungeon1-3", 14, 19);
        // In both places the guarded facing is four directions from the hit, 1 against 5 and 3
        // against 7, while the other facings tried let the blow through.
        Assert.True(Lands(1, 0));
        Assert.True(Lands(1, 2));
        Assert.False(Lands(1, 5));
        Enter("Dungeon1-3", 14, 21);
        Assert.True(Lands(3, 2));
        Assert.False(Lands(3, 7));
    }

    [Fact]
    public void TheBossSeesAsFarAsItSearches()
    {
        Enter("Dungeon1-3", 23, 20);
        Turn("stay");
        Turn("stay");
        // After two passed turns the boss's targetno is the hero's number, so it found him from
        // (23, 20).
        Assert.Equal(hero.getNo(), Foe("Boss1").targetno);
        Enter("Dungeon1-3", 15, 11);
        Foe("Boss1").block = 2;
        Turn("stay");
        Turn("stay");
        // With block set to 2, the boss still finds the hero from (15, 11).
        Assert.Equal(hero.getNo(), Foe("Boss1").targetno);
    }

    [Fact]
    public void ACharmedFoeBecomesAPetAtItsOwnLevel()
    {
        // Ten clears and taming level 2 set up the charm.
        Enter("Dungeon1-3", 15, 19, 10, 10);
        hero.abilitydata["ABILITY-TAMING"] = 2;
        CharData boss = Foe("Boss1");
        int no = boss.getNo(), level = boss.getLevel();
        CharData raised = dataManager.findCharDB("Boss1");
        // A second Boss1 from the table, inited at level + 5, gives the max HP and first capa1
        // value the pet must have, so a level 3 boss becomes a level 8 pet.
        raised.init(0, 0, 0, level + 5);
        Assert.Equal(2, boss.attackStatus("CHARM", 1000, 5, 1, hero));
        Assert.Equal("PET", boss.getType());
        // The pet keeps its number while taking the raised level and stats.
        Assert.Equal((no, level + 5, raised.maxhp, raised.capa1[0]), (boss.getNo(), boss.getLevel(), boss.maxhp, boss.capa1[0]));
    }

    [Fact]
    public void AShadowShrinksAfloatAndComesBack()
    {
        Enter("Dungeon1-3", 15, 19);
        GameObject foe = Foe("Boss1").getLink3DObj();
        Transform shadow = foe.transform.Find("shadowobj");
        Vector3 size = shadow.localScale;
        foe.GetComponent<ObjControler>().setFloatmode(true);
        Vector3 afloat = shadow.localScale;
        // Floating twice leaves the scale as after the first time, so the shadow does not shrink
        // again.
        foe.GetComponent<ObjControler>().setFloatmode(true);
        Assert.Equal(afloat, shadow.localScale);
        // Landing restores the shadow's first size.
        foe.GetComponent<ObjControler>().setFloatmode(false);
        Assert.Equal(size, shadow.localScale);
    }
}

/*
 * drives the title menu through Host command strings such as "click", "tap", "wait" and "set",
 * then checks the resulting state in gameManager and dataManager. Each test calls Start to load
 * the title scene, and may call it again to restart. A restart keeps the test's own prefs file, so
 * saved play data and sound settings carry over into the next start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Play
{
    // taps through the story until the dungeon is there
    static void TapThroughStory()
    {
        // at most 20 rounds of a tap and a "wait 3", stopping once a dungeonManager is live; a
        // story that never ends just ends the loop and leaves the caller's NotNull check to fail.
        for (int i = 0; i < 20 && Live<dungeonManager>() == null; i++) Run("tap", "wait 3");
    }

    [Fact]
    public void NewGameStartsLevelOneHeroInTownAndTheStory()
    {
        Start();
        // a new test instance starts with an empty prefs file, so there is no save and continue
        // stays hidden.
        Assert.False(Live<UITitle>().transform.Find("buttonContinue").gameObject.activeSelf);
        Run("click UITitle.newgame");
        PlayData play = gameManager.playData;
        CharData hero = play.getHeroData();
        DungeonData town = dataManager.findDungeonDB("Town1");
        Assert.Equal("NEWGAME", gameManager.GAME_MODE);
        // comparing tuples reports all three values at once when one differs.
        Assert.Equal(("Hero", 1, "Town1"), (hero.getID(), hero.getLevel(), play.dungeonID));
        Assert.Equal((town.posx, town.posy), (hero.getLocationX(), hero.getLocationY()));
        Assert.Equal(31, play.matrixItemObj.Length);
        Assert.Equal((-1, -1, ""), (play.markingno, play.hormingno, play.mapID));
        Assert.Equal(gameManager.maxfood, play.getFood());
        Assert.Equal(dataManager.getShopItemStart().Count, play.shopitemdata.Count);
        Assert.NotNull(Live<stroyManager>());
    }

    [Fact]
    public void StoryReachesDungeonByTapsAndBySkipAndBackReturnsToTitle()
    {
        Start();
        Run("click UITitle.newgame");
        TapThroughStory();
        Assert.NotNull(Live<dungeonManager>());

        Start();
        // each Start resets to the title, so the tap route, the skip route and the back route are
        // each tried from a fresh menu.
        Run("click UITitle.newgame", "click UIStory.skip", "wait 2");
        Assert.NotNull(Live<dungeonManager>());

        Start();
        Run("click UITitle.newgame", "click UIStory.back", "wait 2");
        Assert.NotNull(Live<titleManager>());
    }

    [Fact]
    public void ContinueLoadsTheSavedGame()
    {
        Start();
        Run("click UITitle.newgame");
        // gold is changed after the new game and written out; the following Start reads the same
        // prefs file, which is what shows continue and brings back 123.
        gameManager.playData.gold = 123;
        dataManager.SavePlaydata();
        Start();
        Assert.True(Live<UITitle>().transform.Find("buttonContinue").gameObject.activeSelf);
        Run("click UITitle.continuegame", "wait 2");
        Assert.NotEqual("NEWGAME", gameManager.GAME_MODE);
        Assert.Equal(123, gameManager.playData.gold);
        Assert.NotNull(Live<dungeonManager>());
    }

    [Fact]
    public void SoundSliderChangesBgmAndIsKept()
    {
        Start();
        // the slider value 0.4 is expected as 40 in system data and as 0.4 on the soundManager
        // AudioSource.
        Run("click UITitle.sound", "set UISound.BGM 0.4", "click UISound.changeBGM", "click UITitle.sound");
        Assert.Equal(40, gameManager.systemData.bgm);
        Assert.Equal(0.4f, GameObject.Find("soundManager").GetComponent<AudioSource>().volume);
        // restarting checks that 40 came back from prefs rather than only staying in memory.
        Start();
        Assert.Equal(40, gameManager.systemData.bgm);
    }

    [Fact]
    public void CloudOpensAndGoesBackToTheMenu()
    {
        Start();
        Run("click UITitle.cloud");
        Assert.Null(Live<UITitle>());
        // the cloud screen waits for the dialog's yes before its back button is used.
        Run("click UIDialog.yes", "click UICloud.back");
        Assert.Null(Live<UICloud>());
        Assert.NotNull(Live<UITitle>());
    }

    [Fact]
    public void QuitAsksAndLogButtonTogglesDebugLog()
    {
        Start();
        Run("click closeManager.close");
        Assert.Contains(dataManager.findLocalText("appclose"), Host.show());
        Run("click UIDialog.no");
        Assert.False(Host.quit);
        // six clicks turn the debug UI on and six more turn it off again.
        Run(Enumerable.Repeat("click closeManager.buttonLog", 6).ToArray());
        Assert.True(gameManager.UIDebug.activeSelf);
        Run(Enumerable.Repeat("click closeManager.buttonLog", 6).ToArray());
        Assert.False(gameManager.UIDebug.activeSelf);
        Run("click closeManager.close", "click UIDialog.yes");
        Assert.True(Host.quit);
    }
}

/*
 * checks what a title start produces: its log lines and version text, system data created on a
 * first start and read on the next, menu captions in the LANG language, and the cheat keypad.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : Play
{
    [Fact]
    public void StartShowsVersionAndMenu()
    {
        var log = Start();
        Assert.Contains(log, l => l == "バージョン:" + gameManager.versioninfo);
        Assert.Contains(Host.all(), o => o.name == "UITitle(Clone)");
        Assert.Contains("\"" + gameManager.versioninfo + "\"", Host.show());
        Assert.Contains("システムデータの初期化", log);
        // the second Start reuses the test's prefs file, so it loads the system data the first one
        // saved.
        Assert.Contains("システムデータの読み込み", Start());
    }

    [Fact]
    public void MenuCaptionsComeInTheLanguageOfAFirstStart()
    {
        string lang = Environment.GetEnvironmentVariable("LANG");
        try
        {
            foreach (var (language, captions) in new[] { ("ja_JP.UTF-8", "はじめから クラウド サウンド"), ("en_US.UTF-8", "New game Cloud Sound") })
            {
                Environment.SetEnvironmentVariable("LANG", language);
                // removing the saved system data makes this a first start again, so captions
                // follow the new LANG value.
                PlayerPrefs.DeleteKey("systemdata");
                Start();
                // the version label is left out so only the menu captions are joined and compared.
                Assert.Equal(captions, string.Join(" ", Host.all().Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text != gameManager.versioninfo).Select(t => t.text)));
            }
        }
        finally
        {
            // LANG belongs to the whole process, so it is put back even when an assert fails.
            Environment.SetEnvironmentVariable("LANG", lang);
        }
    }

    [Fact]
    public void CheatKeypadOpensOnCodeAndClears()
    {
        Start();
        // six clicks on the hidden cheat button open the keypad.
        Run(Enumerable.Repeat("click titleManager.buttonCheat", 6).ToArray());
        UICheat cheat = Live<UICheat>();
        Assert.NotNull(cheat);
        // C clears the one digit typed before it.
        Run("click UICheat.button 1", "click UICheat.button C");
        Assert.Equal("", cheat.passtext.text);
        Run("1234567899".Select(c => "click UICheat.button " + c).ToArray());
        Assert.True(cheat.cheat.activeSelf);
        Assert.False(cheat.pass.activeSelf);
        Run("click UICheat.back");
        Assert.Null(Live<UICheat>());
    }
}

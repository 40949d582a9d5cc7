/*
 * Drives the title's cloud screen with Play's Start and Run commands against a CloudServer that
 * each test creates in a using block, covering ID registration, upload, download, bug reports,
 * walking back and error texts. The static constructor fixes one loopback port and the proxy and
 * certificate settings before any test runs, and every CloudServer binds that same port. Register
 * and SaveGame build the usual starting points, and Shows and Active read the outcome from Host's
 * view of the scene.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

// the cloud screen against the cloud stand-in, reached as a user reaches it: through https_proxy, over TLS
public class CloudTests : Play
{
    // one free loopback port for the process: .NET reads https_proxy once, at the first request,
    // and trusts the stand-in's certificate through SSL_CERT_FILE
    static readonly int port;

    static CloudTests()
    {
        // Port 0 lets the system pick a free port; the listener stops at once so that each
        // CloudServer can bind the same number later.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        // The proxy is plain http on loopback, so every https request of the process is sent to
        // whatever listens on that port.
        Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:" + port);
        setenv("SSL_CERT_FILE", CloudServer.certfile, 1);
    }

    // in the process's own environment, where the TLS library reads it
    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    /// <summary>
    /// The registration steps from the title: open the cloud screen, confirm its first dialog, fill
    /// name, address and password, then send; tests already on the cloud screen skip the first
    /// step.
    /// </summary>
    static readonly string[] register = { "click UITitle.cloud", "click UIDialog.yes", "set UICloud.username hero",
        "set UICloud.address hero@example.com", "set UICloud.pass secret", "click UICloud.resistID" };

    /// <summary>
    /// True when the localized text for id, with each newline written as " / ", stands in double
    /// quotes in Host.show()'s listing.
    /// </summary>
    static bool Shows(string id) => Host.show().Contains("\"" + dataManager.findLocalText(id).Replace("\n", " / ") + "\"");
    /// <summary>
    /// Judged only by name, so an object of that name anywhere in Host.all() counts.
    /// </summary>
    static bool Active(string name) => Host.all().Any(o => o.name == name);

    // the title, an ID registered on the cloud screen, then the given commands
    void Register(params string[] then)
    {
        Start();
        // The extra yes closes the dialog that answers the registration before the further
        // commands run.
        Run(register.Append("click UIDialog.yes").Concat(then).ToArray());
    }

    // a new game saved in the town
    void SaveGame()
    {
        Start();
        // A new game skipped to the town; after this the upload asks instead of saying noplaydata,
        // as the upload test shows.
        Run("click UITitle.newgame", "wait 3", "click UIStory.skip", "wait 3");
    }

    [Fact]
    public void RegisterStoresIdAndAgainAnswersResisted()
    {
        using var server = new CloudServer(port);
        Start();
        // The cloud screen replaces the title object and first asks for an ID.
        Run("click UITitle.cloud");
        Assert.True(Shows("needresistid"));
        Assert.False(Active("UITitle(Clone)"));
        // Skip(1) because the cloud screen is already open.
        Run(register.Skip(1).ToArray());
        Assert.True(Shows("checkmail"));
        // The address, not the username, is stored as the user ID.
        Assert.Equal("hero@example.com", gameManager.systemData.userid);
        Run("click UIDialog.yes", "click UICloud.resistID");
        Assert.True(Shows("resistedid"));
        // After a restart the ID and name remain, and the cloud screen opens on the group choice
        // instead of asking for an ID.
        Start();
        Assert.Equal("hero@example.com", gameManager.systemData.userid);
        Assert.Equal("hero", gameManager.systemData.username);
        Run("click UITitle.cloud");
        Assert.True(Active("GroupSelect"));
        Assert.False(Shows("needresistid"));
    }

    [Fact]
    public void UploadAsksAndSendsOrSaysNoPlayData()
    {
        using var server = new CloudServer(port);
        // Right after registering, with no game saved, there is nothing to upload.
        Register("click UICloud.button3", "click UICloud.upload");
        Assert.True(Shows("noplaydata"));
        SaveGame();
        Start();
        Run("click UITitle.cloud", "click UICloud.button3", "click UICloud.upload");
        Assert.True(Shows("alert_upload"));
        Run("click UIDialog.yes");
        Assert.True(Shows("uploaded"));
        // Once uploaded, the local playdata preference is left empty.
        Assert.Equal("", PlayerPrefs.GetString("playdata"));
    }

    [Fact]
    public void DownloadReplacesPlayDataAndContinuePlaysIt()
    {
        using var server = new CloudServer(port);
        SaveGame();
        // The first yes confirms the upload and the second closes its message; since an upload
        // empties playdata, the game then exists only on the server until the download.
        Register("click UICloud.button3", "click UICloud.upload", "click UIDialog.yes", "click UIDialog.yes");
        Start();
        Assert.Null(gameManager.playData);
        Run("click UITitle.cloud", "click UICloud.button3", "click UICloud.download");
        Assert.True(Shows("alert_download"));
        Run("click UIDialog.yes");
        Assert.True(Shows("downloaded"));
        Assert.NotEqual("", PlayerPrefs.GetString("playdata"));
        // Close the message, back out of the group and the cloud screen, continue, and the
        // downloaded game starts in Town1.
        Run("click UIDialog.yes", "click UICloud.back", "click UICloud.back", "click UITitle.continuegame", "wait 2");
        Assert.NotNull(Live<dungeonManager>());
        Assert.Equal("Town1", gameManager.playData.dungeonID);
    }

    [Fact]
    public void BugReportNeedsMemoThenSends()
    {
        using var server = new CloudServer(port);
        // A bug report with an empty memo is refused with needmemo.
        Register("click UICloud.button2", "click UICloud.bugreport");
        Assert.True(Shows("needmemo"));
        Run("click UIDialog.yes", "set UICloud.memo the door does not open", "click UICloud.bugreport");
        Assert.True(Shows("reported"));
    }

    [Fact]
    public void BackWalksGroupsToTitle()
    {
        using var server = new CloudServer(port);
        // back then cloud returns to the group choice, the point from which each group is tried.
        Register("click UICloud.back", "click UITitle.cloud");
        foreach (string button in new[] { "button1", "button2", "button3" })
        {
            Run("click UICloud." + button);
            Assert.False(Active("GroupSelect"));
            Run("click UICloud.back");
            Assert.True(Active("GroupSelect"));
        }
        // A back from the group choice closes the cloud screen and brings the title back.
        Run("click UICloud.back");
        Assert.Null(Live<UICloud>());
        Assert.True(Active("UITitle(Clone)"));
    }

    [Fact]
    public void WithoutServerErrorLeavesScreenUsable()
    {
        Start();
        // No CloudServer listens yet, so the request through the proxy fails and is logged as a
        // www error.
        var log = Run(register);
        Assert.Contains(log, l => l.StartsWith("[error] www Error:"));
        // After the failure the connecting indicator is gone and no user ID is stored.
        Assert.False(Active("connecting"));
        Assert.Null(gameManager.systemData.userid);
        // The server starts mid-test on the same port, and the screen, still open with its fields
        // filled, succeeds on the next try.
        using var server = new CloudServer(port);
        Run("click UICloud.resistID");
        Assert.True(Shows("checkmail"));
    }

    [Fact]
    public void ServerErrorsShowTheirTexts()
    {
        using var server = new CloudServer(port);
        // After a successful registration, registering again with another password answers
        // ERROR03.
        Register("set UICloud.pass wrong", "click UICloud.resistID");
        Assert.True(Shows("ERROR03"));
        // Nothing was uploaded in this test, and a download then shows ERROR05.
        Run("click UIDialog.yes", "click UICloud.button3", "click UICloud.download", "click UIDialog.yes");
        Assert.True(Shows("ERROR05"));
    }
}

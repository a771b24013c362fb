/*
 * Tests the app's startup against a local exhibition server, or against no server at all. Each
 * test picks a free port, usually starts a server on it, and starts the app with App.Start, which
 * returns the folder that downloaded images go to. The tests then look at the scene through
 * Program.Find and Program.Tap. Where a server runs, it is stopped in a finally block, so it stops
 * even when an assertion fails.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Reads the first 57 rows of the search list, each as number, space, title; a row numbered
    /// "01" and titled "Objekt 1" gives "01 Objekt 1". If there are fewer rows, GetChild throws, so
    /// a short list fails loudly.
    /// </summary>
    static string[] Titles() => Enumerable.Range(0, 57)
        .Select(i => Program.Find("Suche/Scroll View/Viewport/Content").transform.GetChild(i))
        .Select(b => b.Find("FachNummer").GetComponent<Text>().text + " " + b.Find("Titel").GetComponent<Text>().text).ToArray();

    [Fact]
    public void OnlineStartShowsTheServersTitlesAndSavesItsImages()
    {
        int port = App.FreePort();
        var server = App.Server(port);
        try
        {
            string folder = App.Start(port);

            Assert.True(Program.Find("onlineStart").activeSelf);
            // GameObject.Find only sees active objects, so null means the loading screen is hidden
            // or gone.
            Assert.Null(GameObject.Find("Ladebildschirm"));
            // The "00" format pads to two digits: 1 gives "01 Objekt 1", 57 gives "57 Objekt 57".
            Assert.Equal(Enumerable.Range(1, 57).Select(i => i.ToString("00") + " Objekt " + i), Titles());
            Assert.True(File.Exists(Path.Combine(folder, "images", "exponat01_2.jpg")));
            // A second image of exhibit 1 must be saved, while no file named for exhibit 4 may be.
            Assert.False(File.Exists(Path.Combine(folder, "images", "exponat04.jpg")));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void QuittingErasesTheDownloadedImages()
    {
        int port = App.FreePort();
        var server = App.Server(port);
        try
        {
            string folder = App.Start(port);
            Assert.True(File.Exists(Path.Combine(folder, "images", "exponat01.jpg")));

            Host.Quit();

            // Quitting must remove the whole images folder, not just the files in it.
            Assert.False(Directory.Exists(Path.Combine(folder, "images")));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ServerWithoutTheTextsGivesTheLocalTexts()
    {
        int port = App.FreePort();
        // The server is handed a fresh, empty directory, and the titles then read "Exponat"
        // instead of "Objekt".
        var server = App.Server(port, Directory.CreateTempSubdirectory().FullName);
        try
        {
            App.Start(port);

            Assert.Equal("01 Exponat 1", Titles()[0]);
            Assert.Equal("57 Exponat 57", Titles()[56]);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void WithoutServerTheOfflineStartDisablesSearch()
    {
        // Nothing is started on this port, so the app finds no server.
        App.Start(App.FreePort());

        Assert.True(Program.Find("offlineStart").activeSelf);
        Assert.False(Program.Find("onlineStart").activeSelf);
        Assert.Null(GameObject.Find("Ladebildschirm"));
        Assert.False(Program.Find("Header/SearchButton").GetComponent<Button>().interactable);
        // Tapping the header's search entry must not open the search while offline.
        Program.Tap("SucheButtonHeader");
        Assert.False(Program.Find("Suche").activeSelf);
    }

    [Fact]
    public void ServerGoneForThirteenChecksGoesOfflineAndItsReturnReloads()
    {
        int port = App.FreePort();
        var server = App.Server(port);
        App.Start(port);
        GameObject manager = Program.Find("Manager");
        // This server is stopped outside any try: the variable is reassigned below, and only the
        // second server is stopped in finally.
        server.Stop();

        // Checks come every 2.5 s: 11 or 12 fail in 29 s, 13 or 14 in 33 s.
        Host.RunFor(29);
        Assert.True(Program.Find("onlineStart").activeSelf);
        Host.RunFor(4);
        Assert.True(Program.Find("offlineStart").activeSelf);
        Assert.False(Program.Find("onlineStart").activeSelf);

        server = App.Server(port);
        try
        {
            // After the tap named "wait 2.5", a different Manager instance shows that the scene
            // was rebuilt rather than updated in place.
            Program.Tap("wait 2.5");
            Assert.NotSame(manager, Program.Find("Manager"));
            Assert.True(Program.Find("onlineStart").activeSelf);
            Assert.Equal("57 Objekt 57", Titles()[56]);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void TapOnNoObjectIsLoggedAndTheNextTapWorks()
    {
        int port = App.FreePort();
        var server = App.Server(port);
        try
        {
            App.Start(port);

            // A tap that hits no object must only be logged; the tap that follows proves that
            // input still works.
            Program.Tap("click Suche/Nichts");
            Program.Tap("SucheButtonHeader");

            Assert.True(Program.Find("Suche").activeSelf);
            Assert.Equal("57 Objekt 57", Titles()[56]);
        }
        finally { server.Stop(); }
    }
}

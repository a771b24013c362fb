using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

/// <summary>Starts the exhibition server stand-in and the example's scenes, as the README does.</summary>
static class App
{
    public static string ServerData => Path.Combine(System.AppContext.BaseDirectory, "data");

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static ExhibitionServer Server(int port, string data = null)
    {
        var server = new ExhibitionServer(port, data ?? ServerData);
        server.Start();
        return server;
    }

    /// <summary>A server data folder with a CSV of 57 racks, traits(rack) giving each rack's six values.</summary>
    public static string Csv(System.Func<int, string> traits)
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllLines(Path.Combine(folder, "exponatInfos.csv"), new[] { "header" }.Concat(Enumerable.Range(1, 57)
            .Select(i => i + ";Titel " + i + ";Spender " + i + ";Satz " + i + ";<p>Text</p>;bild" + i + ".jpg;ton" + i + ";" + traits(i))));
        return folder;
    }

    /// <summary>The questionnaire, every answer pointing to rational: rational 20, self-centred 10, emotional 5.</summary>
    public static void RationalQuestionnaire()
    {
        foreach (string tap in new[] { "StartOnlineButton", "SexDiv", "WeiterFrage2", "ManchmalBewahren", "WeiterFrage3",
            "WeiterGeliebt Fragen_3", "WeiterFrage4", "InternetUnmoeglich", "WeiterFrage5", "set Fragen_5/Antworten/persönlich/Slider 5",
            "WeiterLiebesBeweis Fragen_5", "WeiterFrage6", "DuschePeinlich", "WeiterFrage7", "WeiterJemandenHaben Fragen_7" })
            Program.Tap(tap);
    }

    /// <summary>A scene of the engine alone: the manager's DataStream and TextParser, and what more adds.</summary>
    public static TextParser Parser(System.Action more = null)
    {
        UnityEngine.Host.Reset();
        UnityEngine.Host.AddScene(0, "Parser", () =>
        {
            var manager = new UnityEngine.GameObject("Manager");
            manager.AddComponent<DataStream>();
            manager.AddComponent<TextParser>();
            more?.Invoke();
        });
        UnityEngine.Host.LoadScene(0);
        return UnityEngine.Object.FindObjectOfType<TextParser>();
    }

    /// <summary>Loads the splash scene against the server on port; returns the app's data folder.</summary>
    public static string Start(int port)
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        Program.Start(new AppScene.Options { Server = "127.0.0.1:" + port }, folder);
        return folder;
    }
}

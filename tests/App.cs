using System.IO;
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

    /// <summary>Loads the splash scene against the server on port; returns the app's data folder.</summary>
    public static string Start(int port)
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        Program.Start(new AppScene.Options { Server = "127.0.0.1:" + port }, folder);
        return folder;
    }
}

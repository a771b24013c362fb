// Stand-in for the museum's exhibition server, which lights the LEDs on the racks; the real one is
// not rebuilt. It answers only what the app's DataStream asks, on 127.0.0.1, and prints each request.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public class ExhibitionServer
{
    readonly HttpListener listener = new HttpListener();
    readonly string data, credentials, token;

    /// <summary>Every request's path and query, in the order they came.</summary>
    public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

    /// <summary>user, password and token default to DataStream's serialized values.</summary>
    public ExhibitionServer(int port, string dataFolder, string user = "YOUR_USER", string password = "YOUR_PASSWORD", string token = "YOUR_SERVER_ANSWER_TOKEN")
    {
        data = dataFolder;
        credentials = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
        this.token = token;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(context));
            }
        });
    }

    public void Stop() => listener.Close();

    void Answer(HttpListenerContext context)
    {
        string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        string rack = context.Request.QueryString["rack"];
        Requests.Enqueue(context.Request.Url.PathAndQuery);
        Console.WriteLine("GET " + context.Request.Url.PathAndQuery);
        int status = 200;
        byte[] body;
        // The app downloads images and sound without credentials; the rest needs them.
        if (path.StartsWith("/images/") || path.StartsWith("/audio/"))
        {
            string file = Path.Combine(data, path.Substring(1, path.IndexOf('/', 1) - 1), Path.GetFileName(path));
            body = File.Exists(file) ? File.ReadAllBytes(file) : NotFound(out status);
        }
        else if (context.Request.Headers["Authorization"] != credentials)
        {
            status = 401;
            body = Encoding.UTF8.GetBytes("unauthorized");
            context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"exhibition\"");
        }
        else if (path == "/response.php") body = Encoding.UTF8.GetBytes(token);
        else if (path == "/exponatInfos.csv")
        {
            string file = Path.Combine(data, "exponatInfos.csv");
            body = File.Exists(file) ? File.ReadAllBytes(file) : NotFound(out status);
        }
        else if (path == "/highlightrack.php")
        {
            Console.WriteLine("lighting rack " + rack);
            body = Encoding.UTF8.GetBytes(rack ?? "");
        }
        else if (path == "/setrack.php")
        {
            Console.WriteLine("rack " + rack + " liked");
            body = Encoding.UTF8.GetBytes("OK");
        }
        else body = NotFound(out status);
        context.Response.StatusCode = status;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    static byte[] NotFound(out int status)
    {
        status = 404;
        return Encoding.UTF8.GetBytes("not found");
    }

    /// <summary>ExhibitionServer PORT DATA-FOLDER [--user U] [--password P] [--token T]</summary>
    public static int Main(string[] args)
    {
        if (args.Length < 2 || args.Length % 2 != 0)
        {
            Console.Error.WriteLine("usage: ExhibitionServer PORT DATA-FOLDER [--user U] [--password P] [--token T]");
            return 2;
        }
        string user = "YOUR_USER", password = "YOUR_PASSWORD", token = "YOUR_SERVER_ANSWER_TOKEN";
        for (int i = 2; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--user") user = args[i + 1];
            else if (args[i] == "--password") password = args[i + 1];
            else if (args[i] == "--token") token = args[i + 1];
        }
        var server = new ExhibitionServer(int.Parse(args[0]), args[1], user, password, token);
        server.Start();
        Console.WriteLine("exhibition server on 127.0.0.1:" + args[0] + ", Ctrl+C stops it");
        Task.Delay(-1).Wait();
        return 0;
    }
}

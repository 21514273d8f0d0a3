using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace ReadBook.Tests;

/// <summary>
/// Starts the server stand-in on a free loopback port and the Player as a child process with a fresh
/// data folder and an api.xml pointing at that port; sends it screen and touch commands.
/// </summary>
public sealed class PlayerSession : IDisposable
{
    static readonly string Root = FindRoot();
    /// <summary>
    /// A base directory containing "/Release/" selects the Release bin folders; anything else
    /// selects Debug.
    /// </summary>
    static readonly string Config = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";

    readonly Process server;
    Process player;
    /// <summary>
    /// Kept so that Restart starts the new Player with the same variables, and so on the same data
    /// folder.
    /// </summary>
    readonly Dictionary<string, string> env;
    /// <summary>
    /// Holds all output for error messages, while lines holds only what no reply has consumed yet;
    /// gate guards both because OnLine runs on the process reader threads.
    /// </summary>
    readonly StringBuilder log = new();
    readonly Queue<string> lines = new();
    readonly object gate = new();
    public readonly int Port;
    public readonly string Folder;
    public readonly HttpClient Http = new();

    public PlayerSession(Dictionary<string, string> settings = null)
    {
        Port = FreePort();
        Folder = Directory.CreateTempSubdirectory("readbook-").FullName;
        server = Start(Path.Combine(Root, "stubs/Server/bin", Config, "net10.0/ReadBookServer.dll"), Port.ToString(), null, null);
        // Must finish before the Player starts, so the app's first requests find the port
        // listening.
        WaitForServer();

        CopyFolder(Path.Combine(Root, "Assets"), Path.Combine(Folder, "Assets"));
        string assets = Path.Combine(Folder, "Assets/StreamingAssets");
        File.WriteAllText(Path.Combine(assets, "ReadBook/Config/api.xml"),
            File.ReadAllText(Path.Combine(Root, "Assets/StreamingAssets/ReadBook/Config/api.xml"))
                .Replace("127.0.0.1:5080", "127.0.0.1:" + Port));
        env = new Dictionary<string, string>
        {
            ["READBOOK_STREAMING_ASSETS"] = assets,
            ["READBOOK_DATA"] = Path.Combine(Folder, "data"),
        };
        // Each key gets the READBOOK_ prefix, so ["FAST_CLOCK"] = "1" becomes
        // READBOOK_FAST_CLOCK=1; a key named STREAMING_ASSETS or DATA would override the defaults
        // set above.
        foreach (var pair in settings ?? new())
        {
            // "{folder}" in a value stands for this session's folder (test files written there at test time).
            env["READBOOK_" + pair.Key] = pair.Value.Replace("{folder}", Folder);
        }
        player = Start(Path.Combine(Root, "Player/bin", Config, "net10.0/Player.dll"), "", env, OnLine);
    }

    /// <summary>Sends one command and returns its reply, up to the line ".".</summary>
    public string Send(string command, int timeoutSeconds = 60)
    {
        // The app turns input off while a request is in flight: a touch waits for it as a finger would.
        string reply = SendOnce(command, timeoutSeconds);
        // Retries at most 100 times, 100 ms apart, so for about 10 seconds; if input is still off
        // after that, the "! input off" reply itself is returned.
        for (int i = 0; i < 100 && reply.StartsWith("! input off"); i++)
        {
            Thread.Sleep(100);
            reply = SendOnce(command, timeoutSeconds);
        }
        return reply;
    }

    string SendOnce(string command, int timeoutSeconds)
    {
        // The flush sends the command at once; without it the loop below could wait for a reply to
        // a command still sitting in the buffer.
        player.StandardInput.WriteLine(command);
        player.StandardInput.Flush();
        var reply = new StringBuilder();
        var end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
        while (DateTime.UtcNow < end)
        {
            lock (gate)
            {
                // Lines are consumed up to the terminator; anything the Player printed after the
                // "." stays queued and is read as the start of the next reply.
                while (lines.Count > 0)
                {
                    string line = lines.Dequeue();
                    // The terminator ends the reply and is not part of it.
                    if (line == ".")
                    {
                        return reply.ToString();
                    }
                    reply.AppendLine(line);
                }
            }
            Thread.Sleep(10);
        }
        // The whole log goes into the message so a failing test shows everything the Player
        // printed.
        throw new TimeoutException("no reply to '" + command + "'; output so far:\n" + log);
    }

    public string Screen() => Send("screen");

    /// <summary>The line `screen` prints for a Text at the path.</summary>
    public static string Text(string path, string text) => path + " [Text] \"" + text + "\"";

    /// <summary>Quits the Player and starts it again on the same data folder, as the phone reopens the app.</summary>
    public void Restart()
    {
        // Asks the Player to quit, allows 10 seconds, and only then kills its process tree.
        player.StandardInput.WriteLine("quit");
        player.StandardInput.Flush();
        if (!player.WaitForExit(10000))
        {
            player.Kill(true);
        }
        player.WaitForExit();
        // Drops unread lines from the old process so they cannot be taken as the new one's
        // replies; the log keeps them.
        lock (gate)
        {
            lines.Clear();
        }
        // Starts with the same env and so the same READBOOK_DATA folder, which is what lets saved
        // prefs survive the restart.
        player = Start(Path.Combine(Root, "Player/bin", Config, "net10.0/Player.dll"), "", env, OnLine);
    }

    /// <summary>Logs in with phone and password through the login window and waits for the main menu.</summary>
    public string LogIn(string phone = "13800000001", string password = "reader01")
    {
        WaitFor("UILoginInterfaceWindow");
        Send("type Parent/Phone " + phone);
        Send("type Parent/Password " + password);
        Send("tap Agreement/Toggle");
        Send("tap BtnLogin");
        return WaitFor("UIMainMenuTabWindow/dikuang/item_0");
    }

    /// <summary>Waits (game time) until the screen shows the text, as the app gets its replies.</summary>
    public string WaitFor(string text, int seconds = 20)
    {
        string screen = "";
        // Makes seconds * 2 polls with a "wait 0.5" after each, so the default of 20 covers 20
        // seconds of game time whatever the real time taken.
        for (int i = 0; i < seconds * 2; i++)
        {
            screen = Screen();
            if (screen.Contains(text))
            {
                return screen;
            }
            Send("wait 0.5");
        }
        throw new Xunit.Sdk.XunitException("screen never showed '" + text + "':\n" + screen + "\nlog:\n" + Log);
    }

    /// <summary>Waits (game time) until the server's state holds what the app sent.</summary>
    public JsonNode StateWhen(Func<JsonNode, bool> done)
    {
        // 40 polls with "wait 0.25" between them cover 10 seconds of game time.
        for (int i = 0; i < 40; i++)
        {
            JsonNode state = State();
            if (done(state))
            {
                return state;
            }
            Send("wait 0.25");
        }
        throw new Xunit.Sdk.XunitException("the server never got it; log:\n" + Log);
    }

    public string Log { get { lock (gate) { return log.ToString(); } } }

    public JsonNode State() => JsonNode.Parse(Http.GetStringAsync(Url("/__test/state")).Result);

    public string Url(string path) => "http://127.0.0.1:" + Port + path;

    void OnLine(string line)
    {
        lock (gate)
        {
            log.AppendLine(line);
            lines.Enqueue(line);
        }
    }

    static Process Start(string dll, string args, Dictionary<string, string> env, Action<string> onLine)
    {
        // The dll path is quoted so folders with spaces work, and it runs from its own folder.
        var info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = Path.GetDirectoryName(dll),
        };
        foreach (var pair in env ?? new())
        {
            info.Environment[pair.Key] = pair.Value;
        }
        var process = Process.Start(info);
        // Null Data marks the end of a stream and is skipped; stderr lines are prefixed but go
        // into the same queue, so they can appear inside a reply.
        process.OutputDataReceived += (_, e) => { if (e.Data != null) onLine?.Invoke(e.Data); };
        process.ErrorDataReceived += (_, e) => { if (e.Data != null) onLine?.Invoke("stderr: " + e.Data); };
        // Reading starts only after the handlers are attached, so no early line is missed.
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        return process;
    }

    void WaitForServer()
    {
        for (int i = 0; i < 200; i++)
        {
            try
            {
                using var client = new TcpClient();
                client.Connect(IPAddress.Loopback, Port);
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new TimeoutException("server stand-in did not start");
    }

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static void CopyFolder(string from, string to)
    {
        // Directories are made first so every File.Copy has its target folder; the next line makes
        // the root even when there are no subfolders.
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
        {
            Directory.CreateDirectory(dir.Replace(from, to));
        }
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            File.Copy(file, file.Replace(from, to), true);
        }
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        // Tests must run from somewhere below the folder holding ReadBook.sln.
        while (!File.Exists(Path.Combine(dir, "ReadBook.sln")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    public void Dispose()
    {
        foreach (var process in new[] { player, server })
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill(true);
                }
            }
            catch (InvalidOperationException)
            {
            }
        }
        // An IOException while deleting leaves the temp folder behind rather than failing the
        // test.
        try
        {
            Directory.Delete(Folder, true);
        }
        catch (IOException)
        {
        }
    }
}

/*
 * Tests of the in-game console, its demo target, the IMGUI window and the HTTP debug screen. Input
 * goes through `EngineHost`: typed text, pressed keys and clicked GUI buttons, each taking effect
 * on the next frame. Results are read from `Console.Log` and from the GUI labels drawn. The
 * console's state is static, so the constructor resets it before each test.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>E37–E39 and the HTTP debug screen: the in-game console typed into through IMGUI, its demo target, the GUI window.</summary>
public class ConsoleTests : EngineTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this resets the shared static console state
    /// each time.
    /// </summary>
    public ConsoleTests()
    {
        Console.isOpened = false;
        Console.selectedGameObject = null;
        Console.Log.Clear();
    }

    /// <summary>
    /// Types the command, presses Return and runs one frame, so the console handles the line.
    /// </summary>
    static void Type(string command)
    {
        EngineHost.TypeGuiText(command);
        EngineHost.PressGuiKey(KeyCode.Return);
        Frames(1);
    }

    [Fact]
    public void ConsoleOpensByKeyAndRunsTypedCommands()
    {
        GameObject cube = new GameObject("Cube");
        Add<Light>("lamp");
        // Names the button icon "run" so that `ClickGuiButton("run")` below can press the
        // console's run button.
        Add<ConsoleBehaviour>("console").buttonIcon = new Texture2D(1, 1) { name = "run" };
        EngineHost.PressGuiKey(KeyCode.Backslash);
        Frames(1);
        Assert.True(Console.isOpened);

        Type("sel Cube");
        Assert.Contains("Selected Cube.", Console.Log.ToString());
        Type("Cube disable");
        Assert.False(cube.activeSelf);
        // A command for an unknown object leaves the cube as it was.
        Type("Nobody enable");
        Assert.False(cube.activeSelf);
        Type("count Light");
        // Typed without Return, this command runs only through the run button.
        EngineHost.TypeGuiText("find lam");
        EngineHost.ClickGuiButton("run");
        Frames(1);
        Assert.Contains("Found 1 of Light.", Console.Log.ToString());
        Assert.Contains("lamp", EngineHost.GuiLabels[0]);
        // Up arrow recalls the last command run into the command line.
        EngineHost.PressGuiKey(KeyCode.UpArrow);
        Frames(1);
        Assert.Equal("find lam", Console.Commandline.currentCommand);
        Assert.DoesNotContain("gameObjectName funcToCall arg", Console.Log.ToString());
        // Clears the recalled command so "quit" is typed into an empty line.
        Console.Commandline.currentCommand = "";
        Type("quit");
        Assert.False(Console.isOpened);
    }

    [Fact]
    public void CommandsCheckTheirTargetsAndArguments()
    {
        Console.Commandline.currentCommand = "Nobody enable";
        Console.Commandline.Interprete();
        Assert.Contains("Can't find Gameobject with name Nobody", Console.Log.ToString());
        Assert.Contains("No GameObject selected!", Console.Log.ToString());
        new GameObject("Box");
        Console.Commandline.currentCommand = "Box GetInstanceID";
        Console.Commandline.Interprete();
        Console.Commandline.currentCommand = "Box Explode";
        Console.Commandline.Interprete();
        Assert.Contains("Method Explode can't be found!", Console.Log.ToString());
        Console.Operation.Count("Nonsense");
        Console.Operation.Count("Light");
        Assert.Contains("Type Nonsense doesn't exist!", Console.Log.ToString());
        Assert.Contains("No objects of type Light found!", Console.Log.ToString());
        for (int i = 0; i < 40; i++) Console.Log.Echo("line " + i);
        // Forty echoed lines leave the log at 25 lines.
        Assert.Equal(25, Console.Log.ToString().Split('\n').Length);
        // Each bare command, given no argument, still runs and logs a lookup for an empty name.
        foreach (string bare in new[] { "sel", "find", "count" }) Send(bare);
        Assert.Contains("Can't find Gameobject with name \n", Console.Log.ToString());
        Send("Box send");
        Assert.Contains("gameObjectName send message arg", Console.Log.ToString());
        Send("Box SetActive off");
        Assert.Contains("Method SetActive can't be found!", Console.Log.ToString());
        for (int i = 0; i < 12; i++) new GameObject("Crowd" + i);
        new GameObject("Needle");
        Send("find Needle");
        // Splitting at the last "Hirarchy" keeps only the latest listing, and the check expects
        // "Needle" there even with twelve other objects in the scene.
        Assert.Contains("Needle", Console.Log.ToString().Split("Hirarchy").Last());
    }

    static void Send(string command)
    {
        Console.Commandline.currentCommand = command;
        Console.Commandline.Interprete();
    }

    [Fact]
    public void FriendlyTargetAnswersTheConsolesMessages()
    {
        ConsoleFriendlyBehaviour bob = Add<ConsoleFriendlyBehaviour>("Bob");
        bob.tellTheTime = true;
        // Runs one frame with a 0.5 time step, so the time told is 0.5.
        Frames(1, 0.5f);
        Send("Bob send Hello");
        Send("Bob send Eat apple");
        Send("Bob send TurnBy 90");
        Send("Bob send StartTurn");
        Send("Bob SendMessage Eat pear");
        Frames(1, 0.5f);
        string log = Console.Log.ToString();
        Assert.Contains("It is now 0.5", log);
        Assert.Contains("Hi there! I'm Bob. I was tagged with Untagged.", log);
        Assert.Contains("I would love apple!", log);
        Assert.Contains("I would love pear!", log);
        // After `TurnBy 90` and `StartTurn`, the turn reads 45 degrees after a second half-second
        // frame.
        Assert.Equal(45f, bob.transform.localEulerAngles.y, 3);
    }

    /// <summary>
    /// Forwards each `OnGUI` call to the window, and `drawn` counts calls of the window's draw
    /// callback.
    /// </summary>
    class WindowHost : MonoBehaviour
    {
        public GUIWindow window;
        public int drawn;

        void OnGUI() { window.OnGUI(); }
    }

    [Fact]
    public void WindowMinimisesMaximisesClosesAndComesBackOnScreen()
    {
        WindowHost host = Add<WindowHost>("ui");
        host.window = new GUIWindow(1, new Rect(-100, 0, 200, 300), id => host.drawn++, "Log", true, true, true);
        Frames(1);
        Assert.Equal(1, host.drawn);
        // A window created at x -100 is moved to x -50.
        Assert.Equal(-50f, host.window._winRect.x);
        // "_" minimises: height 40, and the draw callback is not called again.
        EngineHost.ClickGuiButton("_");
        Frames(1);
        Assert.False(host.window.Opened);
        Assert.Equal(40f, host.window._winRect.height);
        Assert.Equal(1, host.drawn);
        // "H" maximises to the screen height. "N" then restores the height of 300, and "X" closes
        // the window.
        EngineHost.ClickGuiButton("H");
        Frames(1);
        Assert.True(host.window.Opened);
        Assert.Equal(Screen.height, host.window._winRect.height);
        EngineHost.ClickGuiButton("N");
        EngineHost.ClickGuiButton("X");
        Frames(1);
        Assert.Equal(300f, host.window._winRect.height);
        Assert.False(host.window._show);
    }

    /// <summary>
    /// Runs frames with short sleeps until the last label shows the text, or 20 seconds pass,
    /// because the HTTP answer arrives on another thread.
    /// </summary>
    static void FramesUntil(string shown)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        do { Frames(1); System.Threading.Thread.Sleep(5); }
        while (!EngineHost.GuiLabels.Last().Contains(shown) && clock.Elapsed.TotalSeconds < 20);
    }

    [Fact]
    public void HttpScreenSendsTheTypedUrlAndLogsTheAnswerOrError()
    {
        int port;
        // Port 0 lets the system pick a free port, and stopping the probe frees it for the
        // listener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // Answers a single request in the background, echoing its method and body and adding an
        // `X-Test` header.
        Task.Run(() =>
        {
            HttpListenerContext c = server.GetContext();
            string body = new System.IO.StreamReader(c.Request.InputStream).ReadToEnd();
            byte[] answer = Encoding.UTF8.GetBytes("pong " + c.Request.HttpMethod + " " + body);
            c.Response.AddHeader("X-Test", "yes");
            c.Response.OutputStream.Write(answer, 0, answer.Length);
            c.Response.Close();
        });
        HTTPCommunicationTest screen = Add<HTTPCommunicationTest>("http");
        screen._URL = "";
        // With player info as a form the request is a POST whose body is the screen size, 1280 by
        // 800 here.
        screen._addPlayerInfoAsForm = true;
        Frames(1);
        EngineHost.TypeGuiText("http://127.0.0.1:" + port + "/ping");
        EngineHost.ClickGuiButton("Send");
        FramesUntil("X-Test");
        Assert.Contains("pong POST ScreenWidth=1280&ScreenHeight=800", EngineHost.GuiLabels.Last());
        Assert.Contains("X-Test = yes", EngineHost.GuiLabels.Last());

        // With the server stopped the second send fails, and the screen logs a line starting with
        // "ERROR: ".
        server.Stop();
        EngineHost.ClickGuiButton("Clear");
        EngineHost.ClickGuiButton("Send");
        FramesUntil("ERROR");
        Assert.StartsWith("\nERROR: ", EngineHost.GuiLabels.Last());
    }
}

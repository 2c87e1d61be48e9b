// The host's part, as the Unity player and the scene files play it: registers the launcher's four scenes, builds each
// scene's objects, attaches the scripts and wires their fields, and runs the frame loop with the console as screen and mouse.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Launcher
{
    /// <summary>
    /// Each script sits alone on an object named after its type. Visible leaves out objects that
    /// hold a MonoBehaviour, so these holders never show, while the panels, texts and buttons wired
    /// into them do.
    /// </summary>
    static T Script<T>() where T : MonoBehaviour, new() => new GameObject(typeof(T).Name).AddComponent<T>();
    static GameObject Panel(string name) => new GameObject(name);
    /// <summary>
    /// Deactivated while the scene is built, so it is already hidden when Start runs, which Frame
    /// calls only after the builder returns.
    /// </summary>
    static GameObject Hidden(string name) { var panel = new GameObject(name); panel.SetActive(false); return panel; }
    /// <summary>
    /// With a parent, the button is active in the hierarchy only while its parent is. Handle clicks
    /// only active objects, so such a button works only while its panel shows.
    /// </summary>
    static Button Button(string name, GameObject parent = null) => new GameObject(name, parent).AddComponent<Button>();
    static Text Text(string name) => new GameObject(name).AddComponent<Text>();

    /// <summary>
    /// Must run before the first LoadScene, since Frame looks the name up in Player.Scenes and an
    /// unregistered name throws. Each builder runs after Frame has emptied Player.Objects, so every
    /// object it creates belongs to the new scene.
    /// </summary>
    public static void Register()
    {
        Player.Scenes["startingScene"] = () =>
        {
            var loading = Script<startingScene_loading>();
            (loading._3, loading._2, loading._1) = (Panel("3"), Panel("2"), Panel("1"));
        };
        Player.Scenes["Sophia's menu"] = () =>
        {
            var menu = Script<booster>();
            (menu._analayze, menu._startUp, menu._running) = (Panel("analayze"), Panel("startUp"), Panel("running"));
            (menu._noWifi, menu._IncorrectPath, menu._error) = (Panel("noWifi"), Panel("IncorrectPath"), Panel("error"));
            (menu._req, menu._error2, menu.reqDowlanding) = (Panel("req"), Panel("error2"), Hidden("reqDowlanding"));
            menu.restart = Button("restart");
            var quit = Script<exit>();
            (quit.exit_button, quit._closing, quit._running) = (Button("exit"), Hidden("closing"), menu._running);
            Script<goToInfo>().info = Button("info");
            Script<goToSettigns>().settigns = Button("settings");
            var guide = Script<tutorial>();
            guide.every = Hidden("tutorial");
            guide.exit_button = Button("close", guide.every);
        };
        Player.Scenes["info"] = () =>
        {
            Script<goToHome>().home = Button("home");
            Script<discord_link>()._discord = Button("discord");
            Script<youtube_link>()._link = Button("youtube");
        };
        Player.Scenes["settings"] = () =>
        {
            var settings = Script<settignsController>();
            (settings._invalid, settings.ambient) = (Panel("invalid"), Panel("ambient"));
            (settings.lon, settings.lat, settings.timeout) = (Text("lon"), Text("lat"), Text("timeout"));
            Script<goToHome>().home = Button("home");
        };
    }

    // what the screen shows: the scene's active objects, less those that only hold a script
    public static IEnumerable<GameObject> Visible() => Player.Objects.Where(o => o.activeInHierarchy && o.GetComponent<MonoBehaviour>() == null);

    // one line typed at the console: a settings field's edit, or a click on the button of that name
    public static void Handle(string line)
    {
        // Only the first space splits. "lon 12.5" gives the word lon and the value 12.5, while a
        // bare "timeout" gives an empty value that is still passed on.
        var words = line.Trim().Split(' ', 2);
        var value = words.Length > 1 ? words[1].Trim() : "";
        // Null outside the settings scene, so there the field words fall through to the button
        // lookup.
        var settings = Player.Objects.Select(o => o.GetComponent<settignsController>()).FirstOrDefault(s => s != null);
        if (settings != null && words[0] == "lon") settings.ReadStringInputFromLon(value);
        else if (settings != null && words[0] == "lat") settings.ReadStringInputFromLat(value);
        else if (settings != null && words[0] == "timeout") settings.ReadStringInputFromTimeOut(value);
        else if (settings != null && words[0] == "ambient" && value is "on" or "off") settings.ReadStringInputFromAmbient(value == "on");
        else if (Player.Objects.Where(o => o.name == line.Trim() && o.activeInHierarchy).Select(o => o.GetComponent<Button>())
            .FirstOrDefault(b => b != null) is Button button) button.onClick.Invoke();
        else Console.WriteLine("no button or field here: " + line);
    }

    public static void Main()
    {
        Register();
        var typed = new ConcurrentQueue<string>();
        // ReadLine blocks, so it runs on its own thread and passes lines through the concurrent
        // queue. As a background thread it does not keep the process alive after the loop ends.
        new Thread(() => { for (string line; (line = Console.ReadLine()) != null;) typed.Enqueue(line); }) { IsBackground = true }.Start();
        Console.WriteLine("type a button's name to click it; on settings: lon VALUE, lat VALUE, timeout VALUE, ambient on|off");
        string shown = null;
        Player.Run("startingScene", () =>
        {
            while (typed.TryDequeue(out var line)) Handle(line);
            // For the info scene this gives "info: home, discord, youtube", with the script
            // holders left out and a Text shown as its name followed by its text. The line prints
            // only when it differs from the last one printed.
            var screen = Player.Scene + ": " + string.Join(", ", Visible().Select(o => o.GetComponent<Text>() is Text text ? o.name + " " + text.text : o.name));
            if (screen != shown) Console.WriteLine(shown = screen);
        });
    }
}

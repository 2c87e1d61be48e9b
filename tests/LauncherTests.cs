/*
 * Drives the launcher's scenes without the console: scenes load through SceneManager, the tests
 * step Player.Frame themselves, and lines go to Launcher.Handle as if typed. Scenes are registered
 * once by the static constructor, and each test starts with Player.Quit cleared. Dispose asks a
 * running brain to stop through a file in the data folder, then waits for its running marker to
 * disappear. Until polls frames against a deadline, so timing checks accept a window rather than
 * an exact frame, and a false result proves a condition held off for the whole period.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One class, so the tests run one at a time: they share PlayerPrefs, the frame loop and SophiaBrain/.
public class LauncherTests : IDisposable
{
    /// <summary>
    /// Ends with a slash, which is why the missing-folder test trims it before adding ".away".
    /// </summary>
    static readonly string brain = AppDomain.CurrentDomain.BaseDirectory + "SophiaBrain/";
    static readonly string data = brain + "storedDatas/";

    static LauncherTests() => Launcher.Register();

    /// <summary>
    /// A Quit left set by the exit test could otherwise satisfy a later assertion.
    /// </summary>
    public LauncherTests() => Player.Quit = false;

    // no brain is left running after a test
    public void Dispose()
    {
        // The stop request is written only when a running marker exists. It is deleted after the
        // wait so it does not stay in the data folder for the next test.
        if (File.Exists(data + "isRunning.txt")) File.WriteAllText(data + "exit.txt", "1");
        Assert.True(Stopped());
        File.Delete(data + "exit.txt");
    }

    /// <summary>
    /// SpinUntil gives false if the marker is still there after 5000 ms.
    /// </summary>
    static bool Stopped() => SpinWait.SpinUntil(() => !File.Exists(data + "isRunning.txt"), 5000);

    // runs the frame loop until done() holds, for at most that many seconds
    static bool Until(Func<bool> done, double seconds = 2)
    {
        // About one frame every 10 ms, with done checked after each frame. The default of 2
        // seconds allows about 200 frames.
        for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(10))
        {
            Player.Frame();
            if (done()) return true;
        }
        return false;
    }

    static bool Shown(string name) => Launcher.Visible().Any(o => o.name == name);
    /// <summary>
    /// First throws when no object has that name.
    /// </summary>
    static string Text(string name) => Player.Objects.First(o => o.name == name).GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>
    /// LoadScene only records the name. This Frame runs the old scene's Update, then builds the new
    /// scene and calls Start.
    /// </summary>
    static void Go(string scene)
    {
        SceneManager.LoadScene(scene);
        Player.Frame();
    }

    // as at the console: a frame runs, then the line typed is handled
    static void Click(string line, string scene = null)
    {
        Player.Frame();
        Launcher.Handle(line);
        // The scene check waits up to 2 seconds, because a load asked for by a listener takes
        // effect only on a later Frame.
        if (scene != null) Assert.True(Until(() => Player.Scene == scene));
    }

    static void Menu()
    {
        Go("startingScene");
        Assert.True(Until(() => Player.Scene == "Sophia's menu", 5));
    }

    static void Launched()
    {
        // Launching may take up to 12 seconds, after which the session flag must read 1.
        Assert.True(Until(() => Shown("running"), 12));
        Assert.Equal(1, PlayerPrefs.GetInt("SophiaRunning", 0));
    }

    [Fact]
    public void LoadingScreenCountsDownResetsTheSessionAndReachesTheMenu()
    {
        var flags = new[] { "SophiaRunning", "countine", "reqCheck", "req" };
        foreach (var flag in flags) PlayerPrefs.SetInt(flag, 1);
        Go("startingScene");
        // The default of 1 shows each flag was written as 0, not just left missing.
        foreach (var flag in flags) Assert.Equal(0, PlayerPrefs.GetInt(flag, 1));
        // Right after Start only 3 shows, and each later step of the countdown must come within 2
        // seconds.
        Assert.True(Shown("3") && !Shown("2") && !Shown("1"));
        Assert.True(Until(() => Shown("2") && !Shown("3")));
        Assert.True(Until(() => Shown("1") && !Shown("2")));
        Assert.True(Until(() => Player.Scene == "Sophia's menu"));
    }

    [Fact]
    public void InfoSettingsAndHomeLoadTheirScenes()
    {
        Menu();
        Click("info", "info");
        Click("home", "Sophia's menu");
        Click("settings", "settings");
        Click("home", "Sophia's menu");
    }

    [Fact]
    public void EachLinkOpensItsOwnAddress()
    {
        Go("info");
        var console = Console.Out;
        var printed = new StringWriter();
        // OpenURL prints the address, so the output is captured here and restored in finally even
        // when an assertion fails.
        Console.SetOut(printed);
        try
        {
            Click("discord");
            Assert.Equal("open https://discord.com/invite/sophia-example", printed.ToString().Trim());
            // Cleared so the second check sees only the second address.
            printed.GetStringBuilder().Clear();
            Click("youtube");
            Assert.Equal("open https://www.youtube.com/channel/sophia-example", printed.ToString().Trim());
        }
        finally { Console.SetOut(console); }
    }

    [Fact]
    public void SettingsReachPlayerPrefsTheBrainsFilesAndTheTexts()
    {
        Go("settings");
        Click("lon 12.5");
        Click("lat 41.9");
        Assert.Equal("12.5", File.ReadAllText(data + "lon.txt"));
        Assert.Equal("41.9", File.ReadAllText(data + "lat.txt"));
        Click("ambient on");
        Assert.Equal("1", File.ReadAllText(data + "ambient.txt"));
        // The scene is reloaded so the texts reflect the stored values, shown in parentheses.
        Go("settings");
        Assert.Equal("(12.5)", Text("lon"));
        Assert.Equal("(41.9)", Text("lat"));
        Assert.True(Shown("ambient"));
        Click("ambient off");
        Assert.Equal("0", File.ReadAllText(data + "ambient.txt"));
        Go("settings");
        Assert.False(Shown("ambient"));
    }

    [Fact]
    public void TimeoutOutsideTwoToSixtyOrNotANumberShowsInvalidAndWritesNothing()
    {
        Go("settings");
        // Clearing the file and the stored value first means their absence afterwards proves no
        // wrong value was written.
        File.Delete(data + "timeOut.txt");
        PlayerPrefs.SetString("timeout", "");
        // 1 and 61 lie just outside the accepted range of 2 to 60, and "soon" is not a number.
        // Each attempt starts from a freshly built scene.
        foreach (var wrong in new[] { "1", "61", "soon" })
        {
            Go("settings");
            Click("timeout " + wrong);
            Assert.True(Shown("invalid"));
        }
        Assert.False(File.Exists(data + "timeOut.txt"));
        Assert.Equal("", PlayerPrefs.GetString("timeout"));
        // 2 and 60 are the inclusive bounds, and each one is written to the file.
        foreach (var right in new[] { "2", "60" })
        {
            Click("timeout " + right);
            Assert.False(Shown("invalid"));
            Assert.Equal(right, File.ReadAllText(data + "timeOut.txt"));
        }
        // An empty value leaves the stored 60 in place, so it still shows after the reload.
        Click("timeout");
        Assert.Equal("60", PlayerPrefs.GetString("timeout"));
        Go("settings");
        Assert.Equal("(60)", Text("timeout"));
    }

    [Fact]
    public void TutorialShowsOnTheFirstVisitAndOnceClosedNotAgain()
    {
        PlayerPrefs.SetInt("tutorial", 0);
        Menu();
        Assert.True(Shown("tutorial"));
        // The close button is a child of the tutorial panel, so once the panel is hidden the
        // button is out of reach too.
        Click("close");
        Assert.False(Shown("tutorial"));
        Click("info", "info");
        Click("home", "Sophia's menu");
        Assert.False(Shown("tutorial"));
    }

    [Fact]
    public void MenuLaunchesTheBrain()
    {
        // Deleted first, so the file existing afterwards proves this launch wrote it.
        File.Delete(data + "workingDir.txt");
        Menu();
        Assert.True(Shown("analayze"));
        Assert.EndsWith("/SophiaBrain/Sophia.py", File.ReadAllText(data + "workingDir.txt"));
        Assert.True(Until(() => Shown("startUp") && !Shown("analayze"), 3));
        Launched();
        Assert.True(File.Exists(data + "isRunning.txt"));
        Assert.False(Shown("startUp"));
    }

    [Fact]
    public void ABrainThatIsLateShowsReqDowlandingThenError2WhenItNeverRuns()
    {
        var script = File.ReadAllText(brain + "Sophia.py");
        // With an empty script the brain never runs. The reqDowlanding notice must appear within 9
        // seconds and stay for at least 6.5, then error2 must replace it within 2 more. The script
        // is put back in finally.
        File.WriteAllText(brain + "Sophia.py", "");
        File.Delete(data + "requestDownlanded.txt");
        try
        {
            Menu();
            Assert.True(Until(() => Shown("reqDowlanding"), 9));
            Assert.False(Until(() => !Shown("reqDowlanding"), 6.5));
            Assert.True(Until(() => Shown("error2") && !Shown("reqDowlanding"), 2));
            Assert.False(Shown("running"));
        }
        finally { File.WriteAllText(brain + "Sophia.py", script); }
    }

    [Fact]
    public void RequirementsNoticeShowsOnceASession()
    {
        File.Delete(data + "requestDownlanded.txt");
        Menu();
        Assert.False(Shown("req"));
        Assert.True(Until(() => Shown("req"), 9));
        Click("info", "info");
        Click("home", "Sophia's menu");
        // After the round trip the notice must stay away for a full half second.
        Assert.False(Until(() => Shown("req"), 0.5));
    }

    [Fact]
    public void WithoutSophiaBrainIncorrectPathShowsNothingStartsAndRestartStillWorks()
    {
        // The brain folder is moved aside to test a missing path, and it is moved back in finally,
        // even when an assertion fails.
        Directory.Move(brain, brain.TrimEnd('/') + ".away");
        try
        {
            Menu();
            Assert.True(Until(() => Shown("IncorrectPath") && !Shown("analayze"), 1));
            Assert.False(Until(() => Shown("startUp"), 3));
            Click("restart", "startingScene");
        }
        finally { Directory.Move(brain.TrimEnd('/') + ".away", brain); }
    }

    [Fact]
    public void RestartStopsTheBrainAndLaunchesItAgain()
    {
        Menu();
        Launched();
        Click("restart", "startingScene");
        Assert.Equal(0, PlayerPrefs.GetInt("SophiaRunning", 1));
        Assert.True(Stopped());
        Assert.True(Until(() => Player.Scene == "Sophia's menu", 5));
        Launched();
    }

    [Fact]
    public void ExitQuitsAtOnceWithoutABrainAndSixSecondsAfterStoppingOne()
    {
        Menu();
        // With no brain running, quitting happens during Handle itself, before any further frame.
        Click("exit");
        Assert.True(Player.Quit);
        Player.Quit = false;
        Menu();
        Launched();
        var clicked = DateTime.Now;
        Click("exit");
        Assert.True(Shown("closing") && !Shown("running"));
        Assert.True(Stopped());
        Assert.True(Until(() => Player.Quit, 8));
        // With a brain running, quitting takes 6 to 7 seconds from the click, well inside the
        // 8-second wait.
        Assert.InRange((DateTime.Now - clicked).TotalSeconds, 6, 7);
        Assert.Equal(0, PlayerPrefs.GetInt("SophiaRunning", 1));
    }

    [Fact]
    public void BackFromInfoWhileTheBrainRunsShowsRunningWithNoSecondLaunch()
    {
        Menu();
        Launched();
        Click("info", "info");
        Click("home", "Sophia's menu");
        Assert.True(Shown("running"));
        // For 3 seconds neither launch panel appears, so the menu did not launch the brain a
        // second time.
        Assert.False(Until(() => Shown("analayze") || Shown("startUp"), 3));
    }
}

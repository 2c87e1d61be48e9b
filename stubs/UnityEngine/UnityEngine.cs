// Stand-in of the Unity engine, which is the launcher's host and is not rebuilt here: only the members of UnityEngine,
// UnityEngine.UI and UnityEngine.SceneManagement that the launcher's scripts call, and Player, the frame loop that runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class GameObject
    {
        public readonly string name;
        readonly GameObject parent;
        internal readonly List<Component> components = new();
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);
        public GameObject gameObject => this;

        /// <summary>
        /// The second parameter is a parent here. In Unity it lists component types, and parenting
        /// goes through the transform.
        /// </summary>
        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            this.parent = parent;
            Player.Objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake runs here, unlike Unity, which calls Awake as soon as the component is
            // added to an active object.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Returns nothing here, unlike Unity, which returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Player.Resume(routine);
        // Unity finds Start and Update by name, private or not
        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class PlayerPrefs
    {
        static readonly string file = AppDomain.CurrentDomain.BaseDirectory + "PlayerPrefs.txt";
        static readonly Dictionary<string, string> prefs = File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new();

        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out var value) ? value : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value)
        {
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability => NetworkInterface.GetAllNetworkInterfaces()
            .Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        // there is no browser here: the address is printed
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
        public static void Quit() => Player.Quit = true;
    }

    // The frame loop of the Unity player: a loaded scene's behaviours get Start() once, then Update() every frame,
    // then the coroutines whose wait is over go on; a scene asked for is swapped in at the end of the frame.
    public static class Player
    {
        public static readonly Dictionary<string, Action> Scenes = new();
        public static string Scene { get; private set; }
        public static List<GameObject> Objects { get; private set; } = new();
        public static bool Quit;
        internal static string next;
        static List<MonoBehaviour> behaviours = new();
        static readonly List<(IEnumerator routine, DateTime due)> waiting = new();

        public static void Run(string firstScene, Action everyFrame)
        {
            SceneManagement.SceneManager.LoadScene(firstScene);
            for (Quit = false; !Quit; Thread.Sleep(10))
            {
                Frame();
                everyFrame();
            }
        }

        public static void Frame()
        {
            // Every behaviour gets Update, even those on inactive objects, unlike Unity, which
            // updates only behaviours whose objects are active.
            behaviours.ForEach(behaviour => behaviour.Call("Update"));
            foreach (var wait in waiting.Where(wait => wait.due <= DateTime.Now).ToList())
            {
                waiting.Remove(wait);
                Resume(wait.routine);
            }
            if (next == null) return;
            Scene = next;
            next = null;
            Objects = new();
            waiting.Clear();
            Scenes[Scene]();
            behaviours = Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            behaviours.ForEach(behaviour => behaviour.Call("Start"));
        }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                waiting.Add((routine, DateTime.Now.AddSeconds((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Player.next = sceneName;
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public readonly ButtonClickedEvent onClick = new();
    }

    public class ButtonClickedEvent
    {
        readonly List<Action> calls = new();
        public void AddListener(Action call) => calls.Add(call);
        public void RemoveListener(Action call) => calls.Remove(call);
        public void Invoke() => calls.ToList().ForEach(call => call());
    }

    public class Text : Component
    {
        public string text;
    }
}

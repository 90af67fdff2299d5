// A stand-in for the Unity engine: the host's side, which runs frames and plays typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<GameObject> destroying = new List<GameObject>();
        internal static string pendingScene;
        internal static bool building;
        internal static int frameCount;

        internal static double time => frameCount * (double)Time.deltaTime;

        // An exception from a script is logged and the frame goes on
        internal static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                // Only the exception's type and message are logged here, without the stack trace
                // that Unity adds when a script throws. TargetInvocationException is unwrapped so
                // the log names the script's own exception.
                Debug.LogError(e.GetType().Name + ": " + e.Message);
            }
        }

        public static void Frame()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.enabledNow && !b.started)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            foreach (var b in behaviours.ToArray())
            {
                if (b.enabledNow && b.started)
                {
                    b.Call("Update");
                }
            }
            foreach (var c in coroutines.ToArray())
            {
                if (coroutines.Contains(c) && c.Ready)
                {
                    c.Step();
                }
            }
            foreach (var g in destroying.ToArray())
            {
                g.Kill();
            }
            destroying.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                SceneManager.Build(scene);
            }
            frameCount++;
            Input.down.Clear();
            Input.mouseX = Input.mouseY = 0;
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / Time.deltaTime - 0.001); n > 0; n--)
            {
                Frame();
            }
        }

        internal static void Clear()
        {
            foreach (var g in objects.Where(g => g.parent == null).ToArray())
            {
                g.Kill();
            }
        }

        public static void Reset()
        {
            Clear();
            coroutines.Clear();
            destroying.Clear();
            pendingScene = null;
            frameCount = 0;
            Input.down.Clear();
            Input.held = false;
            Input.mouseX = Input.mouseY = 0;
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            Object.Fields(target.GetType()).First(f => f.Name == field).SetValue(target, value);
            return target;
        }

        public static void Play(string firstScene, TextReader input)
        {
            SceneManager.LoadScene(firstScene);
            Frame();
            Frame();
            string line;
            while ((line = input.ReadLine()) != null && Command(line))
            {
            }
        }

        // Runs one typed command; false once it is "quit"
        public static bool Command(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = string.Join(" ", words.Skip(1));
            switch (words.FirstOrDefault())
            {
                case null:
                    return true;
                case "quit":
                    return false;
                case "wait":
                    Run(Number(words[1]));
                    return true;
                case "screen":
                    Show();
                    return true;
                case "key":
                    Input.down.Add(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "click":
                    Input.down.Add(0);
                    break;
                case "rclick":
                    Input.down.Add(1);
                    break;
                case "hold":
                case "release":
                    Input.held = words[0] == "hold";
                    break;
                case "look":
                    Input.mouseX = Number(words[1]);
                    Input.mouseY = Number(words[2]);
                    break;
                case "point":
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    break;
                case "press":
                    Button button = GameObject.Find(rest)?.GetComponent<Button>();
                    if (button == null)
                    {
                        Console.WriteLine("No button named " + rest);
                        return true;
                    }
                    Safe(button.onClick.Invoke);
                    break;
                case "send":
                    GameObject target = GameObject.Find(words[1]);
                    if (target == null)
                    {
                        Console.WriteLine("Nothing named " + words[1]);
                        return true;
                    }
                    object value = words.Length < 4 ? null : float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : words[3];
                    Safe(() => target.SendMessage(words[2], value));
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    return true;
            }
            Frame();
            return true;
        }

        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        // What a player would see
        static void Show()
        {
            Camera camera = Camera.main;
            if (camera != null)
            {
                Console.WriteLine("Camera at " + camera.transform.position + ", rotation " + camera.transform.rotation.eulerAngles + ", field of view " + camera.fieldOfView.ToString("0.#", CultureInfo.InvariantCulture));
            }
            Console.WriteLine("Cursor " + Cursor.lockState + (Cursor.visible ? ", visible" : ", hidden"));
            foreach (var root in objects.Where(g => g.parent == null))
            {
                Show(root, "");
            }
        }

        static void Show(GameObject g, string indent)
        {
            if (!g.activeSelf)
            {
                return;
            }
            var text = g.GetComponent<TextMeshProUGUI>();
            var canvas = g.GetComponent<Canvas>();
            Console.WriteLine(indent + g.name + (text != null ? ": " + text.text : "") + (canvas != null ? " (canvas, " + canvas.renderMode + ")" : ""));
            foreach (var child in g.children)
            {
                Show(child, indent + "  ");
            }
        }
    }
}

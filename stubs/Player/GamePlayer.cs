// The stand-in player: does the host's part of Unity. It loads a scene built in code, runs the frame
// loop, takes typed commands (click, cell, key, gui, wait, show, quit) and prints the Debug log as
// it comes and a text view of the screen. Tests drive the game through this same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public sealed class GamePlayer
    {
        /// <summary>Simulated seconds run after each command, for the game to settle.</summary>
        public const float SettleSeconds = 3;

        readonly Action<string> output;

        /// <summary>Starts a fresh player (as a new process would be) on the data folder.</summary>
        public GamePlayer(string scene, int seed, string dataDir, Action<string> output)
        {
            this.output = output ?? (s => { });
            Reset(dataDir);
            UnityEngine.Random.InitState(seed);
            Debug.sink = this.output;
            Engine.sceneBuilder = SceneBuilder.Build;
            Engine.LoadScene(scene);
            Run(SettleSeconds);
        }

        public bool HasQuit { get { return Engine.hasQuit; } }

        /// <summary>Every line the game has logged since the player started.</summary>
        public IReadOnlyList<string> Log { get { return Debug.lines; } }

        /// <summary>Runs one typed command, then frames until the game settles; false for an unknown command.</summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || HasQuit) return true;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "click":
                    Click(arg);
                    break;
                case "cell":
                    string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (xy.Length != 2 || !int.TryParse(xy[0], out int x) || !int.TryParse(xy[1], out int y) || x < 0 || y < 0 || x > 8 || y > 8)
                    {
                        output("usage: cell X Y (0-8)");
                        return false;
                    }
                    ClickCell(x, y);
                    break;
                case "key":
                    if (!Enum.TryParse(arg, true, out KeyCode key))
                    {
                        output("unknown key: " + arg);
                        return false;
                    }
                    Engine.keysDown.Add(key);
                    break;
                case "gui":
                    Engine.guiClick = arg;
                    break;
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        output("usage: wait SECONDS");
                        return false;
                    }
                    Run(seconds);
                    output(Screen());
                    return true;
                case "show":
                    output(Screen());
                    return true;
                case "quit":
                    Engine.Quit();
                    return true;
                default:
                    output("unknown command: " + words[0]);
                    return false;
            }
            Run(SettleSeconds);
            if (!HasQuit) output(Screen());
            return true;
        }

        /// <summary>Runs frames of simulated time.</summary>
        public void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Engine.FrameTime);
            for (int i = 0; i < frames && !Engine.hasQuit; i++) Engine.Frame();
        }

        /// <summary>Clicks the Button at a path under the scene root; a click is lost where nothing can take it.</summary>
        public bool Click(string path)
        {
            Button button = Find(path)?.GetComponent<Button>();
            if (button == null || !button.isActiveAndEnabled)
            {
                output("nothing to click at " + path);
                return false;
            }
            Image image = button.GetComponent<Image>();
            if (image != null && !image.raycastTarget) return false;
            // onClick fires even when the Button's interactable is false, unlike Unity, where a
            // non-interactable Button ignores clicks.
            button.onClick.Invoke();
            return true;
        }

        public bool ClickCell(int x, int y)
        {
            GameObject cell = GridManager.Instance == null ? null : GridManager.Instance.GetGridArray(x, y);
            if (cell == null || !cell.activeInHierarchy)
            {
                output("no board on the screen");
                return false;
            }
            return Click(PathOf(cell.transform));
        }

        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/', 2);
            foreach (var root in Engine.roots)
                if (root.name == parts[0] && !root.destroyed)
                    return parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
            return null;
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>The text view of the screen: open screens in drawing order, their texts and buttons, the board.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("==== screen ====");
            foreach (var root in Engine.roots.Where(r => r.activeInHierarchy))
            {
                if (root.GetComponent<UIManager>() != null)
                {
                    foreach (Transform screen in root.transform.children.Where(s => s.gameObject.activeInHierarchy))
                    {
                        sb.AppendLine("[" + screen.name + "]");
                        Describe(screen, screen, sb);
                        if (screen.GetComponent<UI_Game>() != null) Board(sb);
                    }
                }
            }
            if (Engine.guiLabels.Count > 0)
                sb.AppendLine("gui buttons: " + string.Join(" | ", Engine.guiLabels));
            return sb.ToString().TrimEnd();
        }

        static void Describe(Transform screen, Transform t, StringBuilder sb)
        {
            foreach (Transform child in t.children)
            {
                if (!child.gameObject.activeInHierarchy || OffScreen(child) || child.GetComponent<Grid>() != null || child.GetComponent<BallManager>() != null) continue;
                Button button = child.GetComponent<Button>();
                if (button != null)
                {
                    Image image = child.GetComponent<Image>();
                    if (image == null || image.raycastTarget)
                    {
                        Text label = child.Find("Text")?.GetComponent<Text>();
                        sb.AppendLine("  button " + PathOf(child) + (label != null && label.text != "" ? " (" + label.text + ")" : ""));
                    }
                    foreach (Transform inner in child.children)
                    {
                        if (inner.name == "Text" || !inner.gameObject.activeInHierarchy) continue;
                        // Other texts on a button (a shop pack's price) are shown as texts.
                        Text innerText = inner.GetComponent<Text>();
                        if (innerText != null && innerText.text != "")
                            sb.AppendLine("  " + RelativePath(screen, inner) + ": " + innerText.text.Replace("\n", " "));
                        Describe(screen, inner, sb);
                    }
                    continue;
                }
                Text text = child.GetComponent<Text>();
                if (text != null && text.text != "")
                    sb.AppendLine("  " + RelativePath(screen, child) + ": " + text.text.Replace("\n", " "));
                Describe(screen, child, sb);
            }
        }

        /// <summary>Moved a whole screen away (a page flipped out), so not drawn.</summary>
        static bool OffScreen(Transform t)
        {
            return Math.Abs(t.position.x) >= UnityEngine.Screen.width || Math.Abs(t.position.y) >= UnityEngine.Screen.height;
        }

        static string RelativePath(Transform screen, Transform t)
        {
            return t.parent == screen ? t.name : RelativePath(screen, t.parent) + "/" + t.name;
        }

        static void Board(StringBuilder sb)
        {
            if (GridManager.Instance == null || GridManager.Instance.GetGridArray(0, 0) == null) return;
            sb.AppendLine("  board (x across, y down; * selected):");
            sb.AppendLine("       0  1  2  3  4  5  6  7  8");
            for (int y = 0; y < 9; y++)
            {
                sb.Append("    " + y + " ");
                for (int x = 0; x < 9; x++)
                {
                    GameObject ball = GridManager.Instance.BallByGrid[GridManager.Instance.GetGridArray(x, y)];
                    string cell = ball == null ? "." : ball.GetComponent<Ball>().BallType.ToString();
                    sb.Append(" " + cell + (ball != null && ball == BallManager.Instance.selectBall ? "*" : " "));
                }
                sb.AppendLine();
            }
            sb.AppendLine("  next: " + string.Join(" ", BallManager.Instance.randomBallList.Select(b => b.GetComponent<Ball>().BallType)));
        }

        /// <summary>Everything a new process would start without: the engine's state and every static of the game.</summary>
        static void Reset(string dataDir)
        {
            Engine.roots.Clear();
            Engine.coroutines.Clear();
            Engine.posted.Clear();
            Engine.keysDown.Clear();
            Engine.guiLabels.Clear();
            Engine.guiClick = null;
            Engine.loading = Engine.quitRequested = Engine.hasQuit = false;
            Engine.pendingScene = null;
            Engine.dataPath = dataDir;
            Directory.CreateDirectory(dataDir);
            Debug.lines.Clear();
            Social.boards.Clear();
            foreach (var type in new[] { typeof(Time), typeof(Application), typeof(Social), typeof(UnityEngine.Purchasing.UnityPurchasing), typeof(ZYTools), typeof(PlayerPrefs) })
                ResetStatics(type);
            foreach (var type in typeof(GameSave).Assembly.GetTypes())
                ResetStatics(type);
        }

        static Dictionary<FieldInfo, object> initialStatics;

        /// <summary>Puts each static field back to the value it had before the first run.</summary>
        static void ResetStatics(Type type)
        {
            if (type.IsGenericTypeDefinition) return;
            if (initialStatics == null) initialStatics = new Dictionary<FieldInfo, object>();
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                if (!initialStatics.ContainsKey(f)) initialStatics[f] = f.GetValue(null);
                f.SetValue(null, initialStatics[f]);
            }
        }
    }
}

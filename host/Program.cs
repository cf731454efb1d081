using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Controller;
using Controller.InGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The start: does the engine's part for the game. Builds the scenes, runs frames and reads
    /// the player's commands (one a line) from stdin.
    /// </summary>
    public static class Program
    {
        public const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            int seedAt = Array.IndexOf(args, "--seed");
            if (seedAt >= 0 && seedAt + 1 < args.Length)
                UnityEngine.Random.InitState(int.Parse(args[seedAt + 1], CultureInfo.InvariantCulture));
            InFrames(() =>
            {
                Start();
                string line;
                while ((line = Console.ReadLine()) != null)
                    if (!Run(line))
                        break;
            });
            return 0;
        }

        /// <summary>
        /// Tasks continued by the game's SDK calls (ContinueWith) run on the game's thread between
        /// frames, as the engine's main thread would run them.
        /// </summary>
        sealed class FrameScheduler : TaskScheduler
        {
            readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();
            protected override void QueueTask(Task task) { queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return false; }
            protected override IEnumerable<Task> GetScheduledTasks() { return queue.ToArray(); }
            public void RunPending()
            {
                while (queue.TryDequeue(out Task t))
                    TryExecuteTask(t);
            }
        }

        static readonly FrameScheduler scheduler = new FrameScheduler();

        /// <summary>Runs the body (the whole session) on the frame scheduler.</summary>
        public static void InFrames(Action body)
        {
            Task main = Task.Factory.StartNew(body, CancellationToken.None, TaskCreationOptions.None, scheduler);
            scheduler.RunPending();
            main.GetAwaiter().GetResult();
        }

        /// <summary>One frame, then the continuations it queued.</summary>
        public static void Frame()
        {
            Engine.Frame(FrameTime);
            scheduler.RunPending();
        }

        static Dictionary<FieldInfo, object> launchStatics;

        /// <summary>Registers the scene builders and opens scene 0, as the player does at launch.</summary>
        public static void Start()
        {
            Engine.Reset();
            FreshStatics();
            SceneManager.RegisterBuilder(0, Scenes.BuildSplash);
            SceneManager.RegisterBuilder(1, Scenes.BuildMain);
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// A launch is a new process: the static fields of the game and the stand-ins' own state get
        /// back the values they had at the first launch (tests start the game more than once in a
        /// process; the stand-ins' public switches stay as a test set them).
        /// </summary>
        static void FreshStatics()
        {
            IEnumerable<FieldInfo> fields = new[] { typeof(InGameController).Assembly, typeof(Engine).Assembly }
                .SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly && !(f.IsPublic && f.DeclaringType.Assembly == typeof(Engine).Assembly));
            if (launchStatics == null)
                launchStatics = fields.ToDictionary(f => f, f => f.GetValue(null));
            else
                foreach (KeyValuePair<FieldInfo, object> saved in launchStatics)
                    saved.Key.SetValue(null, saved.Value);
        }

        public static void Frames(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < n; i++)
                Frame();
        }

        /// <summary>Runs one command; false on quit.</summary>
        public static bool Run(string line)
        {
            int hash = line.IndexOf('#');
            string[] w = (hash >= 0 ? line.Substring(0, hash) : line).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                return true;
            try
            {
                switch (w[0])
                {
                    case "wait":
                        Frames(F(w[1]));
                        break;
                    case "tap":
                        Camera cam = Common.Utility.Get_CameraMain();
                        Input.SimulateTap(cam.WorldToScreenPoint(new Vector3(F(w[1]), F(w[2]), 0)));
                        Frame();
                        break;
                    case "click":
                        Click(w[1], w.Skip(2).ToArray());
                        break;
                    case "drag":
                        Drag(F(w[1]));
                        break;
                    case "press":
                        GameObject.FindObjectsOfType<Button>().First(b => b.gameObject.name == w[1]).onClick.Invoke();
                        break;
                    case "key":
                        Input.SimulateKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                        Frame();
                        break;
                    case "show":
                        foreach (Text t in GameObject.FindObjectsOfType<Text>().Where(t => t.enabled))
                            Console.WriteLine(t.gameObject.name + ": " + t.text);
                        break;
                    case "board":
                        Console.Write(BoardText());
                        break;
                    case "pause":
                    case "resume":
                        Engine.Send("OnApplicationPause", w[0] == "pause");
                        break;
                    case "quit":
                        Engine.Send("OnApplicationQuit");
                        return false;
                    default:
                        Console.WriteLine("unknown command: " + w[0]);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[host] " + line.Trim() + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            return true;
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>Calls a public method of the scene's component of that type, as a wired UI button does; never a purchase grant.</summary>
        static void Click(string target, string[] args)
        {
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            MonoBehaviour component = GameObject.FindObjectsOfType<MonoBehaviour>().First(c => c.GetType().Name == typeName || c.GetType().FullName == typeName);
            if (methodName.StartsWith("Bought_") && (component is ShopUIController || component is InstrumentController))
            {
                Console.WriteLine("[host] " + target + ": refused, the store grants purchases (Purchaser.ProcessPurchase)");
                return;
            }
            MethodInfo m = component.GetType().GetMethods().First(x => x.Name == methodName && x.GetParameters().Length >= args.Length
                && x.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue));
            ParameterInfo[] ps = m.GetParameters();
            object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            m.Invoke(component, values);
        }

        /// <summary>
        /// A horizontal finger drag of dx canvas units on the world map: the event trigger of pnlWorld
        /// calls DragManager at the drag's start and end, and its ScrollRect moves its content
        /// (worldsUIPanel) with the finger while horizontal.
        /// </summary>
        static void Drag(float dx)
        {
            ScrollRect scroll = GameObject.FindObjectOfType<ScrollRect>();
            DragManager dragManager = GameObject.FindObjectOfType<DragManager>();
            dragManager.OnBeginDrag();
            for (int i = 0; i < 10; i++)
            {
                if (scroll.horizontal)
                    scroll.transform.GetChild(0).localPosition += new Vector3(dx / 10f, 0f, 0f);
                Frame();
            }
            dragManager.OnPointerUp();
            Frame();
        }

        static object Convert(string s, Type t)
        {
            if (t.IsEnum)
                return Enum.Parse(t, s);
            if (t == typeof(string))
                return s;
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        /// <summary>The board in play: # fixed block, o placed block, . empty cell, | or - a mirror in a slot.</summary>
        public static string BoardText()
        {
            FastModeController fast = GameObject.FindObjectOfType<FastModeController>();
            Board board = fast != null && fast.board != null && fast.board.gameObject && fast.board.gameObject.activeInHierarchy ? fast.board : GameObject.FindObjectOfType<InGameController>()?.board;
            if (board == null || !board.gameObject || !board.gameObject.activeInHierarchy)
                return "no board\n";
            StringBuilder sb = new StringBuilder();
            for (int j = board.yPossiblities - 1; j >= 0; j--)
            {
                for (int i = 0; i < board.xPossiblities; i++)
                {
                    if (i % 2 == 0 && j % 2 == 0)
                    {
                        Block b = board.BlockList.FirstOrDefault(x => x.X == i && x.Y == j);
                        sb.Append(b == null ? ' ' : b.IsFixedBlock ? '#' : b.UserActionState ? 'o' : '.');
                    }
                    else if (i % 2 != j % 2)
                    {
                        Vector3 p = board.Transform.position + new Vector3(board.xLow + i * board.interval, board.yLow + j * board.interval, 0);
                        RaycastHit2D hit = Physics2D.Raycast(p, Vector2.zero);
                        sb.Append(hit && hit.collider.gameObject.tag == "mirror" ? (i % 2 == 1 ? '|' : '-') : ' ');
                    }
                    else
                        sb.Append(' ');
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}

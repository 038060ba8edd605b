// Stand-in for the Unity engine: just the members the game's scripts call, plus Engine, the frame
// loop and scene reset that the start (example/) and the tests drive in Unity's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Takes a GameObject out of the scene.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.SetActive(false);
                Engine.objects.Remove(gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        /// <summary>New objects start inactive, so fields can be set before Awake and OnEnable run.</summary>
        public bool activeSelf { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf) component.Activate();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<MonoBehaviour> Behaviours => components.OfType<MonoBehaviour>().ToList();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value)
                foreach (var component in components.ToList()) component.Activate();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual void Activate() { }
    }

    public class MonoBehaviour : Component
    {
        internal override void Activate()
        {
            Call("Awake");
            Call("OnEnable");
        }

        /// <summary>Runs a message or invoked method such as Awake or Update, public or not, when the script has it.</summary>
        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        /// <summary>Runs the routine at once up to its first yield; the rest runs in later frames.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(routine);
            if (Engine.Resume(stack)) Engine.coroutines.Add(stack);
        }
    }

    public class ScriptableObject : Object { }

    public class Texture2D : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        /// <summary>The speakers' stand-in: prints a line naming the clip.</summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"Sound: {clip.name}");
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) =>
            JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.&lt;any extension&gt; beside the program as a TextAsset.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.GetFiles(folder, path + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>The engine's part: the scene's objects and its frame loop.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Stack<IEnumerator>> coroutines = new List<Stack<IEnumerator>>();

        /// <summary>Starts a scene anew: no objects, no pending Invokes or coroutines.</summary>
        public static void NewScene()
        {
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
        }

        /// <summary>One frame after the given seconds: Update on each active behaviour, then due Invokes and coroutines.</summary>
        public static void Step(float seconds)
        {
            Time.time += seconds;
            Time.frameCount++;
            var waiting = coroutines.ToList();
            foreach (var gameObject in objects.Where(o => o.activeSelf).ToList())
                foreach (var behaviour in gameObject.Behaviours) behaviour.Call("Update");
            foreach (var invoke in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                invoke.target.Call(invoke.method);
            }
            foreach (var routine in waiting)
                if (!Resume(routine)) coroutines.Remove(routine);
        }

        /// <summary>
        /// Runs a routine up to its next plain yield, which waits one frame; a yielded IEnumerator runs
        /// to its end first. False once the routine has ended.
        /// </summary>
        internal static bool Resume(Stack<IEnumerator> routine)
        {
            while (routine.Count > 0)
            {
                var top = routine.Peek();
                if (!top.MoveNext()) routine.Pop();
                else if (top.Current is IEnumerator inner) routine.Push(inner);
                else return true;
            }
            return false;
        }
    }
}

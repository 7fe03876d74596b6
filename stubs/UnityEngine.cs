// Stand-in for the Unity engine: only the members that the shop and its scene call, and Engine, the frame loop that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        /// <summary>
        /// Only a null reference is false here; Unity also counts a destroyed object as false.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component, IEnumerable
    {
        public Transform parent;
        readonly List<Transform> children = new();
        /// <summary>
        /// Unity's SetParent also removes the transform from its old parent's children; this one
        /// only adds it to the new parent.
        /// </summary>
        public void SetParent(Transform p) { parent = p; p.children.Add(this); }
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public static void print(object message) => Debug.Log(message);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new();
        readonly List<Component> components = new();
        public readonly Transform transform;
        public bool activeSelf = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        string path => transform.parent?.gameObject.path + "/" + name;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            scene.Add(this);
        }
        public static GameObject Find(string name) => scene.FirstOrDefault(o => o.activeInHierarchy && o.path.EndsWith("/" + name));
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.Add(behaviour);
            return component;
        }
    }

    public static class Engine
    {
        static readonly List<MonoBehaviour> behaviours = new();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new();

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            behaviour.Call("Awake");
            behaviour.Call("OnEnable");
        }
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy).ToArray())
            {
                if (!behaviour.started) { behaviour.started = true; behaviour.Call("Start"); }
                behaviour.Call("Update");
            }
            foreach (var due in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                invokes.Remove(due);
                due.target.Call(due.method);
            }
        }
        public static void Unload(string nextLevel)
        {
            foreach (var behaviour in behaviours) behaviour.Call("OnDisable");
            behaviours.Clear();
            invokes.Clear();
            GameObject.scene.Clear();
            Application.loadedLevelName = nextLevel;
        }
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// LogError writes the same plain line as Log, while Unity marks it as an error.
        /// </summary>
        public static void LogError(object message) => Log(message);
    }

    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> loaded;
        static Dictionary<string, string> prefs => loaded ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => int.TryParse(GetString(key), out var value) ? value : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static string GetString(string key) => prefs.GetValueOrDefault(key, "");
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void Save() => File.WriteAllLines(FileName, prefs.Select(p => p.Key + "\t" + p.Value));
        public static void DeleteAll() => prefs.Clear();
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        /// <summary>
        /// Always Android here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string loadedLevelName;
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            Engine.Unload(null);
        }
        public static void LoadLevel(string name)
        {
            Debug.Log("Application.LoadLevel " + name);
            Engine.Unload(name);
        }
        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new();
        public static bool GetKey(KeyCode key) => held.Contains(key);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

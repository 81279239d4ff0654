// The player's part of the Unity runtime: starts the first scene, runs the frame loop and turns typed
// lines into the taps, presses and keys a user makes. See README.md for the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GamePlayer
{
    /// <summary>Simulated time each command runs after it.</summary>
    public const float CommandSeconds = 2f;

    public static void Start()
    {
        Scenes.Register();
        Engine.Boot("LoadingScene");
        Engine.Run(CommandSeconds);
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string output = "";
        switch (words[0])
        {
            case "screen": return Screen();
            case "quit": Engine.OnLoop(UnityEngine.Application.Quit); return "";
            case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return "";
            case "back": Engine.PressKeyUp(KeyCode.Escape); break;
            case "online": Engine.Online = true; break;
            case "offline": Engine.Online = false; break;
            case "press":
                GameObject pressed = GameObject.Find(words[1]);
                if (!pressed || words.Length < 3) output = "No active object " + words[1];
                else Engine.OnLoop(() => { UIEventListener l = pressed.GetComponent<UIEventListener>(); if (l != null && l.onPress != null) l.onPress(pressed, words[2] == "down"); });
                break;
            default: output = Tap(words); break;
        }
        Engine.Run(CommandSeconds);
        return output;
    }

    /// <summary>A tap on a button wired to a public method of the named object or component type.</summary>
    static string Tap(string[] words)
    {
        if (words.Length < 2) return "Usage: <object> <Method> [args]";
        GameObject go = GameObject.Find(words[0]);
        IEnumerable<Component> candidates = go ? go.GetComponents<Component>() : Engine.ActiveObjects().SelectMany(g => g.GetComponents<Component>()).Where(c => c.GetType().Name == words[0]);
        foreach (Component c in candidates)
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != words[1] || m.DeclaringType.Assembly != typeof(FirebaseManager).Assembly) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != words.Length - 2 && !(ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(JSONObject))) continue;
                object[] args;
                try { args = ps.Select((p, i) => Convert(p.ParameterType, words, i + 2)).ToArray(); }
                catch (Exception e) { return "Bad argument: " + e.Message; }
                string result = "";
                Engine.OnLoop(() =>
                {
                    // A handler that returns a coroutine is started as one, as NGUI's EventDelegate does.
                    try { if (m.Invoke(c, args) is System.Collections.IEnumerator co) ((MonoBehaviour)c).StartCoroutine(co); }
                    catch (TargetInvocationException e) { result = "Exception: " + e.InnerException.Message; UnityEngine.Debug.LogException(e.InnerException); }
                });
                return result;
            }
        return go || candidates.Any() ? "No method " + words[1] + " on " + words[0] : "No active object " + words[0];
    }

    static object Convert(Type type, string[] words, int index)
    {
        if (type == typeof(JSONObject)) return new JSONObject(string.Join(" ", words.Skip(index)));
        string w = words[index];
        if (type == typeof(string)) return w;
        if (type == typeof(bool)) return bool.Parse(w);
        if (type.IsEnum) return Enum.Parse(type, w);
        if (type == typeof(GameObject)) return GameObject.Find(w) ?? throw new ArgumentException("no active object " + w);
        if (typeof(Component).IsAssignableFrom(type)) return GameObject.Find(w)?.GetComponent(type) ?? throw new ArgumentException("no " + type.Name + " on " + w);
        return System.Convert.ChangeType(w, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Every active object that shows something, indented by hierarchy.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder("[" + SceneManager.GetActiveScene().name + "]\n");
        foreach (GameObject root in Engine.Roots) Print(sb, root, 0);
        return sb.ToString();
    }

    static void Print(StringBuilder sb, GameObject go, int depth)
    {
        if (!go.activeInHierarchy) return;
        List<string> shown = new List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            Behaviour b = c as Behaviour;
            if (b != null && !b.enabled) continue;
            if (c is UILabel) shown.Add("\"" + ((UILabel)c).text + "\"");
            else if (c is UISprite) shown.Add("[" + ((UISprite)c).spriteName + "]");
            else if (c is UI2DSprite && ((UI2DSprite)c).sprite2D) shown.Add("<" + ((UI2DSprite)c).sprite2D.name + ">");
            else if (c is AudioSource && ((AudioSource)c).isPlaying) shown.Add("playing " + ((AudioSource)c).clip.name + (((AudioSource)c).loop ? " (loop)" : "") + (((AudioSource)c).mute ? " (muted)" : ""));
        }
        if (shown.Count > 0) sb.Append(' ', depth * 2).Append(go.name).Append(' ').Append(string.Join(" ", shown)).Append('\n');
        foreach (Transform child in go.transform) Print(sb, child.gameObject, depth + 1);
    }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Firebase.Database;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as a new run would, in one data folder, and types the player's commands.</summary>
static class Session
{
    public static readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    public static string SaveFile { get { return Path.Combine(Data, "system.sdt"); } }

    /// <summary>A new run: the scripts' static state as at process start, then the first scene.</summary>
    public static void Start(bool offline = true, bool keepData = false)
    {
        Environment.SetEnvironmentVariable("GAME_DATA", Data);
        Environment.SetEnvironmentVariable("GAME_OFFLINE", offline ? "1" : null);
        Environment.SetEnvironmentVariable("GAME_SEED", "7");
        Environment.SetEnvironmentVariable("GAME_DB", Path.Combine(Data, "db.json"));
        if (!keepData && Directory.Exists(Data)) Directory.Delete(Data, true);
        foreach (Type t in typeof(FirebaseManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && t.Namespace != "UnityEngine"))
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral) continue;
                if (!f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                else f.GetValue(null)?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(f.GetValue(null), null);
            }
        GamePlayer.Start();
    }

    /// <summary>Types the lines one after another and returns what they print.</summary>
    public static string Do(params string[] lines) { return string.Concat(lines.Select(GamePlayer.Execute)); }

    public static string Screen { get { return GamePlayer.Screen(); } }

    public static UserData User { get { return Singleton<FirebaseManager>.Instance.mUserData; } }

    /// <summary>The signed-in user's record in the database.</summary>
    public const string Me = "Users/local-user/";

    /// <summary>The value the database holds at a path, as Firebase gives it (null for no data).</summary>
    public static object Db(string path) { return FirebaseDatabase.DefaultInstance.GetReference(path).GetValueAsync().Result.Value; }

    /// <summary>Runs the action and returns what the game logged meanwhile.</summary>
    public static string Logged(Action run)
    {
        TextWriter old = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try { run(); } finally { Console.SetError(old); }
        return log.ToString();
    }
}

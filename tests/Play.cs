using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the game the way host/ does, in a fresh data folder, with the game's statics as at a new start.
public abstract class Play
{
    protected readonly string dataPath;

    protected Play()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        FreshStatics();
        Host.Boot();
    }

    // Quits and starts the program again on the same data folder, as a new process would.
    protected void Restart()
    {
        FreshStatics();
        Host.Boot();
    }

    // Plays typed host commands, one a line; returns the last command's screen.
    protected string Do(params string[] commands)
    {
        string screen = "";
        foreach (string command in commands)
        {
            screen = Host.Run(command);
            Assert.DoesNotContain("no active object", screen);
        }
        return screen;
    }

    protected T Get<T>(string path) where T : Component => Engine.Find(path).GetComponent<T>();

    protected State CurrentState(string root) => Engine.Find(root).GetComponent<StateMachine>().CurrentState;

    protected void NoErrors() => Assert.Empty(Engine.Errors);

    // A new process starts with the game's static fields as their initializers set them: the first
    // test takes them as they are, before any game code ran, and every test starts from a copy.
    static List<(FieldInfo field, object value)> initial;

    static void FreshStatics()
    {
        if (initial == null)
        {
            initial = new List<(FieldInfo, object)>();
            foreach (Type type in typeof(Controller).Assembly.GetTypes())
                if (!type.IsGenericTypeDefinition)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) initial.Add((f, Copy(f.GetValue(null))));
        }
        foreach ((FieldInfo field, object value) in initial) field.SetValue(null, Copy(value));
    }

    static object Copy(object value)
    {
        if (value is Array array) return array.Clone();
        if (value is ICollection && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
        return value;
    }
}

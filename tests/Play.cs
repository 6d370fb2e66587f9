using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does and drives it with the example's commands.
/// </summary>
static class Play
{
    public static void Launch(string scene = "HomeScene", int seed = 1)
    {
        Scenes.Register();
        Host.Reset();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(seed);
        Host.Start(scene);
        Host.Frame();
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Assert.True(Program.Run(command), command);
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
    }

    public static string Text(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    public static bool Visible(string name)
    {
        return Find(name) != null;
    }

    public static GameState State => TheGame.Instance.CurrentState;

    /// <summary>What the game printed while the action ran, the native plug-in's lines included.</summary>
    public static string Capture(Action action)
    {
        string path = Path.GetTempFileName();
        var managed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(managed);
        int saved = dup(1);
        using (var file = File.OpenWrite(path)) dup2((int)file.SafeFileHandle.DangerousGetHandle(), 1);
        try
        {
            action();
        }
        finally
        {
            dup2(saved, 1);
            close(saved);
            Console.SetOut(console);
        }
        return managed + File.ReadAllText(path);
    }

    /// <summary>Starts the program itself, types the commands and returns what it printed.</summary>
    public static string RunProgram(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
        };
        using var process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    [DllImport("libc")] static extern int dup(int fd);
    [DllImport("libc")] static extern int dup2(int fd, int fd2);
    [DllImport("libc")] static extern int close(int fd);
}

/*
 * Starts the game inside the test process and drives it with the text commands the program reads,
 * plus lookups for objects, text, ring segments and drag lengths. Launch resets the host, the
 * prefs and the random seed before starting a scene, so each test begins from the same state.
 * Capture catches both Console writes and writes made straight to file descriptor 1. RunProgram
 * starts the built program as its own process for tests that need a real restart.
 */
using System;
using Object = UnityEngine.Object;
using System.Linq;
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
        // Every launch clears prefs, so a test that wants a saved value sets it after Launch.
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

    public static Transform[] Segments(Transform ring, string branchTag = null)
    {
        // Rings hold branches and branches hold segments; a given tag picks which branches count,
        // and all of their segments are returned as one flat array.
        return Enumerable.Range(0, ring.childCount).Select(ring.GetChild).Where(b => branchTag == null || b.CompareTag(branchTag))
            .SelectMany(b => Enumerable.Range(0, b.childCount).Select(b.GetChild)).ToArray();
    }

    public static Vector3 Centre(Transform segment) => segment.position + segment.rotation * new Vector3(0, 0, -2.75f);

    // The sideways drag that brings the segment round to the ball: half a degree a pixel.
    public static int DragTo(Transform segment)
    {
        float yaw = segment.eulerAngles.y;
        // The yaw is brought into -180 to 180 and doubled: 350 degrees becomes -10 and a drag of
        // -20, and 45 degrees a drag of 90.
        return (int)System.Math.Round(2 * (yaw > 180 ? yaw - 360 : yaw));
    }

    public static Transform Ring(float height)
    {
        // Searches both kinds of ring; Single throws unless exactly one ring sits within 0.01 of
        // the height.
        return Object.FindObjectsOfType<BoardCreator>().Select(r => r.transform).Concat(Object.FindObjectsOfType<ChangeColorBoardCreator>().Select(r => r.transform))
            .Single(r => System.Math.Abs(r.position.y - height) < 0.01f);
    }

    public static void WaitFor(System.Func<bool> condition, int frames = 600)
    {
        for (int i = 0; i < frames && !condition(); i++) Host.Frame();
        // The condition is checked once more after the last frame, so if it still fails after that
        // many frames the test fails.
        Assert.True(condition());
    }

    /// <summary>What the game printed while the action ran, the native plug-in's lines included.</summary>
    public static string Capture(Action action)
    {
        string path = Path.GetTempFileName();
        var managed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(managed);
        int saved = dup(1);
        // fd 1 is saved and then pointed at the temp file so native output lands there; the
        // FileStream can close right away because fd 1 now refers to the file on its own.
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
        // Managed text comes first and native text after it, so lines from the two are not in the
        // order they were written.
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
        // One command per line, then stdin is closed so the program reaches end of input and
        // exits.
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        // Output is read to the end before WaitForExit, so a full output pipe can't leave both
        // processes waiting on each other.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    [DllImport("libc")] static extern int dup(int fd);
    [DllImport("libc")] static extern int dup2(int fd, int fd2);
    [DllImport("libc")] static extern int close(int fd);
}

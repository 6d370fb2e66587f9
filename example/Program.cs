// Starts the game in HomeScene and plays the device's part: reads commands, one a line, from
// standard input and turns them into touches, button presses, keys and frames (1/60 s each).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        int seed = Array.IndexOf(args, "--seed");
        if (seed >= 0) UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
        Scenes.Register();
        Host.Start("HomeScene");
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0 && !Run(line)) Console.WriteLine("commands: tap [gui] | drag DX FRAMES | wait FRAMES | click OBJECT METHOD | key K | show | load SCENE | quit");
        }
        // Unity writes PlayerPrefs to disk when the player quits.
        PlayerPrefs.Save();
    }

    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "tap" when words.Length <= 2:
                Press(new Vector2(0, 0), words.Length == 2 && words[1] == "gui");
                Release();
                return true;
            case "drag" when words.Length == 3:
                float dx = float.Parse(words[1]);
                int frames = int.Parse(words[2]);
                Press(new Vector2(0, 0), false);
                for (int i = 1; i <= frames; i++) Press(new Vector2(dx * i / frames, 0), false);
                Release();
                return true;
            case "wait" when words.Length == 2:
                for (int i = int.Parse(words[1]); i > 0; i--) Host.Frame();
                return true;
            case "click" when words.Length == 3:
                var target = GameObject.Find(words[1]) ?? GameObject.Find(words[1] + "(Clone)");
                if (target == null)
                {
                    Console.WriteLine("no active object named " + words[1]);
                    return true;
                }
                string scene = Host.ActiveScene;
                target.SendMessage(words[2]);
                Host.Frame();
                // A button that loads a scene: its scripts start in the next frame.
                if (Host.ActiveScene != scene) Host.Frame();
                return true;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Host.KeyDown = key;
                Host.Frame();
                return true;
            case "show" when words.Length == 1:
                Show();
                return true;
            case "load" when words.Length == 2 && Host.Scenes.ContainsKey(words[1]):
                // One frame loads the scene at its end, the next starts its scripts.
                SceneManager.LoadScene(words[1]);
                Host.Frame();
                Host.Frame();
                return true;
        }
        return false;
    }

    static void Press(Vector2 position, bool overGui)
    {
        Host.PointerDown = true;
        Host.PointerOverGui = overGui;
        Host.PointerPosition = position;
        Host.Frame();
    }

    static void Release()
    {
        Host.PointerDown = false;
        Host.Frame();
        Host.PointerOverGui = false;
    }

    // The scene, the round's state, the visible UI with its texts and icons, the ball and the rings.
    static void Show()
    {
        Console.WriteLine("scene " + Host.ActiveScene + ", state " + TheGame.Instance.CurrentState);
        var canvas = GameObject.Find("Canvas");
        if (canvas != null) ShowUi(canvas.transform, "  ");
        var ball = GameObject.FindWithTag(GameTags.Player);
        if (ball != null)
        {
            Console.WriteLine(string.Format("  ball at height {0:F2}, colour {1}", ball.transform.position.y, ball.GetComponent<MeshRenderer>().material?.name));
        }
        var rings = UnityEngine.Object.FindObjectsOfType<BoardCreator>().Select(r => r.transform)
            .Concat(UnityEngine.Object.FindObjectsOfType<ChangeColorBoardCreator>().Select(r => r.transform));
        foreach (var ring in rings.OrderByDescending(r => r.position.y))
        {
            Console.WriteLine(string.Format("  {0} at height {1:F2}:{2}", ring.name, ring.position.y, Branches(ring, ball)));
        }
    }

    // Each branch's colour and how far round it is from the ball, in degrees: dragging twice that
    // many pixels brings it under the ball.
    static string Branches(Transform ring, GameObject ball)
    {
        float ballYaw = ball != null ? Yaw(ball.transform.position) : 0;
        string branches = "";
        for (int i = 0; i < ring.childCount; i++)
        {
            var branch = ring.GetChild(i);
            if (branch.childCount == 0) continue;
            var first = branch.GetChild(0);
            float middle = Yaw(first.position + first.rotation * new Vector3(0, 0, -2.75f)) + (branch.childCount - 1) * 11.25f - ballYaw;
            branches += string.Format(" {0} {1:F0}°,", first.GetComponent<MeshRenderer>().material.name, middle - 360 * (float)Math.Round(middle / 360));
        }
        return branches.TrimEnd(',');
    }

    // The turn about the axis that takes -Z to the point, as a ring segment's angle is counted.
    static float Yaw(Vector3 point)
    {
        return (float)(Math.Atan2(-point.x, -point.z) * 180 / Math.PI);
    }

    static void ShowUi(Transform parent, string indent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            var text = child.GetComponent<Text>();
            var image = child.GetComponent<Image>();
            Console.WriteLine(indent + child.name + (text != null ? ": " + text.text : "") + (image != null ? " [" + image.sprite?.name + "]" : ""));
            ShowUi(child, indent + "  ");
        }
    }
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's scene and time are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start's scenes frame by frame with input set per frame, and keeps what the screen
/// printed.
/// </summary>
public abstract class Play
{
    StringWriter screen = new StringWriter();

    protected string Printed
    {
        get { return screen.ToString(); }
    }

    protected void Begin(string scene)
    {
        Console.SetOut(screen);
        Input.axes.Clear();
        Scenes.Register();
        Engine.Begin(scene);
    }

    /// <summary>
    /// Runs frames with the buttons pressed in the first one; false once the game has quit.
    /// </summary>
    protected bool Frames(int count, params string[] buttons)
    {
        bool going = true;
        for (int i = 0; i < count; i++)
        {
            Input.SetButtons(i == 0 ? buttons : new string[0]);
            going = Engine.Frame();
        }
        return going;
    }

    /// <summary>
    /// Runs frames until done; with hit, presses the arrow of each bit that comes in reach of the
    /// paddle on its side in the next frame, as a player would.
    /// </summary>
    protected void Until(Func<bool> done, bool hit = false)
    {
        string[] keys = new string[0];
        for (int i = 0; i < 6000 && !done(); i++)
        {
            Input.SetButtons(keys);
            Engine.Frame();
            keys = hit ? Arrivals() : new string[0];
        }
        Assert.True(done());
    }

    static string[] Arrivals()
    {
        return GameObject.FindGameObjectsWithTag("Enemy").Where(b => !b.GetComponent<Enemy>().bounced)
            .Select(b => b.transform.position)
            .Where(p => Math.Abs(Mathf.Sqrt(p.sqrMagnitude) - Scenes.PADDLE_DISTANCE) < 0.175f)
            .Select(p => Math.Abs(p.x) > Math.Abs(p.y) ? (p.x > 0 ? "PaddleEast" : "PaddleWest") : (p.y > 0 ? "PaddleNorth" : "PaddleSouth"))
            .ToArray();
    }

    /// <summary>
    /// Begins in Game and runs the countdown until the music plays.
    /// </summary>
    protected void StartGame()
    {
        Begin("Game");
        Until(() => AudioManager.instance.musicSource.isPlaying);
    }

    protected static string Shown(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static GameObject[] Bits()
    {
        return GameObject.FindGameObjectsWithTag("Enemy");
    }
}

/*
 * Starts the scene and drives it frame by frame through Engine, feeding input through the Input
 * stub and capturing everything printed. Start resets the shared statics before loading, and the
 * other helpers only advance frames or read state. All tests share these statics, so the assembly
 * attribute runs the tests one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scene on its own PlayerPrefs file and drives it as the host does.
public static class Game
{
    public static StringWriter Output;
    public static readonly string WebRoot = FindWebRoot(AppContext.BaseDirectory);

    static string FindWebRoot(string dir)
    {
        return Directory.Exists(Path.Combine(dir, "stubs", "web")) ? Path.Combine(dir, "stubs", "web") : FindWebRoot(Path.GetDirectoryName(dir));
    }

    /// <summary>
    /// Output is swapped before anything can print, and a fresh temp prefs file is used when none
    /// is given. The hook runs before Engine.Load, so a test can set scene fields before the level
    /// exists.
    /// </summary>
    public static Scene Start(string prefs = null, string web = null, int seed = 1, Action<Scene> before = null)
    {
        Scene scene = new Scene();
        Console.SetOut(Output = new StringWriter());
        PlayerPrefs.path = prefs ?? Path.GetTempFileName();
        WWW.root = web ?? WebRoot;
        UnityEngine.Random.InitState(seed);
        before?.Invoke(scene);
        Engine.Load();
        Engine.Frame();
        return scene;
    }

    public static void Run(float seconds)
    {
        // Runs seconds / deltaTime frames, rounded; for example, 0.1 s at 0.02 s a frame gives 5.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Engine.Frame();
    }

    public static void Press(Scene scene, string name)
    {
        Assert.True(scene.Click(name), name);
        Engine.Frame();
    }

    public static void Tap()
    {
        Input.tap = true;
        Engine.Frame();
    }

    public static bool OnBlock(Scene scene, Vector3 p)
    {
        // A point counts as on a block when an active block, the start block included, lies within
        // 1 unit on both x and z; height is ignored.
        return scene.map.Bloc.Append(scene.map.StartBloc).Any(b => b.Active && Math.Abs(b.myTransform.position.x - p.x) <= 1 && Math.Abs(b.myTransform.position.z - p.z) <= 1);
    }

    // Taps when the ball's next steps would leave the blocks.
    public static void Steer(Scene scene, float seconds)
    {
        Vector3 last = scene.ball.transform.position;
        bool turned = false;
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
        {
            Vector3 p = scene.ball.transform.position, step = p - last;
            last = p;
            // step is last frame's movement, and its sum is 0 on the first frame. When the ball is
            // rolling, it taps if two steps ahead would leave the blocks, and never on two frames
            // in a row, because turned flips back.
            Input.tap = turned = !turned && step.x + step.z > 0 && step.x + step.z < 1 && !OnBlock(scene, p + step + step);
            Engine.Frame();
        }
    }

    // Rolls on without a tap until the run is over.
    public static void Crash()
    {
        // After 1000 frames it stops trying, and the assertion fails if the run is still going.
        for (int i = 0; i < 1000 && CoreGame.curStatusGame == CoreGame.StatusGame.Game; i++) Engine.Frame();
        Assert.Equal(CoreGame.StatusGame.GamesOver, CoreGame.curStatusGame);
    }

    // A run lost at once, then back to the menu.
    public static void Over(Scene scene)
    {
        Press(scene, "Play");
        Crash();
        Press(scene, "Restart");
    }

    public static int Printed(string text)
    {
        // Matches whole trimmed lines only, so a line that merely contains the text does not
        // count.
        return Output.ToString().Split('\n').Count(l => l.Trim() == text);
    }
}

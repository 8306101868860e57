using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one shared world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One short test for each thing the game does, through the level that examples/Play builds, driven
// by keys and frames as the example drives it. Each test begins on a level that is ready.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so this holds only the current test's printed lines.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Program.Load();
    }

    private static PlayerController Player => PlayerController.singleton;

    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// A trailing space pins the clip name: "sound note1 " matches "sound note1 volume 0.3" but not
    /// a clip named note12.
    /// </summary>
    private int Count(string text) => output.ToString().Split('\n').Count(line => line.Contains(text));

    private static void Press(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
            Program.Press(key);
    }

    private static void AssertAt(Transform t, float x, float y, float z)
    {
        Vector3 p = t.position;
        // Rounding to three places absorbs float drift (0.99996 gives 1), and adding 0f turns a
        // rounded -0 into 0.
        Assert.Equal(new[] { x, y, z }, new[] { p.x, p.y, p.z }.Select(v => MathF.Round(v, 3) + 0f));
    }

    // Builds the level again and stops before its first frame.
    private static void Reload()
    {
        SceneManager.LoadScene(0);
        Engine.Step(Program.Frame);
    }

    [Fact]
    public void LevelStartDropsThePlayerThenGetsReady()
    {
        // The constructor leaves the level ready, so it is rebuilt to watch the drop, with the
        // listener attached before any frame runs.
        Reload();
        int ready = 0;
        Player.onReady.AddListener(() => ready++);
        Program.Run(0.5f);
        Assert.True(Player.transform.position.y > 5);
        Assert.False(Player.isLvlReady);
        Program.Run(3);
        Assert.Equal(1, ready);
        Assert.True(Player.isLvlReady);
        AssertAt(Player.transform, 0, 1, 0);
        Assert.Equal(0f, Find<Image>("Fader").color.a);
    }

    [Fact]
    public void RollMovesOneTileWithItsNoteUnlessBlockedOrRolling()
    {
        // Rolling east from the start is blocked: no move and no note.
        Press(KeyCode.D);
        AssertAt(Player.transform, 0, 1, 0);
        Engine.Press(KeyCode.W);
        Engine.Step(Program.Frame);
        // A arrives one frame into the W roll and is ignored, so only the one note1 roll happens.
        Engine.Press(KeyCode.A);
        Program.Run(1);
        AssertAt(Player.transform, 0, 1, 1);
        Assert.Equal(1, Count("sound note"));
        Assert.Equal(1, Count("sound note1 "));
    }

    [Fact]
    public void ResetReloadsTheLevelAsDoFalls()
    {
        PlayerController first = Player;
        Press(KeyCode.W, KeyCode.R);
        // The reset destroys the old controller, which then compares equal to null through Unity's
        // object equality.
        Assert.True(first == null);
        PlayerController second = Player;
        AssertAt(second.transform, 0, 1, 0);
        // Rolling west from the start falls off, which reloads the level as R does.
        Press(KeyCode.A);
        Assert.True(second == null && Player.isLvlReady);
        AssertAt(Player.transform, 0, 1, 0);

        // A moving object that falls reloads the level too.
        PlayerController third = Player;
        Find<MovingObject>("MovingObject").ZX = 1;
        Press(KeyCode.W);
        Assert.True(third == null);
    }

    [Fact]
    public void VolumeKeysStepByATenthWithATickNote()
    {
        AudioManager audio = AudioManager.Get();
        Press(KeyCode.Alpha2);
        // Volume starts at 0.3, so one step gives 0.3 + 0.1 = 0.4, and note7 plays at the new
        // volume.
        Assert.Equal(0.4f, audio.volume, 3);
        Assert.Equal(1, Count("sound note7 volume 0.4"));
        Press(KeyCode.Alpha1);
        Assert.Equal(0.3f, audio.volume, 3);
        Assert.Equal(1, Count("sound note7 volume 0.3"));

        // Clamped at 1 with the first note; a second press within 0.2 s does nothing.
        audio.volume = 0.95f;
        Engine.Press(KeyCode.Alpha2);
        Engine.Step(Program.Frame);
        Engine.Press(KeyCode.Alpha2);
        Program.Run(0.1f);
        Assert.Equal(1f, audio.volume);
        Assert.Equal(1, Count("sound note0 volume 1"));
    }

    [Fact]
    public void MovingObjectRepeatsMovesThroughItsMatrixUntilFrozen()
    {
        MovingObject mover = Find<MovingObject>("MovingObject");
        mover.ZX = -1;
        Press(KeyCode.W);
        AssertAt(mover.transform, 1, 1, 2);
        Press(KeyCode.D);
        Assert.True(mover.frozen);
        // A further roll leaves the frozen mover at (2,1,2).
        Press(KeyCode.D);
        AssertAt(mover.transform, 2, 1, 2);
    }

    [Fact]
    public void SocketCatchesTheMovingObjectOnce()
    {
        int triggers = 0;
        Find<Socket>("Socket").onTrigger.AddListener(() => triggers++);
        MovingObject mover = Find<MovingObject>("MovingObject");
        Press(KeyCode.W);
        // Caught on the first roll: frozen, Rigidbody removed, challenge0 played, pack held until
        // the next roll.
        Assert.True(mover.frozen && mover.GetComponent<Rigidbody>() == null);
        Assert.Equal(1, Count("sound challenge0 "));
        Assert.Equal(0, Count("sound pack"));
        Press(KeyCode.D);
        Assert.Equal(1, Count("sound pack"));
        Assert.Equal(1, triggers);
    }

    [Fact]
    public void LaserFiresOnChangesFromItsBaselineUntilStopped()
    {
        Reload();
        // With the moving object gone, the beam reaches the receiver from the start.
        UnityEngine.Object.Destroy(GameObject.Find("MovingObject"));
        Laser laser = Find<Laser>("Laser");
        int connects = 0, disconnects = 0;
        laser.onConnect.AddListener(() => connects++);
        laser.onDisconnect.AddListener(() => disconnects++);
        // The beam connected at the start is the baseline and fires nothing.
        Program.Run(3);
        Press(KeyCode.W, KeyCode.D, KeyCode.D);
        Assert.Equal((0, 1), (connects, disconnects));
        Press(KeyCode.A);
        Assert.Equal((1, 1), (connects, disconnects));
        laser.StopTriggering();
        Press(KeyCode.D);
        Assert.Equal((1, 1), (connects, disconnects));
    }

    [Fact]
    public void AndFiresOnlyWhenItsResultChanges()
    {
        And and = Find<And>("And");
        int on = 0, off = 0;
        and.onActivate.AddListener(() => on++);
        and.onDeactivate.AddListener(() => off++);
        and.SetInput1(true);
        and.SetInput2(true);
        and.SetInput2(true);
        Assert.Equal((1, 0), (on, off));
        and.SetInput1(false);
        // Only the first change to false fires onDeactivate.
        and.SetInput1(false);
        and.SetInput2(false);
        Assert.Equal((1, 1), (on, off));
    }

    [Fact]
    public void LaserGateOpensAtOnceAndClosesOnceThePlayerLeaves()
    {
        Gate gate = Find<Gate>("LaserGate");
        gate.Open();
        Assert.False(gate.lasers.activeSelf);
        Press(KeyCode.W, KeyCode.W, KeyCode.W);
        AssertAt(Player.transform, 0, 1, 3);
        gate.Close();
        Program.Run(1);
        Assert.False(gate.lasers.activeSelf);

        // Opened again before the player leaves, it stays open.
        gate.Open();
        Press(KeyCode.W, KeyCode.S);
        Assert.False(gate.lasers.activeSelf);
        gate.Close();
        // The gate closed with the player at (0,1,3) again after W and S; the lasers come back on
        // once this roll takes the player off.
        Press(KeyCode.W);
        Assert.True(gate.lasers.activeSelf);
    }

    [Fact]
    public void FenceGateLetsThePlayerPassOnlyWhenOpen()
    {
        FenceGate fence = Find<FenceGate>("FenceGate");
        Press(KeyCode.W);
        Assert.Equal(0f, fence.gate.position.y);
        fence.Close();
        Program.Run(1);
        Assert.Equal(1f, fence.gate.position.y);
        // The raised gate blocks this roll, so the player stays at (0,1,1).
        Press(KeyCode.W);
        AssertAt(Player.transform, 0, 1, 1);
        fence.Open();
        Program.Run(1);
        Press(KeyCode.W);
        AssertAt(Player.transform, 0, 1, 2);
    }

    [Fact]
    public void TriggerBoxEndsTheMusicOnce()
    {
        Press(KeyCode.W, KeyCode.W, KeyCode.W);
        Assert.Equal(0, Count("sound levelEnd"));
        // The fourth roll enters the trigger box; leaving and re-entering does not replay the
        // music.
        Press(KeyCode.W);
        Assert.Equal(1, Count("sound levelEnd"));
        Press(KeyCode.S, KeyCode.W);
        Assert.Equal(1, Count("sound levelEnd"));
        Assert.Equal(1, Count("sound end3 "));
        Assert.Equal(1, Count("sound end0 "));
    }

    [Fact]
    public void DecuberHidesTheCubeWithInputOffUntilItEnds()
    {
        Press(KeyCode.W, KeyCode.W, KeyCode.W, KeyCode.W);
        // The fifth W starts the decuber; input stays off through it, so the second W is ignored
        // and the player ends at (0,1,5).
        Engine.Press(KeyCode.W);
        Program.Run(0.5f);
        Assert.False(Player.enabled);
        Engine.Press(KeyCode.W);
        Program.Run(1);
        Assert.False(Player.enabled);
        Program.Run(1);
        Assert.True(Player.enabled);
        Assert.False(Player.cube.enabled);
        AssertAt(Player.transform, 0, 1, 5);
        Assert.Equal(1, PlayerPrefs.GetInt("Decubed"));
    }

    [Fact]
    public void ElevatorRisesFadesOutAndLoadsTheEndScreen()
    {
        int ends = 0;
        Find<Elevator>("Elevator").onEnd.AddListener(() => ends++);
        Image fader = Find<Image>("Fader");
        Press(KeyCode.W, KeyCode.W, KeyCode.W, KeyCode.W, KeyCode.W);
        Engine.Press(KeyCode.W);
        // At 0.7 s the player is above y 2 but onEnd has not fired; a second later it has, with
        // the fade complete and scene 1 active.
        Program.Run(0.7f);
        Assert.True(Player.transform.position.y > 2);
        Assert.Equal(1, Count("sound elevator "));
        Assert.Equal(0, ends);
        Program.Run(1);
        Assert.Equal(1, ends);
        Assert.Equal(1f, fader.color.a);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void EndScreenShowsWhetherTheCubeWasDecubed()
    {
        Press(KeyCode.W, KeyCode.W, KeyCode.W, KeyCode.W, KeyCode.W, KeyCode.W);
        Assert.Equal("decubed", Find<Image>("EndScreen").sprite.name);
        // A fresh load followed by a direct load of scene 1, skipping the decuber, shows the cubed
        // screen.
        Program.Load();
        SceneManager.LoadScene(1);
        Engine.Step(Program.Frame);
        Assert.Equal("cubed", Find<Image>("EndScreen").sprite.name);
    }
}

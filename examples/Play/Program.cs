// The example does the engine's part and no more. In place of the engine's scene files it builds
// the level (build index 0) and the end screen (build index 1), wiring their events as the scenes'
// inspector would, and gives the AudioManager prefab to Resources.Load. Then each typed key
// (w a s d r 1 2) is held for one frame, frames are stepped until the longest sequence has ended,
// and one line tells what the game shows. Clips and sprites are blank placeholders with names.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every method acts on Engine's shared static state, so Load must run once before Press or State,
/// and State expects the objects named Fence, Lasers and EndScreen that Level and EndScreen make.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each step advances Time by this amount, so KeySeconds / Frame gives about 300 steps for each
    /// key.
    /// </summary>
    public const float Frame = 1 / 60f;
    // Long enough for a fall off the grid and the reload after it, the decuber's arms or the
    // elevator's fade.
    public const float KeySeconds = 5f;

    /// <summary>
    /// Keys are looked up after lowercasing, so W and w both move; any other character read, such
    /// as a newline or a space, is skipped without a frame.
    /// </summary>
    private static readonly Dictionary<char, KeyCode> keys = new Dictionary<char, KeyCode>
    {
        ['w'] = KeyCode.W, ['a'] = KeyCode.A, ['s'] = KeyCode.S, ['d'] = KeyCode.D, ['r'] = KeyCode.R, ['1'] = KeyCode.Alpha1, ['2'] = KeyCode.Alpha2
    };

    public static void Main()
    {
        // State reads PlayerController.singleton and the level's objects, so the level has to be
        // built before the first line is printed.
        Load();
        Console.WriteLine(State());
        int c;
        // Console.Read gives one character at a time and -1 at the end of input, so piping "wd"
        // then a newline presses W, then D, and stops.
        while ((c = Console.Read()) != -1)
            if (keys.TryGetValue(char.ToLowerInvariant((char)c), out KeyCode key))
            {
                Press(key);
                Console.WriteLine($"{(char)c}: {State()}");
            }
    }

    // Loads the level and steps frames until it is ready, for as long as a key's frames at most.
    public static void Load()
    {
        // A scene's place in this list is its build index: LoadScene(0) runs Level and
        // LoadScene(1) runs EndScreen.
        Engine.scenes = new List<Action> { Level, EndScreen };
        AudioManagerPrefab();
        SceneManager.LoadScene(0);
        // This first step builds the scene only at its end and calls Awake there; Start runs in
        // the step after.
        Engine.Step(Frame);
        // Stops as soon as the player reports ready; if that never happens, it gives up after
        // KeySeconds and play goes on anyway.
        for (float t = 0; t < KeySeconds && !PlayerController.singleton.isLvlReady; t += Frame)
            Engine.Step(Frame);
    }

    public static void Press(KeyCode key)
    {
        // Engine clears the held keys at the end of each step, so only the first of the frames
        // that Run steps sees the key; the rest give the move and anything it sets off time to
        // end.
        Engine.Press(key);
        Run(KeySeconds);
    }

    public static void Run(float seconds)
    {
        // Summing the float t makes the count of steps about seconds / Frame, so about 300 for 5
        // s.
        for (float t = 0; t < seconds; t += Frame)
            Engine.Step(Frame);
    }

    public static string State()
    {
        // On the end screen the only state is the sprite's name, decubed or cubed, as
        // EndScreenImageLoader chose it.
        if (SceneManager.GetActiveScene().buildIndex == 1)
            return "scene 1, end screen: " + GameObject.Find("EndScreen").GetComponent<Image>().sprite.name;
        PlayerController player = PlayerController.singleton;
        Vector3 p = player.transform.position;
        // The fence starts at y = 1 inside its gate, so below 0.5 means it has gone down; Find
        // returns only active objects, so lasers that are deactivated or destroyed turn the bool
        // false and read as off.
        bool fenceDown = GameObject.Find("Fence").transform.position.y < 0.5f, lasersOn = GameObject.Find("Lasers");
        return $"scene 0, player at ({Round(p.x)}, {Round(p.y)}, {Round(p.z)}), cube {(player.cube.enabled ? "shown" : "hidden")}, "
            + $"fence {(fenceDown ? "open" : "closed")}, lasers {(lasersOn ? "on" : "off")}";
    }

    /// <summary>
    /// Adding 0d turns a negative zero into 0, so a position of -0.3 prints as 0 and not as -0.
    /// </summary>
    private static double Round(float v) => Math.Round(v) + 0d;

    private static void AudioManagerPrefab()
    {
        AudioManager audio = Engine.Prefab("Audio/AudioManager").AddComponent<AudioManager>();
        // Clip names run from the prefix plus 0 upward, such as note0 to note7; the pack prefixes
        // end in a hyphen, giving pack1-0 to pack1-2.
        audio.notesList = Clips("note", 8);
        audio.notesEndList = Clips("end", 4);
        audio.challengeClips = Clips("challenge", 2);
        audio.notesPack1 = Clips("pack1-", 3);
        audio.notesPack2 = Clips("pack2-", 3);
        audio.notesPack3 = Clips("pack3-", 3);
        audio.notesPack4 = Clips("pack4-", 3);
        audio.packsSelected = new List<int>();
        audio.levelEndClip = new AudioClip { name = "levelEnd" };
        audio.elevatorClip = new AudioClip { name = "elevator" };
    }

    private static List<AudioClip> Clips(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => new AudioClip { name = name + i }).ToList();
    }

    /// <summary>
    /// Parenting comes first because SetParent keeps the world pose; the localPosition set after it
    /// is then relative to the parent.
    /// </summary>
    private static GameObject Make(string name, Vector3 localPosition, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static GameObject Box(string name, Vector3 localPosition, string layer, Transform parent = null)
    {
        GameObject go = Make(name, localPosition, parent);
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<BoxCollider>();
        go.AddComponent<Renderer>();
        return go;
    }

    /// <summary>
    /// Sums one bit per layer, so Mask("Object", "Player") sets the bits at both layers' indexes.
    /// </summary>
    private static int Mask(params string[] layers) => layers.Sum(layer => 1 << LayerMask.NameToLayer(layer));

    // x grows with D, z with W.
    private static void Level()
    {
        // Ground tiles fill x 0 to 2 and z 0 to 5 at y = 0; everything that stands on the grid
        // sits at y = 1.
        for (int x = 0; x <= 2; x++)
            for (int z = 0; z <= 5; z++)
                Box("Ground", new Vector3(x, 0, z), "Ground");
        // The wall at (1, 1, 0) is one step in the D direction from the player's start at (0, 1,
        // 0).
        Box("Wall", new Vector3(1, 1, 0), "Wall");

        GameObject playerObject = Box("Player", new Vector3(0, 1, 0), "Player");
        PlayerController player = playerObject.AddComponent<PlayerController>();
        player.groundMask = Mask("Ground");
        player.wallMask = Mask("Wall");
        // The player's own renderer; State reports the cube as shown or hidden from its enabled
        // flag.
        player.cube = playerObject.GetComponent<Renderer>();
        playerObject.AddComponent<BounceOnStart>();

        GameObject fader = Make("Fader", Vector3.zero);
        fader.AddComponent<Image>();
        fader.AddComponent<Fader>();

        // The moving object is on the Object layer, which both the socket's and the laser's masks
        // include, and its Rigidbody is advanced by Engine.Step before any script each frame.
        GameObject movingObject = Box("MovingObject", new Vector3(2, 1, 1), "Object");
        movingObject.AddComponent<Rigidbody>();
        MovingObject mover = movingObject.AddComponent<MovingObject>();
        mover.XX = mover.ZZ = 1;
        mover.freezeColor = new Color(0, 0, 1);

        Socket socket = Make("Socket", new Vector3(2, 0.5f, 2)).AddComponent<Socket>();
        socket.top = Make("Top", Vector3.up, socket.transform).AddComponent<Renderer>().transform;
        socket.bottom = Make("Bottom", Vector3.zero, socket.transform).AddComponent<Renderer>().transform;
        socket.objectMask = Mask("Object");

        Laser laser = Make("Laser", new Vector3(1, 1, 1)).AddComponent<Laser>();
        // A turn of 90 degrees about y points the laser's forward from +z to +x, so its line from
        // (1, 1, 1) passes the moving object at (2, 1, 1) on the way to the receiver at (4, 1, 1),
        // beyond the grid's edge.
        laser.transform.localRotation = Quaternion.Euler(Vector3.up * 90);
        laser.hitMask = Mask("Object", "Player");
        Box("LaserReceiver", new Vector3(4, 1, 1), "Object").tag = "LaserReceiver";

        // Both gates stand in column x = 0, at z = 2 and z = 3, between the player's start and the
        // trigger box and decuber further along.
        FenceGate fenceGate = Make("FenceGate", new Vector3(0, 1, 2)).AddComponent<FenceGate>();
        fenceGate.gate = Box("Fence", Vector3.zero, "Wall", fenceGate.transform).transform;
        fenceGate.animationDuration = 0.5f;
        fenceGate.gear1 = Make("Gear1", Vector3.left / 2, fenceGate.transform).transform;
        fenceGate.gear2 = Make("Gear2", Vector3.right / 2, fenceGate.transform).transform;

        Gate gate = Make("LaserGate", new Vector3(0, 1, 3)).AddComponent<Gate>();
        gate.lasers = Box("Lasers", Vector3.zero, "Wall", gate.transform);
        gate.hitboxSize = Vector3.one * 0.9f;

        // Only the socket sets input 1, and only to true; input 2 follows the laser connecting and
        // disconnecting. Every activation opens both gates and every deactivation closes both.
        And and = Make("And", Vector3.zero).AddComponent<And>();
        socket.onTrigger.AddListener(() => and.SetInput1(true));
        laser.onConnect.AddListener(() => and.SetInput2(true));
        laser.onDisconnect.AddListener(() => and.SetInput2(false));
        and.onActivate.AddListener(fenceGate.Open);
        and.onActivate.AddListener(gate.Open);
        and.onDeactivate.AddListener(fenceGate.Close);
        and.onDeactivate.AddListener(gate.Close);

        Make("TriggerBox", new Vector3(0, 1, 4)).AddComponent<TriggerBox>().transform.localScale = Vector3.one * 0.8f;

        Decuber decuber = Make("Decuber", new Vector3(0, 1, 5)).AddComponent<Decuber>();
        decuber.appearAnimationDuration = 0.3f;
        decuber.extendAnimationDuration = 0.3f;
        decuber.decubeAnimationDuration = 0.5f;
        decuber.decubers = new[] { DecuberPart(decuber.transform, -1), DecuberPart(decuber.transform, 1) };

        // The elevator is one more Ground tile at z = 6, just past the grid; its hitbox offset of
        // one unit up matches the y = 1 where the player stands.
        Elevator elevator = Box("Elevator", new Vector3(0, 0, 6), "Ground").AddComponent<Elevator>();
        elevator.hitboxOffset = Vector3.up;
        elevator.hitboxSize = Vector3.one * 0.8f;
        elevator.playerLayer = Mask("Player");
        elevator.maxHeight = 3;
        elevator.animationDuration = 1;
        elevator.onEnd.AddListener(laser.StopTriggering);
    }

    // Hidden under the tile until the decuber raises it; the extension slides in from half a unit.
    private static DecuberPart DecuberPart(Transform decuber, float side)
    {
        // Sides -1 and 1 put the two parts half a unit to either side of the decuber's centre and
        // two units below it.
        DecuberPart part = Make("DecuberPart", new Vector3(side / 2, -2, 0), decuber).AddComponent<DecuberPart>();
        part.gear = Make("Gear", Vector3.zero, part.transform).transform;
        part.extension = Make("Extension", Vector3.right / 2, part.transform).transform;
        return part;
    }

    /// <summary>
    /// The sprites' names, decubed and cubed, are what State prints for this scene.
    /// </summary>
    private static void EndScreen()
    {
        GameObject screen = Make("EndScreen", Vector3.zero);
        screen.AddComponent<Image>();
        EndScreenImageLoader loader = screen.AddComponent<EndScreenImageLoader>();
        loader.decubed = new Sprite { name = "decubed" };
        loader.cubed = new Sprite { name = "cubed" };
    }
}

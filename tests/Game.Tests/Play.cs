// Runs the real scenes built by host/Scenes.cs, frame by frame, as the start does.
using StandIn;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // Starts over with the seed on the title scene, as the program does.
    public static void Title(int seed = 1)
    {
        Program.Start(seed);
    }

    // The game scene, built and run for its first frames; the blocks round the player are built.
    public static GameManager Game(int seed = 1)
    {
        Program.Start(seed);
        Driver.Load(2);
        Driver.Step(5);
        return GameManager.singleton;
    }

    public static Player Player
    {
        get { return GameManager.singleton.player[0]; }
    }

    // Holds the key for the frames, then lets it go.
    public static void Hold(KeyCode key, int frames)
    {
        Driver.Key(key, true);
        Driver.Step(frames);
        Driver.Key(key, false);
    }

    // A zombie brought in as Player's waves bring one: awake at the position.
    public static Zombie Zombie(Vector3 position)
    {
        Zombie z = Object.Instantiate(GameManager.singleton.zombie, position, Quaternion.Euler(Vector3.zero)).GetComponent<Zombie>();
        z.New();
        z.enabled = true;
        return z;
    }

    // No script threw in a message or coroutine.
    public static void NoErrors()
    {
        Assert.Empty(Driver.Errors);
    }
}

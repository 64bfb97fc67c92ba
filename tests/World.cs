using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A reset world with a save folder of its own.</summary>
static class World
{
    public static void Reset()
    {
        Host.Reset();
        TimeManager.timeState = TimeState.Play;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }
}

using System;
using UnityEngine;

// The stand-in engine is one static world, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a new, empty world.
/// </summary>
public abstract class WorldTest : IDisposable
{
    protected WorldTest()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
    }
}

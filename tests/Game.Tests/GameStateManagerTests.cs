/*
 * Tests the deferred phase changes of GameStateManager through a subclass that logs each close,
 * init and update call with its phase. A requested phase is only stored and takes effect on the
 * next engine step, which closes the current phase (-1 before the first change), initialises the
 * new one and then updates it, in that order. The tests cover the init flag, a redirect requested
 * from inside FrInit, and several requests made within one frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameStateManagerTests
{
    private class Phases : GameStateManager
    {
        public readonly List<string> Log = new List<string>();
        /// <summary>
        /// -1 means no redirect; any other value makes the next FrInit request that phase, once.
        /// </summary>
        public int Redirect = -1;

        protected override void FrInit(int phase)
        {
            Log.Add("init " + phase);
            if (Redirect >= 0) { FrGoToPhase(Redirect); Redirect = -1; }
        }

        protected override void FrClose(int phase) { Log.Add("close " + phase); }

        protected override void FrUpdate(int phase) { Log.Add("update " + phase); }

        public override void FrFree() { }
    }

    private static Phases Make()
    {
        // Reset first, so the steps below start from a fresh engine loop.
        EngineLoop.Reset();
        return new GameObject("figure").AddComponent<Phases>();
    }

    [Fact]
    public void ChangeAppliesOnTheNextUpdate()
    {
        Phases p = Make();
        p.FrGoToPhase(1);
        // The request is only stored: the current phase stays -1 until the next step.
        Assert.Equal(-1, p.FrGetCurrentPhase());
        EngineLoop.Step(0.02f);
        Assert.Equal(new[] { "close -1", "init 1", "update 1" }, p.Log);
        // FrIsInitPhase is true only for the step that made the change and false on the step after
        // it.
        Assert.True(p.FrIsInitPhase());
        EngineLoop.Step(0.02f);
        Assert.False(p.FrIsInitPhase());
        Assert.Equal(-1, p.FrGetPreviousPhase());
    }

    [Fact]
    public void InitAskingForAnotherPhaseSkipsThatFramesUpdate()
    {
        Phases p = Make();
        p.Redirect = 5;
        p.FrGoToPhase(1);
        EngineLoop.Step(0.02f);
        // When FrInit asks for another phase, that step ends without an update; the redirect is
        // applied on the following step, which makes 1 the previous phase.
        Assert.Equal(new[] { "close -1", "init 1" }, p.Log);
        EngineLoop.Step(0.02f);
        Assert.Equal(new[] { "close -1", "init 1", "close 1", "init 5", "update 5" }, p.Log);
        Assert.Equal(1, p.FrGetPreviousPhase());
    }

    [Fact]
    public void OnlyTheLastRequestInAFrameApplies()
    {
        Phases p = Make();
        p.FrGoToPhase(2);
        // The second request replaces the first; with its three flags set, the change logs neither
        // close nor init and leaves the previous phase at -1.
        p.FrGoToPhase(3, true, true, true);
        EngineLoop.Step(0.02f);
        Assert.Equal(new[] { "update 3" }, p.Log);
        Assert.Equal(-1, p.FrGetPreviousPhase());
        Assert.Equal(3, p.FrGetCurrentPhase());
    }
}

/*
 * Checks the event hub returned by Hubs. FireEvent queues an event whose callbacks run on later
 * frames, one event at a time and one callback at a time. FireEventNow runs callbacks at once.
 * Each call returns a PR_Wait that completes only after its callbacks' own waits are done.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FieldEventsTests : World
{
    [Fact]
    public void QueuedEventsRunOneAtATimeInOrderWhileFireEventNowRunsAtOnce()
    {
        var (me, _) = Hubs();
        var trace = new List<string>();
        PR_Wait slow = null;
        // This callback returns a wait that is finished by hand later, so everything queued behind
        // it is held up until then.
        me.RegisterEvent(GameEvent.DRAW_CARD, (m, a) => { trace.Add("draw"); return slow = new PR_Wait(); });
        me.RegisterEvent(GameEvent.DRAW_CARD, (m, a) => { trace.Add("draw 2"); return PR_Wait.Instant; });
        me.RegisterEvent(GameEvent.END_TURN, (m, a) => { trace.Add("end " + a); return PR_Wait.Instant; });

        var first = me.FireEvent(GameEvent.DRAW_CARD);
        var second = me.FireEvent(GameEvent.END_TURN, 1);
        // Nothing runs at fire time; queued events wait for frames.
        Assert.Empty(trace);
        Frames(3);
        Assert.Equal(new[] { "draw" }, trace);

        // FireEventNow runs even while the queue is stalled, passing 2 straight to the END_TURN
        // callback.
        me.FireEventNow(GameEvent.END_TURN, 2);
        Assert.Equal(new[] { "draw", "end 2" }, trace);
        Frames(5);
        Assert.False(first.IsDone());
        // While the first draw callback's wait is open, the second draw callback and the queued
        // END_TURN both stay blocked.
        Assert.Equal(2, trace.Count);

        slow.Done();
        Frames(5);
        // Once the wait is done, the rest of DRAW_CARD runs, then the queued END_TURN with its
        // argument 1.
        Assert.Equal(new[] { "draw", "end 2", "draw 2", "end 1" }, trace);
        Assert.True(first.IsDone() && second.IsDone());
        Assert.Equal(new[] { GameEvent.DRAW_CARD, GameEvent.END_TURN }, me.log);
    }

    [Fact]
    public void WaitsCompleteWithNoListenerAndRemovedCallbacksNoLongerRun()
    {
        var (me, _) = Hubs();
        int calls = 0;
        System.Func<GameMatch, object, PR_Wait> count = (m, a) => { calls++; return PR_Wait.Instant; };
        me.RegisterEvent(GameEvent.BEGIN_TURN, count);
        me.RegisterEvent(GameEvent.BEGIN_TURN, count);
        me.RegisterEvent(GameEvent.END_TURN, count);
        // The same delegate registered twice for BEGIN_TURN is called only once.
        var begun = me.FireEventNow(GameEvent.BEGIN_TURN);
        Frames(1);
        Assert.True(begun.IsDone());
        Assert.Equal(1, calls);

        // One unregister removes the delegate from every event it was registered for, END_TURN
        // included.
        me.UnRegisterEvent(count);
        var unheard = me.FireEvent(GameEvent.END_TURN);
        Frames(2);
        // An event with no callbacks left still completes its wait.
        Assert.True(unheard.IsDone());
        Assert.Equal(1, calls);
    }

    [Fact]
    public void ACallbackThatUnregistersItselfSkipsNoOtherAndOneRegisteredWhileFiringRuns()
    {
        var (me, _) = Hubs();
        var trace = new List<string>();
        System.Func<GameMatch, object, PR_Wait> once = null;
        once = (m, a) => { trace.Add("once"); me.UnRegisterEvent(once); return PR_Wait.Instant; };
        me.RegisterEvent(GameEvent.CHARACTER_DESTROYED, once);
        me.RegisterEvent(GameEvent.CHARACTER_DESTROYED, (m, a) =>
        {
            trace.Add("next");
            me.RegisterEvent(GameEvent.CHARACTER_DESTROYED, (m2, a2) => { trace.Add("late"); return PR_Wait.Instant; });
            return PR_Wait.Instant;
        });
        // The self-removing callback does not make the next one get skipped, and a callback added
        // during firing runs in the same pass.
        me.FireEventNow(GameEvent.CHARACTER_DESTROYED);
        Frames(3);
        Assert.Equal(new[] { "once", "next", "late" }, trace);
    }
}

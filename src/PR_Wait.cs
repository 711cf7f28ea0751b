/*
 * Coroutine waits that hold a yielding coroutine until Done is called. They take an optional
 * callback and, in the generic form, carry a result value.
 */
using UnityEngine;

public class PR_Wait : CustomYieldInstruction
{
    /// <summary>
    /// A shared wait that is already done, for calls with nothing to animate.
    /// </summary>
    public static PR_Wait Instant = new PR_Wait(){ actionDone = true};
    private bool actionDone;
    private System.Action callback = null;
    public override bool keepWaiting
    {
        get
        {
            return !actionDone;
        }
    }

    /// <summary>
    /// Only one callback is kept, and a later call replaces the earlier one. Done runs it at once.
    /// </summary>
    public PR_Wait SetOnDone(System.Action callback)
    {
        this.callback = callback;
        return this;
    }

    public PR_Wait Done()
    {
        actionDone = true;
        if (callback != null) callback();
        return this;
    }

    public bool IsDone()
    {
        return actionDone;
    }
}

public class PR_Wait<T> : CustomYieldInstruction
{
    private bool actionDone;
    private T returnValue;
    private System.Action<T> callback;

    public override bool keepWaiting
    {
        get
        {
            return !actionDone;
        }
    }

    public PR_Wait<T> Done(T retValue)
    {
        // The value is stored before the flag and the callback, so both see it.
        returnValue = retValue;
        actionDone = true;
        if (callback != null) callback(returnValue);
        return this;
    }

    public T GetReturn()
    {
        return returnValue;
    }

    public void SetReturn(T value)
    {
        returnValue = value;
    }
}

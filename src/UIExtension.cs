/*
 * Provides null-tolerant invoke helpers for delegates and UnityEvents, and a singleton
 * MonoBehaviour that runs delayed callbacks as coroutines. Each static Invoke overload first
 * ensures the singleton exists, then starts a coroutine that waits for a number of seconds, a
 * yield instruction or another coroutine. After the wait, the action is called through
 * EventHelper, so a null action is skipped. All these coroutines run on the one instance, so they
 * stop if its GameObject is deactivated or destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

/// <summary>
/// Each overload calls its target only when the delegate or event is non-null; the arguments are
/// passed through unchecked.
/// </summary>
public static class EventHelper
{
    public static void SafeCall(System.Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void SafeCall<T>(System.Action<T> action, T param)
    {
        if (action != null)
        {
            action(param);
        }
    }

    public static void SafeCall(UnityEvent action)
    {
        if (action != null)
        {
            action.Invoke();
        }
    }

    public static void SafeCall<T>(UnityEvent<T> action, T param)
    {
        if (action != null)
        {
            action.Invoke(param);
        }
    }

    public static void SafeCall<T1,T2>(System.Action<T1,T2> action, T1 param1, T2 param2)
    {
        if (action != null)
        {
            action(param1, param2);
        }
    }

    /// <summary>
    /// This is the one extension method among them, so it can also be written as action.SafeCall().
    /// </summary>
    public static void SafeCall(this UnityAction action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void SafeCall<T>(UnityAction<T> action, T param)
    {
        if (action != null)
        {
            action(param);
        }
    }
}


public class InvokeHelper : MonoSingleton<InvokeHelper>
{
    public static void Invoke(System.Action action, float time)
    {
        // Ensures an instance exists before Instance is asked to host the coroutine.
        if (!HasInstance)
        {
            CreateInstance(true);
        }

        Instance.StartCoroutine(Instance.InvokeCoroutine(action, time));
    }

    public static void Invoke<T>(System.Action<T> action, T arg, float time)
    {
        if (!HasInstance)
        {
            CreateInstance(true);
        }

        Instance.StartCoroutine(Instance.InvokeCoroutine(action, arg, time));
    }

    public static void Invoke(System.Action action, YieldInstruction time)
    {
        if (!HasInstance)
        {
            CreateInstance(true);
        }

        Instance.StartCoroutine(Instance.InvokeCoroutine(action, time));
    }

    public static void Invoke(System.Action action, CustomYieldInstruction time)
    {
        if (!HasInstance)
        {
            CreateInstance(true);
        }

        Instance.StartCoroutine(Instance.InvokeCoroutine(action, time));
    }

    public static void Invoke<T>(System.Action<T> action, T arg, YieldInstruction time)
    {
        if (!HasInstance)
        {
            CreateInstance(true);
        }

        Instance.StartCoroutine(Instance.InvokeCoroutine(action, arg, time));
    }

    public static void Invoke<T>(System.Action<T> action, T arg, CustomYieldInstruction time)
    {
        if (!HasInstance)
        {
            CreateInstance(true);
        }

        Instance.StartCoroutine(Instance.InvokeCoroutine(action, arg, time));
    }

    public static void Invoke(System.Action action, IEnumerator coroutine)
    {
        if (!HasInstance)
        {
            CreateInstance(true);
        }

        Instance.StartCoroutine(Instance.InvokeCoroutine(action, coroutine));
    }

    public static void Invoke<T>(System.Action<T> action, T arg, IEnumerator coroutine)
    {
        if (!HasInstance)
        {
            CreateInstance(true);
        }

        Instance.StartCoroutine(Instance.InvokeCoroutine(action, arg, coroutine));
    }

    /// <summary>
    /// Runs a bare coroutine on the shared instance with no callback, so code without a
    /// MonoBehaviour can start coroutines.
    /// </summary>
    public static void Invoke(IEnumerator coroutine)
    {
        if (!HasInstance)
        {
            CreateInstance(true);
        }

        Instance.StartCoroutine(coroutine);
    }
    
    protected IEnumerator InvokeCoroutine(System.Action action, float time)
    {
        // WaitForSeconds counts scaled time, so with a time scale of zero the action never runs.
        yield return new WaitForSeconds(time);

        EventHelper.SafeCall(action);
    }

    protected IEnumerator InvokeCoroutine(System.Action action, YieldInstruction time)
    {
        // Any YieldInstruction works here, e.g. WaitForEndOfFrame or the handle of another running
        // coroutine.
        yield return time;

        EventHelper.SafeCall(action);
    }

    protected IEnumerator InvokeCoroutine(System.Action action, CustomYieldInstruction time)
    {
        // A CustomYieldInstruction such as WaitWhile is polled every frame until its keepWaiting
        // turns false.
        yield return time;

        EventHelper.SafeCall(action);
    }

    protected IEnumerator InvokeCoroutine<T>(System.Action<T> action, T arg, float time)
    {
        yield return new WaitForSeconds(time);

        EventHelper.SafeCall<T>(action, arg);
    }

    protected IEnumerator InvokeCoroutine<T>(System.Action<T> action, T arg, YieldInstruction time)
    {
        yield return time;

        EventHelper.SafeCall<T>(action, arg);
    }

    protected IEnumerator InvokeCoroutine<T>(System.Action<T> action, T arg, CustomYieldInstruction time)
    {
        yield return time;

        EventHelper.SafeCall<T>(action, arg);
    }

    protected IEnumerator InvokeCoroutine(System.Action action, IEnumerator coroutine)
    {
        // The nested coroutine is started on this instance and waited on until it finishes before
        // the action runs.
        yield return StartCoroutine(coroutine);

        EventHelper.SafeCall(action);
    }

    protected IEnumerator InvokeCoroutine<T>(System.Action<T> action, T arg, IEnumerator coroutine)
    {
        yield return StartCoroutine(coroutine);

        EventHelper.SafeCall<T>(action, arg);
    }
}

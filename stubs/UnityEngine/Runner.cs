// The Unity stand-in's player loop (the stand-in's own class, not a Unity API): host/ and tests drive frames with it.
// A frame: Time advances; FixedUpdate steps; Start for new behaviours; Update; invokes and coroutines resume; Updated
// (tweens; first the actions NextFrame queued); LateUpdate; end-of-frame waits; objects destroyed this frame go away; a scene load asked for runs.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Runner
    {
        public static event Action Updated;
        public static event Action Resetting;

        private static readonly List<Action> s_NextFrame = new List<Action>();

        // Raised for each exception a script message threw (it is logged through Debug.LogException too, as Unity does).
        public static event Action<Exception> ExceptionThrown;

        public static bool InFrame
        {
            get { return World.InFrame; }
        }

        // Runs the action in the Updated step of the next frame (libraries answer their callbacks so); Reset drops it.
        public static void NextFrame(Action action)
        {
            s_NextFrame.Add(action);
        }

        internal static void RaiseException(Exception e)
        {
            try
            {
                Debug.LogException(e);
            }
            catch (Exception)
            {
                Console.Error.WriteLine(e);
            }
            Action<Exception> h = ExceptionThrown;
            if (h != null)
            {
                h(e);
            }
        }

        public static void Frame(float deltaTime = 1f / 30f)
        {
            if (World.InFrame)
            {
                throw new InvalidOperationException("Runner.Frame called from inside a frame.");
            }
            if (deltaTime < 0f)
            {
                deltaTime = 0f;
            }
            World.InFrame = true;
            World.Phase = World.PhaseUpdate;
            try
            {
                float unscaled = deltaTime;
                float scaledDelta = unscaled * Time.s_TimeScale;
                Time.s_FrameCount++;
                Time.s_UnscaledDeltaTime = unscaled;
                Time.s_UnscaledTime += unscaled;
                Time.s_Realtime += unscaled;
                Time.s_DeltaTime = scaledDelta;
                Time.s_Time += scaledDelta;
                Time.s_SmoothDeltaTime = Time.s_SmoothDeltaTime <= 0f ? scaledDelta : Time.s_SmoothDeltaTime * 0.8f + scaledDelta * 0.2f;

                SceneManager.RunPendingLoads();
                Lifecycle.RunStarts();

                if (Time.s_TimeScale > 0f)
                {
                    int steps = 0;
                    while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time && steps++ < 50)
                    {
                        Time.s_FixedTime += Time.s_FixedDeltaTime;
                        Time.s_InFixedStep = true;
                        try
                        {
                            Lifecycle.RunUpdates("FixedUpdate");
                        }
                        finally
                        {
                            Time.s_InFixedStep = false;
                        }
                    }
                    if (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time)
                    {
                        Time.s_FixedTime = Time.s_Time;
                    }
                }

                Lifecycle.RunUpdates("Update");
                Coroutines.TickOperations();
                Invokes.Tick();
                Coroutines.Tick();

                RunNextFrameActions();
                Action updated = Updated;
                if (updated != null)
                {
                    foreach (Action a in updated.GetInvocationList())
                    {
                        try
                        {
                            ((Action)a)();
                        }
                        catch (Exception e)
                        {
                            RaiseException(e);
                        }
                    }
                }

                Lifecycle.RunUpdates("LateUpdate");
                World.Phase = World.PhaseEndOfFrame;
                Coroutines.EndOfFrame();
                World.ProcessDestroys();
                PlayerPrefs.Flush();
            }
            finally
            {
                World.Phase = World.PhaseNone;
                World.InFrame = false;
            }
        }

        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            if (deltaTime <= 0f)
            {
                deltaTime = 1f / 30f;
            }
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        // Runs frames until done() answers true (checked before each frame); false when maxSeconds of game time passed first.
        public static bool RunUntil(Func<bool> done, float maxSeconds = 30f)
        {
            float dt = 1f / 30f;
            float elapsed = 0f;
            while (!done())
            {
                if (elapsed >= maxSeconds)
                {
                    return false;
                }
                Frame(dt);
                elapsed += dt;
            }
            return true;
        }

        // Tells every script the application lost or regained focus / was paused (OnApplicationFocus / OnApplicationPause).
        public static void SendApplicationPause(bool paused)
        {
            Lifecycle.Broadcast("OnApplicationPause", paused, true);
        }

        public static void SendApplicationFocus(bool focused)
        {
            Lifecycle.Broadcast("OnApplicationFocus", focused, true);
        }

        public static void SendApplicationQuit()
        {
            Lifecycle.Broadcast("OnApplicationQuit", null, false);
        }

        private static void RunNextFrameActions()
        {
            if (s_NextFrame.Count == 0)
            {
                return;
            }
            Action[] due = s_NextFrame.ToArray();
            s_NextFrame.Clear();
            foreach (Action a in due)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Destroys every object and scene, resets Time, and lets the libraries clear their state (Resetting).
        public static void Reset()
        {
            World.InFrame = false;
            World.Phase = World.PhaseNone;
            World.Clear();
            SceneManager.ResetScenes();
            Time.ResetClock();
            s_NextFrame.Clear();
            SocialPlatforms.Local.Forget();
            SocialPlatforms.ActivePlatform.Instance = null;
            Action h = Resetting;
            if (h != null)
            {
                foreach (Action a in h.GetInvocationList())
                {
                    try
                    {
                        ((Action)a)();
                    }
                    catch (Exception e)
                    {
                        RaiseException(e);
                    }
                }
            }
        }
    }
}

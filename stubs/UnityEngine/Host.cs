// The host's part of the Unity engine, not a Unity API: resets the scene, makes prefab assets and runs frames of 0.02 s.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public const float Step = 0.02f;
        internal static double now;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>What scripts threw during frames and messages; the engine logs these and goes on.</summary>
        public static IReadOnlyList<Exception> Exceptions { get { return exceptions; } }

        /// <summary>Empties the scene, the prefs, the clock, the network and the input, as a fresh start of the game.</summary>
        public static void Reset()
        {
            Networking.NetworkManager.ResetAll();
            Scene.Clear();
            coroutines.Clear();
            exceptions.Clear();
            PlayerPrefs.DeleteAll();
            SceneManagement.SceneManager.loaded = "";
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Reset();
            Time.frameCount = 0;
            Time.deltaTime = 0;
            now = 0;
            Random.InitState(0);
        }

        /// <summary>A GameObject that is an asset, as a prefab is: not in the scene, so its scripts don't run until it is instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { isAsset = true };
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Frame();
        }

        /// <summary>
        /// One frame: Start for scripts not yet started, FixedUpdate, rigidbodies move, Update, due Invokes and
        /// coroutines, then due destroys.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            now = Time.frameCount * (double)Step;
            Time.deltaTime = Step;
            foreach (MonoBehaviour mb in Live())
                if (!mb.started) { mb.started = true; Scene.Send(mb, "Start"); }
            foreach (MonoBehaviour mb in Live()) if (mb.started && Alive(mb)) Scene.Send(mb, "FixedUpdate");
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Step(Step);
            foreach (MonoBehaviour mb in Live()) if (mb.started && Alive(mb)) Scene.Send(mb, "Update");
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
                foreach (MonoBehaviour.InvokeCall call in mb.invokes.ToList())
                {
                    for (int n = 0; call.due <= now + 1e-9 && n < 100 && !mb.destroyed; n++)
                    {
                        if (call.rate > 0) call.due += call.rate; else mb.invokes.Remove(call);
                        Scene.Send(mb, call.method);
                        if (call.rate <= 0) break;
                    }
                }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.ready()) co.Step();
                if (co.finished) coroutines.Remove(co);
            }
            foreach (KeyValuePair<Object, double> due in Scene.pendingDestroys.ToList())
                if (due.Value <= now + 1e-9) { Scene.pendingDestroys.Remove(due); Scene.DestroyNow(due.Key); }
        }

        static IEnumerable<MonoBehaviour> Live() { return Object.FindObjectsOfType<MonoBehaviour>().Where(mb => mb.awoken && mb.enabled).ToList(); }
        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }
    }
}

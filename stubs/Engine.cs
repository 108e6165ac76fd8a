// Stand-in for Unity's player loop, coroutines and Time (a frame loop that the start and the tests drive): not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        // One frame is always 1/60 s of real time.
        internal const float FrameSeconds = 1f / 60f;
        internal static double scaledTime;
        internal static double realTime;
        static float scale = 1f;

        public static float deltaTime => FrameSeconds * scale;

        public static float time => (float)scaledTime;

        internal static float unscaledTime => (float)realTime;

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0f, value);
        }

        internal static void Reset()
        {
            scaledTime = 0;
            realTime = 0;
            scale = 1f;
        }
    }

    public class YieldInstruction
    {
    }

    // Waits in scaled game time (Time.timeScale).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        // The routine and the enumerators it yielded, innermost on top.
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool finished;
        internal int resumeFrame;
        internal double resumeTime = double.NegativeInfinity;
        internal Coroutine waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, double time)> destroyQueue = new List<(Object target, double time)>();
        static int frame;

        internal static bool InFrame { get; private set; }

        // Runs one frame: input, time, Start, Update, coroutines, LateUpdate, destroys, a pending scene load.
        public static void Frame()
        {
            // The frame counts first: a coroutine started by an input event waits for the next frame.
            frame++;
            UnityEngine.InputSystem.StandInKeyboard.NextFrame();
            Input.NextFrame();
            InFrame = true;
            try
            {
                Time.realTime += Time.FrameSeconds;
                Time.scaledTime += Time.deltaTime;
                RunStarts();
                foreach (Behaviour behaviour in behaviours.ToArray())
                {
                    if (behaviour.started && behaviour.enableCalled && !behaviour.destroyed)
                    {
                        Send(behaviour, "Update");
                    }
                }
                RunCoroutines();
                foreach (Behaviour behaviour in behaviours.ToArray())
                {
                    if (behaviour.started && behaviour.enableCalled && !behaviour.destroyed)
                    {
                        Send(behaviour, "LateUpdate");
                    }
                }
                RunDestroys();
            }
            finally
            {
                InFrame = false;
            }
            SceneManagement.SceneManager.LoadPending();
            behaviours.RemoveAll(behaviour => behaviour.destroyed);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        // Frames until that much unscaled time has passed.
        public static void RunSeconds(float seconds)
        {
            Frames((int)Math.Ceiling(seconds / Time.FrameSeconds - 1e-4));
        }

        // Destroys every GameObject and forgets every asset; resets Time, input and the scene builders.
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Object.ForgetAll();
            frame = 0;
            Time.Reset();
            UnityEngine.InputSystem.StandInKeyboard.ReleaseAll();
            Input.Reset();
            Application.Reset();
            SceneManagement.SceneManager.Reset();
        }

        // The texts of active TMP_Text components in hierarchy order, one per line; empty and
        // fully transparent ones (nothing would be drawn) are skipped.
        public static string ScreenText()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject root in roots.ToArray())
            {
                AppendTexts(root, text);
            }
            return text.ToString();
        }

        static void AppendTexts(GameObject gameObject, StringBuilder text)
        {
            if (gameObject.destroyed || !gameObject.activeSelf)
            {
                return;
            }
            foreach (Component component in gameObject.components)
            {
                if (component is TMPro.TMP_Text label && label.enabled && !label.destroyed && label.color.a > 0f && !string.IsNullOrEmpty(label.text))
                {
                    if (text.Length > 0)
                    {
                        text.Append('\n');
                    }
                    text.Append(label.text);
                }
            }
            foreach (Transform child in gameObject.transform.children)
            {
                AppendTexts(child.gameObject, text);
            }
        }

        // ---- life cycle ----

        // Brings every behaviour of the object and its descendants in line with its active state.
        internal static void Refresh(GameObject gameObject)
        {
            List<Behaviour> found = new List<Behaviour>();
            CollectBehaviours(gameObject, found);
            foreach (Behaviour behaviour in found)
            {
                Refresh(behaviour);
            }
        }

        static void CollectBehaviours(GameObject gameObject, List<Behaviour> found)
        {
            foreach (Component component in gameObject.components)
            {
                if (component is Behaviour behaviour)
                {
                    found.Add(behaviour);
                }
            }
            foreach (Transform child in gameObject.transform.children)
            {
                CollectBehaviours(child.gameObject, found);
            }
        }

        // Awake once when first active in hierarchy; OnEnable/OnDisable as active and enabled change.
        internal static void Refresh(Behaviour behaviour)
        {
            if (behaviour.destroyed || behaviour.gameObject == null)
            {
                return;
            }
            if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            bool active = !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
            bool shouldBeEnabled = active && behaviour.awoken && behaviour.enabled;
            if (shouldBeEnabled && !behaviour.enableCalled)
            {
                behaviour.enableCalled = true;
                Send(behaviour, "OnEnable");
            }
            else if (!shouldBeEnabled && behaviour.enableCalled)
            {
                behaviour.enableCalled = false;
                Send(behaviour, "OnDisable");
            }
            if (!active && behaviour is MonoBehaviour mono)
            {
                StopAll(mono);
            }
        }

        // Start for every enabled behaviour that has not had it; ones that appear meanwhile get theirs too.
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Behaviour behaviour in behaviours.ToArray())
                {
                    if (!behaviour.started && behaviour.enableCalled && !behaviour.destroyed)
                    {
                        behaviour.started = true;
                        any = true;
                        Send(behaviour, "Start");
                    }
                }
            }
        }

        // Message methods by type: the most derived declaration of each name, any access.
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo method))
            {
                return method;
            }
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    break;
                }
            }
            messages[(type, name)] = method;
            return method;
        }

        // Calls a message; an exception is logged and the frame goes on, as in Unity.
        static void Send(Behaviour behaviour, string message)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception exception)
            {
                LogException(exception);
            }
        }

        static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }

        // ---- coroutines ----

        internal static void StartCoroutine(Coroutine coroutine)
        {
            coroutines.Add(coroutine);
            Step(coroutine);
        }

        // Stops a coroutine; anything waiting on it goes on in the next frame.
        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine.finished)
            {
                return;
            }
            coroutine.finished = true;
            coroutine.owner.coroutines.Remove(coroutine);
            foreach (Coroutine waiter in coroutine.waiters)
            {
                waiter.waitingOn = null;
                waiter.resumeFrame = frame + 1;
            }
            coroutine.waiters.Clear();
        }

        static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in owner.coroutines.ToArray())
            {
                StopCoroutine(coroutine);
            }
        }

        // Runs the coroutine to its next wait: null or any other value waits a frame, WaitForSeconds
        // waits game time, a yielded IEnumerator runs inside it at once, a Coroutine is waited for.
        static void Step(Coroutine coroutine)
        {
            while (!coroutine.finished)
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    StopCoroutine(coroutine);
                    return;
                }
                if (coroutine.stack.Count == 0)
                {
                    Finish(coroutine);
                    return;
                }
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    LogException(exception);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.finished)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                coroutine.resumeFrame = frame + 1;
                coroutine.resumeTime = double.NegativeInfinity;
                if (yielded is WaitForSeconds wait)
                {
                    coroutine.resumeTime = Time.scaledTime + wait.seconds;
                    return;
                }
                if (yielded is IEnumerator inner)
                {
                    coroutine.stack.Push(inner);
                    continue;
                }
                if (yielded is Coroutine other)
                {
                    if (other.finished)
                    {
                        continue;
                    }
                    coroutine.waitingOn = other;
                    other.waiters.Add(coroutine);
                    return;
                }
                return;
            }
        }

        // A coroutine that ran to its end lets the ones waiting on it go on at once.
        static void Finish(Coroutine coroutine)
        {
            coroutine.finished = true;
            coroutine.owner.coroutines.Remove(coroutine);
            Coroutine[] waiters = coroutine.waiters.ToArray();
            coroutine.waiters.Clear();
            foreach (Coroutine waiter in waiters)
            {
                waiter.waitingOn = null;
                Step(waiter);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.finished || coroutine.waitingOn != null)
                {
                    continue;
                }
                if (coroutine.resumeFrame > frame || Time.scaledTime + 1e-6 < coroutine.resumeTime)
                {
                    continue;
                }
                Step(coroutine);
            }
            coroutines.RemoveAll(coroutine => coroutine.finished);
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object target, float delay)
        {
            if ((object)target == null || target.destroyed)
            {
                return;
            }
            destroyQueue.Add((target, Time.scaledTime + delay));
        }

        static void RunDestroys()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach ((Object target, double time) entry in destroyQueue.ToArray())
                {
                    if (entry.time <= Time.scaledTime + 1e-6)
                    {
                        destroyQueue.Remove(entry);
                        DestroyNow(entry.target);
                        any = true;
                    }
                }
            }
        }

        // Destroys at once: OnDisable and OnDestroy for the behaviours concerned, then everything is dead.
        internal static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                List<Behaviour> found = new List<Behaviour>();
                CollectBehaviours(gameObject, found);
                foreach (Behaviour behaviour in found)
                {
                    Retire(behaviour);
                }
                gameObject.transform.Detach();
                MarkTree(gameObject);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed.");
            }
            else if (target is Component component)
            {
                if (component is Behaviour behaviour)
                {
                    Retire(behaviour);
                }
                component.gameObject?.components.Remove(component);
                component.MarkDestroyed();
            }
            else
            {
                target.MarkDestroyed();
            }
        }

        static void Retire(Behaviour behaviour)
        {
            if (behaviour.enableCalled)
            {
                behaviour.enableCalled = false;
                Send(behaviour, "OnDisable");
            }
            if (behaviour is MonoBehaviour mono)
            {
                StopAll(mono);
            }
            if (behaviour.awoken)
            {
                Send(behaviour, "OnDestroy");
            }
        }

        static void MarkTree(GameObject gameObject)
        {
            foreach (Component component in gameObject.components)
            {
                component.MarkDestroyed();
            }
            foreach (Transform child in gameObject.transform.children)
            {
                MarkTree(child.gameObject);
            }
            gameObject.MarkDestroyed();
        }
    }
}

// Stand-in for Unity's Input System package (PlayerInput, actions) plus a scripted keyboard: not its code.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    // Listeners are only called when an action is performed.
    public enum InputActionPhase
    {
        Performed
    }

    /// <summary>
    /// The control that drove an action; here always a key of the stand-in keyboard.
    /// </summary>
    public sealed class InputControl
    {
        private readonly string path;

        internal InputControl(string actionName)
        {
            path = "/StandInKeyboard/" + actionName;
        }

        public override string ToString()
        {
            return path;
        }
    }

    /// <summary>
    /// Plays the device: the start and the tests press, hold and release actions by name.
    /// A press or hold made between frames takes effect on the next Engine.Frame.
    /// </summary>
    public static class StandInKeyboard
    {
        private struct Pending
        {
            public Vector2 Value;
            public bool Hold;
        }

        // Queued for the next frame, in the order they were made.
        private static readonly Dictionary<string, Pending> pending = new Dictionary<string, Pending>();
        private static readonly List<string> pendingOrder = new List<string>();
        // Held until released.
        private static readonly Dictionary<string, Vector2> held = new Dictionary<string, Vector2>();
        // This frame's state.
        private static readonly HashSet<string> triggered = new HashSet<string>();
        private static readonly Dictionary<string, Vector2> pressed = new Dictionary<string, Vector2>();

        /// <summary>
        /// The action is triggered and pressed during the next frame only.
        /// </summary>
        public static void Press(string action, Vector2 value = default)
        {
            Queue(action, value, false);
        }

        /// <summary>
        /// The action is triggered on the next frame and stays pressed until released.
        /// </summary>
        public static void Hold(string action, Vector2 value = default)
        {
            Queue(action, value, true);
        }

        /// <summary>
        /// Ends a hold from the next frame on; a press still waiting for its frame is kept as a tap.
        /// </summary>
        public static void Release(string action)
        {
            held.Remove(action);
            if (pending.TryGetValue(action, out Pending p) && p.Hold)
            {
                p.Hold = false;
                pending[action] = p;
            }
        }

        public static void ReleaseAll()
        {
            pending.Clear();
            pendingOrder.Clear();
            held.Clear();
            triggered.Clear();
            pressed.Clear();
        }

        private static void Queue(string action, Vector2 value, bool hold)
        {
            if (!pending.ContainsKey(action))
            {
                pendingOrder.Add(action);
            }
            pending[action] = new Pending { Value = value, Hold = hold };
        }

        /// <summary>
        /// Called by Engine.Frame first thing each frame: the queued presses become this frame's input.
        /// </summary>
        internal static void NextFrame()
        {
            triggered.Clear();
            pressed.Clear();
            foreach (KeyValuePair<string, Vector2> h in held)
            {
                pressed[h.Key] = h.Value;
            }
            foreach (string action in pendingOrder)
            {
                Pending p = pending[action];
                triggered.Add(action);
                pressed[action] = p.Value;
                if (p.Hold)
                {
                    held[action] = p.Value;
                }
            }
            pending.Clear();
            pendingOrder.Clear();
            PlayerInput.Dispatch(triggered);
        }

        internal static bool IsTriggered(string action)
        {
            return triggered.Contains(action);
        }

        internal static bool IsPressed(string action)
        {
            return pressed.ContainsKey(action);
        }

        internal static Vector2 Value(string action)
        {
            return pressed.TryGetValue(action, out Vector2 value) ? value : default;
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        private static readonly List<PlayerInput> withListeners = new List<PlayerInput>();

        [NonSerialized] private InputActionMap actionMap;
        [NonSerialized] private readonly List<KeyValuePair<string, Action<InputAction.CallbackContext>>> listeners
            = new List<KeyValuePair<string, Action<InputAction.CallbackContext>>>();

        public InputActionMap currentActionMap
        {
            get
            {
                if (actionMap == null)
                {
                    actionMap = new InputActionMap(this);
                }
                return actionMap;
            }
        }

        internal bool IsReading => enabled && gameObject.activeInHierarchy;

        /// <summary>
        /// Stand-in for the inspector's "Invoke Unity Events" list: the listener is called with a
        /// Performed context on each frame the action is triggered while this input reads.
        /// </summary>
        public void AddActionListener(string actionName, Action<InputAction.CallbackContext> listener)
        {
            listeners.Add(new KeyValuePair<string, Action<InputAction.CallbackContext>>(actionName, listener));
            if (!withListeners.Contains(this))
            {
                withListeners.Add(this);
            }
        }

        internal static void Dispatch(HashSet<string> triggeredActions)
        {
            withListeners.RemoveAll(p => p == null);
            foreach (PlayerInput playerInput in withListeners.ToArray())
            {
                if (playerInput == null || !playerInput.IsReading)
                {
                    continue;
                }
                foreach (KeyValuePair<string, Action<InputAction.CallbackContext>> l in playerInput.listeners.ToArray())
                {
                    if (triggeredActions.Contains(l.Key))
                    {
                        InputAction action = playerInput.currentActionMap[l.Key];
                        l.Value(new InputAction.CallbackContext(action, InputActionPhase.Performed));
                    }
                }
            }
        }
    }

    public sealed class InputActionMap
    {
        private readonly PlayerInput owner;
        private readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();

        internal InputActionMap(PlayerInput owner)
        {
            this.owner = owner;
        }

        internal PlayerInput Owner => owner;

        /// <summary>
        /// Any name is accepted; the action reads the keyboard key of the same name.
        /// </summary>
        public InputAction this[string actionNameOrId]
        {
            get
            {
                if (!actions.TryGetValue(actionNameOrId, out InputAction action))
                {
                    action = new InputAction(this, actionNameOrId);
                    actions[actionNameOrId] = action;
                }
                return action;
            }
        }
    }

    public sealed class InputAction
    {
        private readonly InputActionMap map;
        private readonly string name;
        private readonly InputControl key;

        internal InputAction(InputActionMap map, string name)
        {
            this.map = map;
            this.name = name;
            key = new InputControl(name);
        }

        internal InputControl Control => key;

        private bool Reading => map.Owner != null && map.Owner.IsReading;

        /// <summary>
        /// Pressed this frame.
        /// </summary>
        public bool triggered => Reading && StandInKeyboard.IsTriggered(name);

        /// <summary>
        /// Held this frame.
        /// </summary>
        public bool IsPressed()
        {
            return Reading && StandInKeyboard.IsPressed(name);
        }

        /// <summary>
        /// Vector2 gives the key's value (the direction for "Move").
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            if (!IsPressed() || typeof(TValue) != typeof(Vector2))
            {
                return default;
            }
            return (TValue)(object)StandInKeyboard.Value(name);
        }

        public struct CallbackContext
        {
            private readonly InputAction action;
            private readonly InputActionPhase actionPhase;

            internal CallbackContext(InputAction action, InputActionPhase phase)
            {
                this.action = action;
                actionPhase = phase;
            }

            public InputActionPhase phase => actionPhase;

            public InputControl control => action?.Control;
        }
    }
}

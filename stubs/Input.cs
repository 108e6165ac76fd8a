// Stand-in for UnityEngine's legacy Input (the left mouse button and its position): not Unity's code.

namespace UnityEngine
{
    public static class Input
    {
        // What the test or start has set for the next frame.
        private static Vector3 pendingPosition;
        private static bool pendingDown;

        // This frame's state and edges.
        private static bool held;
        private static bool pressedThisFrame;
        private static bool releasedThisFrame;

        public static Vector3 mousePosition { get; private set; }

        // Stand-in only: the mouse position (screen pixels) and whether the left button is down,
        // taking effect at the start of the next frame.
        public static void SetMouse(Vector3 position, bool buttonDown)
        {
            pendingPosition = position;
            pendingDown = buttonDown;
        }

        // True during the frame the button went down; only button 0 (left) exists.
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && pressedThisFrame;
        }

        // True during the frame the button came up.
        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && releasedThisFrame;
        }

        // Called by Engine.Frame first thing: moves the set state into this frame.
        internal static void NextFrame()
        {
            pressedThisFrame = pendingDown && !held;
            releasedThisFrame = !pendingDown && held;
            held = pendingDown;
            mousePosition = pendingPosition;
        }

        // Called by Engine.Reset: button up, mouse at the origin.
        internal static void Reset()
        {
            pendingPosition = Vector3.zero;
            pendingDown = false;
            held = false;
            pressedThisFrame = false;
            releasedThisFrame = false;
            mousePosition = Vector3.zero;
        }
    }
}

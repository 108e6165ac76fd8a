// Stand-in for the Shapes2D asset's Shape component and InputUtils: not its code.
// Nothing is drawn: a shape only keeps its settings.
using System;
using UnityEngine;

namespace Shapes2D
{
    // The settings of a shape that the samples animate; serialized, so Instantiate copies them.
    [Serializable]
    public class ShapeSettings
    {
        // The pie's opening, in degrees.
        public float startAngle { get; set; }
        public float endAngle { get; set; } = 360f;
        public Color outlineColor { get; set; } = Color.black;
        public float outlineSize { get; set; }
    }

    public class Shape : MonoBehaviour
    {
        [SerializeField] private ShapeSettings shapeSettings = new ShapeSettings();

        public ShapeSettings settings => shapeSettings;
    }

    public static class InputUtils
    {
        // The stand-in has a mouse and no touch screen, so a tap is a left click.
        public static bool MouseDownOrTap()
        {
            return Input.GetMouseButtonDown(0);
        }

        public static Vector3 MouseOrTapPosition()
        {
            return Input.mousePosition;
        }

        // The point under a screen position on the z = 0 plane, seen by the main camera.
        public static Vector3 InputToWorldPosition(Vector3 pos)
        {
            Camera camera = Camera.main;
            return camera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, -camera.transform.position.z));
        }
    }
}

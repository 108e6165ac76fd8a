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
        [SerializeField] private float startAngleValue;
        [SerializeField] private float endAngleValue = 360f;
        [SerializeField] private Color outlineColorValue = Color.black;
        [SerializeField] private float outlineSizeValue;

        // The pie's opening, in degrees.
        public float startAngle
        {
            get => startAngleValue;
            set => startAngleValue = value;
        }

        public float endAngle
        {
            get => endAngleValue;
            set => endAngleValue = value;
        }

        public Color outlineColor
        {
            get => outlineColorValue;
            set => outlineColorValue = value;
        }

        public float outlineSize
        {
            get => outlineSizeValue;
            set => outlineSizeValue = value;
        }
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

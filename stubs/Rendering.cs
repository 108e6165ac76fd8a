// Stand-in for UnityEngine's renderers, Sprite, Camera, Canvas, UI.Image, SortingGroup, VideoPlayer and the camera effects: not Unity's code.
// Nothing is drawn: these keep what the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    // An image asset. There are no texture files: a sprite is made with its pixel size.
    public sealed class Sprite : Object
    {
        public float pixelsPerUnit { get; }

        // The sprite's box in world units.
        public Bounds bounds { get; }

        public Sprite(string name, float pixelWidth, float pixelHeight, float pixelsPerUnit = 100f)
        {
            this.name = name;
            this.pixelsPerUnit = pixelsPerUnit;
            bounds = new Bounds(new Vector3(pixelWidth / pixelsPerUnit, pixelHeight / pixelsPerUnit, 0f));
        }
    }

    // An orthographic camera looking along +z without rotation, as in the game's 2D scenes.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // The viewport on the screen, as fractions of its width and height.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // Every camera made, oldest first; destroyed ones are dropped when main is read.
        private static readonly List<Camera> cameras = new List<Camera>();

        public Camera()
        {
            cameras.Add(this);
        }

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(camera => camera == null);
                foreach (Camera camera in cameras)
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // Screen pixels to world: the viewport's height spans twice orthographicSize, and z is the
        // distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float pixelX = rect.x * Screen.width;
            float pixelY = rect.y * Screen.height;
            float pixelWidth = rect.width * Screen.width;
            float pixelHeight = rect.height * Screen.height;
            float unitsPerPixel = 2f * orthographicSize / pixelHeight;
            Vector3 cameraPosition = transform.position;
            return new Vector3(
                cameraPosition.x + (position.x - (pixelX + pixelWidth / 2f)) * unitsPerPixel,
                cameraPosition.y + (position.y - (pixelY + pixelHeight / 2f)) * unitsPerPixel,
                cameraPosition.z + position.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingLayerID { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessLayer : MonoBehaviour
    {
    }
}

namespace UnityEngine.U2D
{
    public class PixelPerfectCamera : MonoBehaviour
    {
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        // The volume of each audio track; there is no sound.
        [System.NonSerialized] private readonly Dictionary<ushort, float> trackVolumes = new Dictionary<ushort, float>();

        public void SetDirectAudioVolume(ushort trackIndex, float volume)
        {
            trackVolumes[trackIndex] = volume;
        }
    }
}

namespace BrewedInk.CRT
{
    public class CRTCameraBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

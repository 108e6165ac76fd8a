using System.Linq;
using Shapes2D;
using UnityEngine;
using Xunit;

// The Shapes2D sample behaviours, run in the stand-in's frame loop.
public class StandInTests
{
    // A main camera at z -10 showing 5 units above and below the screen's centre.
    static Camera MakeMainCamera()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = 5;
        return camera;
    }

    // Presses the left button for a frame and releases it in the next.
    static void Click(Vector3 position)
    {
        Input.SetMouse(position, true);
        Engine.Frame();
        Input.SetMouse(position, false);
        Engine.Frame();
    }

    [Fact]
    public void PacManMouthSwingsBetweenClosedAndDegreesAndFlips()
    {
        Engine.Reset();
        GameObject pacManObject = new GameObject("PacMan");
        Shape shape = pacManObject.AddComponent<Shape>();
        pacManObject.AddComponent<PacMan>();

        // Closing from 0 clamps at once and turns the mouth to opening, 0.75 degrees a frame.
        Engine.Frame();
        Assert.Equal(0f, shape.settings.startAngle);
        Engine.Frames(10);
        Assert.Equal(7.5f, shape.settings.startAngle, 3);
        Assert.Equal(360f - shape.settings.startAngle, shape.settings.endAngle, 3);

        // It stops at degrees (20) and closes again.
        Engine.Frames(17);
        Assert.Equal(20f, shape.settings.startAngle);
        Engine.Frames(4);
        Assert.Equal(17f, shape.settings.startAngle, 3);
        Assert.Equal(343f, shape.settings.endAngle, 3);
    }

    [Fact]
    public void TapEffectGrowsFadesHidesAndIsDestroyedASecondLater()
    {
        Engine.Reset();
        GameObject effectObject = new GameObject("TapEffect");
        Shape shape = effectObject.AddComponent<Shape>();
        shape.settings.outlineColor = Color.white;
        shape.settings.outlineSize = 1;
        effectObject.AddComponent<TapEffect>();

        // Half way through its 1.5 s: scale 1 + 0.75, alpha about half, outline 0.25 thinner.
        Engine.RunSeconds(0.75f);
        Assert.Equal(1.75f, effectObject.transform.localScale.x, 2);
        Assert.Equal(1.75f, effectObject.transform.localScale.y, 2);
        Assert.Equal(1f, effectObject.transform.localScale.z);
        Assert.InRange(shape.settings.outlineColor.a, 0.49f, 0.52f);
        Assert.Equal(0.25f, shape.settings.outlineSize, 2);

        // Past 1.5 s it is hidden, and destroyed one second after that.
        Engine.RunSeconds(0.8f);
        Assert.False(effectObject.activeSelf);
        Assert.True(effectObject != null);
        Engine.RunSeconds(1.05f);
        Assert.True(effectObject == null);
    }

    [Fact]
    public void DragCameraDoubleClickTogglesTheZoom()
    {
        Engine.Reset();
        Camera camera = MakeMainCamera();
        camera.orthographicSize = 7.35f;
        camera.gameObject.AddComponent<DragCamera>();
        Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Engine.RunSeconds(1f);

        // A single click leaves the zoom; a second one within 0.3 s zooms in.
        Click(centre);
        Assert.Equal(7.35f, camera.orthographicSize);
        Click(centre);
        Assert.Equal(1f, camera.orthographicSize);

        // Clicks 0.5 s apart are two single clicks; the next double click zooms out.
        Engine.RunSeconds(0.5f);
        Click(centre);
        Assert.Equal(1f, camera.orthographicSize);
        Click(centre);
        Assert.Equal(7.35f, camera.orthographicSize);
    }

    [Fact]
    public void EffectDemoClickSpawnsTheEffectUnderTheMouse()
    {
        Engine.Reset();
        MakeMainCamera();
        // The effect's template lies under an inactive root, like the start's prefabs.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject template = new GameObject("TapEffect");
        template.transform.SetParent(prefabs.transform);
        template.AddComponent<Shape>();
        TapEffect templateEffect = template.AddComponent<TapEffect>();
        EffectDemo demo = new GameObject("EffectDemo").AddComponent<EffectDemo>();
        demo.tapEffect = templateEffect;

        // 108 pixels right of the centre of a 1080 pixel high screen showing 10 units is 1 unit.
        Vector3 mouse = new Vector3(Screen.width / 2 + Screen.height / 10, Screen.height / 2, 0);
        Click(mouse);
        TapEffect[] spawned = Object.AllObjects.OfType<TapEffect>().Where(effect => effect.gameObject.activeInHierarchy).ToArray();
        Assert.Single(spawned);
        Assert.Equal(1f, spawned[0].transform.position.x, 3);
        Assert.Equal(0f, spawned[0].transform.position.y, 3);
        Assert.Equal(0f, spawned[0].transform.position.z, 3);
    }
}

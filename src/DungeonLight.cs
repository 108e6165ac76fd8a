/*
 * Grows or shrinks a circular light by resizing a UI rect whose width and height are both twice
 * the radius, kept between 1.75 and 20. The two coroutines move the radius by 0.1 per frame toward
 * a target and snap to it once within 0.1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DungeonLight : MonoBehaviour {

    public float LightRadius {
        get {
            // The radius is read back from the rect's width, so the rect size is the only stored
            // radius state.
            return lightObj.sizeDelta.x / 2;
        }
        set {
            // Clamping here means stepping past either limit stops at the limit, e.g. 19.95 + 0.1
            // becomes 20.
            var radius = Mathf.Clamp(value, radiusMin, radiusMax);
            lightObj.sizeDelta = Vector2.one * radius * 2;
        }
    }

    public IEnumerator LightUp(float radius) {
        // Compares against the unclamped request, so only a larger request starts growing.
        if (radius <= LightRadius) {
            yield break;
        }
        var targetR = Mathf.Clamp(radius, radiusMin, radiusMax);
        while (true) {
            LightRadius += 0.1f;
            // Example: from 19.85 toward 20, one step gives 19.95, the gap 0.05 is within 0.1, so
            // it snaps to 20 and ends.
            if(targetR - LightRadius <= 0.1f) {
                LightRadius = targetR;
                yield break;
            }
            yield return null;
        }
    }

    public IEnumerator LightDown(float radius) {
        if (radius >= LightRadius) {
            yield break;
        }
        var targetR = Mathf.Clamp(radius, radiusMin, radiusMax);
        while (true) {
            LightRadius -= 0.1f;
            // Example: from 2.0 toward 1.75, one step gives 1.9, the gap 0.15 is above 0.1, so it
            // waits a frame; the next step gives 1.8 and snaps to 1.75.
            if (LightRadius - targetR <= 0.1f) {
                LightRadius = targetR;
                yield break;
            }
            yield return null;
        }
    }

    [SerializeField]
    private RectTransform lightObj;

    private float radiusMin = 1.75f;
    private float radiusMax = 20f;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}

/*
 * Once at Awake, fits the camera viewport to a fixed aspect ratio by letterboxing or pillarboxing;
 * later window resizes are not handled.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{

    public float x_aspect = 16f;
    public float y_aspect = 9f;

    void Awake()
    {
        Camera mainCamera = GetComponent<Camera>();
        Rect newRect = calcAspect(x_aspect, y_aspect);
        mainCamera.rect = newRect;
    }

    //比率を計算する
    Rect calcAspect(float width, float height)
    {
        //目的を画面比率で割った値
        var targetAspect = width / height;

        //そのままの倍率であてはめた時の高さに対する倍率を求める
        var currentAspect = (float)Screen.width / Screen.height;
        // Example: a 4:3 screen (1.333) with a 16:9 target (1.778) gives 0.75, so the view is 0.75
        // high and starts at y=0.125. A wider screen gives more than 1 and narrows the width
        // instead, centred horizontally.
        var scaleHeight = currentAspect / targetAspect;

        //ウィンドウの比率で置き換える
        var newRect = new Rect(0f, 0f, 1f, 1f);
        if (1f > scaleHeight)
        {
            newRect.x = 0;
            newRect.y = (1f - scaleHeight) / 2f;
            newRect.width = 1f;
            newRect.height = scaleHeight;
        }
        else
        {
            var scaleWidth = 1f / scaleHeight;
            newRect.x = (1f - scaleWidth) / 2f;
            newRect.y = 0;
            newRect.width = scaleWidth;
            newRect.height = 1f;
        }

        return newRect;
    }
}

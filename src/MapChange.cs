/*
 * Plays a screen transition: a top and a bottom bar grow to cover the view, the given titles show
 * while it holds, and then the bars shrink back. ChangeMapCo closes and holds, then starts OpenCo
 * on its own and returns, so a caller that yields on it resumes while the bars are still opening.
 * Input is switched off before opening and back on only at the end of OpenCo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MapChange : MonoBehaviour
{
    [SerializeField]
    RPGSceneManager RPGSceneManager;

    /// <summary>
    /// These change only the height of each bar, keeping its width.
    /// </summary>
    float topHeight
    {
        get { return top.sizeDelta.y; }
        set { top.sizeDelta = new Vector2(top.sizeDelta.x, value); }
    }
    float bottomHeight
    {
        get { return bottom.sizeDelta.y; }
        set { bottom.sizeDelta = new Vector2(bottom.sizeDelta.x, value); }
    }

    [SerializeField]
    private TextMeshProUGUI mainText, subText;

    [SerializeField]
    private RectTransform top, bottom;

    [SerializeField]
    private AudioClip closeSE, openSE;

    public IEnumerator ChangeMapCo(string main = "", string sub = "", float wait = 0, AudioClip me = null)
    {
        AudioManager.PlaySE(closeSE);

        mainText.text = main;
        subText.text = sub;

        // Grows by 8 per frame through 0, 8, ..., 192, which is 25 frames, so the bars stop at 192
        // rather than 200.
        for (int a = 0; a < 200; a += 8)
        {
            topHeight = a;
            bottomHeight = a;

            yield return null;
        }

        if (me != null)
        {
            AudioManager.PlayME(me);
        }

        // With wait 0 the hold is a fixed 0.8 seconds; otherwise it lasts until more than wait
        // seconds have passed or Decide is pressed, each checked once per frame, and pressing
        // Decide also destroys the BGM.
        if (wait == 0)
        {
            RPGSceneManager.IsInputEnable = false;

            yield return new WaitForSeconds(0.8f);
        }
        else
        {
            float time = 0;

            while (true)
            {
                time += Time.deltaTime;

                yield return null;

                if (time > wait)
                {
                    break;
                }

                if (RPGSceneManager.PlayerInput.currentActionMap["Decide"].IsPressed())
                {
                    AudioManager.DestroyBgm();

                    break;
                }
            }
        }

        // Input is off here whichever way the hold ended; OpenCo turns it back on.
        RPGSceneManager.IsInputEnable = false;

        // Not yielded on, so ChangeMapCo finishes as soon as the opening starts.
        StartCoroutine(OpenCo());
    }

    IEnumerator OpenCo()
    {
        AudioManager.PlaySE(openSE);

        // Counts down 200, 192, ..., 0, so the bars shrink right back to 0 and the view is open.
        for (int a = 200; a >= 0; a -= 8)
        {
            topHeight = a;
            bottomHeight = a;

            yield return null;
        }

        // Input comes back 0.2 seconds after the bars are fully open.
        yield return new WaitForSeconds(0.2f);

        RPGSceneManager.IsInputEnable = true;
    }

    #region MonoBehaviourMethod
    void Start()
    {
        // Both bars start at height 0, so the view is open until a transition runs.
        topHeight = 0;
        bottomHeight = 0;
    }

    void Update()
    {

    }
    #endregion
}

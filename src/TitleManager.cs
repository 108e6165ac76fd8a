/*
 * Title screen that turns vsync off, caps the frame rate at 60, sets the intro video's audio track
 * 0 to the BGM volume, and loads RPGScene when the decide action fires.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class TitleManager : MonoBehaviour
{
    [SerializeField]
    PlayerInput playerInput;

    [SerializeField]
    VideoPlayer videoPlayer;

    void Start()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        if (videoPlayer != null)
        {
            videoPlayer.SetDirectAudioVolume(0, GameManager.VolumeBGM);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (playerInput.currentActionMap[RPGSceneManager.INPUT_DECIDE].triggered)
        {
            SceneManager.LoadScene("RPGScene");
        }
    }
}

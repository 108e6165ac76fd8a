/*
 * In-battle viewer for SystemMessageLog. Opening it sets timeScale to 0, disables battle window
 * input and starts on the last page. Left and right turn pages of 20 lines. Decide, Cancel or Menu
 * closes it and restores time and input. Page's setter both clamps and redraws, so each assignment
 * refreshes the text.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class MessageLog : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;

    [SerializeField] private TextMeshProUGUI logText;
    [SerializeField] private TextMeshProUGUI logTitleText;

    int linesPerPage = 20;
    bool isOnLog = false;
    public bool IsOnLog
    {
        get { return isOnLog; }
    }
    List<string> Messages
    {
        get { return RPGSceneManager.BattleSystem.SystemMessageLog; }
    }

    int pageMax = 0;
    int page = 0;
    /// <summary>
    /// Example: 45 messages give pageMax 2; page 2 shows messages 40..44 and the title ends in
    /// "(３/３)" with full-width digits.
    /// </summary>
    int Page
    {
        get
        {
            return page;
        }
        set
        {
            page = Mathf.Clamp(value, 0, pageMax);

            logText.text = "";
            for (int i = page * linesPerPage; i < Messages.Count && i < (page + 1) * linesPerPage; i++)
            {
                logText.text += Messages[i] + "\r\n";
            }

            logTitleText.text = Localize.Get("LOG_MESSAGE02")
                + "(" + StringWidthConverter.ConvertToFullWidth((page+1).ToString())
                + "/" + StringWidthConverter.ConvertToFullWidth((pageMax+1).ToString()) + ")";
        }
    }

    public void OnMenu(InputAction.CallbackContext context)
    {
        // Opens only during battle and when the log is not already open.
        if (context.phase == InputActionPhase.Performed)
        {
            Debug.Log(context.control);
            Debug.Log("Input System Keyboard Sample");
            if(RPGSceneManager.BattleSystem.IsInBattle && !isOnLog)
            {
                OpenLog();
            }
        }
    }

    public void OpenLog()
    {
        gameObject.SetActive(true);
        StartCoroutine(OpenLogCo());
    }

    public void CloseLog()
    {
        Time.timeScale = 1;
        AudioManager.PlayDecideSEForce();
        RPGSceneManager.BattleSystem.BattleWindow.IsEnableInput = true;
        isOnLog = false;
        gameObject.SetActive(false);
    }

    private IEnumerator OpenLogCo()
    {
        AudioManager.PlayDecideSEForce();
        // The loop below still runs while timeScale is 0, because yield return null waits frames
        // and not scaled time.
        Time.timeScale = 0;
        RPGSceneManager.BattleSystem.BattleWindow.IsEnableInput = false;
        isOnLog = true;
        // With an empty log, (0-1)/20 truncates to 0, so there is a single blank page.
        pageMax = Mathf.Max(0, (Messages.Count - 1) / linesPerPage);
        Page = pageMax;
        while (isOnLog)
        {
            yield return null;
            if (RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_DECIDE].triggered)
            {
                // Closing waits one more frame, so battle input comes back a frame after the
                // closing press.
                yield return null;
                CloseLog();
            }
            else if (RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_CANCEL].triggered)
            {
                yield return null;
                CloseLog();
            }
            else if (RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_MENU].triggered)
            {
                yield return null;
                CloseLog();
            }
            else if (RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_RIGHT].triggered)
            {
                AudioManager.PlayDecideSEForce();
                // Turning past either end is clamped to the same page, but the sound still plays.
                Page++;
            }
            else if (RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_LEFT].triggered)
            {
                AudioManager.PlayDecideSEForce();
                Page--;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }
}

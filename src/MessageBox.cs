/*
 * Shows a message in a box, then waits as a coroutine until the player presses decide or cancel,
 * and hides the box again.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class MessageBox : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;

    [SerializeField]
    private TextMeshProUGUI textMesh;
    [SerializeField]
    private GameObject messageObj;

    private void Start()
    {
        messageObj.SetActive(false);
    }

    public IEnumerator Open(string msg)
    {
        textMesh.text = msg;
        messageObj.SetActive(true);
        // The do-while yields a frame before the first check, so a press that triggered on the
        // frame Open started doesn't close the box at once. Input counts only while IsInputEnable
        // is true.
        do
        {
            yield return null;
        } while (!(
            RPGSceneManager.IsInputEnable&&
            ((RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_DECIDE].triggered)||
            (RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_CANCEL].triggered))
        ));
        messageObj.SetActive(false);
    }

    private void Update()
    {
    }
}

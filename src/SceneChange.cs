/*
 * Changes scene after a pause: Load turns off input on the RPGSceneManager found on the RPGScene
 * object, then a coroutine waits 0.5 s before loading the named scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChange : MonoBehaviour
{
    private RPGSceneManager rpgSceneManager;

    public void Load(string scene)
    {
        rpgSceneManager = GameObject.Find("RPGScene").GetComponent<RPGSceneManager>();
        rpgSceneManager.IsInputEnable = false;
        StartCoroutine(LoadCo(scene));
    }

    IEnumerator LoadCo(string scene)
    {
        yield return new WaitForSeconds(0.5f);

        SceneManager.LoadScene(scene);
    }
}

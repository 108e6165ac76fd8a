/*
 * Suspends play by capturing the party summary, writing all game state to the temporary save file,
 * then returning to the title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChudanMenu : MonoBehaviour
{
    [SerializeField] private SaveManager saveManager;
    [SerializeField] SceneChange sceneChange;
    public void SaveDataChudan()
    {
        saveManager.SetSaveDataSprite();
        saveManager.SaveDataAll(GameManager.SaveFileTemp);
        sceneChange.Load(SceneName.TITLE);
    }
}

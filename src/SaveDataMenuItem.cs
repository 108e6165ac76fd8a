/*
 * One save slot, bound to a file name under the save directory. UpdateData reads the slot's
 * summary keys directly from its file and shows either the filled or the empty view. SaveData
 * writes the current game to this slot through SaveManager and shows the in-memory summary without
 * rereading the file. LoadData passes the slot name to the parent LoadMenu only when the slot
 * holds data. The DataExists setter keeps the two views in opposite states.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static AudioManager;

public class SaveDataMenuItem : MonoBehaviour
{
    [SerializeField] SaveManager saveManager;

    [SerializeField] string dataName;
    [SerializeField] BattleManager battleManager;

    [SerializeField] GameObject gameObjectExist;
    [SerializeField] GameObject gameObjectEmpty;
    SpriteRenderer[] playerSpriteList = new SpriteRenderer[5];
    [SerializeField] List<PlayerParamMenu> playerParamMenus = new List<PlayerParamMenu>();
    [SerializeField] private TextMeshProUGUI nowTimeText;
    [SerializeField] private TextMeshProUGUI playTimeText;

    private bool dataExists;
    public bool DataExists
    {
        get { return dataExists; }
        set
        {
            dataExists = value;
            gameObjectExist.SetActive(value);
            gameObjectEmpty.SetActive(!value);
        }
    }

    /// <summary>
    /// Each party panel is shown only when a sprite and a name exist at its index and a level is
    /// present. All other panels are hidden. Example: six panels and five-entry lists hide the
    /// sixth, and a slot saved with a null sprite or name is hidden too.
    /// </summary>
    void UpdateParamMenus(List<Sprite> partySprite, List<string> partyName, List<int> partyLevel,
        DateTime saveTime, double playTime)
    {
        DataExists = true;
        for (int i = 0; i < playerParamMenus.Count; i++)
        {
            if (i < partySprite.Count && partySprite[i] != null
                && i < partyName.Count && partyName[i] != null
                && i < partyLevel.Count)
            {
                playerParamMenus[i].gameObject.SetActive(true);
                playerParamMenus[i].UpdateImage(partySprite[i], partyName[i], partyLevel[i]);
            }
            else
            {
                playerParamMenus[i].gameObject.SetActive(false);
            }
        }

        // The save time is formatted as year/month/day and hour:minute, followed by a label line
        // above the play time.
        nowTimeText.text = saveTime.ToString("yyyy/MM/dd　HH:mm") + "\r\nプレイじかん";
        playTimeText.text = GameManager.TimeCounter2Text(playTime);
    }

    public void SaveData()
    {
        saveManager.SetSaveDataSprite();
        saveManager.SaveDataAll(dataName);
        // Uses the lists and times just written, so the panel matches the save without rereading
        // the file.
        UpdateParamMenus(saveManager.PartySprite, saveManager.PartyName, saveManager.PartyLevel,
            GameManager.LastSaveTime, GameManager.TimeCounter);
    }

    public void LoadData()
    {
        // Empty slots ignore the press.
        if (DataExists)
        {
            GetComponentInParent<LoadMenu>().SelectData(dataName);
        }
    }


    public void UpdateData()
    {
        // A missing time key falls back to DateTime.MinValue or 0. If the file exists but any
        // party key is missing, the panels keep their previous contents, yet the slot is still
        // marked as holding data.
        string filePath = GameManager.SaveDirectory + dataName;
        if (ES3.FileExists(filePath))
        {
            DateTime lastSaveTime = DateTime.MinValue;
            double timeCounter = 0;
            if (ES3.KeyExists(GameManager.TimeCounterKey, filePath))
            {
                timeCounter = ES3.Load<double>(GameManager.TimeCounterKey, filePath);
            }
            if (ES3.KeyExists(GameManager.LastSaveTimeKey, filePath))
            {
                lastSaveTime = ES3.Load<DateTime>(GameManager.LastSaveTimeKey, filePath);
            }

            if (ES3.KeyExists(GameManager.PartySpriteKey, filePath)
                && ES3.KeyExists(GameManager.PartyNameKey, filePath)
                && ES3.KeyExists(GameManager.PartyLevelKey, filePath))
            {
                UpdateParamMenus(
                    ES3.Load<List<Sprite>>(GameManager.PartySpriteKey, filePath),
                    ES3.Load<List<string>>(GameManager.PartyNameKey, filePath),
                    ES3.Load<List<int>>(GameManager.PartyLevelKey, filePath),
                    lastSaveTime,
                    timeCounter);
            }
            DataExists = true;
        }
        else
        {
            DataExists = false;
        }
    }


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}

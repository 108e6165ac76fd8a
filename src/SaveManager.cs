/*
 * Writes and reads the full game state as ES3 keys in files under GameManager.SaveDirectory.
 * SetSaveDataSprite must run before SaveDataAll, because SaveDataAll writes the three summary
 * lists as they stand, and save slots later read those lists as their summary. LoadDataAll
 * restores each part only when its key is present, so missing keys keep current values. EventFlag
 * is the exception: it is always replaced, by a new one if absent. Loading any file deletes the
 * temporary suspend file. NewGame resets the same state for a fresh start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class SaveManager : MonoBehaviour
{
    [SerializeField] private RPGSceneManager RPGSceneManager;
    [SerializeField] private BattleManager battleManager;
    [SerializeField] private Shop shop;
    [SerializeField] private PlayerImageManager PlayerImageManager;
    [SerializeField] private ConfigManager configManager;
    /// <summary>
    /// Three parallel lists with one entry per party slot, so index i always refers to party slot
    /// i.
    /// </summary>
    public List<Sprite> PartySprite = new List<Sprite>();
    public List<string> PartyName = new List<string>();
    public List<int> PartyLevel = new List<int>();

    /// <summary>
    /// Example: a party array of length 6 with slots 0 to 2 filled yields six entries per list, the
    /// last three being null, null and 0.
    /// </summary>
    public void SetSaveDataSprite()
    {
        PartySprite.Clear();
        PartyName.Clear();
        PartyLevel.Clear();

        // party情報
        for (int i = 0; i < battleManager.Party.Length; i++)
        {
            if (battleManager.Party[i] != null)
            {
                PartySprite.Add(PlayerImageManager.PlayerImagesSet(battleManager.Party[i]).Battle);
                PartyName.Add(battleManager.Party[i].charaName);
                PartyLevel.Add(battleManager.Party[i].BattleParameter.Level);
            }
            else
            {
                PartySprite.Add(null);
                PartyName.Add(null);
                PartyLevel.Add(0);
            }
        }
    }

    public void SaveDataAll(string fileName)
    {
        AudioManager.PlayDecideLargeSE();

        // LastSaveTime is set before any writing, so SaveDataOthers stores this same timestamp.
        GameManager.LastSaveTime = DateTime.Now;
        Debug.Log("save");
        // Each helper receives the full path, while the config manager receives only the file
        // name.
        SaveDataIndex(GameManager.SaveDirectory + fileName);
        SaveDataEventFlag(GameManager.SaveDirectory + fileName);
        SaveDataDungeon(GameManager.SaveDirectory + fileName);
        SaveDataMap(GameManager.SaveDirectory + fileName);
        SaveDataBattleManager(GameManager.SaveDirectory + fileName);
        SaveDataShop(GameManager.SaveDirectory + fileName);
        SaveDataOthers(GameManager.SaveDirectory + fileName);
        SaveDataMenu(GameManager.SaveDirectory + fileName);
        configManager.SaveData(fileName);
    }
    private void SaveDataIndex(string filePath)
    {
        ES3.Save(GameManager.MonsterIndexKey, RPGSceneManager.MonsterIndex.EnemyIndexList, filePath);
        ES3.Save(GameManager.MonsterIndexLookKey, RPGSceneManager.MonsterIndex.EnemyIndexLookList, filePath);
    }

    private void SaveDataEventFlag(string filePath)
    {
        ES3.Save(GameManager.EventFlagKey, RPGSceneManager.EventFlag, filePath);
    }

    private void SaveDataDungeon(string filePath)
    {
        // The InDungeon flag and position are read back on load to decide whether play resumes
        // inside the dungeon.
        ES3.Save(GameManager.InDugeonKey, RPGSceneManager.InDungeon, filePath);
        ES3.Save(GameManager.PlayerPosKey, RPGSceneManager.Player.PosFloor, filePath);
    }

    private void SaveDataMap(string filePath)
    {
        // Map data is skipped when null. On load, the missing key then results in
        // MapManager.LoadData(null).
        if (RPGSceneManager.MapManager.MapSaveData != null)
        {
            ES3.Save(GameManager.MapSaveDataKey, RPGSceneManager.MapManager.MapSaveData, filePath);
        }
        ES3.Save(GameManager.LightRudiusKey, RPGSceneManager.MapManager.DungeonLight.LightRadius, filePath);
    }

    private void SaveDataBattleManager(string filePath)
    {
        ES3.Save(GameManager.MoneyKey, battleManager.Money, filePath);
        ES3.Save(GameManager.PartyKey, battleManager.Party, filePath);
        ES3.Save(GameManager.ItemsKey, battleManager.Items, filePath);
        ES3.Save(GameManager.CursedItemsKey, battleManager.CursedItems, filePath);
        ES3.Save(GameManager.PlayableCharaKey, battleManager.PlayableChara, filePath);
        ES3.Save(GameManager.FormationFrontThreeKey, battleManager.FormationFrontThree, filePath);
    }

    private void SaveDataShop(string filePath)
    {
        ES3.Save(GameManager.ShopItemsStockKey, shop.ShopItemsStock, filePath);
    }

    private void SaveDataOthers(string filePath)
    {
        ES3.Save(GameManager.IsEasyModeKey, GameManager.IsEasyMode, filePath);
        ES3.Save(GameManager.ShortCutCommandKey, RPGSceneManager.ShortCutCommand.SpecialCommand, filePath);
        ES3.Save(GameManager.LastSaveTimeKey, GameManager.LastSaveTime, filePath);
        ES3.Save(GameManager.TimeCounterKey, GameManager.TimeCounter, filePath);
        ES3.Save(GameManager.LoadDataNumKey, GameManager.LoadDataNum, filePath);
    }

    private void SaveDataMenu(string filePath)
    {
        ES3.Save(GameManager.PartySpriteKey, PartySprite, filePath);
        ES3.Save(GameManager.PartyNameKey, PartyName, filePath);
        ES3.Save(GameManager.PartyLevelKey, PartyLevel, filePath);
        ES3.Save(GameManager.LoadDataNumKey, GameManager.LoadDataNum, filePath);
    }

    public void LoadDataAll(string fileName)
    {
        // config
        configManager.LoadData(fileName);

        string filePath = GameManager.SaveDirectory + fileName;

        if (ES3.KeyExists(GameManager.IsEasyModeKey, filePath))
        {
            GameManager.IsEasyMode = ES3.Load<bool>(GameManager.IsEasyModeKey, filePath);
        }

        if (ES3.KeyExists(GameManager.ShortCutCommandKey, filePath))
        {
            RPGSceneManager.ShortCutCommand.SpecialCommand
                = ES3.Load<SpecialCommand>(GameManager.ShortCutCommandKey, filePath);
        }

        if (ES3.KeyExists(GameManager.MonsterIndexKey, filePath))
        {
            RPGSceneManager.MonsterIndex.EnemyIndexList
                = ES3.Load<List<Enemy>>(GameManager.MonsterIndexKey, filePath);
        }
        if (ES3.KeyExists(GameManager.MonsterIndexLookKey, filePath))
        {
            RPGSceneManager.MonsterIndex.EnemyIndexLookList
                = ES3.Load<List<Enemy>>(GameManager.MonsterIndexLookKey, filePath);
        }

        // RPGScene
        if (ES3.KeyExists(GameManager.EventFlagKey, filePath))
        {
            RPGSceneManager.EventFlag = ES3.Load<EventFlag>(GameManager.EventFlagKey, filePath);
            if (RPGSceneManager.EventFlag == null)
            {
                RPGSceneManager.EventFlag = new EventFlag();
            }
        }
        else
        {
            RPGSceneManager.EventFlag = new EventFlag();
        }

        MapSaveData mapSaveData = null;
        if (ES3.KeyExists(GameManager.MapSaveDataKey, filePath))
        {
            mapSaveData = ES3.Load<MapSaveData>(GameManager.MapSaveDataKey, filePath);
        }
        // Called even when no map data was saved, passing null, the same call NewGame makes.
        RPGSceneManager.MapManager.LoadData(mapSaveData);

        if (ES3.KeyExists(GameManager.MoneyKey, filePath))
        {
            battleManager.Money = ES3.Load<int>(GameManager.MoneyKey, filePath);
        }
        if (ES3.KeyExists(GameManager.PartyKey, filePath))
        {
            battleManager.Party = ES3.Load<BattlePlayer[]>(GameManager.PartyKey, filePath);
        }
        if (ES3.KeyExists(GameManager.ItemsKey, filePath))
        {
            battleManager.Items = ES3.Load<List<Item>>(GameManager.ItemsKey, filePath);
        }
        if (ES3.KeyExists(GameManager.CursedItemsKey, filePath))
        {
            battleManager.CursedItems = ES3.Load<List<Item>>(GameManager.CursedItemsKey, filePath);
        }
        if (ES3.KeyExists(GameManager.PlayableCharaKey, filePath))
        {
            battleManager.PlayableChara = ES3.Load<List<BattlePlayer>>(GameManager.PlayableCharaKey, filePath);
        }
        if (ES3.KeyExists(GameManager.FormationFrontThreeKey, filePath))
        {
            battleManager.FormationFrontThree = ES3.Load<bool>(GameManager.FormationFrontThreeKey, filePath);
        }
        // Runs after Party and PlayableChara are restored, so initialization sees the loaded
        // characters.
        battleManager.InitParty();

        //ダンジョン関連
        if (ES3.KeyExists(GameManager.InDugeonKey, filePath))
        {
            RPGSceneManager.InDungeon = ES3.Load<bool>(GameManager.InDugeonKey, filePath);
        }
        if (RPGSceneManager.InDungeon)
        {
            // Without a saved position the player keeps its current position.
            if (ES3.KeyExists(GameManager.PlayerPosKey, filePath))
            {
                RPGSceneManager.SetPlayer(ES3.Load<Vector3Int>(GameManager.PlayerPosKey, filePath));
            }
            // SetMap reads the player's Floor and Pos, so the saved position must be applied
            // first.
            RPGSceneManager.MapManager.SetMap(
                RPGSceneManager.Player.Floor,
                RPGSceneManager.Player.Pos);

            // The light radius and trap visibility are restored only when resuming inside the
            // dungeon.
            if (ES3.KeyExists(GameManager.LightRudiusKey, filePath))
            {
                RPGSceneManager.MapManager.DungeonLight.LightRadius = ES3.Load<float>(GameManager.LightRudiusKey, filePath);
            }

            if (RPGSceneManager.MapManager.IsVisibleTrap)
            {
                RPGSceneManager.MapManager.VisibleTrap();
            }
        }

        if (ES3.KeyExists(GameManager.ShopItemsStockKey, filePath))
        {
            shop.ShopItemsStock = ES3.Load<List<Item>>(GameManager.ShopItemsStockKey, filePath);
        }
        if (ES3.KeyExists(GameManager.TimeCounterKey, filePath))
        {
            GameManager.TimeCounter = ES3.Load<double>(GameManager.TimeCounterKey, filePath);
        }
        if (ES3.KeyExists(GameManager.LoadDataNumKey, filePath))
        {
            GameManager.LoadDataNum = ES3.Load<int>(GameManager.LoadDataNumKey, filePath);
        }


        // 一時データがあったら消す
        ES3.DeleteFile(GameManager.SaveDirectory + GameManager.SaveFileTemp);
    }

    /// <summary>
    /// Resets state in place. The party array keeps its length with every slot cleared, then slot 0
    /// gets the new named character. Money starts at 100 and FormationFrontThree at true.
    /// </summary>
    public void NewGame(string playerName)
    {
        RPGSceneManager.EventFlag = new EventFlag();
        RPGSceneManager.MapManager.LoadData(null);
        RPGSceneManager.InDungeon = false;
        battleManager.Money = 100;
        Array.Clear(battleManager.Party, 0, battleManager.Party.Length);
        battleManager.Items.Clear();
        battleManager.CursedItems.Clear();
        battleManager.PlayableChara.Clear();
        battleManager.FormationFrontThree = true;
        GameManager.TimeCounter = 0;
        GameManager.LoadDataNum = 0;
        battleManager.Party[0] = RPGSceneManager.PresetCharacters.NewGameCharacter(playerName);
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

/*
 * Creates named characters from preset templates and places them in the party. Each new character
 * is a fresh instance of defaultBattlePlayer under BattleManager's transform, with the template's
 * BattleParameter copied in. The add methods try preferred party slots first, then the first empty
 * slot, and when every slot is full they add the character to PlayableChara.
 */
using System.Collections.Generic;
using UnityEngine;

public class PresetCharacters : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;

    [SerializeField] BattlePlayer defaultBattlePlayer;

    // メインキャラクターとして必ず登場
    public BattlePlayer MainCharacter;

    // 冒険を進めると登場
    public BattlePlayer SecondCharacter;
    public BattlePlayer ThirdCharacter;

    public BattlePlayer MakeNewCharacter(BattlePlayer status, string charaName)
    {
        // The returned object is a new instance of defaultBattlePlayer, and only BattleParameter
        // is taken from the template, through CopyTo.
        BattlePlayer newStatus = Instantiate(defaultBattlePlayer, RPGSceneManager.BattleManager.transform);
        status.BattleParameter.CopyTo(newStatus.BattleParameter);
        newStatus.CharaName = charaName;
        return newStatus;
    }

    public BattlePlayer NewGameCharacter(string charaName)
    {
        return MakeNewCharacter(MainCharacter, charaName);
    }

    public void AddSecondCharacter(string charaName)
    {
        BattlePlayer status = MakeNewCharacter(SecondCharacter, charaName);
        // Slot 2 is tried first. For example, with slots 0 and 2 filled and slot 1 empty, the
        // character goes to slot 1.
        if (RPGSceneManager.BattleManager.Party[2] == null)
        {
            RPGSceneManager.BattleManager.Party[2] = status;
            return;
        }
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if(RPGSceneManager.BattleManager.Party[i] == null)
            {
                RPGSceneManager.BattleManager.Party[i] = status;
                break;
            }
            else
            {
                // Reached only when the last slot is also occupied after every earlier slot was
                // found full, so the character goes to PlayableChara instead.
                if(i == RPGSceneManager.BattleManager.Party.Length - 1)
                {
                    RPGSceneManager.BattleManager.PlayableChara.Add(status);
                }
            }
        }
    }

    public void AddThirdCharacter(string charaName)
    {
        BattlePlayer status = MakeNewCharacter(ThirdCharacter, charaName);
        // The order of preference here is slot 3, then slot 1, then the first empty slot.
        if (RPGSceneManager.BattleManager.Party[3] == null)
        {
            RPGSceneManager.BattleManager.Party[3] = status;
            return;
        }
        if (RPGSceneManager.BattleManager.Party[1] == null)
        {
            RPGSceneManager.BattleManager.Party[1] = status;
            return;
        }
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[i] == null)
            {
                RPGSceneManager.BattleManager.Party[i] = status;
                break;
            }
            else
            {
                if (i == RPGSceneManager.BattleManager.Party.Length - 1)
                {
                    RPGSceneManager.BattleManager.PlayableChara.Add(status);
                }
            }
        }
    }
}

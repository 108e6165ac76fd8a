/*
 * Removes the character in DeleteBattlePlayer. It strips the character's equipment, then takes it
 * off the roster if it is there and otherwise empties its party slot. Finally it destroys the
 * GameObject and plays a sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeleteCharacter : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;
    public BattlePlayer DeleteBattlePlayer;

    public void Delete()
    {
        // Equipment is removed while the object still exists, before it is destroyed below.
        DeleteBattlePlayer.RemoveEquip();
        if (RPGSceneManager.BattleManager.PlayableChara.Contains(DeleteBattlePlayer))
        {
            RPGSceneManager.BattleManager.PlayableChara.Remove(DeleteBattlePlayer);
        }
        else
        {
            // A party slot is set to null rather than removed, so the array keeps its length. Only
            // the first matching slot is cleared.
            for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
            {
                if (RPGSceneManager.BattleManager.Party[i] == DeleteBattlePlayer)
                {
                    RPGSceneManager.BattleManager.Party[i] = null;
                    break;
                }
            }

        }
        Destroy(DeleteBattlePlayer.gameObject);

        AudioManager.PlayDecideLargeSE();

    }
    void Start()
    {

    }

    void Update()
    {

    }
}

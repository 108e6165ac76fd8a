/*
 * Party editing panel. The character assigned to BattlePlayer is previewed in two status menus,
 * can have its equipment removed and can be moved between BattleManager's active Party array and
 * its reserve PlayableChara list. After each successful move, the reserve and party menus are
 * rebuilt and the status texts refreshed.
 */
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// パーティ作成でのメニューのルート要素を管理
/// </summary>
public class PartyMake : MonoBehaviour
{
    /// <summary>
    /// 参照用　RPGSceneManager
    /// </summary>
    private RPGSceneManager rpgSceneManager;

    /// <summary>
    /// 参照用　RPGSceneManager
    /// </summary>
    private RPGSceneManager RPGSceneManager
    {
        get
        {
            // The scene manager is looked up by the GameObject name "RPGScene" and cached. The
            // lookup repeats only while the cached reference compares equal to null, for example
            // after that object is destroyed.
            if (rpgSceneManager == null)
            {
                rpgSceneManager = GameObject.Find("RPGScene").GetComponent<RPGSceneManager>();
            }
            return rpgSceneManager;
        }
    }

    /// <summary>
    /// パーティ作成で確認しているプレイヤー
    /// </summary>
    private BattlePlayer battlePlayer;

    /// <summary>
    /// 確認中のプレイヤー　セット時にステータスを確認する
    /// </summary>
    public BattlePlayer BattlePlayer
    {
        get
        {
            return battlePlayer;
        }
        set
        {
            battlePlayer = value;
            // The preview panel is shown only while a character is selected; setting null hides it
            // and skips the status refresh.
            statusMenuPreview.gameObject.SetActive(battlePlayer != null);
            if (battlePlayer != null)
            {
                UpdateStatus();
                Debug.Log(battlePlayer.charaName);
            }
        }
    }

    /// <summary>
    /// ステータス更新
    /// </summary>
    private void UpdateStatus()
    {
        statusMenuPreview.UpdateText(BattlePlayer);
        statusMenu.UpdateText(BattlePlayer);
    }

    /// <summary>
    /// 装備を剥がす
    /// </summary>
    public void RemoveEquip()
    {
        if (BattlePlayer != null)
        {
            BattlePlayer.RemoveEquip();
            AudioManager.PlayDecideLargeSE();
        }
        // The status texts are refreshed even when no character is selected.
        UpdateStatus();
    }

    /// <summary>
    /// パーティチェンジ
    /// </summary>
    public void ChangeParty()
    {
        if (BattlePlayer == null)
        {
            return;
        }
        // A character already in Party is taken out; otherwise it is added to the first free slot.
        if (RPGSceneManager.BattleManager.Party.Contains(BattlePlayer))
        {
            // At least one member must remain, so trying to remove the last one does nothing and
            // plays no sound.
            if (RPGSceneManager.BattleManager.NumberPartyMember > 1)
            {
                for (int num = 0; num < RPGSceneManager.BattleManager.Party.Length; num++)
                {
                    if (BattlePlayer == RPGSceneManager.BattleManager.Party[num])
                    {
                        // The removed character goes to the front of PlayableChara and its slot
                        // becomes null, leaving a gap that the next addition fills first.
                        RPGSceneManager.BattleManager.PlayableChara.Insert(0, BattlePlayer);
                        RPGSceneManager.BattleManager.Party[num] = null;
                        break;
                    }
                }
                // CancelForce on the party menu's parent runs before both menu lists and the
                // scroll bar are updated.
                nowPartyCharaMake.MenuParent.CancelForce();
                partyMakeMenuRoot.UpdateMenuList(); partyMakeMenuRoot.ScrollBarUpdate();
                nowPartyCharaMake.UpdateMenuList();
                AudioManager.PlayDecideLargeSE();
                UpdateStatus();
            }
        }
        else
        {
            // isFull stays true when no empty slot exists; a full party leaves everything unchanged,
            // with no sound or refresh.
            bool isFull = true;
            for (int num = 0; num < RPGSceneManager.BattleManager.Party.Length; num++)
            {
                if (RPGSceneManager.BattleManager.Party[num] == null)
                {
                    isFull = false;
                    RPGSceneManager.BattleManager.Party[num] = BattlePlayer;
                    // Only the first null slot is filled, because of the break, and the character
                    // leaves the reserve list at the same time.
                    RPGSceneManager.BattleManager.PlayableChara.Remove(BattlePlayer);
                    break;
                }
            }
            if (!isFull)
            {
                nowPartyCharaMake.MenuParent.CancelForce();
                partyMakeMenuRoot.UpdateMenuList(); partyMakeMenuRoot.ScrollBarUpdate();
                nowPartyCharaMake.UpdateMenuList();
                AudioManager.PlayDecideLargeSE();
                UpdateStatus();
            }
        }
    }

    /// <summary>
    /// ステータス確認用　プレビュー
    /// </summary>
    [SerializeField]
    private StatusMenu statusMenuPreview;

    /// <summary>
    /// ステータス確認用
    /// </summary>
    [SerializeField]
    private StatusMenu statusMenu;

    /// <summary>
    /// コマンドメニューのルート要素
    /// </summary>
    [SerializeField]
    private PartyMakeMenuRoot partyMakeMenuRoot;

    /// <summary>
    /// 現在のパーティ
    /// </summary>
    [SerializeField]
    private NowPartyCharaMake nowPartyCharaMake;
}

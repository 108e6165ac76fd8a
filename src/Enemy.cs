/*
 * Holds an enemy's display data, drop items, action list and parameter block as an asset. GetExp
 * doubles experience in easy mode. GetItem rolls a drop. Clone builds a separate instance whose
 * Data is a fresh EnemyParameterBase filled by CopyTo, so parameter changes on the copy do not
 * reach the asset.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Enemy/Enemy")]
public class Enemy : ScriptableObject
{
    public string Name;
    public Sprite Sprite;
    public Item DropItemRare;
    public Item DropItemSuperRare;
    public int Money = 0;
    public EnemyParameterBase Data;
    public bool IsDropRateLow = false;
    public List<EnemyAction> Action = new List<EnemyAction>();
    public Item[] DropItemList = new Item[8];   //ドロップするかもしれないアイテム

    public int GetExp
    {
        get
        {
            if (GameManager.IsEasyMode)
            {
                return Data.Exp * 2;
            }
            return Data.Exp;
        }
    }

    /// <summary>
    /// ドロップアイテム抽選をします。
    /// </summary>
    public Item GetItem()
    {
        int destiny;
        if (GameManager.IsEasyMode)
        {
            destiny = 64;
        }
        else
        {
            destiny = 128;
        }
        // Random.Range with ints excludes the maximum, so the roll is 0 to destiny-1. A 0 gives
        // the super-rare item and 1 to 4 give the rare item. That is 1/128 and 4/128 in normal
        // mode, and 1/64 and 4/64 in easy mode.
        int DropProc = Random.Range(0, destiny);   //入手確率1/128
        if (DropProc == 0)
        {//超レアドロップ
            return DropItemSuperRare;
        }
        else if (DropProc <= 4)
        {//レアドロップ
            return DropItemRare;
        }
        else
        {
            // The remaining rolls pick one slot uniformly, and an unassigned slot yields null.
            // With IsDropRateLow, half of these picks return null instead.
            int touzi = Random.Range(0, DropItemList.Length);    //さいころ(='ω')ﾎｲ
            Item DropItem = DropItemList[touzi];
            if (IsDropRateLow)
            {
                //ドラゴンやメタルはドロップ率1/2で通常ドロップ無し
                if (Random.Range(0, 2) == 0)
                {
                    return null;
                }
            }
            return DropItem;    //出た目のアイテムをドロップ
        }
    }

    /// <summary>
    /// 自分のクローンを作るメソッドです。<br/>
    /// PlayerCharacter.Enemyに代入する時はこのメソッドを使ってください。
    /// </summary>
    public virtual Enemy Clone()
    {
        Enemy copy = CreateInstance<Enemy>();
        copy.Data = new EnemyParameterBase();
        Data.CopyTo(copy.Data);
        copy.Name = Name;
        copy.Sprite = Sprite;
        copy.Money = Money;
        copy.IsDropRateLow = IsDropRateLow;
        // The Action entries are the same references as the asset's; only the list holding them is
        // new.
        copy.Action.Clear();
        for (int i = 0; i < Action.Count; i++)
        {
            copy.Action.Add(Action[i]);
        }
        // Sized as the asset's list, which the inspector may have resized from 8.
        copy.DropItemList = new Item[DropItemList.Length];
        for (int i = 0; i < DropItemList.Length; i++)
        {
            copy.DropItemList[i] = DropItemList[i];
        }
        copy.DropItemRare = DropItemRare;
        copy.DropItemSuperRare = DropItemSuperRare;
        return copy;
    }
}

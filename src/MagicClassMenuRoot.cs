/*
 * Menu for picking a magic class, with rows 0, 1 and 2 for Mage, Priest and Hero. On reset it
 * chooses the starting row. In battle with command memory on, that is the remembered class, moved
 * to another learned class if that one isn't learned. Otherwise it is the row of the member's
 * basic class. Each cursor move refreshes the spell list behind the highlighted row.
 */
using TMPro;
using UnityEngine;

public class MagicClassMenuRoot : MenuRoot
{
    [SerializeField] bool isInBattle;

    int Party
    {
        get
        {
            if (RPGSceneManager.BattleSystem.gameObject.activeInHierarchy)
            {
                return RPGSceneManager.BattleSystem.NowInputtingParty;
            }
            else if (RPGSceneManager.MainMenu.gameObject.activeInHierarchy)
            {
                return RPGSceneManager.MainMenu.Party;
            }
            return 0;
        }
    }

    protected override void ResetIndex()
    {
        // base.ResetIndex is not called; only Scroll is reset here before Index is set.
        Scroll = 0;

        int party = Party;

        //前回の戦闘での選択と同じインデックスを
        //開いた直後に再体現させる
        if (GameManager.IsRememberCommand&&isInBattle)
        {
            // The remembered class maps to its row; the checks after the switch then move off a
            // class the member hasn't learned.
            switch (RPGSceneManager.BattleManager.Party[party].PreInputCommand.MagicClass)
            {
                case MagicClass.Mage:
                    Index = 0;
                    break;
                case MagicClass.Priest:
                    Index = 1;
                    break;
                case MagicClass.Hero:
                    Index = 2;
                    break;
                default:
                    Index = 0;
                    break;
            }

            //maxMenuItemsの数を4体制にしているため事実上の0行目に値が入ってしまい、その他の行に入らないのでこういうアツいifを実装している
            if (Index == 0 && !RPGSceneManager.BattleManager.Party[party].BattleParameter.IsMasterMagic(MagicClass.Mage))
            {
                if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsMasterMagic(MagicClass.Priest))
                {
                    Index = 1;
                }
                else if(RPGSceneManager.BattleManager.Party[party].BattleParameter.IsMasterMagic(MagicClass.Hero))
                {
                    Index = 2;
                }
            }
            else if (Index == 1 && !RPGSceneManager.BattleManager.Party[party].BattleParameter.IsMasterMagic(MagicClass.Priest))
            {
                // Other learned classes are tried in row order, and if none is learned the row
                // stays. Example: remembered Priest, with Priest and Mage unlearned but Hero
                // learned, gives Index 2.
                if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsMasterMagic(MagicClass.Mage))
                {
                    Index = 0;
                }
                else if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsMasterMagic(MagicClass.Hero))
                {
                    Index = 2;
                }
            }
            else if (Index == 2 && !RPGSceneManager.BattleManager.Party[party].BattleParameter.IsMasterMagic(MagicClass.Hero))
            {
                if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsMasterMagic(MagicClass.Mage))
                {
                    Index = 0;
                }
                else if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsMasterMagic(MagicClass.Priest))
                {
                    Index = 1;
                }
            }
        }
        //通常の開き方では、かつ基礎職の場合は基礎職のマジックを最初に開く
        else
        {
            // Basic classes open on their own row; every other class starts on row 0.
            switch (RPGSceneManager.BattleManager.Party[party].BattleParameter.ClassJob)
            {
                case ClassJob.まじゅつし:
                    Index = 0;
                    break;
                case ClassJob.そうりょ:
                    Index = 1;
                    break;
                case ClassJob.ゆうしゃ:
                    Index = 2;
                    break;
                default:
                    Index = 0;
                    break;
            }
        }
    }

    protected override void IndexSetting()
    {
        // After the base update, the highlighted row's target is cast to BattleMagicMenuRoot and
        // refreshed, so every row must lead to one; any other target fails the cast.
        base.IndexSetting();
        ((BattleMagicMenuRoot)MenuItems[Index].MoveTargetObj).MagicRefresh();
    }
}

/// <summary>
/// Class list for the class change screen, built on ClassJobMenuRoot's enabled flags. In addition,
/// the member's current class item is greyed and sent to the error menu, and a member in class
/// Default gets the all-disabled layout. Moving the cursor previews the parameters for class _index
/// + 1 only when that class is enabled and is not the current class. The look input opens the class
/// detail panel under the same test, and deciding stores the class in ClassChange.
/// </summary>
public class SelectClassChangeMenuRoot : ClassJobMenuRoot
{
    /// <summary>メインのクラスメニュー</summary>
    [UnityEngine.SerializeField] private ClassChange classChange;
    /// <summary>クラスステータスメニュー</summary>
    [UnityEngine.SerializeField] private ClassStatusMenuRoot ClassStatusMenuRoot;
    [UnityEngine.SerializeField] private ClassChangeMenuRoot ClassChangeMenuRoot;

    private bool IsEnableChange(int idx)
    {
        // Item n stands for class n + 1; e.g. when the cursor is on item 1, a member already in
        // class 2 fails this test.
        return isEnableChangeClass[idx]
            && (_index + 1 != (int)classChange.BattlePlayer.BattleParameter.ClassJob);
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();

        //エラーメッセージ設定
        MoveTargetError.MenuItems[0].Text = "そのクラスには　てんしょくできない！";
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();

        ClassChangeMenuRoot.SetParameterText(classChange.BattlePlayer, (ClassJob)(_index + 1), IsEnableChange(_index));
    }

    public override void CharaClassUpdate(BattlePlayer battlePlayer)
    {
        base.CharaClassUpdate(battlePlayer);

        if (battlePlayer == null) return;
        if (battlePlayer.BattleParameter.ClassJob == ClassJob.Default)
        {
            CharaClassMenuDefault();
        }
        else if ((int)battlePlayer.BattleParameter.ClassJob - 1 < MenuItems.Length && 0 <= (int)battlePlayer.BattleParameter.ClassJob - 1)
        {
            MenuItems[(int)battlePlayer.BattleParameter.ClassJob - 1].MoveTargetObj = MoveTargetError;
            MenuItems[(int)battlePlayer.BattleParameter.ClassJob - 1].TextObj.color = new UnityEngine.Color(0.45882353f, 0.45882353f, 0.45882353f, 1f);
        }
    }

    public override void DecideItem()
    {
        base.DecideItem();

        // Item index 0 maps to class value 1.
        classChange.ClassJob = (ClassJob)(Index + 1);
    }

    public override void InputLook()
    {
        base.InputLook();

        if (IsEnableChange(Index))
        {
            ClassStatusMenuRoot.SetDescription((ClassJob)(Index + 1));
            MenuParent.NextMenuRoot(this, ClassStatusMenuRoot);

            AudioManager.PlayDecideSE();
        }
        else
        {
            AudioManager.PlayCancelSE();
        }
    }
}

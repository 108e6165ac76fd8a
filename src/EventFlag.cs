/*
 * Plain container of game-wide progress flags, one public auto-property each, that other code
 * reads and writes. A new instance starts with every flag false.
 */
using UnityEngine;

/// <summary>
/// ゲーム全体でのイベントフラグをチェック・管理する
/// </summary>
public class EventFlag
{
    /* 第二主人公追加済み */
    public bool IsAddedSecondPlayer { get; set; }

    /* 第三主人公追加済み */
    public bool IsAddedThirdPlayer { get; set; }

    /* ギルド開放済み？ */
    public bool IsOpenGuild { get; set; }

    /* エレベータ利用可？ */
    public bool IsEnableUseElevator { get; set; }

    /* ６階の追加階段開放済み */
    public bool IsOpenFloor6Stair { get; set; }

    /* ７階のボス撃破済み？ */
    public bool IsBeatBossFloor7 { get; set; }

    /* ８階のボス撃破済み？ */
    public bool IsBeatBossFloor8 { get; set; }

    /* １０階のイベントのクリア*/
    public bool IsClearFloor10Event { get; set; }

    /* クリア済みか？ */
    public bool IsClear { get; set; }

    /* 勇者のつるぎ持っているか */
    public bool HasBraveSword { get; set; }

    /* 勇者の盾持っているか */
    public bool HasBraveShield { get; set; }

    /* 勇者の鎧持っているか */
    public bool HasBraveArmor { get; set; }

    /* 勇者の兜持っているか */
    public bool HasBraveHelmet { get; set; }

    /// <summary>
    /// Sets all thirteen flags to false explicitly. A flag added to the class belongs here too, so
    /// that every flag's starting value is listed in one place.
    /// </summary>
    public EventFlag()
    {
        IsAddedSecondPlayer = false;
        IsAddedThirdPlayer = false;
        IsOpenGuild = false;
        IsEnableUseElevator = false;
        IsOpenFloor6Stair = false;
        IsBeatBossFloor7 = false;
        IsBeatBossFloor8 = false;
        IsClearFloor10Event = false;
        IsClear = false;

        HasBraveSword = false;
        HasBraveShield = false;
        HasBraveArmor = false;
        HasBraveHelmet = false;
    }
}

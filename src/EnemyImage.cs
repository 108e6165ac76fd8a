using UnityEngine;

/// <summary>
/// 敵の画像をまとめる
/// </summary>
public class EnemyImage : BattleImage
{
    /// <summary>
    /// 画像本体
    /// </summary>
    public GameObject image;

    /// <summary>
    /// 選択対象などで判断するアクティブ
    /// </summary>
    public bool active = true;
}

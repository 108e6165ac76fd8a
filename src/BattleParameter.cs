/*
 * Wraps one BattleParameterBase as a ScriptableObject asset, creatable from the asset menu.
 */
using UnityEngine;

/// <summary>
/// 味方のパラメータのアセットです。種族の初期値や装備画面のプレビューに使います。
/// </summary>
[CreateAssetMenu(menuName = "BattleParameter")]
public class BattleParameter : ScriptableObject
{
    public BattleParameterBase Data = new BattleParameterBase();
}

/*
 * Base asset type for race and class commands. Each subclass supplies coroutines for the
 * pre-battle phase, the battle phase and field use. The base holds the localisation keys, a shared
 * command sound and the targeting settings.
 */
using System.Collections;
using UnityEngine;

public abstract class SpecialCommand : ScriptableObject
{
    [SerializeField]
    private string commandNameKey;
    [SerializeField]
    private string descriptionBattleKey;
    [SerializeField]
    private string descriptionFieldKey;
    [SerializeField]
    protected AudioClip commandSE;

    public bool IsNotCommand;
    public BattleTarget BattleTarget;

    // バトル行動前演出
    public abstract IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target);
    // バトル演出
    public abstract IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target);
    // フィールド演出
    public abstract IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party);

    /// <summary>
    /// The text is looked up through Localize on every read, so nothing is cached here.
    /// </summary>
    public string CommandName => Localize.Get(commandNameKey);
    public string DescriptionBattle => Localize.Get(descriptionBattleKey);
    public string DescriptionField => Localize.Get(descriptionFieldKey);

}

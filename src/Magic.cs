/*
 * Abstract ScriptableObject base for every spell asset. It holds the spell's display data, colour,
 * effect prefab and flags, and defines the two coroutine entry points. Each spell must supply
 * FieldAction. BattleAction by default just waits one frame, and subclasses call it first through
 * base.BattleAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public abstract class Magic : ScriptableObject
{
    /// <summary>
    /// Set at startup by MagicManager from the spell's slot; MiracleMagic uses both values to clear
    /// its own learned flag.
    /// </summary>
    public MagicClass MagicClass;
    public int MagicNum;

    [SerializeField] private string magicName;
    [SerializeField] protected MagicType MagicType;

    [TextArea(1,3)]
    [SerializeField] private string description;

    [SerializeField] protected string battleMessage;
    public string BattleMessageKey;

    /// <summary>
    /// Exposed through Color; FixedDamageAllMagic paints the battle background with it.
    /// </summary>
    [SerializeField] private Color magicColor;

    public GameObject BattleEffect;
    [SerializeField] protected float waitTime;

    [SerializeField] private bool field = true;
    [SerializeField] private bool battle = true;
    public BattleTarget MagicBattleTarget;
    public MagicFieldTarget MagicFieldTarget;

    /// <summary>
    /// Read by FixedDamageAllMagic to decide whether hit animations play.
    /// </summary>
    [SerializeField] protected bool flash = false;
    public bool IsCloseMenu;

    /// <summary>
    /// Virtual so a subclass can change availability; here both return the serialized flags, which
    /// are true by default.
    /// </summary>
    public virtual bool Field
    {
        get { return field; }
    }
    public virtual bool Battle
    {
        get { return battle; }
    }

    public virtual string Name
    {
        get { return magicName; }
        set { magicName = value; }
    }

    public Color Color
    {
        get { return magicColor; }
        set { magicColor = value; }
    }

    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    public abstract IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target);

    public virtual IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        yield return null;
    }
}

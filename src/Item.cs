/*
 * Base item asset holding the shared fields. Subclasses override the kind and the two description
 * properties, both of which return Description unchanged here.
 */
using System.Collections.Generic;
using UnityEngine;
public class Item : ScriptableObject
{
    public string NameItem;
    public string Description;
    /// <summary>
    /// Protected so subclasses can read it; other code sees it only through IsGuardDrain.
    /// </summary>
    [SerializeField] protected bool isGuardDrain;

    public virtual string DescriptionDetail
    {
        get
        {
            return Description;
        }
    }
    public virtual string DescriptionStatus
    {
        get
        {
            return Description;
        }
    }

    public int Money;
    public int MoneySell
    {
        get
        {
            // Integer division: Money 100 sells for 66 in easy mode and 33 otherwise.
            if (GameManager.IsEasyMode) return (Money * 2) / 3;
            else return Money / 3;
        }
    }
    public Sprite Icon;
    public List<ClassJob> EquipClass = new List<ClassJob>();
    public Magic Magic;

    public virtual ItemKind ItemKind
    {
        get
        {
            return ItemKind.Item;
        }
    }

    public int ItemNumber;

    public bool IsCutMagicDamage;
    public bool IsCutBreathDamage;

    public List<Condition> GuardConditons;

    public bool IsGuardDrain
    {
        get
        {
            return isGuardDrain;
        }
    }
}

/*
 * Defines the shield and weapon equipment assets, with the text each one builds for its
 * description.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(menuName = "Item/Shield")]
public class Shield : Item
{
    public int Power;
    [SerializeField]
    private SpecialCommand classCommand;
    /// <summary>
    /// Weapon adds a Power bonus, classCommand and an isYubiwa flag. Its detail text is the defence
    /// bonus and the description. Its status text adds a half-damage note for each damage cut flag
    /// that is set.
    /// </summary>
    public bool isYubiwa;
    public override ItemKind ItemKind { get => ItemKind.Shield; }
    public SpecialCommand ClassCommand => classCommand;
    public override string DescriptionDetail
    {
        get
        {
            return "防＋" + StringWidthConverter.ConvertToFullWidth(Power.ToString()) + "　" + Description;
        }
    }
    public override string DescriptionStatus
    {
        get
        {
            string text = "防＋" + StringWidthConverter.ConvertToFullWidth(Power.ToString());
            if (IsCutMagicDamage)
            {
                text += "　じゅもん－５０％";
            }
            if (IsCutBreathDamage)
            {
                text += "　ブレス－５０％";
            }
            return text;
        }
    }
}
/// <summary>
/// A weapon is treated as a thrown weapon if either isTouteki is set or its WeaponKind is Touteki.
/// BattleMessage is localized each time it is read.
/// </summary>
[CreateAssetMenu(menuName = "Item/Weapon")]
public class Weapon : Item
{

    public WeaponKind WeaponKind;
    public int Power;
    public List<EnemyType> SpecialAttackTypes = new List<EnemyType>();
    public Sprite WeaponImage;
    public AudioClip AttackSE;
    [SerializeField]
    private Condition conditionAttack;
    public GameObject effectObj;
    [SerializeField]
    private string battleMessageKey;
    [SerializeField]
    private bool isSensei;
    [SerializeField]
    private bool isTouteki;
    public override ItemKind ItemKind { get => ItemKind.Weapon; }

    public Condition ConditionAttack => conditionAttack;


    public GameObject BattleEffect => effectObj;

    public string BattleMessage => Localize.Get(battleMessageKey);
    public bool IsSensei => isSensei;
    public bool IsTouteki => isTouteki || WeaponKind == WeaponKind.Touteki;
    public override string DescriptionDetail
    {
        get
        {
            return DescriptionStatus + "　" + Description;
        }
    }
    public override string DescriptionStatus
    {
        get
        {
            return "攻＋" + StringWidthConverter.ConvertToFullWidth(Power.ToString());
        }
    }
}

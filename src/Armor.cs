/*
 * Armour item asset with a defence Power, a few flags and two SpecialCommand references that are
 * exposed read-only. It builds both description lines from Power plus the damage-cut flags it
 * inherits from Item.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Item/Armor")]
public class Armor : Item
{
    public int Power;
    [SerializeField] bool isSensei;
    public bool IsHealing;
    [SerializeField] SpecialCommand raceCommand;
    public SpecialCommand RaceCommand
    {
        get
        {
            return raceCommand;
        }
    }

    [SerializeField] SpecialCommand classCommand;
    public SpecialCommand ClassCommand
    {
        get
        {
            return classCommand;
        }
    }
    public override string DescriptionDetail
    {
        get
        {
            // The detail text is the prefix, then Power run through
            // StringWidthConverter.ConvertToFullWidth, then an ideographic space (U+3000), then
            // the inherited Description.
            return "防＋" + StringWidthConverter.ConvertToFullWidth(Power.ToString()) + "\u3000" + Description;
        }
    }
    public override string DescriptionStatus
    {
        get
        {
            string str = "防＋" + StringWidthConverter.ConvertToFullWidth(Power.ToString());
            // Each damage-cut flag adds its own suffix, so with both set both suffixes follow the
            // power text, magic first and breath second.
            if (IsCutMagicDamage) str += "\u3000じゅもん－５０％";
            if (IsCutBreathDamage) str += "\u3000ブレス－５０％";
            return str;
        }
    }

    public bool IsSensei
    {
        get
        {
            return isSensei;
        }
    }

    public override ItemKind ItemKind
    {
        get
        {
            return ItemKind.Armor;
        }
    }
}

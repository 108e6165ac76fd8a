/*
 * Helmet item asset with a defence Power. Its description lines use the same format as Armor's,
 * and it reports ItemKind.Helmet.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Item/Helmet")]
public class Helmet : Item
{
    public int Power;
    public override string DescriptionDetail
    {
        get
        {
            return "防＋" + StringWidthConverter.ConvertToFullWidth(Power.ToString()) + "\u3000" + Description;
        }
    }

    public override string DescriptionStatus
    {
        get
        {
            // The Power text comes first, then one suffix for each damage-cut flag that is set.
            string str = "防＋" + StringWidthConverter.ConvertToFullWidth(Power.ToString());
            if (IsCutMagicDamage) str += "\u3000じゅもん－５０％";
            if (IsCutBreathDamage) str += "\u3000ブレス－５０％";
            return str;
        }
    }

    public override ItemKind ItemKind
    {
        get
        {
            return ItemKind.Helmet;
        }
    }
}

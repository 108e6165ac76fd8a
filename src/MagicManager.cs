/*
 * Holds the three spell tables, keyed by MagicClass, and falls back to the Mage table for any
 * other value. At Start it writes each asset's MagicClass and MagicNum from the table and slot the
 * asset sits in, so those fields match its table position.
 */
using UnityEngine;
using TMPro;

public class MagicManager : MonoBehaviour
{
    public Magic[] MageMagic = new Magic[18];
    public Magic[] PriestMagic = new Magic[18];
    public Magic[] HeroMagic = new Magic[18];

    public Magic[] MagicList(MagicClass magicClass)
    {
        switch (magicClass)
        {
            case MagicClass.Mage:
                return MageMagic;
            case MagicClass.Priest:
                return PriestMagic;
            case MagicClass.Hero:
                return HeroMagic;
            default:
                return MageMagic;
        }
    }

    /// <summary>
    /// Unlisted classes get an empty name rather than a fallback.
    /// </summary>
    public string MagicClassName(MagicClass magicClass)
    {
        switch (magicClass)
        {
            case MagicClass.Mage:
                return "まほう";
            case MagicClass.Priest:
                return "きせき";
            case MagicClass.Hero:
                return "ゆうき";
            default:
                return "";
        }
    }

    void Start()
    {
        // Uses MageMagic.Length for all three arrays, so the other two must be at least as long
        // and every slot must be filled, or the loop throws.
        for (int i = 0; i < MageMagic.Length; i++)
        {
            MageMagic[i].MagicClass = MagicClass.Mage;
            PriestMagic[i].MagicClass = MagicClass.Priest;
            HeroMagic[i].MagicClass = MagicClass.Hero;

            MageMagic[i].MagicNum = i;
            PriestMagic[i].MagicNum = i;
            HeroMagic[i].MagicNum = i;
        }
    }
}

/*
 * Per-race data asset with a race command, description text and six starting stats. The stats are
 * read from InitialParameter.Data rather than stored separately.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RaceParameter")]
public class RaceParameter : ScriptableObject
{
    public SpecialCommand RaceCommand;

    [TextArea(6, 8)]
    public string Description;

    public BattleParameter InitialParameter;

    public int StrInit
    {
        get
        {
            // Reads through InitialParameter on every call, so editing that parameter's Data
            // changes what these properties return.
            return InitialParameter.Data.str;
        }
    }

    public int VitInit
    {
        get
        {
            return InitialParameter.Data.vit;
        }
    }

    public int AgiInit
    {
        get
        {
            return InitialParameter.Data.agi;
        }
    }

    public int IqInit
    {
        get
        {
            return InitialParameter.Data.iq;
        }
    }

    public int PieInit
    {
        get
        {
            return InitialParameter.Data.pie;
        }
    }

    public int LucInit
    {
        get
        {
            return InitialParameter.Data.luc;
        }
    }

    /// <summary>
    /// Uses the same index order as ClassParameter.InitParameter, 0 for Str through 5 for Luc, and
    /// returns 0 for any other index.
    /// </summary>
    public int InitParameter(int num)
    {
        switch (num)
        {
            case 0:
                return StrInit;
            case 1:
                return VitInit;
            case 2:
                return AgiInit;
            case 3:
                return IqInit;
            case 4:
                return PieInit;
            case 5:
                return LucInit;
            default:
                return 0;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The facilities' data: the race and class skill lines of the guild, the shop's up/down marks,
/// the library's coin.
/// </summary>
internal static partial class GameData
{
    static string SkillLine(SpecialCommand command)
    {
        return "スキル『" + command.CommandName + "』\r\n" + command.DescriptionBattle;
    }

    static void FillFacilities(GameObject root)
    {
        Each<CharaRaceMenuRoot>(root, m => m.skillDescription = RaceParameters.ConvertAll(race => SkillLine(race.RaceCommand)));
        Each<CharaClassMenuRoot>(root, m => m.skillDescription = ClassParameters.GetRange(1, ClassParameters.Count - 1).ConvertAll(job => SkillLine(job.ClassCommand)));
        Each<ShopItemsMenuRoot>(root, m =>
        {
            Set(m, "iconUp", Blank("iconUp", 8f));
            Set(m, "iconDown", Blank("iconDown", 8f));
        });
        Each<MonsterIndexPage>(root, m => Set(m, "coinSprite", Blank("coin", 16f)));
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// The field spells' menu setting: those that act once the main menu is closed close it; the lift
/// rises through the floors' holes.
/// </summary>
internal static partial class GameData
{
    static readonly HashSet<Type> ClosingKinds = new HashSet<Type>
    {
        typeof(EscapeMagic), typeof(LiftMagic), typeof(LightMagic), typeof(MapMagic), typeof(MayokeMagic),
        typeof(TeleportMagic), typeof(ToushiMagic), typeof(UnlockMagic),
    };

    static void MakeMenu()
    {
        foreach (Magic[] list in new[] { MageMagic, PriestMagic, HeroMagic })
        {
            foreach (Magic magic in list)
            {
                magic.IsCloseMenu = ClosingKinds.Contains(magic.GetType());
                if (magic is LiftMagic)
                {
                    SceneKit.Set(magic, "trapHole", TrapOf(typeof(TrapHole)));
                }
            }
        }
    }
}

/*
 * Lets a SpecialCommand asset be cast as a battle spell by running its BattleAction with
 * IsNotCommand set to true. Field use does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/SpecialCommand")]
public class MagicSpecialCommand : Magic
{

    [SerializeField]
    private SpecialCommand specialCommand;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // The flag is cleared only after the wrapped action runs to its end.
        specialCommand.IsNotCommand = true;
        yield return specialCommand.BattleAction(RPGSceneManager, party, target);
        specialCommand.IsNotCommand = false;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}

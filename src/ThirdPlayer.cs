/*
 * A joinable NPC paired with a second NPC. Once IsAddedThirdPlayer is set, both are destroyed on
 * init; otherwise they face each other. Talking starts a fixed battle with its own intro and loop
 * music, and a wipe or a run ends the event without setting the flag, so it can happen again.
 * After a win this object blinks out, the paired npc steps aside and a question is asked. Either
 * answer leads to name entry and joining, and then both NPCs are removed.
 */
using System.Collections;
using UnityEngine;

public class ThirdPlayer : NPC
{
    [TextArea(6, 8)] public System.Collections.Generic.List<string> MessagesYesNo = new System.Collections.Generic.List<string>();
    [TextArea(6, 8)] public System.Collections.Generic.List<string> MessagesNo = new System.Collections.Generic.List<string>();
    [TextArea(6, 8)] public System.Collections.Generic.List<string> MessagesYes = new System.Collections.Generic.List<string>();
    [TextArea(6, 8)] public System.Collections.Generic.List<string> MessagesAddParty = new System.Collections.Generic.List<string>();

    [SerializeField] string charaName;
    [SerializeField] AudioClip nakamaSE;

    [SerializeField] NPC npc;
    [SerializeField] EncounterEnemies encounter;
    [SerializeField] AudioClip intro;
    [SerializeField] AudioClip loop;

    public override void InitNPC()
    {
        base.InitNPC();

        if (RPGSceneManager.EventFlag.IsAddedThirdPlayer)
        {
            // The paired npc is destroyed along with this one, and return skips the facing setup.
            RPGSceneManager.ActiveMap.DestroyNPC(npc);
            RPGSceneManager.ActiveMap.DestroyNPC(this);
            return;
        }

        SetDirection(Vector3Int.left);
        npc.SetDirection(Vector3Int.right);
    }

    protected override IEnumerator TalkNPC()
    {
        yield return RPGSceneManager.MessageWindow.ShowMessage("", Messages, true, false);

        yield return RPGSceneManager.BattleSystem.EncountEnemy(encounter, false, false, intro, loop);

        // A wipe clears InDungeon and ends the event before any joining step.
        if (RPGSceneManager.BattleManager.IsZenmetsu)
        {
            RPGSceneManager.InDungeon = false;
            yield break;
        }
        else
        {
            // Running away restores the sub menu and BGM and ends the event with
            // IsAddedThirdPlayer still unset.
            if (RPGSceneManager.BattleSystem.IsRun)
            {
                RPGSceneManager.SubMenu.ResetSubMenu();
                RPGSceneManager.MapManager.ActiveMap.PlayBGM();
                yield break;
            }
        }

        RPGSceneManager.SubMenu.ResetSubMenu();
        RPGSceneManager.MapManager.ActiveMap.PlayBGM();

        yield return new WaitForSeconds(0.5f);

        // This blink sequence hides this object's FieldFrontA sprite: three slow blinks (0.05 s
        // off, 0.2 s on, 0.75 s in total), ten fast ones (0.1 s each, 1 s in total), and then it
        // stays hidden.
        for (int i = 0; i < 3; i++)
        {
            FieldFrontA.enabled = false;
            yield return new WaitForSeconds(0.05f);
            FieldFrontA.enabled = true;
            yield return new WaitForSeconds(0.2f);
        }

        for (int i = 0; i < 10; i++)
        {
            FieldFrontA.enabled = false;
            yield return new WaitForSeconds(0.05f);
            FieldFrontA.enabled = true;
            yield return new WaitForSeconds(0.05f);
        }

        FieldFrontA.enabled = false;

        yield return new WaitForSeconds(1);

        // The paired npc moves one tile right and then turns down.
        yield return npc.MoveNpcSurinukeCo(Vector3Int.right);
        npc.SetDirection(Vector3Int.down);

        yield return new WaitForSeconds(0.5f);


        yield return RPGSceneManager.MessageWindow.ShowMessageYesNo("", MessagesYesNo, true);

        // The answer only changes which message set is shown; name entry and joining follow either
        // way.
        if (RPGSceneManager.MessageWindow.IsYes)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", MessagesYes, true, false);
        }
        else
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", MessagesNo, true, false);
        }

        // Name entry uses the paired npc's PlayerImages, with charaName as the default.
        yield return RPGSceneManager.NameSetting.Open(npc.PlayerImages, charaName);
        charaName = RPGSceneManager.NameSetting.InputName;
        RPGSceneManager.PresetCharacters.AddThirdCharacter(charaName);
        RPGSceneManager.EventFlag.IsAddedThirdPlayer = true;


        // Runs alongside the join message: input is off and BGM paused for 7.8 s, with the join
        // sound after 0.8 s.
        StartCoroutine(InputDisable());
        yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "が　なかまにくわわった！");

        yield return npc.MoveNpcSurinukeCo(Vector3Int.down);

        RPGSceneManager.SubMenu.ResetSubMenu();
        // This object is hidden before the closing messages; DestroyNPC then removes both NPCs
        // from the map.
        gameObject.SetActive(false);

        yield return RPGSceneManager.MessageWindow.ShowMessage("", MessagesAddParty, true, false);
        RPGSceneManager.ActiveMap.DestroyNPC(npc);
        RPGSceneManager.ActiveMap.DestroyNPC(this);
    }

    IEnumerator InputDisable()
    {
        RPGSceneManager.IsInputEnable = false;
        AudioManager.PauseBgm();
        yield return new WaitForSeconds(0.8f);
        AudioManager.PlaySE(nakamaSE);
        yield return new WaitForSeconds(7f);
        AudioManager.ResumeBgm();
        RPGSceneManager.IsInputEnable = true;
    }
}

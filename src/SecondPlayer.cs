/*
 * An NPC that can join the party; it destroys itself once IsAddedSecondPlayer is set. Its talk
 * asks a yes/no question. A yes runs name entry, adds the character under the entered name, sets
 * the flag, and then walks off and is destroyed. InputDisable runs alongside the join message and
 * blocks input and pauses BGM while the join sound plays.
 */
using System.Collections;
using UnityEngine;

public class SecondPlayer : NPC
{
    [SerializeField] string charaName;
    [SerializeField] AudioClip nakamaSE;

    [TextArea(6, 8)] public System.Collections.Generic.List<string> MessagesNo = new System.Collections.Generic.List<string>();
    [TextArea(6, 8)] public System.Collections.Generic.List<string> MessagesYes = new System.Collections.Generic.List<string>();
    [TextArea(6, 8)] public System.Collections.Generic.List<string> MessagesAddParty = new System.Collections.Generic.List<string>();

    public override void InitNPC()
    {
        base.InitNPC();

        if (RPGSceneManager.EventFlag.IsAddedSecondPlayer)
        {
            RPGSceneManager.ActiveMap.DestroyNPC(this);
        }
    }

    protected override IEnumerator TalkNPC()
    {
        yield return RPGSceneManager.MessageWindow.ShowMessageYesNo("", Messages, true);

        // The answer is read from MessageWindow.IsYes after the prompt closes; No only shows
        // MessagesNo, so the NPC stays and can be asked again.
        if (RPGSceneManager.MessageWindow.IsYes)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", MessagesYes, true, false);

            // charaName is offered as the default and then overwritten with the entered name.
            yield return RPGSceneManager.NameSetting.Open(PlayerImages, charaName);
            charaName = RPGSceneManager.NameSetting.InputName;
            RPGSceneManager.PresetCharacters.AddSecondCharacter(charaName);
            RPGSceneManager.EventFlag.IsAddedSecondPlayer = true;

            // Runs alongside the messages: input is off for 7.8 s in total (0.8 s before the sound
            // plus 7 s after), and BGM is paused for the same span.
            StartCoroutine(InputDisable());
            yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "が　なかまにくわわった！");
            // The NPC moves one tile along its PlayerDirection before it is hidden; the closing
            // messages show after that, and DestroyNPC removes it from the map.
            yield return MoveNpcSurinukeCo(PlayerDirection);
            RPGSceneManager.SubMenu.ResetSubMenu();
            gameObject.SetActive(false);

            yield return RPGSceneManager.MessageWindow.ShowMessage("", MessagesAddParty, true, false);
            RPGSceneManager.ActiveMap.DestroyNPC(this);
        }
        else
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", MessagesNo, true, false);
        }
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

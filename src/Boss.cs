/*
 * An NPC that, when talked to, shows its messages and starts its fixed encounter with its own
 * intro and loop music. After a party wipeout it clears InDungeon and stops. After an escape it
 * restores the sub menu and the map music. After a win it does the same, blinks its children out,
 * runs the BeatBossCo hook for subclasses, and removes itself from the active map.
 */
using System.Collections;
using UnityEngine;

public class Boss : NPC
{
    [SerializeField] private EncounterEnemies encounter;
    [SerializeField] private AudioClip intro;
    [SerializeField] private AudioClip loop;

    public override void InitNPC()
    {
        base.InitNPC();
        SetDirection(Vector3Int.down);
    }

    protected override IEnumerator TalkNPC()
    {
        yield return RPGSceneManager.MessageWindow.ShowMessage("", Messages, true, false);
        yield return RPGSceneManager.BattleSystem.EncountEnemy(encounter, false, false, intro, loop);

        if (RPGSceneManager.BattleManager.IsZenmetsu)
        {
            RPGSceneManager.InDungeon = false;
            yield break;
        }

        if (RPGSceneManager.BattleSystem.IsRun)
        {
            RPGSceneManager.SubMenu.ResetSubMenu();
            RPGSceneManager.MapManager.ActiveMap.PlayBGM();
        }
        else
        {
            RPGSceneManager.SubMenu.ResetSubMenu();
            RPGSceneManager.MapManager.ActiveMap.PlayBGM();
            yield return new WaitForSeconds(0.5f);

            // Blinks three slow times (0.05 s off, 0.2 s on), then ten fast times (0.05 s each),
            // about 1.75 s in all, and ends hidden.
            for (int i = 0; i < 3; i++)
            {
                SetActiveChild(false);
                yield return new WaitForSeconds(0.05f);
                SetActiveChild(true);
                yield return new WaitForSeconds(0.2f);
            }
            for (int i = 0; i < 10; i++)
            {
                SetActiveChild(false);
                yield return new WaitForSeconds(0.05f);
                SetActiveChild(true);
                yield return new WaitForSeconds(0.05f);
            }
            SetActiveChild(false);

            // The hook runs before DestroyNPC, while this object still exists.
            yield return BeatBossCo();
            RPGSceneManager.ActiveMap.DestroyNPC(this);
        }
    }

    protected virtual IEnumerator BeatBossCo()
    {
        yield return null;
    }

    /// <summary>
    /// Toggles only the direct children, not this GameObject, so the coroutine running on this
    /// component keeps going while the sprite is hidden.
    /// </summary>
    protected void SetActiveChild(bool isActive)
    {
        Transform tra = transform;
        for (int i = 0; i < tra.childCount; i++)
        {
            if (tra.transform.GetChild(i) != tra)
            {
                tra.transform.GetChild(i).gameObject.SetActive(isActive);
            }
        }
    }
}

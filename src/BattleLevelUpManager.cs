/*
 * Awards battle experience and shows level-up screens. LevelUpJudgeCo walks the party slots in
 * order and yields to LevelUpJudge for each one. That method adds the experience and, for every
 * level gained, snapshots the member's stats and learned spells, applies one level, and fills this
 * panel with before and after values and new skills. It then waits for the Decide input. After all
 * party screens, ExpPlayer gets the same experience with no display, and the panel is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class BattleLevelUpManager : MonoBehaviour
{
    RPGSceneManager rpgSceneManager;
    /// <summary>
    /// Found by the GameObject name "RPGScene" on first use and cached; the lookup repeats only
    /// while the cached value is null.
    /// </summary>
    RPGSceneManager RPGSceneManager
    {
        get
        {
            if (rpgSceneManager == null)
            {
                rpgSceneManager = GameObject.Find("RPGScene").GetComponent<RPGSceneManager>();
            }
            return rpgSceneManager;
        }
    }
    PlayerInput playerInput => RPGSceneManager.PlayerInput;

    [SerializeField] TextMeshProUGUI lvText;
    [SerializeField] TextMeshProUGUI hpBeforeText;
    [SerializeField] TextMeshProUGUI hpAfterText;
    [SerializeField] TextMeshProUGUI[] paramBeforeText = new TextMeshProUGUI[6];
    [SerializeField] TextMeshProUGUI[] paramAfterText = new TextMeshProUGUI[6];

    /// <summary>
    /// Level currently being shown and the member's values before it was applied, compared against
    /// the values after LevelUpStatusUpdate.
    /// </summary>
    int tempLevel, tempHp;
    int[] tempParam = new int[6];
    int tempSkillCount;

    [SerializeField] GameObject newSkill;
    [SerializeField] TextMeshProUGUI newSkillText;
    /// <summary>
    /// Learned-spell flags copied before each level so spells that turn from false to true can be
    /// listed; 18 entries are copied from each list.
    /// </summary>
    bool[] tempMageMagic = new bool[18];
    bool[] tempPriestMagic = new bool[18];
    bool[] tempHeroMagic = new bool[18];
    [SerializeField] AudioClip audioLevelUp;

    void Start()
    {
        // The panel starts hidden and is shown only while a level-up screen is up.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 主人公パーティのみ経験値を入手する
    /// </summary>
    /// <param name="exp">獲得する経験値</param>
    public IEnumerator LevelUpJudgeCo(int exp)
    {
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            yield return LevelUpJudge(i,exp);
        }

        // Runs only after every party slot's screens have finished.
        LevelUpJudgeExpPlayer(exp);

        gameObject.SetActive(false);
    }

    void LevelUpJudgeExpPlayer(int exp)
    {
        if (RPGSceneManager.BattleManager.ExpPlayer == null)
        {
            return;
        }

        // No ExpRefresh call is made here; the levels gained are taken straight from Level read
        // before and after Exp changes.
        int prevLevel = RPGSceneManager.BattleManager.ExpPlayer.BattleParameter.Level;

        RPGSceneManager.BattleManager.ExpPlayer.BattleParameter.Exp += exp;

        int currentLevel = RPGSceneManager.BattleManager.ExpPlayer.BattleParameter.Level;

        // Stats are applied one level at a time. Example: Level 4 before and 6 after calls
        // LevelUpStatusUpdate(5), then LevelUpStatusUpdate(6).
        while(prevLevel != currentLevel)
        {
            prevLevel += 1;
            RPGSceneManager.BattleManager.ExpPlayer.LevelUpStatusUpdate(prevLevel);
        }
    }

    IEnumerator LevelUpJudge(int party,int exp)
    {
        // Each early exit hides the panel: an empty slot, experience disabled for this slot, a
        // dead member, or no level gained. Only the last case has already added the experience.
        if (RPGSceneManager.BattleManager.Party[party] == null)
        {
            gameObject.SetActive(false);
            yield break;
        }

        if (RPGSceneManager.BattleSystem.IsDisableGetEXP[party])
        {
            gameObject.SetActive(false);
            yield break;
        }

        BattleParameterBase battleParameterParty = RPGSceneManager.BattleManager.Party[party].BattleParameter;

        if (battleParameterParty.Dead)
        {
            gameObject.SetActive(false);
            yield break;
        }
        tempLevel = battleParameterParty.Level;
        battleParameterParty.Exp += exp;
        // Level is compared only after ExpRefresh has run on the new total.
        battleParameterParty.ExpRefresh();

        if (tempLevel == battleParameterParty.Level)
        {
            gameObject.SetActive(false);
            yield break;
        }

        // One pass per level gained. Example: Level 3 to 5 shows Lv3 → Lv4, waits for Decide, then
        // shows Lv4 → Lv5.
        do
        {
            // The message is cleared and the panel hidden for a moment between screens. Every wait
            // is divided by battleSpeed, so speed 2 turns this 0.05 s into 0.025 s.
            RPGSceneManager.BattleSystem.SystemMessage = "";
            gameObject.SetActive(false);
            yield return new WaitForSeconds(0.05f / RPGSceneManager.BattleSystem.battleSpeed);

            AudioManager.PlaySE(audioLevelUp);
            RPGSceneManager.BattleSystem.SystemMessage = RPGSceneManager.BattleManager.Party[party].charaName + "は\u3000レベルがあがった！";
            gameObject.SetActive(true);

            newSkill.SetActive(false);

            // Values captured before the level is applied, so the panel can show both before and
            // after.
            tempHp = battleParameterParty.MaxHP;
            tempParam = battleParameterParty.ParameterListHosei;
            tempSkillCount = battleParameterParty.Skills.Count;

            for (int i = 0; i < tempMageMagic.Length; i++)
            {
                tempMageMagic[i] = battleParameterParty.MageMagic[i];
                tempPriestMagic[i] = battleParameterParty.PriestMagic[i];
                tempHeroMagic[i] = battleParameterParty.HeroMagic[i];
            }

            // Applies exactly one level; tempLevel keeps the previous level until the end of the
            // pass.
            RPGSceneManager.BattleManager.Party[party].LevelUpStatusUpdate(tempLevel + 1);

            lvText.text = "Lv" + tempLevel.ToString() + "\u3000→\u3000Lv" + (tempLevel + 1).ToString();
            hpBeforeText.text = tempHp.ToString();

            for (int i = 0; i < paramBeforeText.Length; i++)
            {
                if (tempParam.Length >= i - 1)
                {
                    paramBeforeText[i].text = tempParam[i].ToString();
                }
            }

            hpAfterText.text = "→\u3000" + battleParameterParty.MaxHP.ToString();

            for (int i = 0; i < paramAfterText.Length; i++)
            {
                if (battleParameterParty.ParameterListHosei.Length >= i - 1)
                {
                    // Parameters that did not change show no after value.
                    if (battleParameterParty.ParameterListHosei[i] == tempParam[i])
                    {
                        paramAfterText[i].text = "";
                    }
                    else
                    {
                        paramAfterText[i].text = "→\u3000" + battleParameterParty.ParameterListHosei[i].ToString();
                    }
                }
            }

            //次覚えるスキルの表示をクリア
            newSkillText.text = "";

            //上級職によるスキル習得
            if (tempSkillCount < battleParameterParty.Skills.Count)
            {
                newSkill.SetActive(true);
                newSkillText.text += "スキルしゅうとく\r\n";
                // Only the last entry of Skills is named, so if one level adds two skills just one
                // of them appears.
                newSkillText.text += "『" + battleParameterParty.Skills[battleParameterParty.Skills.Count - 1].SkillName + "』\r\n\r\n";
            }

            //賢者の神魔法
            for (int i = 0; i < RPGSceneManager.MagicManager.MageMagic.Length; i++)
            {
                // A spell counts as newly learned when its flag was false in the snapshot and is
                // true now.
                if (!tempMageMagic[i] && battleParameterParty.MageMagic[i])
                {
                    newSkill.SetActive(true);
                    newSkillText.text += "『" + RPGSceneManager.MagicManager.MageMagic[i].Name + "』をおぼえた\r\n";
                }
            }
            for (int i = 0; i < RPGSceneManager.MagicManager.PriestMagic.Length; i++)
            {
                if (!tempPriestMagic[i] && battleParameterParty.PriestMagic[i])
                {
                    newSkill.SetActive(true);
                    newSkillText.text += "『" + RPGSceneManager.MagicManager.PriestMagic[i].Name + "』をおぼえた\r\n";
                }
            }
            for (int i = 0; i < RPGSceneManager.MagicManager.HeroMagic.Length; i++)
            {
                if (!tempHeroMagic[i] && battleParameterParty.HeroMagic[i])
                {
                    newSkill.SetActive(true);
                    newSkillText.text += "『" + RPGSceneManager.MagicManager.HeroMagic[i].Name + "』をおぼえた\r\n";
                }
            }

            // Input is only polled after this pause: 0.5 s, or 0.25 s at battleSpeed 2.
            yield return new WaitForSeconds(0.5f / RPGSceneManager.BattleSystem.battleSpeed);

            while(true)
            {
                // Polled once per frame; triggered is true only in the frame the action fired, so
                // the loop ends on the first press after the pause.
                if (playerInput.currentActionMap["Decide"].triggered)
                {
                    yield return new WaitForSeconds(0.25f / RPGSceneManager.BattleSystem.battleSpeed);
                    break;
                }

                yield return null;
            }

            // The loop ends once the shown level has caught up with the member's current Level.
            tempLevel++;
        } while (tempLevel != battleParameterParty.Level);
    }

	// Update is called once per frame
	void Update()
    {
        
    }
}

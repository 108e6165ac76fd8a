/*
 * Lays out and animates the party's battle figures from the BattleManager's Party array. Party
 * slot i matches battlePlayerImages[i] and playerPosition[i]. Refresh runs on each enable: it sets
 * the shared animation speed, places each figure by formation, loads its images, hides empty
 * slots, and then calls PlayerDefault and SetCondition. The Play methods write hit or damage text
 * into a figure and restart an Animator state by name. The group methods skip figures that are not
 * active.
 */
using System.Collections;
using UnityEngine;

public class BattleImageController : MonoBehaviour
{
    [SerializeField]
    RPGSceneManager RPGSceneManager;
    public BattlePlayerImage[] battlePlayerImages = new BattlePlayerImage[5];

    [SerializeField]
    float[] playerPosition = new float[5];
    [SerializeField]
    float formationDistance;
    float animSpeed;

    private void OnEnable()
    {
        // A speed of zero makes Refresh fall back to the battle system's speed.
        Refresh(0);
    }

    /// <summary>
    /// A speed of zero or below means RPGSceneManager.BattleSystem.battleSpeed is used. The stored
    /// animSpeed also sets the gaps in PlayerRunCo. The loop runs to Party.Length, so
    /// battlePlayerImages and playerPosition need at least that many entries.
    /// </summary>
    public void Refresh(float speed)
    {
        BattleManager battleManager = RPGSceneManager.BattleManager;

        if (speed <= 0)
        {
            animSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        }
        else
        {
            animSpeed = speed;
        }

        for (int i = 0; i < battleManager.Party.Length; i++)
        {
            Vector3 v = battlePlayerImages[i].gameObject.transform.localPosition;

            battlePlayerImages[i].SetAnimationSpeed(animSpeed);
            battlePlayerImages[i].SetLayer();

            if (battleManager.FormationFrontThree)
            {
                v.x = playerPosition[i];
            }
            else
            {
                // Outside the front-three formation, odd slots move to lower x by
                // formationDistance and even slots to higher x. With playerPosition[0] = -2,
                // playerPosition[1] = 0 and a distance of 0.5, slot 0 lands at -1.5 and slot 1 at
                // -0.5.
                v.x = i % 2 == 1 ? playerPosition[i] - formationDistance : playerPosition[i] + formationDistance;
            }
            battlePlayerImages[i].gameObject.transform.localPosition = v;

            if (battleManager.Party[i] != null)
            {
                battlePlayerImages[i].SetImagesAndWeapon(RPGSceneManager.BattleManager.Party[i]);
            }

            // Empty slots are switched off after layout. The later loops skip them through
            // activeInHierarchy, which keeps their Party[i] reads away from null slots.
            battlePlayerImages[i].gameObject.SetActive(battleManager.Party[i] != null);
        }
        PlayerDefault();
        SetCondition();
    }

    /// <summary>
    /// Only active figures are touched. A member in condition し gets the dead pose with both labels
    /// cleared, and every other member returns to the default pose.
    /// </summary>
    public void PlayerDefault()
    {
        BattleManager battleManager = RPGSceneManager.BattleManager;

        for (int i = 0; i < battleManager.Party.Length; i++)
        {
            if (battlePlayerImages[i].gameObject.activeInHierarchy)
            {
                if (battleManager.Party[i].BattleParameter.Condition == Condition.し)
                {
                    Dead(i);
                }
                else
                {
                    PlayAnime(i, "PlayerDefault");
                }
            }
        }
    }

    public void PlayerVictory()
    {
        BattleManager battleManager = RPGSceneManager.BattleManager;

        for (int i = 0; i < battleManager.Party.Length; i++)
        {
            if (battleManager.Party[i] != null && battlePlayerImages[i].gameObject.activeInHierarchy)
            {
                // Only members for which ActionEnable holds take the victory pose.
                if (battleManager.ActionEnable(battleManager.Party[i].BattleParameter))
                {
                    PlayAnime(i, "PlayerVictory");
                }
            }
        }
    }

    public void PlayerRun()
    {
        StartCoroutine(PlayerRunCo());

    }

    IEnumerator PlayerRunCo()
    {
        var battleManager = RPGSceneManager.BattleManager;
        for (int i = 0; i < battleManager.Party.Length; i++)
        {
            if (battleManager.Party[i] != null && battlePlayerImages[i].gameObject.activeInHierarchy)
            {
                if (battleManager.ActionEnable(battleManager.Party[i].BattleParameter))
                {
                    PlayAnime(i, "PlayerRun");
                    // Members start running one after another, 0.2 seconds divided by animSpeed
                    // apart; at animSpeed 2 the gap is 0.1 seconds. A member skipped by the checks
                    // adds no wait.
                    yield return new WaitForSeconds(0.2f / animSpeed);
                }
            }
        }
    }

   public void PlayAnime(int partyNumber, string anime)
    {
        // Plays the state on layer 0 from normalized time 0, so calling it again restarts the
        // animation rather than continuing it.
        battlePlayerImages[partyNumber].Animator.Play(anime, 0, 0);
    }

    public void PlayAnimeAll(string anime)
    {
        var battleManager = RPGSceneManager.BattleManager;
        for (int i = 0; i < battleManager.Party.Length; i++)
        {
            if (battleManager.Party[i] != null && battlePlayerImages[i].gameObject.activeInHierarchy)
            {
                PlayAnime(i, anime);
            }
        }
    }

    public void PlayHit(int partyNumber, int hit)
    {
        // A count of exactly 1 gives "1Hit". Any other count, 0 included, takes the plural form,
        // so 3 gives "3Hits".
        if(hit == 1)
        {
            battlePlayerImages[partyNumber].Hit = hit.ToString() + "Hit";
        }
        else
        {
            battlePlayerImages[partyNumber].Hit = hit.ToString() + "Hits";
        }
        PlayAnime(partyNumber, "PlayerHit");
    }

    public void PlayDamage(int partyNumber, int damage, bool isResist = false)
    {
        if (isResist)
        {
            // The += below appends to whatever this branch leaves. The resist branch puts a tagged
            // line above the number, and the else branch must empty the label so old text is not
            // kept.
            battlePlayerImages[partyNumber].Damage = "<color=#FFFFFF>-50%</color>\r\n";
        }
        else
        {
            battlePlayerImages[partyNumber].Damage = "";
        }
        battlePlayerImages[partyNumber].Damage += damage.ToString();
        PlayAnime(partyNumber, "PlayerDamage");
    }

    public void PlayRecover(int partyNumber, int recover)
    {
        // Recovery shares the damage label and the PlayerDamage animation. Only the colour tag
        // placed before the number sets it apart.
        battlePlayerImages[partyNumber].Damage = "<color=#B3FFCF>" + recover.ToString();
        PlayAnime(partyNumber, "PlayerDamage");
    }

    public void PlayMiss(int partyNumber, bool isGuard = false)
    {
        if (isGuard)
        {
            battlePlayerImages[partyNumber].Damage = "<color=#FFFFFF>Guard</color>";
        }
        else
        {
            battlePlayerImages[partyNumber].Damage = "Miss";
        }
        PlayAnime(partyNumber, "PlayerDamage");
    }

    /// <summary>
    /// Both labels are cleared before the dead pose, so numbers from earlier actions do not stay on
    /// a fallen figure.
    /// </summary>
    void Dead(int partyNumber)
    {
        battlePlayerImages[partyNumber].Hit = "";
        battlePlayerImages[partyNumber].Damage = "";
        PlayAnime(partyNumber, "PlayerDead");
    }

    /// <summary>
    /// Activates only the slots that hold a member, then picks each body sprite from
    /// PlayerImageManager by race and class indexes. Condition せきか gets the stone variant and every
    /// other condition the normal one; し also plays the dead pose. Every active member gets its
    /// condition icon set.
    /// </summary>
    public void SetCondition()
    {
        var battleManager = RPGSceneManager.BattleManager;
        for (int i = 0; i < battleManager.Party.Length; i++)
        {
            battlePlayerImages[i].gameObject.SetActive(battleManager.Party[i] != null);
            if (battlePlayerImages[i].gameObject.activeInHierarchy)
            {
                SpriteRenderer sprite = battlePlayerImages[i].Battle.GetComponent<SpriteRenderer>();
                int race = (int)battleManager.Party[i].BattleParameter.Race;
                int classJob = (int)battleManager.Party[i].BattleParameter.ClassJob;
                Condition c = battleManager.Party[i].BattleParameter.Condition;
                if (c == Condition.し)
                {
                    sprite.sprite = RPGSceneManager.PlayerImageManager.RaceImage[race].classImage[classJob].Battle;
                    battlePlayerImages[i].SetCondition(c);
                    Dead(i);
                }
                else if (c == Condition.せきか)
                {
                    sprite.sprite = RPGSceneManager.PlayerImageManager.RaceImage[race].classImage[classJob].BattleStone;
                    battlePlayerImages[i].SetCondition(c);
                }
                else
                {
                    sprite.sprite = RPGSceneManager.PlayerImageManager.RaceImage[race].classImage[classJob].Battle;
                    battlePlayerImages[i].SetCondition(c);
                }
            }
        }
    }
}

/*
 * Creates one image per enemy in the current encounter and stores them in EnemyImagesList, indexed
 * like Encounter.Enemies. The Play, Hide, Death and Reset methods then update text and animation
 * by that shared index. SetupEnemies must run before any of them. DestroyEnemies empties the list
 * and removes the images so the next encounter can set up again.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyImageController : MonoBehaviour
{
    /// <summary>
    /// Position i matches Encounter.Enemies[i]; index-based callers depend on that.
    /// </summary>
    public List<EnemyImage> EnemyImagesList = new List<EnemyImage>();
    [SerializeField] RPGSceneManager RPGSceneManager;
    [SerializeField] GameObject EnemyPrefab;

    public void SetupEnemies()
    {
        EncounterEnemies encounter = RPGSceneManager.BattleSystem.Encounter;
        for (int i = 0; i < encounter.Enemies.Count; i++)
        {
            // Instantiate takes a world position, so localPosition is set afterwards to make
            // EnemiesPosition relative to this transform.
            GameObject enemyImage = Instantiate(EnemyPrefab, encounter.EnemiesPosition[i], Quaternion.identity, transform);
            enemyImage.transform.localPosition = encounter.EnemiesPosition[i];
        }
        // Assumes the children come back in creation order with one EnemyImage per prefab;
        // otherwise sprites and indices go out of line.
        EnemyImage[] enemyImages = GetComponentsInChildren<EnemyImage>();
        int index = 0;
        foreach (EnemyImage enemyImage in enemyImages)
        {
            EnemyImagesList.Add(enemyImage);
            enemyImage.SetAnimationSpeed(RPGSceneManager.BattleSystem.battleSpeed);
            enemyImage.SetLayer();
            enemyImage.image.GetComponent<SpriteRenderer>().sprite = encounter.Enemies[index].Sprite;
            index++;
        }
        // Enemies already dead at setup are hidden and marked inactive straight away.
        for (int i = 0; i < encounter.Enemies.Count; i++)
        {
            if (encounter.Enemies[i].Data.Dead)
            {
                PlayAnime(i, "EnemyHide");
                EnemyImagesList[i].active = false;
            }
        }
    }

    public void DestroyEnemies()
    {
        EnemyImagesList.Clear();
        // Passing true also collects inactive images, so hidden ones are removed too.
        EnemyImage[] enemyImages = GetComponentsInChildren<EnemyImage>(true);
        foreach (EnemyImage enemyImage in enemyImages)
        {
            Destroy(enemyImage.gameObject);
        }
    }

    public void PlayAnime(int enemyNum, string anime)
    {
        // The null check covers destroyed images only; an index outside the list still throws.
        if (EnemyImagesList[enemyNum] != null)
        {
            EnemyImagesList[enemyNum].Animator.Play(anime, 0, 0);
        }
    }

    public void PlayAnimeAll(string anime)
    {
        for(int i = 0; i < EnemyImagesList.Count; i ++)
        {
            PlayAnime(i, anime);
        }
    }

    public void PlayHit(int enemyNum, int hit)
    {
        if (EnemyImagesList[enemyNum] != null)
        {
            // Example: 1 gives "1Hit", 0 gives an empty string, 3 gives "3Hits"; any other value
            // takes the plural form.
            if(hit == 1)
            {
                EnemyImagesList[enemyNum].Hit = hit.ToString() + "Hit";
            }
            else if(hit == 0)
            {
                EnemyImagesList[enemyNum].Hit = "";
            }
            else
            {
                EnemyImagesList[enemyNum].Hit = hit.ToString() + "Hits";
            }
            
            PlayAnime(enemyNum, "EnemyHit");
        }
    }

    public void PlayDamage(int enemyNum, int damage, bool isWeak = false)
    {
        if (EnemyImagesList[enemyNum] != null)
        {
            if (isWeak)
            {
                // With isWeak and 25 damage the text is a white "Weak" line followed by "25".
                EnemyImagesList[enemyNum].Damage = "<color=#FFFFFF>Weak</color>\r\n";
            }
            else
            {
                EnemyImagesList[enemyNum].Damage = "";
            }
            EnemyImagesList[enemyNum].Damage += damage.ToString();
            PlayAnime(enemyNum, "EnemyDamage");
        }
    }

    public void PlayRecover(int enemyNum, int recover)
    {
        if (EnemyImagesList[enemyNum] != null)
        {
            // Recovery numbers use the same damage animation, tinted green by a colour tag.
            EnemyImagesList[enemyNum].Damage = "<color=#B3FFCF>" + recover.ToString();
            PlayAnime(enemyNum, "EnemyDamage");
        }
    }

    public void PlayMiss(int enemyNum, bool isGuard = false)
    {
        if (EnemyImagesList[enemyNum] != null)
        {
            if (isGuard)
            {
                EnemyImagesList[enemyNum].Damage = "<color=#FFFFFF>Guard</color>";
            }
            else
            {
                EnemyImagesList[enemyNum].Damage = "Miss";
            }
            
            PlayAnime(enemyNum, "EnemyDamage");
        }
    }

    public void DeathEnemy(int enemyNum)
    {
        if (EnemyImagesList[enemyNum] != null)
        {
            EnemyImagesList[enemyNum].Hit = "";
            EnemyImagesList[enemyNum].Damage = "";
            // Death, Hide and Reset all clear the texts and condition first; they differ only in
            // the animation and the active flag.
            EnemyImagesList[enemyNum].SetCondition(Condition.ふつう);
            PlayAnime(enemyNum, "EnemyDeath");
            EnemyImagesList[enemyNum].active = false;
        }
    }

    public void HideEnemy(int enemyNum)
    {
        if (EnemyImagesList[enemyNum] != null)
        {
            EnemyImagesList[enemyNum].Hit = "";
            EnemyImagesList[enemyNum].Damage = "";
            EnemyImagesList[enemyNum].SetCondition(Condition.ふつう);
            PlayAnime(enemyNum, "EnemyHide");
            EnemyImagesList[enemyNum].active = false;
        }
    }

    public void ResetEnemyImage(int enemyNum)
    {
        if (EnemyImagesList[enemyNum] != null)
        {
            EnemyImagesList[enemyNum].Hit = "";
            EnemyImagesList[enemyNum].Damage = "";
            EnemyImagesList[enemyNum].SetCondition(Condition.ふつう);
            // Reset makes the image active again, which undoes Death and Hide.
            PlayAnime(enemyNum, "PlayerDefault");
            EnemyImagesList[enemyNum].active = true;
        }
    }

    public void SetCondition()
    {
        // Loops over the encounter's enemy count, so the list must hold at least that many images.
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            EnemyImagesList[i].SetCondition(RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Condition);
        }
    }
}

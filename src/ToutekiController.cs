/*
 * Moves a projectile effect in a straight line across the battle screen, from a party member to an
 * enemy or the other way for enemy attacks. The public methods only start the coroutine, so
 * callers do not wait for the flight. The effect is destroyed when it reaches its target.
 */
using System.Collections;
using UnityEngine;

public class ToutekiController : MonoBehaviour
{
    private RPGSceneManager rpgSceneManager;
    private RPGSceneManager RPGSceneManager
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

    [SerializeField] ToutekiEffect toutekiEffect;

    public void ToutekiEffectOpen(int partyNum, int enemyNum)
    {
        StartCoroutine(ToutekiEffectOpenCo(partyNum, enemyNum));
    }

    public void EnemyToutekiEffectOpen(int partyNum, int enemyNum)
    {
        StartCoroutine(ToutekiEffectOpenCo(partyNum, enemyNum, true));
    }

    private IEnumerator ToutekiEffectOpenCo(int partyNum, int enemyNum, bool isEnemy = false)
    {
        Vector3 defaultPos = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[partyNum].gameObject.transform.position;
        Vector3 targetPos = RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].transform.position;

        // Enemy shots swap the endpoints and start 4 units right of the enemy; party shots start 4
        // units left of the party member.
        if (isEnemy)
        {
            Vector3 temp = defaultPos;
            defaultPos = targetPos;
            targetPos = temp;
            defaultPos += Vector3.right * 4;
        }
        else
        {
            defaultPos += Vector3.left * 4;
        }

        ToutekiEffect effect = Instantiate(toutekiEffect, defaultPos, Quaternion.identity, transform);
        effect.gameObject.transform.position = defaultPos;
        if (isEnemy)
        {
            // A negative x scale mirrors the sprite so it faces the party.
            effect.gameObject.transform.localScale = new Vector3(-1, 1, 1);
            effect.SetSpriteEnemy();
        }
        else
        {
            effect.SetSprite(RPGSceneManager.BattleManager.Party[partyNum]);
        }

        // The step uses the first frame's deltaTime for the whole flight. At 60 fps and
        // battleSpeed 1 it is 0.05, about 20 frames; battleSpeed 2 halves that. The field is
        // already filled by the property used above.
        float deltaT = 3 * Time.deltaTime * rpgSceneManager.BattleSystem.battleSpeed;
        for (int i = 0; i * deltaT < 1; i++)
        {
            effect.gameObject.transform.position = Vector3.Lerp(defaultPos, targetPos, i * deltaT);
            yield return null;
        }
        // The loop stops short of 1, so the effect is snapped to the exact target before it is
        // destroyed.
        effect.gameObject.transform.position = targetPos;

        Destroy(effect.gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

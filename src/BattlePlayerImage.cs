/*
 * Assigns a battle character's six pose sprites and its held-weapon sprite.
 */
using UnityEngine;

public class BattlePlayerImage : BattleImage
{
    public GameObject Battle;
    public GameObject BattleWalk;
    public GameObject BattleAction;
    public GameObject BattleDown;
    public GameObject BattleDamage;
    public GameObject BattleDead;

    [SerializeField] SpriteRenderer WeaponSprite;

    /// <summary>
    /// Each pose sprite from PlayerImages goes onto the matching child object's SpriteRenderer, so
    /// every child needs that component.
    /// </summary>
    public void SetImages(PlayerImages PlayerImages)
    {
        SpriteRenderer battleSprite = Battle.GetComponent<SpriteRenderer>();
        SpriteRenderer battleWalkSprite = BattleWalk.GetComponent<SpriteRenderer>();
        SpriteRenderer battleActionSprite = BattleAction.GetComponent<SpriteRenderer>();
        SpriteRenderer battleDownSprite = BattleDown.GetComponent<SpriteRenderer>();
        SpriteRenderer battleDamageSprite = BattleDamage.GetComponent<SpriteRenderer>();
        SpriteRenderer battleDeadSprite = BattleDead.GetComponent<SpriteRenderer>();
        battleSprite.sprite = PlayerImages.Battle;
        battleWalkSprite.sprite = PlayerImages.BattleWalk;
        battleActionSprite.sprite = PlayerImages.BattleAction;
        battleDownSprite.sprite = PlayerImages.BattleDown;
        battleDamageSprite.sprite = PlayerImages.BattleDamage;
        battleDeadSprite.sprite = PlayerImages.BattleDead;
    }

    public void SetImagesAndWeapon(BattlePlayer battlePlayer)
    {
        SetImages(battlePlayer.PlayerImages);
        // No weapon, or a weapon whose IsTouteki is true, leaves the weapon sprite empty;
        // otherwise its WeaponImage is shown.
        if (battlePlayer.BattleParameter.AttackWeapon == null)
        {
            WeaponSprite.sprite = null;
            return;
        }
        if (battlePlayer.BattleParameter.AttackWeapon.IsTouteki)
        {
            WeaponSprite.sprite = null;
            return;
        }
        WeaponSprite.sprite = battlePlayer.BattleParameter.AttackWeapon.WeaponImage;
    }
}

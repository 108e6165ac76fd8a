/*
 * Chooses the projectile's look: a thrown weapon shows its own image, a bow shows the arrow, any
 * other weapon shows no sprite, and enemies always use the arrow.
 */
using UnityEngine;

public class ToutekiEffect : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Sprite arrowSprite;
    [SerializeField] private Animator animator;

    public void SetSprite(BattlePlayer battlePlayer)
    {
        // IsTouteki is tested first, so it wins over the bow check.
        if (battlePlayer.BattleParameter.AttackWeapon.IsTouteki)
        {
            animator.Play("Touteki");
            spriteRenderer.sprite = battlePlayer.BattleParameter.AttackWeapon.WeaponImage;
        }
        else if (battlePlayer.BattleParameter.AttackWeapon.WeaponKind == WeaponKind.Bow)
        {
            animator.Play("Arrow");
            spriteRenderer.sprite = arrowSprite;
        }
        else
        {
            spriteRenderer.sprite = null;
        }
    }
    public void SetSpriteEnemy()
    {
        animator.Play("Arrow");
        spriteRenderer.sprite = arrowSprite;
    }
}

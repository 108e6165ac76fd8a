/*
 * Abstract base for a battle figure's screen parts. It copies the hit and damage texts into their
 * shadow labels, runs the body and condition animators at one shared speed, and picks the
 * condition sprite by using the Condition value as an array index.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public abstract class BattleImage : MonoBehaviour
{
    public Animator Animator;

    [SerializeField]
    TextMeshProUGUI hit;
    [SerializeField]
    TextMeshProUGUI damage;
    [SerializeField]
    List<TextMeshProUGUI> hitShadows;
    [SerializeField]
    List<TextMeshProUGUI> damageShadows;

    [SerializeField]
    GameObject condition;
    [SerializeField]
    Sprite[] ConditionSprite = new Sprite[9];
    [SerializeField]
    Animator ConditionAnimator;

    /// <summary>
    /// Each of the two label objects must carry a Canvas component. With overrideSorting on, each
    /// label draws by its own sort order.
    /// </summary>
    public void SetLayer()
    {
        Canvas damageCanvas = damage.gameObject.GetComponent<Canvas>();
        Canvas hitCanvas = hit.gameObject.GetComponent<Canvas>();
        damageCanvas.overrideSorting = true;
        hitCanvas.overrideSorting = true;
    }

    public string Hit
    {
        get => hit.text;
        // The main label and every shadow label get the same string, so the shadow copies never
        // drift apart.
        set
        {
            hit.text = value;
            foreach (var s in hitShadows)
            {
                s.text = value;
            }
        }
    }
    public string Damage
    {
        get => damage.text;
        set
        {
            damage.text = value;
            foreach (var s in damageShadows)
            {
                s.text = value;
            }
        }
    }

    public void SetAnimationSpeed(float speed)
    {
        Animator.speed = speed;
        ConditionAnimator.speed = speed;
    }

    /// <summary>
    /// The integer value of cond indexes ConditionSprite, so it must stay below that array's
    /// length. The condition animator then restarts from its Normal state.
    /// </summary>
    public void SetCondition(Condition cond)
    {
        condition.GetComponent<SpriteRenderer>().sprite = ConditionSprite[(int)cond];
        ConditionAnimator.Play("Normal");
    }

    protected virtual void SetStone()
    {
    }
}

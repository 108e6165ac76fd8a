/*
 * Asset holding one character's sprites: eight field frames facing front, left and back, plus
 * seven battle poses. The Create menu entry Player/ImageSet makes new ones.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Player/ImageSet")]
public class PlayerImages : ScriptableObject
{
    public Sprite FieldFrontA;
    public Sprite FieldFrontB;
    public Sprite FieldFrontC;
    public Sprite FieldLeftD;
    public Sprite FieldLeftE;
    public Sprite FieldBackF;
    public Sprite FieldBackG;
    public Sprite FieldBackH;
    public Sprite Battle;
    public Sprite BattleAction;
    public Sprite BattleDamage;
    public Sprite BattleDead;
    public Sprite BattleDown;
    public Sprite BattleStone;
    public Sprite BattleWalk;
}
